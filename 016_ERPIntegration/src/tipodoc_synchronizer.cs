/*
 * Synchronizes local tipodoc rows with remote tipodocTrack records, matching them by codigo.
 * SetupFieldsDontUpdate shields the key, the audit columns, consec and empresaID in every case.
 * Outside a local POS it also shields the document type's default references.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using ERP.Entities.Queries;
using ERP.Entities.GraphModel;

namespace ERP.Integration
{
    public class tipodoc_synchronizer : Synchronizer<tipodoc, tipodocTrack>
    {

        public tipodoc_synchronizer():base()
        {
        }

        /// <summary>
        /// The consecutive number consec and the company are never taken from remote updates,
        /// together with the key and the audit columns.
        /// </summary>
        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("codigo");
            FieldsToNotUpdate.Add("creadopor");
            FieldsToNotUpdate.Add("fcreo");
            FieldsToNotUpdate.Add("modifipor");
            FieldsToNotUpdate.Add("fupdate");
            FieldsToNotUpdate.Add("consec");
            FieldsToNotUpdate.Add("empresaID");
            // Outside a local POS, the linked payment method, warehouses, cost center, seller,
            // price list, rates, data area, payroll concept and group are added to
            // FieldsToNotUpdate.
            if (!UOW.DC.IsLocalPOS)
            {
                FieldsToNotUpdate.Add("fpagoID");
                FieldsToNotUpdate.Add("bodegaID");
                FieldsToNotUpdate.Add("ccostoID");
                FieldsToNotUpdate.Add("vendedorID");
                FieldsToNotUpdate.Add("listprecioID");
                FieldsToNotUpdate.Add("tareteID");
                FieldsToNotUpdate.Add("fpagoexcluID");
                FieldsToNotUpdate.Add("bodega2ID");
                FieldsToNotUpdate.Add("areadatosID");
                FieldsToNotUpdate.Add("conceptonomiID");
                FieldsToNotUpdate.Add("tipodocgrupoID");
                FieldsToNotUpdate.Add("tareteIvaID");
            }            
        }

        protected override List<tipodoc> LoadLocalEntities(UnitOfWorkEF uow, List<tipodocTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.codigo).ToList();
            // Below 500 codes the query filters on them; from 500 up every tipodoc is loaded.
            if (listKeys.Count < 500)
                return uow.TipoDocRepo.GetQuery().Where(td => listKeys.Any(key => td.codigo == key)).ToList();
            else
                return uow.TipoDocRepo.GetQuery().Select(td => td).ToList();
        }

        protected override tipodoc GetLocalEntity(tipodocTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            // Returns null when no loaded row has the code.
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }

        protected override bool ShouldDelete(tipodocTrack ent)
        {
            // A null or empty codigo marks the remote record for deletion.
            return string.IsNullOrEmpty(ent.codigo);
        }
    }
}
