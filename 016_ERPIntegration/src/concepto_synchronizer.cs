/*
 * Maps concepto rows to incoming conceptoTrack records by their codigo, keeping codigo out of
 * updates so that a matched row keeps its key.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using System.Linq;
using System.Collections.Generic;

namespace ERP.Integration
{  
	public class concepto_synchronizer : Synchronizer<concepto, conceptoTrack>
    {
        public concepto_synchronizer()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
           FieldsToNotUpdate.Add("codigo");
        }
        
        protected override List<concepto> LoadLocalEntities(UnitOfWorkEF uow, List<conceptoTrack> remoteEntities)
        {
            // Only rows whose codigo is among the received codes are loaded.
            var listKeys = remoteEntities.Select(t => t.codigo).ToList(); 
            return uow.ConceptoRepo.GetQuery()
                      .Where(t => listKeys.Any(key => t.codigo == key)).ToList();
        }

        protected override concepto GetLocalEntity(conceptoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            return LocalEntities.FirstOrDefault(t=> t.codigo == clave);
        }

        protected override bool ShouldDelete(conceptoTrack ent)
        {
            // Deletion here is signalled by a null or empty codigo, not by an IdToDelete field.
            return string.IsNullOrEmpty(ent.codigo);
        }       
   }
}
