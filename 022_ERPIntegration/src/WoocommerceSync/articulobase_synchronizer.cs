/*
 * Creates articulobase records for articulo rows that lack one, in two passes. The first inserts
 * parent records for articles without a productoID. The second inserts child records linked
 * through productoID to their parent's articulobase. With ChangesOnly, only articles reported by
 * SQL Server change tracking since the stored version are considered; otherwise all articles are.
 * After the inserts, the current change tracking version and UTC time are stored in versionsincro
 * for this entity, and the state becomes Completed, or Failed on any exception.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using ERP.Integration.OptimoroutesSync;
using ERP.Core;
using ERP.Constants;
using OptimoRoutes.BN;
using ERP.Integration.Optimoroutes;
using Microsoft.EntityFrameworkCore;
using ERP.Integration.WoocommerceSync;
using WooCommerceNET.WooCommerce.v3;
using WooProduct = WooCommerceNET.WooCommerce.v3.Product;
using WooProductAttribute = WooCommerceNET.WooCommerce.v3.ProductAttribute;
using WooProductDefaultAttribute = WooCommerceNET.WooCommerce.v3.ProductDefaultAttribute;
using Fennetix.Common.Synchronization;
using ERP.Integration.Core;
using Fennetix.Common.Core;
using Fennetix.Common.Data.Core;
using WooV3 = WooCommerceNET.WooCommerce.v3;
using System.Linq.Expressions;
using ERP.Sales.com.fennetix.wsve;
namespace ERP.Integration.WoocommerceSync
{
    public class articulobase_synchronizer : Synchronizer<articulobase, articulobaseTrack>
    {  
        public articulobase_synchronizer()
        {
             
        }


        protected override void SetupFieldsDontUpdate()
        {
            // Only id is excluded from updates; inserts keep every field.
            this.FieldsToNotUpdate.Add("id"); 
        }

        public override async Task SynchronizeAsync()
        {
            // One versionsincro row per table name holds the last synced version; with no row,
            // version 0 and 1900-01-01 are used.
            var localTableVersionSincro = await this.UOW.versionsincroRepo.GetAsync(vr => vr.tabla == this.EntityName);
            Last_Sync_Version = localTableVersionSincro == null ? 0 : localTableVersionSincro.numversion;
            Last_Sync_Date = localTableVersionSincro == null ? new DateTime(1900, 01, 01) : localTableVersionSincro.fechahora;
            var currentServerLastDateSync = DateTime.UtcNow;
            // The version is read before the changes are queried, so rows changed during this run
            // carry a higher version and show up again next run.
            currentServerVersion = this.UOW.DC.ExecuteDbCommandScalar<long>("SELECT CHANGE_TRACKING_CURRENT_VERSION()");
            try
            {
                var ArticuloBases = this.UOW.ArticuloBaseRepo.GetQuery().Select(a => a).ToList();
              
                List<articulo> Articulos0;
                if (ChangesOnly)
                {
                    // CHANGETABLE returns rows changed after Last_Sync_Version, passed as {0}; the
                    // join on codigo keeps only rows still present in articulo.
                    Articulos0 = this.UOW.DC.articulo.FromSqlRaw("SELECT articulo.* FROM dbo.articulo INNER JOIN CHANGETABLE(changes dbo.articulo,{0}) as ct on ct.codigo = articulo.codigo", Last_Sync_Version).ToList();
                }
                else
                {
                    Articulos0 = await this.UOW.ArticuloRepo.GetQuery().ToListAsync(); 
                } 
                // Parents are articles without productoID whose codigo has no articulobase yet.
                var Articulos = Articulos0.Where(a => a.productoID == null && !ArticuloBases.Select(ar=>ar.codigo).Contains(a.codigo)).ToList(); ;
 
                var articbasePadres = new List<articulobase>();

                foreach (var art in Articulos)
                {
                    articulobase articulobase = new articulobase();
                    articulobase.codigo = art.codigo; 
                    articulobase.relacioninstanciatipo = (int)RelacionInstanciaTipo.producto;
                    articulobase.tipoproducto = (int)TipoProducto.ArticuloInventarioProducto;
                    articulobase.nombrebusqueda = art.detalle.Left(20);
                    articbasePadres.Add(articulobase);
                }
                if (articbasePadres.Count > 0)
                { 
                    await UOW.ArticuloBaseRepo.BatchDirectInsert(articbasePadres);
                }
 
                // Reloaded so that parents inserted just above can be matched, with their ids, as
                // parents of the children.
                ArticuloBases = this.UOW.ArticuloBaseRepo.GetQuery().Select(a => a).ToList();
                 
                var Articulos1 = Articulos0.Where(a => a.productoID != null && !ArticuloBases.Select(ar => ar.codigo).Contains(a.codigo));

                var articbaseHijos = new List<articulobase>();
                int i = 1;
                foreach (var art in Articulos1)
                {
                    articulobase articulobase = new articulobase();
                    // If the parent has no base record, articPadre is null and the child is
                    // skipped so the run can still save the version.
                    var articPadre = ArticuloBases.Where(a => a.codigo == art.productoID).FirstOrDefault(); 
                    // A child whose productoID matches no articulobase codigo is skipped and left
                    // for a later run.
                    if (articPadre == null)
                        continue;

                    // A null codigo is stored as an empty string.
                    articulobase.codigo = art.codigo ?? ""; 
                    articulobase.relacioninstanciatipo = (int)RelacionInstanciaTipo.art;
                    articulobase.tipoproducto = (int)TipoProducto.ArticuloInventarioProducto;
                    articulobase.nombrebusqueda = art.detalle.Left(20);
                    articulobase.articulobasepadreID = articPadre.id;
                    articbaseHijos.Add(articulobase);
                    i++;
                }
                if (articbaseHijos.Count > 0)
                {
                    await UOW.ArticuloBaseRepo.BatchDirectInsert(articbaseHijos); 
                }
                if (localTableVersionSincro == null)
                {
                    // Convert.ToInt32 throws when the long version exceeds Int32 range, which ends
                    // the run as Failed.
                    var versionsincro = new versionsincro() { tabla = this.EntityName, numversion = Convert.ToInt32(currentServerVersion), fechahora = currentServerLastDateSync };
                    this.UOW.versionsincroRepo.Add(versionsincro);
                }
                else
                {
                    localTableVersionSincro.numversion = (int)currentServerVersion;
                    localTableVersionSincro.fechahora = currentServerLastDateSync; 
                    this.UOW.versionsincroRepo.Update(localTableVersionSincro);
                }
                // The version is saved only after both insert passes succeed; if either throws, it
                // stays unchanged and the same changes are read again next run.
                await this.UOW.SaveAsync();
           
                this.State = SyncState.Completed;
            }
            catch (Exception ex)
            {
                string estado = string.Empty;
                if (ex.InnerException != null)
                {
                    // Only the direct inner exception's message is taken, not the whole chain.
                    estado = ex.InnerException.Message;
                }
                string msg = $"Error sincronizando datos de tabla {this.EntityName} ------- ESTADO: {this.State.ToString()}  ------->>> {estado}. Detalle de excepción: {ex.ToString()} ";
                this.State = SyncState.Failed;
            }
        }
    }
}
