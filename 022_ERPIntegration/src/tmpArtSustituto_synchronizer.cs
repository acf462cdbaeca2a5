/*
 * Mirrors remote tmpArtSustitutoTrack rows into tmpartsustituto, matching them by articuloID and
 * never overwriting the local id. Remote rows without an articuloID count as deletions. The table
 * can be emptied by a raw DELETE before synchronizing.
 */
using ERP.Entities;
using Z.EntityFramework.Plus;
using ERP.Core;
using ERP.Integration.PellarelSync;
using ERP.DAL.Repositories;
using ERP.DAL.Mappings;
using Microsoft.EntityFrameworkCore;
using ERP.Integration.EntitiesTrack;
using Newtonsoft.Json;

namespace ERP.Integration;

public class tmpArtSustituto_synchronizer
    :Synchronizer<tmpartsustituto, tmpArtSustitutoTrack>
{
    public tmpArtSustituto_synchronizer()
        : base()
    {
    }

    protected override void SetupFieldsDontUpdate()
    {
        // id stays local and is never copied from the remote row.
        FieldsToNotUpdate.Add("id");
    }

    protected override List<tmpartsustituto> LoadLocalEntities(UnitOfWorkEF uow, List<tmpArtSustitutoTrack> remoteEntities)
    {
        List<string> listKeys = remoteEntities.Select(t => t.articuloID).ToList();
        // Under 500 keys only the matching rows are loaded; at 500 or more the whole table is
        // loaded. So 499 remote rows are filtered by key, while 500 read every row.
        if (listKeys.Count < 500)
        {
            return uow.tmpArtSustitutoRepo.GetQuery()
                .Where(ter => listKeys.Any(key => ter.articuloID == key)).ToList();//Mejora de velocidad
        }
        else
        {
            return uow.tmpArtSustitutoRepo.GetQuery()
                .Select(ter => ter).ToList();//Mejora de velocidad
        }
    }

    protected override tmpartsustituto? GetLocalEntity(tmpArtSustitutoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
    {
        // Either value of porPK selects articuloID, and the lookup returns the first cached row
        // that matches it.
        string? clave = porPK ? entRemota.articuloID : entRemota.articuloID;
        return LocalEntities.FirstOrDefault(t => t.articuloID == clave);
    }

    protected override bool ShouldDelete(tmpArtSustitutoTrack ent)
    {
        // A null or empty articuloID marks the remote row for deletion.
        return String.IsNullOrEmpty(ent.articuloID);
    }

    protected override async Task DeleteAllBeforeSynchronizing(RepositoryEF<tmpartsustituto> localREPO)
    {
        // Empties the whole table with raw SQL; localREPO is not used.
        await base.UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.tmpartsustituto");
    }
}
