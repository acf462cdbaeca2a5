/*
 * Maps cuenta rows to incoming cuentaTrack records by codigo, with deletion signalled by an empty
 * code.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using System.Linq;
using System.Collections.Generic;

namespace ERP.Integration
{  
	public class cuenta_synchronizer : Synchronizer<cuenta, cuentaTrack>
    {
        public cuenta_synchronizer()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
           // codigo is kept out of updates in every mode. codigopadre and tiposaldo are left out
           // only of inserts, so they are written when a matched row is updated but not when a new
           // row is inserted.
           FieldsToNotUpdate.Add("codigo");
			FieldsToNotInsert.Add("codigopadre");
			FieldsToNotInsert.Add("tiposaldo");
        }
        
        protected override List<cuenta> LoadLocalEntities(UnitOfWorkEF uow, List<cuentaTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.codigo).ToList(); 
            return uow.CuentaRepo.GetQuery()
                      .Where(t => listKeys.Any(key => t.codigo == key)).ToList();
        }

        protected override cuenta GetLocalEntity(cuentaTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // porPK has no effect; both branches use codigo.
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            return LocalEntities.FirstOrDefault(t=> t.codigo == clave);
        }

        protected override bool ShouldDelete(cuentaTrack ent)
        {
            return string.IsNullOrEmpty(ent.codigo);
        }       
   }
}
