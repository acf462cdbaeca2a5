/*
 * Synchronizes local tervend rows with remote tervendTrack records. Rows are matched on the pair
 * clienteID and vendedorID rather than on id. Local candidates are therefore loaded by the remote
 * clients. Outside a local POS, the id and the pair fields are shielded from updates.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ERP.Integration.EntitiesTrack;
using ERP.Entities.Queries;
using ERP.Entities.GraphModel;

namespace ERP.Integration
{
    public class tervend_synchronizer: Synchronizer<tervend, tervendTrack>
    {

        public tervend_synchronizer()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");            
            // Outside a local POS, clienteID, vendedorID and fupdate join id in FieldsToNotUpdate,
            // and id is placed in FieldsToNotInsert.
            if (!UOW.DC.IsLocalPOS)
            {
                FieldsToNotUpdate.Add("clienteID");
                FieldsToNotUpdate.Add("vendedorID");
                FieldsToNotUpdate.Add("fupdate");
                FieldsToNotInsert.Add("id");
            }
        }

        protected override List<tervend> LoadLocalEntities(UnitOfWorkEF uow, List<tervendTrack> remoteEntities)
        {

            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // Distinct client ids feed the query, while the 500 limit counts remote rows. For
            // example, 600 rows for only 3 clients still load the whole table.
            var clientKeys = remoteEntities.Select(t => t.clienteID).Distinct().ToList();
            // Local rows are loaded by the remote clients, since they are matched by the client and
            // seller pair and a row may be stored with a different id; 500 or more keys load the
            // whole table.
            if (listKeys.Count < 500)
                return uow.TerVendRepo.GetQuery().Where(ter => clientKeys.Any(key => ter.clienteID == key)).ToList();
            else
                return uow.TerVendRepo.GetQuery().Select(ter => ter).ToList();

        }

        /// <summary>
        /// Returns the first loaded row with the same client and seller, or null when there is
        /// none.
        /// </summary>
        protected override tervend GetLocalEntity(tervendTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.clienteID : entRemota.clienteID;
            var clave2 = porPK ? entRemota.vendedorID : entRemota.vendedorID;
            return LocalEntities.FirstOrDefault(t => t.clienteID == clave && t.vendedorID == clave2);
        }

        protected override bool ShouldDelete(tervendTrack ent)
        {
            // A remote record counts as a deletion when its id turns into an empty string.
            return string.IsNullOrEmpty(ent.id.ToString());
        }

        /// <summary>
        /// The override has an empty body, so this synchronizer removes nothing at this step.
        /// </summary>
        protected override async Task DeleteAllBeforeSynchronizing(RepositoryEF<tervend> localREPO)
        {
        }
    }
}
