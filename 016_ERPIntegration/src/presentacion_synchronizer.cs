/*
 * Pairs remote presentacionTrack records with local presentacion rows, matching by id on a local
 * POS and by the articuloID and nombrepres pair otherwise. It overrides DownloadLocalAndRemoteData
 * so that the whole local table is loaded into LocalEntities first and the remote table is fetched
 * after it. Each failure is wrapped in an exception whose message names which step failed.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Enums;
using ERP.Integration.EntitiesTrack;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.Integration
{
    public class presentacion_synchronizer : Synchronizer<presentacion, presentacionTrack>
    {

        protected override void SetupFieldsDontUpdate()
        {

            FieldsToNotUpdate.Add(nameof(presentacion.id)); //campo llave

            // Off a POS, id is listed in FieldsToNotInsert. The matching pair, fupdate and
            // modifipor are listed in FieldsToNotUpdate.
            if (!UOW.DC.IsLocalPOS)
            {
                FieldsToNotInsert.Add(nameof(presentacion.id));
                FieldsToNotUpdate.Add(nameof(presentacion.articuloID));
                FieldsToNotUpdate.Add(nameof(presentacion.nombrepres));
                FieldsToNotUpdate.Add(nameof(presentacion.fupdate));
                FieldsToNotUpdate.Add(nameof(presentacion.modifipor));
            }
        }



        protected override List<presentacion> LoadLocalEntities(UnitOfWorkEF uow, List<presentacionTrack> remoteEntities)
        {

            // The remote list is ignored and every row is read, so the null passed in from
            // DownloadLocalAndRemoteData does no harm.
            return uow.PresentacionRepo.GetQuery().Select(t => t).ToList();
        }

        protected override async Task<List<presentacionTrack>> DownloadLocalAndRemoteData()
        {


            try
            {
                // Local rows are loaded before the remote call, so a failure here stops the
                // download before GetRemoteTable is reached.
                LocalEntities = LoadLocalEntities(UOW, null);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Error cargando entidades locales en memoria", ex);
            }



            List<presentacionTrack> remoteEntities = null;

            try
            {
                remoteEntities = await GetRemoteTable(IntegrationModel);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Error cargando entidades remotas", ex);
            }

            return remoteEntities;
        }


        protected override presentacion GetLocalEntity(presentacionTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            presentacion presentacion = null;
            if (UOW.DC.IsLocalPOS)
            {
                presentacion = LocalEntities.FirstOrDefault(t => t.id == entRemota.id);
            }
            else
            {
                string clave = porPK ? entRemota.articuloID : entRemota.articuloID;
                string clave2 = porPK ? entRemota.nombrepres : entRemota.nombrepres;

                // Both fields must match exactly; if either one is null on the remote record, only
                // a local row with the same null can match.
                presentacion = LocalEntities.FirstOrDefault(t => t.articuloID == clave && t.nombrepres == clave2);

            }

            return presentacion;
        }

        protected override bool ShouldDelete(presentacionTrack ent)
        {
            if (UOW.DC.IsLocalPOS)
            {
                return ent.IdToDelete != null;
            }
            else
            {
                return ent.articuloID == null;
            }


        }
    }
}
