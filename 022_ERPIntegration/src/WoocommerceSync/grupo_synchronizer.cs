/*
 * Keeps the ERP grupo table and the WooCommerce product categories in step, in one of two
 * directions chosen by the WooCommerce settings. When initial data is not downloaded from
 * WooCommerce, it reads groups (only those changed since the stored change-tracking version, or
 * all of them) and creates or renames categories, matching each category's description to the
 * group code. It then reloads the categories, sets each child's parent, and stores the server's
 * current change-tracking version and UTC time in versionsincro for the next run. Otherwise, when
 * ChangesOnly is false, it builds groups from remote categories that match no local group and bulk
 * inserts them. The outcome of either path is recorded only in State.
 */
using Fennetix.Common.Synchronization;
using ERP.Entities;
using ERP.Integration.WoocommerceIntegration;
using FileHelpers;

using Microsoft.EntityFrameworkCore;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using WooCommerceNET;
using WooCommerceNET.Base;
using WooCommerceNET.WooCommerce.v3;
using ERP.DAL.Models;
using System;
using ERP.Integration.WoocommerceIntegration; // was ERP.Integration.WoocommerceSync.Integration, which stands nowhere and, declared, would hide ERP.Integration for artvalortexto_synchronizer
using Microsoft.Data.SqlClient;
using ERP.DAL.Repositories;

namespace ERP.Integration.WoocommerceSync
{
    /// <summary>
    /// Maps grupo rows to ProductCategory items and relies on UOW, IntegrationModel, EntityName and
    /// State from its base class.
    /// </summary>
    public class grupo_synchronizer : Synchronizer<grupo, ProductCategory>
    {
        #region Constructor(es)

        public grupo_synchronizer()
        {
        }

        #endregion Constructor(es)

        #region Overridden Members

        protected override void SetupFieldsDontUpdate()
        {
            // codigo is the value matched against each category's description, so it is listed
            // among the fields not to update.
            FieldsToNotUpdate.Add("codigo");
        }

        #endregion Overridden Members

        #region Implemented Members

        public override async Task SynchronizeAsync()
        {

            // A null result means this table has no stored sync record, so the run starts from
            // version 0 and a fixed early date.
            versionsincro localTableVersionSincro = await UOW.versionsincroRepo.GetAsync(vr => vr.tabla == EntityName);
            if (localTableVersionSincro == null)
            {
                Last_Sync_Version = 0;
            }
            else Last_Sync_Version = localTableVersionSincro.numversion;
            Last_Sync_Date = localTableVersionSincro == null ? new DateTime(1900, 1, 1) : localTableVersionSincro.fechahora;
            // The time is taken before any work, so it marks the start of the run when saved
            // below.
            DateTime currentServerLastDateSync = DateTime.UtcNow;

            // The version is read before the groups are queried, so a change committed while the
            // run is going gets a higher version and is picked up next time.
            currentServerVersion = UOW.DC.ExecuteDbCommandScalar<long>("SELECT CHANGE_TRACKING_CURRENT_VERSION()");
            var IntegraWC = (WooCommerceIntegrationModel)IntegrationModel;
            try
            {
                List<grupo> grupos = new List<grupo>();
                if (IntegraWC.WoocommerceSettings.SoloCambios.Value == true)
                {
                    // CHANGETABLE returns keys changed after Last_Sync_Version, and the inner join
                    // drops keys whose grupo row no longer exists, so deletions are not sent to
                    // WooCommerce.
                    grupos =
                        UOW.DC.grupo.FromSqlRaw(
                                                 "SELECT grupo.* FROM dbo.grupo INNER JOIN CHANGETABLE(changes dbo.grupo,{0}) as ct on ct.codigo = grupo.codigo",
                                                 Last_Sync_Version).ToList();
                }
                else
                {
                    grupos = await UOW.GrupoRepo.GetQuery().ToListAsync();
                }


                // Reading .Value throws if the setting is null, and the catch below turns that
                // into SyncState.Failed.
                if (!IntegraWC.WoocommerceSettings.DescargarDatosInicialesDesdeWC.Value)
                {
                    // With no groups to send, the remote calls are skipped, but the version is
                    // still stored.
                    if (grupos.Count > 0)
                    {
                        List<ProductCategory> ProductsCategoryModifies = new List<ProductCategory>();

                        List<ProductCategory> ProductsCategoryToCreate = new List<ProductCategory>();

                        var categorias = await IntegraWC.GetProductCategories();

                        ProductsCategoryModifies = new List<ProductCategory>();
                        ProductsCategoryToCreate = new List<ProductCategory>();
                        // First pass: a group with code "A1" and name "Lamps" and no category
                        // described "A1" becomes a new category named and slugged "Lamps" with
                        // description "A1". If such a category exists and is named "Lights", it is
                        // renamed "Lamps".
                        foreach (grupo grupo in grupos.OrderBy(f => f.codigo))
                        {

                            ProductCategory prod = new ProductCategory();

                            ProductCategory categ = categorias.Where(c => c.description == grupo.codigo).FirstOrDefault();
                            if (categ == null)
                            {
                                prod.name = grupo.nombre;
                                prod.slug = grupo.nombre;
                                prod.description = grupo.codigo;
                                ProductsCategoryToCreate.Add(prod);
                            }
                            else
                            if (categ.name != grupo.nombre)
                            {
                                categ.name = grupo.nombre;
                                ProductsCategoryModifies.Add(categ);
                            }

                        }

                        // Parents are not set in this pass, because a new parent category has no
                        // id until it has been added.
                        foreach (var catToCreate in ProductsCategoryToCreate)
                        {
                            await IntegraWC.WC.Category.Add(catToCreate);

                        }

                        foreach (var catToModify in ProductsCategoryModifies)
                        {
                            await IntegraWC.WC.Category.Update(catToModify.id.Value, catToModify);

                        }

                        // The categories are reloaded so that those created above now carry ids
                        // that can be used as parents.
                        categorias = await IntegraWC.GetProductCategories();


                        ProductsCategoryToCreate = new List<ProductCategory>();
                        ProductsCategoryModifies = new List<ProductCategory>();
                        // Second pass: a group is skipped without notice when either its own
                        // category or its parent's category cannot be found by description.
                        foreach (grupo grupo in grupos.Where(f => f.grupopadre != null).OrderBy(f => f.codigo))
                        {

                            ProductCategory categ = categorias.Where(c => c.description == grupo.codigo).FirstOrDefault();
                            ProductCategory categPadre = categorias.Where(c => c.description == grupo.grupopadre).FirstOrDefault();

                            // Only categories whose parent actually differs are sent, which avoids
                            // needless update calls.
                            if (categ != null && categPadre != null)
                            if (categ.parent != categPadre.id)
                            {
                                categ.parent = categPadre.id;
                                ProductsCategoryModifies.Add(categ);
                            }
                        }


                        foreach (var catToModify in ProductsCategoryModifies)
                        {
                            await IntegraWC.WC.Category.Update(catToModify.id.Value, catToModify);

                        }
                    }

                    if (localTableVersionSincro == null)
                    {
                        versionsincro tabVersSinc = new versionsincro { tabla = EntityName, numversion = (int)currentServerVersion, fechahora = currentServerLastDateSync };
                        UOW.versionsincroRepo.Add(tabVersSinc);
                    }
                    else
                    {
                        localTableVersionSincro.numversion = (int)currentServerVersion;
                        localTableVersionSincro.fechahora = currentServerLastDateSync;
                        UOW.versionsincroRepo.Update(localTableVersionSincro);
                    }

                    // The version record is saved only on this path, so the download path leaves
                    // versionsincro unchanged.
                    await UOW.SaveAsync();
                }
                else
                    if (this.ChangesOnly == false & IntegraWC.WoocommerceSettings.DescargarDatosInicialesDesdeWC.Value == true)
                {
                    List<ProductCategory> categories = new List<ProductCategory>();
                    categories = await IntegraWC.GetProductCategories();
                    List<grupo> gruposAddList = new List<grupo>();
                    foreach (ProductCategory categ in categories)
                    {
                        // A category is imported only when its name matches no group's nombre and
                        // its description matches no group's codigo, so a rerun does not insert it
                        // again.
                        if (grupos.Find(f => f.nombre == categ.name) == null && grupos.Find(f => f.codigo == categ.description) == null)
                        {

                            grupo gr = new grupo();


                            // When a category has a description, the group code is that description
                            // and the parent code comes from the parent category's description. Without
                            // a description, the category's numeric id is the code, the parent code is
                            // the parent category's description (its id when it has none), and an id
                            // or parent of 0 is ignored.
                            if (categ.description != null && !string.IsNullOrEmpty(categ.description.Trim()))
                            {
                                var cc = categories.Where(gp => gp.id == categ.parent).Select(gp => gp.description).FirstOrDefault();
                                gr.nombre = categ.name;
                                // The group code is the description, as later runs match
                                // categories by description.
                                gr.codigo = categ.description;
                                if (cc != null && cc != "")
                                    gr.grupopadre = cc;
                            }
                            else
                            if (categ.name != null)
                            {
                                if (categ.id.HasValue)
                                    if (categ.id != 0)
                                    {
                                        if (categ.id.HasValue)
                                        {
                                            gr.nombre = categ.name;
                                            // For example, a category with id 42 and no
                                            // description gets codigo "42".
                                            gr.codigo = categ.id.ToString();
                                            if (categ.parent.HasValue)
                                                if (categ.parent != 0)
                                                    gr.grupopadre = categories.Where(gp => gp.id == categ.parent && !string.IsNullOrWhiteSpace(gp.description)).Select(gp => gp.description).FirstOrDefault() ?? categ.parent.ToString();
                                        }
                                    }
                                
                            }

                            gruposAddList.Add(gr);
                        }
                    }


                    // Turns off checking of the table's constraints for the bulk insert, so the
                    // order of parents and children within the batch does not matter to those
                    // constraints.
                    await UOW.DC.Database.ExecuteSqlRawAsync("ALTER TABLE dbo.grupo nocheck constraint all");
                    try
                    {
                        if (gruposAddList.Count > 0)
                        {
                            await UOW.GrupoRepo.BatchDirectInsert(gruposAddList);
                        }
                    }
                    finally
                    {
                        // Runs even when the insert throws, so the table's constraints are switched
                        // on again.
                        await UOW.DC.Database.ExecuteSqlRawAsync("ALTER TABLE dbo.grupo check constraint all");
                    }


                }
                // Reached after either path, or after neither when both branch tests fail.
                State = SyncState.Completed;
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so callers learn of the failure only through
                // State being Failed.
                string inenerks = string.Empty;

                if (ex.InnerException != null)
                {
                    inenerks = ex.InnerException.Message;
                }

                string mensajeError = $"Error sincronizando datos de tabla {EntityName} ------- ESTADO: {State.ToString()}  ------->>> {inenerks}. Detalle de excepción: {ex.ToString()} ";
                State = SyncState.Failed;
            }
        }

        #endregion Implemented Members

        #region Event Handling

        #endregion Event Handling
    }
}
