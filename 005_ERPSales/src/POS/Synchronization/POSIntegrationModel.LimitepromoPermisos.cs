/*
 * Reads promotion limits, app permissions and user permissions from the remote database for
 * synchronization. Each method picks a filter based on lastDateSync, fetches matching rows as
 * Track objects through GetRemoteGenerics, and on incremental runs appends markers for rows
 * deleted since that date. When lastDateSync equals DateFromMinimum, the call is treated as a full
 * load. A full load reads no deletion log, and the two permission methods narrow which rows they
 * fetch.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Core.Extensions.Collections;
using ERP.BLL.Core;
using ERP.BLL.WCF;
using ERP.Constants;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using ERP.Synchronization;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using ERP.Sales.POS.Synchronization.Extensions;
using ERP.Synchronization.ConectionStatus;
using ERP.Integration.Core;

namespace ERP.Sales.POS.Synchronization;

public partial class POSIntegrationModel : IntegrationModelBase
{

    /// <summary>
    /// Obtiene las promociones con un tope remotamente
    /// </summary>
    /// <param name="lastDateSync"></param>
    private async Task<List<limitepromoTrack>> GetLocalRemotedIdLimitepromoAsync(DateTime lastDateSync)
    {
        // The default filter accepts every row and is kept when lastDateSync equals
        // DateFromMinimum.
        Expression<Func<limitepromo, bool>> filterUpdateLimitepromos = t => true;

        if (lastDateSync != Fennetix.Common.Core.FormatStrings.DateTimeFormats.DateFromMinimum)
        {
            // On an incremental sync, a row created before lastDateSync but updated after it still
            // passes through its fupdate value.
            filterUpdateLimitepromos = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
        }

        var limitepromoList = await GetRemoteGenerics<limitepromo, limitepromoTrack>(filterUpdateLimitepromos);

        if (lastDateSync != Fennetix.Common.Core.FormatStrings.DateTimeFormats.DateFromMinimum)
        {
            // Deleted rows no longer show up in the remote table. Their ids are read instead from
            // the deletion log, filtered by event time and matched on the entity type's class
            // name.
            var eliminadosLimitepromosList = await RemoteUoW.DC.__trackentitiesdeleted
                .Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(limitepromo).Name)
                .Select(t => t.idint)
                .ToListAsync();

            // Each deleted id becomes a track that carries only id and IdToDelete, so the row is
            // marked for removal instead of being treated as data.
            var eliminadosLimitepromos = eliminadosLimitepromosList.Select(r => new limitepromoTrack() { id = r.Value, IdToDelete = r }).ToList();

            // The deletion markers are combined with the changed rows, so the caller receives
            // updates and deletions in one list.
            limitepromoList = limitepromoList.Union(eliminadosLimitepromos).ToList();
        }

        return limitepromoList;
    }

    /// <summary>
    /// Obtiene los permisos de app remotamente
    /// </summary>
    /// <param name="lastDateSync"></param>
    private async Task<List<permisoappTrack>> GetLogPermisoAppAsync(DateTime lastDateSync)
    {
        Expression<Func<permisoapp, bool>> filterUpdatepermisos = t => true;

        if (lastDateSync != Fennetix.Common.Core.FormatStrings.DateTimeFormats.DateFromMinimum)
        {
            filterUpdatepermisos = t =>
            (t.fcreo >= lastDateSync || t.fupdate >= lastDateSync);
        }
        else
        {
            // On a full load, this query is left unexecuted and composed into the filter. It
            // leaves out permissions whose roleID equals the name of a disabled user.
            var disableUserNames = RemoteUoW.DC.usuario.Where(t => t.deshabilitado == true).Select(t => t.nombre);
            filterUpdatepermisos = t => !disableUserNames.Contains(t.roleID);
        }

        var permisoAppList = await GetRemoteGenerics<permisoapp, permisoappTrack>(filterUpdatepermisos);

        if (lastDateSync != Fennetix.Common.Core.FormatStrings.DateTimeFormats.DateFromMinimum)
        {
            var eliminadosPermisoApp = await RemoteUoW.DC.__trackentitiesdeleted
                .Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(permisoapp).Name)
                .Select(t => t.idint)
                .ToListAsync();

            // These are deletion markers for app permissions, built the same way as for promotion
            // limits.
            var eliminados = eliminadosPermisoApp.Select(r => new permisoappTrack() { id = r.Value, IdToDelete = r }).ToList();

            permisoAppList = permisoAppList.Union(eliminados).ToList();
        }

        return permisoAppList;
    }

    /// <summary>
    /// Obtiene los permisos de usuario remotamente
    /// </summary>
    /// <param name="lastDateSync"></param>
    private async Task<List<permisoTrack>> GetPermisoAsync(DateTime lastDateSync)
    {
        Expression<Func<permiso, bool>> filterUpdatepermisoapps = t => true;

        if (lastDateSync != Fennetix.Common.Core.FormatStrings.DateTimeFormats.DateFromMinimum)
        {
            filterUpdatepermisoapps = t => t.fcreo >= lastDateSync
            || t.fupdate >= lastDateSync;
        }
        else
        {
            // On a full load, only permissions with no usuario, or with neither idrol nor
            // idusuario set, are fetched.
            filterUpdatepermisoapps = t => t.usuario == null || (t.idrol == null && t.idusuario == null);
        }

        var permisoList = await GetRemoteGenerics<permiso, permisoTrack>(filterUpdatepermisoapps);

        if (lastDateSync != Fennetix.Common.Core.FormatStrings.DateTimeFormats.DateFromMinimum)
        {
            var eliminadosLimitepromos = await RemoteUoW.DC.__trackentitiesdeleted
                .Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(permiso).Name)
                .Select(t => t.idint)
                .ToListAsync();

            // Deleted permission ids become removal markers, using the same pattern as the other
            // two methods.
            var eliminados = eliminadosLimitepromos.Select(r => new permisoTrack() { id = r.Value, IdToDelete = r }).ToList();

            permisoList = permisoList.Union(eliminados).ToList();
        }

        return permisoList;
    }

}
