/*
 * Adapts the base synchronizer to the tmpinventario table, matching local and remote rows by
 * codigo. Through the base class's hook overrides, it marks remote rows with an empty code for
 * deletion and provides a hook that deletes every tmpinventario row. Its completion step clears
 * two working tables and seeds default '001' rows for group, line, brand and price list when they
 * are absent.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Serialization;
using Fennetix.Common.Synchronization;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.Cafe;
using ERP.Integration.EntitiesTrack;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.Integration.CafeSync
{
    public class tmpInventario_synchronizer : Synchronizer<tmpinventario, tmpInventarioTrack>
    {
        public tmpInventario_synchronizer() { }

        protected override void SetupFieldsDontUpdate()
        {
            // id is excluded from updates.
            FieldsToNotUpdate.Add("id");
        }

        protected override List<tmpinventario> LoadLocalEntities(ERP.DAL.Repositories.UnitOfWorkEF uow, List<tmpInventarioTrack> remoteEntities)
        {
            var uidscodigos = remoteEntities.Select(t => t.codigo).ToList();
            // With fewer than 500 remote codes, the code-list join loads only the matching rows.
            // With 500 or more it loads the whole table; for example, 120 codes load only their
            // rows, while 800 codes load everything.
            if (uidscodigos.Count < 500) return uow.tmpInventarioRepo.GetQuery().Join(uidscodigos.AsQueryable(), ter => ter.codigo, key => key, (ter, key) => ter).ToList();
            // Todos los locales
            return uow.tmpInventarioRepo.GetQuery().Select(ter => ter).ToList();

        }

        protected override tmpinventario GetLocalEntity(tmpInventarioTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Both branches choose codigo, so the lookup is by code whatever porPK is, and the
            // first match in LocalEntities wins.
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            return LocalEntities.FirstOrDefault(t => (t.codigo == clave));
        }

        protected override bool ShouldDelete(tmpInventarioTrack ent)
        {
            // A null or empty code marks the remote row for deletion.
            return string.IsNullOrEmpty(ent.codigo);
        }
        protected override async Task DeleteAllBeforeSynchronizing(RepositoryEF<tmpinventario> localREPO)
        {
            await UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.tmpinventario");
        }
        protected override async Task<bool> AfterSynchronizeComplete(RepositoryEF<tmpinventario> localREPO)
        {
            await UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.pdasincrosaldosart");
            await UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.logprecio");
            // Each insert is guarded by a NOT IN check on '001', so running this again adds no
            // duplicate defaults.
            await UOW.DC.Database.ExecuteSqlRawAsync(@"

            Insert into dbo.grupo(codigo, nombre) select '001', 'GRUPO PREDETERMINADO' where '001' not in(select codigo from dbo.grupo)
            Insert into dbo.linea(codigo, nombre) select '001', 'LINEA PREDETERMINADO' where '001' not in(select codigo from dbo.linea)
            Insert into dbo.marca(codigo, nombre) select '001', 'MARCA PREDETERMINADO' where '001' not in(select codigo from dbo.marca)");
            await UOW.DC.Database.ExecuteSqlRawAsync(@"insert into listprecio(codigo,nombre) select '001','LISTA DE PRECIOS PREDETERMINADA' where '001' NOT IN(SELECT codigo from dbo.listprecio)");
            return true;
        }

    }
}
