/*
 * Matches remote articuloTrack rows to local articulo rows by codigo rather than by id, loading
 * candidates from the articulo set on the unit of work. Outside local POS mode, ProcessEntityAdded
 * gives each new row a base product from the injected ProductCRUDHelper. Deletion is driven by
 * CodigoToDelete.
 */
#region usings

using System.Diagnostics.CodeAnalysis;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

#endregion usings

namespace ERP.Integration
{
    /// <summary>Descripción resumida de articulo_synchronizer</summary>
    public class articulo_synchronizer : Synchronizer<articulo, articuloTrack>
    {
        /// <summary>
        /// Supplies CreateBaseProduct to ProcessEntityAdded and is set only by the constructor.
        /// </summary>
        private ERP.Core.ProductCRUDHelper ProductHelper;

        public articulo_synchronizer(ERP.Core.ProductCRUDHelper productCRUDHelper)
        {
            ProductHelper = productCRUDHelper;
        }

        protected override void SetupFieldsDontUpdate()
        {
            // codigo is the match key in GetLocalEntity. articulobaseID is listed beside it and
            // refers to the base product that ProcessEntityAdded attaches.
            FieldsToNotUpdate.Add("codigo");
            FieldsToNotUpdate.Add("fupdate");
            FieldsToNotUpdate.Add("modifipor");
            FieldsToNotUpdate.Add("creadopor");
            FieldsToNotUpdate.Add("fcreo");
            FieldsToNotUpdate.Add("articulobaseID");
        }


        protected override List<articulo> LoadLocalEntities(UnitOfWorkEF uow, List<articuloTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.codigo).ToList();
            // This uses the same 500-key cutoff as the id-based synchronizers, but it is keyed on
            // codigo and queries the articulo set directly.
            if (listKeys.Count < 500)
                return uow.DC.articulo.Where(t => listKeys.Any(tCodigo => tCodigo == t.codigo)).ToList();
            else
                return uow.DC.articulo.Select(t => t).ToList();
        }

        protected override void ProcessEntityAdded(articulo localEntity, articuloTrack remoteEntity)
        {
            // In local POS mode no base product is created, and localEntity.articulobase is left
            // untouched.
            if (!UOW.DC.IsLocalPOS)
            {
                localEntity.articulobase = ProductHelper.CreateBaseProduct();
                // Tengo que hacer esto cuando traigo de new insert
                localEntity.articulobase.codigo = localEntity.codigo;
                // nombrebusqueda is taken from detalle through StringHelper.Left with a length of
                // 60.
                localEntity.articulobase.nombrebusqueda = Fennetix.Common.Core.StringHelper.Left(localEntity.detalle, 60);
                localEntity.articulobase.relacioninstanciatipo = 0;
                localEntity.articulobase.tipoproducto = 1;
            }
        }

        protected override void ProcessEntityModified(articulo localEntity, articuloTrack remoteEntity)
        {
        }

        protected override articulo GetLocalEntity(articuloTrack entRemota, UnitOfWorkEF UoW, bool porPK = true)
        {
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }


        protected override bool ShouldDelete(articuloTrack ent)
        {
            // A null or empty CodigoToDelete keeps the row.
            return !string.IsNullOrEmpty(ent.CodigoToDelete);
        }
    }
}
