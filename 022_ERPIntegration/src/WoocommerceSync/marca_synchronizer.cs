/*
 * Synchronizes the local marca table with the terms of the WooCommerce product attribute named
 * "marca", in a direction chosen by the integration settings. In the push direction it reads
 * either the rows changed since the last recorded change-tracking version or all rows, then
 * creates or renames attribute terms. It then stores the new version and time in versionsincro. In
 * the pull direction it inserts or re-keys local rows from the WooCommerce terms. Either way the
 * outcome is reported through State, not through an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.Common.Synchronization;
using ERP.Entities;
using Newtonsoft.Json;
using WooCommerceNET.WooCommerce.v3;
using ERP.Integration.WoocommerceIntegration;
using WooCommerceNET;
using static ERP.Integration.WoocommerceSync.CommsFunctions;
using Z.EntityFramework.Plus;
using Microsoft.EntityFrameworkCore;

namespace ERP.Integration.WoocommerceSync
{
    public class marca_synchronizer : Synchronizer<grupo, ProductCategory>
    {
        //Constructor
        public marca_synchronizer()
        {
        }

        /// <summary>
        /// codigo is the key that pairs a local brand with a WooCommerce term id in
        /// SynchronizeAsync, so it is added to FieldsToNotUpdate.
        /// </summary>
        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("codigo");
        }

        public override async Task SynchronizeAsync()
        {
            versionsincro localTableVersionSincro = await UOW.versionsincroRepo.GetAsync(vr => vr.tabla == EntityName);
            // With no versionsincro row for this table, version 0 and 1 January 1900 act as the
            // starting point, so change tracking returns every tracked change.
            Last_Sync_Version = (localTableVersionSincro == null) ? 0 : localTableVersionSincro.numversion;
            Last_Sync_Date = (localTableVersionSincro == null) ? new DateTime(1900, 1, 1) : localTableVersionSincro.fechahora;
            DateTime currentServerLastDateSync = DateTime.UtcNow;
            // The current change-tracking version is read before the changed rows are queried. The
            // version saved at the end then cannot be newer than what was read, so a change made
            // during the run is picked up again next time instead of being skipped.
            currentServerVersion = UOW.DC.ExecuteDbCommandScalar<long>(@"SELECT CHANGE_TRACKING_CURRENT_VERSION()");

            WooCommerceIntegrationModel IntegraWC = (WooCommerceIntegrationModel)IntegrationModel;

            try
            {
                List<marca> marcas = new List<marca>();

                if (IntegraWC.WoocommerceSettings.SoloCambios.Value)
                {
                    // CHANGETABLE returns keys changed after Last_Sync_Version. The inner join
                    // with marca drops keys whose row no longer exists, so deleted brands never
                    // reach WooCommerce.
                    marcas = UOW.DC.marca.FromSqlRaw<marca>(
                    "SELECT marca.* FROM dbo.marca INNER JOIN CHANGETABLE(changes dbo.marca,{0}) as ct on ct.codigo = marca.codigo",
                        Last_Sync_Version).ToList();
                }
                else
                {
                    marcas = await UOW.MarcaRepo.GetQuery().ToListAsync();
                }

                // When initial data is not downloaded from WooCommerce, local brands are pushed to
                // WooCommerce.
                if (!IntegraWC.WoocommerceSettings.DescargarDatosInicialesDesdeWC.Value)
                {
                    // With nothing to send, the versionsincro row is left unchanged, so the same
                    // version is queried again next run.
                    if (marcas.Count > 0)
                    {
                        List<ProductAttributeTerm> AttributeTerms = await IntegraWC.GetProductAttributeTermsAll();
                        List<ProductAttributeTerm> ProductsAttributeTermModifies = new List<ProductAttributeTerm>();
                        List<ProductAttributeTerm> ProductsAttributeTermAdds = new List<ProductAttributeTerm>();
                        List<ProductAttribute> AttributeColection = await IntegraWC.GetProductAttributes();
                        // The brand attribute is found by a case-insensitive comparison of its
                        // name with "marca". Without it no terms are sent, but the version below
                        // is still saved.
                        ProductAttribute AttributeMarca = AttributeColection.Find(f => f.name.ToLower() == "marca");
                        //Recorrer las marcas
                        if (AttributeMarca != null)
                        {
                            List<ProductAttributeTerm> AttributeMarcaColection = await IntegraWC.GetProductAttributeTermsPaginado(AttributeMarca.id.Value);
                            foreach (var marca in marcas.OrderBy(f => f.codigo))
                            {
                                ProductAttributeTerm marcaw = new ProductAttributeTerm();
                                //Buscar la marca
                                ProductAttributeTerm ProductAttributeTermDB = AttributeMarcaColection.Where(c => c.id.ToString() == marca.codigo).FirstOrDefault();
                                if (ProductAttributeTermDB == null)
                                {
                                    // A new term is only queued when no term of the brand
                                    // attribute and no term among all attribute terms has exactly
                                    // the same name. This avoids creating a duplicate of a term
                                    // whose id differs from codigo.
                                    if (AttributeMarcaColection.Where(c => c.name == marca.nombre).FirstOrDefault() == null)
                                    {
                                        if (AttributeTerms.Where(c => c.name == marca.nombre).FirstOrDefault() == null)
                                        {                                              
                                            marcaw.name = marca.nombre;
                                            // The brand name is passed as the slug as well.
                                            marcaw.slug = marca.nombre;
                                            ProductsAttributeTermAdds.Add(marcaw);
                                        }
                                    }
                                }
                                else  //existe la marca en wc
                                {
                                    //actualizar nombre marca wc
                                    if (ProductAttributeTermDB.name != marca.nombre)
                                    {
                                        ProductAttributeTermDB.name = marca.nombre;
                                        ProductsAttributeTermModifies.Add(ProductAttributeTermDB);
                                    }
                                }
                            }
                            //Insertar las marcas
                            foreach (var wc in ProductsAttributeTermAdds)
                            {
                                await IntegraWC.WC.Attribute.Terms.Add(wc, AttributeMarca.id.Value);
                            }
                            //Actualizar las marcas
                            foreach (var wc in ProductsAttributeTermModifies)
                            {
                                await IntegraWC.WC.Attribute.Terms.Update(wc.id.Value, wc, AttributeMarca.id.Value);
                            }
                        }
                        if (localTableVersionSincro == null)
                        {
                            versionsincro Version = new versionsincro();
                            Version.tabla = EntityName;
                            // Convert.ToInt32 throws OverflowException if the server version
                            // exceeds the int range, which ends in the catch block below. The
                            // plain cast used for an existing row does not throw in an unchecked
                            // context.
                            Version.numversion = Convert.ToInt32(currentServerVersion);
                            Version.fechahora = currentServerLastDateSync;
                            UOW.versionsincroRepo.Add(Version);
                        }
                        else
                        {
                            localTableVersionSincro.numversion = (int)currentServerVersion;
                            localTableVersionSincro.fechahora = currentServerLastDateSync;
                            UOW.versionsincroRepo.Update(localTableVersionSincro);
                        }
                        // The version row is only persisted here, after all WooCommerce calls have
                        // succeeded.
                        await UOW.SaveAsync();
                    }
                }
                else
                {
                    
                    // The pull only runs when ChangesOnly is false; otherwise this branch does
                    // nothing and the run is still marked completed.
                    if (ChangesOnly==false)
                    {
                        // All local brands are reloaded, whatever the change-tracking query above
                        // returned, because matching needs the full table.
                        marcas = await UOW.MarcaRepo.GetQuery().ToListAsync();
                        List<ProductAttribute> AttributeColection = await IntegraWC.GetProductAttributes();
                        ProductAttribute AttributeMarca = AttributeColection.Find(f => f.name.ToLower() == "marca");
                       
                        if (AttributeMarca != null)
                        {
                            List<ProductAttributeTerm> marcasw = await IntegraWC.GetProductAttributeTermsPaginado(AttributeMarca.id.Value);
                            if (marcasw != null)
                            {
                                List<marca> marcasAddList = new List<marca>();                                
                                foreach (var marcax in marcasw)
                                {
                                    // Term ids are compared as trimmed text against codigo, the
                                    // same pairing used in the push direction.
                                    marca ma = marcas.Find(f => f.codigo == marcax.id.ToString().Trim());
                                    if (ma == null)
                                    {
                                        // A local brand with the same name but a different code is
                                        // re-keyed in the database to the term id instead of being
                                        // inserted a second time.
                                        marca marcaPorNombre = marcas.Find(f => f.nombre == marcax.name);
                                        if (marcaPorNombre == null)
                                        {
                                            marca cli = new marca()
                                            {                                               
                                                nombre = marcax.name,
                                                codigo = marcax.id.ToString().Trim()
                                            };
                                            marcasAddList.Add(cli);
                                        }
                                        else
                                        {
                                            await UOW.DC.Database.ExecuteSqlRawAsync("Update dbo.marca set codigo={0} where codigo={1}", marcax.id.ToString().Trim(), marcaPorNombre.codigo);
                                        }
                                    }
                                    else
                                    {
                                        ma.nombre = marcax.name;
                                    }
                                }
                                
                                // All constraints on dbo.marca are switched off for the batch
                                // insert. The finally block turns them back on even if the insert
                                // throws.
                                await UOW.DC.Database.ExecuteSqlRawAsync(@"ALTER TABLE dbo.marca nocheck constraint all");
                                try
                                {
                                    if (marcasAddList.Count > 0)
                                    {
                                        await UOW.MarcaRepo.BatchDirectInsert(marcasAddList);
                                    }
                                }
                                finally
                                {
                                    await UOW.DC.Database.ExecuteSqlRawAsync(@"ALTER TABLE dbo.marca check constraint all");
                                }
                            }
                        }
                    }
                }
                // Reached whenever no exception was thrown, including runs in which nothing was
                // sent or loaded.
                State = SyncState.Completed;
            }
            catch (Exception e)
            {
                string innerMessageException = string.Empty;
                if (e.InnerException != null)
                {
                    innerMessageException = e.InnerException.Message;
                }
                // The message includes the state from before the failure, because State is only
                // set to Failed afterwards.
                string msg = $"Error sincronizando datos de tabla {EntityName}" +
                                $" ------- ESTADO: {State.ToString()} " +
                                $" ------->>> {innerMessageException}" +
                                $". Detalle de excepción: {e.ToString()} ";
                // The exception is not rethrown, so callers learn of the failure only through
                // State.
                State = SyncState.Failed;
            }
        }
    }
}
