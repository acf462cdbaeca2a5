/*
 * Matches remote tmpInventarioTrack records to local tmpinventario rows by codigo. It loads the
 * candidate local rows, looks each remote record up among them, flags remote records with an empty
 * codigo, and can wipe the local table with raw SQL. The lookup reads the LocalEntities collection
 * rather than the database, so it only finds rows present there.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;

namespace ERP.Integration
{
    public class tmpInventario_synchronizer : Synchronizer<tmpinventario, tmpInventarioTrack>
    {

        public tmpInventario_synchronizer() : base() { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }
        protected override List<tmpinventario> LoadLocalEntities(UnitOfWorkEF uow, List<tmpInventarioTrack> remoteEntities)
        {
            List<string> listKeys = remoteEntities.Select(t => t.codigo).ToList();
            // Duplicate codigos count toward the 500. With 499 keys only the matching rows are
            // fetched; with 500 or more the whole table is loaded.
            if (listKeys.Count < 500)
            {
                return uow.tmpInventarioRepo.GetQuery().Where(ter => listKeys.Any(key => ter.codigo == key)).ToList();
            }
            else
            {
                return uow.tmpInventarioRepo.GetQuery().Select(ter => ter).ToList();
            }
        }
        protected override tmpinventario GetLocalEntity(tmpInventarioTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }
        protected override bool ShouldDelete(tmpInventarioTrack ent)
        {
            return string.IsNullOrEmpty(ent.codigo);
        }

        protected override async Task DeleteAllBeforeSynchronizing(RepositoryEF<tmpinventario> localREPO)
        {
            await UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.tmpinventario");
        }

    }
}
