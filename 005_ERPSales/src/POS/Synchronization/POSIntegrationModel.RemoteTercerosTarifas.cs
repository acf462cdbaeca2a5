/*
 * Reads synchronization data from RemoteUoW.DC and returns it as lists of the matching
 * Integration.EntitiesTrack types, one public method per entity. Each method takes lastDateSync:
 * when it equals DateTimeFormats.DateFromMinimum the call is a full load, otherwise it is an
 * incremental load of rows whose fcreo or fupdate is at or after that moment. Most methods build
 * that filter as an expression and hand it to the base GetRemoteGenerics. Methods whose entities
 * record deletions first call GetIdsForDelete, add those ids to the incremental filter and append
 * one IdToDelete stub per id to the result. GetRemoteTerceros, GetRemoteGrupoImpto and
 * GetRemoteGrupoImptoDetalle query the remote set directly and convert the rows with CloneTo.
 */
using Microsoft.EntityFrameworkCore;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Entities;
using Fennetix.Common.Core.FormatStrings;
using ERP.Constants;
using ERP.Integration.Core;
using Fennetix.Common.Core.Settings;
using ERP.Logic.Tools;
using Fennetix.Common.Serialization;

namespace ERP.Sales.POS.Synchronization
{
    public partial class POSIntegrationModel : IntegrationModelBase
    {
        #region GetRemote methods

        /// <summary>
        /// Returns changed condicionpromo rows plus a delete stub per pending id. In incremental
        /// mode an id pending delete can appear twice: once as the fetched row, if the remote row
        /// still exists, and once as the appended stub.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.condicionpromoTrack>> GetRemoteCondicionPromos(DateTime lastDateSync)
        {
            // A filter that accepts every row is the full-load default; it is replaced only in
            // incremental mode.
            System.Linq.Expressions.Expression<Func<condicionpromo, bool>> whereCondition = t => true;

            // The ids are fetched before the filter is built because the incremental lambda
            // captures this collection. The lookup key is the entity class constant plus the full
            // type name of the track type, so the name must match whatever recorded the deletions.
            var idsForDelete = await GetIdsForDelete(EntityClassConstants.Condicionpromo, typeof(Integration.EntitiesTrack.condicionpromoTrack).ToString());

            // The test is exact equality with the sentinel: any other date, even one earlier than
            // it, switches to the incremental filter.
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // The conditions are joined with OR. A row created before lastDateSync but updated
                // after it still matches through fupdate, and a row whose id is pending delete
                // matches even if neither date changed.
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync || idsForDelete.Contains(t.id);
            }

            // The expression is passed unevaluated, so the filter runs inside GetRemoteGenerics'
            // query rather than on rows already in memory.
            var result = await base.GetRemoteGenerics<condicionpromo, Integration.EntitiesTrack.condicionpromoTrack>(whereCondition);

            // Stubs are added in full mode too, since idsForDelete is read in both modes. Each
            // stored id must convert through the explicit int cast or building the stub fails.
            result.AddRange(idsForDelete.Select(p => new Integration.EntitiesTrack.condicionpromoTrack { id = (int)p, IdToDelete = p }));

            return result;
        }

        /// <summary>
        /// Same flow as GetRemoteCondicionPromos, applied to limitepromo with int keys.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.limitepromoTrack>> GetRemoteLimitePromos(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<limitepromo, bool>> whereCondition = t => true;

            var idsForDelete = await GetIdsForDelete(EntityClassConstants.Limitepromo, typeof(Integration.EntitiesTrack.limitepromoTrack).ToString());

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync || idsForDelete.Contains(t.id);
            }

            var result = await base.GetRemoteGenerics<limitepromo, Integration.EntitiesTrack.limitepromoTrack>(whereCondition);

            // Each pending id becomes a stub whose id and IdToDelete both carry that key.
            result.AddRange(idsForDelete.Select(p => new Integration.EntitiesTrack.limitepromoTrack { id = (int)p, IdToDelete = p }));

            return result;
        }

        /// <summary>
        /// No deletion lookup is made here, so a bodega removed remotely is not reported by this
        /// method, only created or updated ones.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.bodegaTrack>> GetRemoteBodegas(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<bodega, bool>> whereCondition = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }

            return await GetRemoteGenerics<bodega, Integration.EntitiesTrack.bodegaTrack>(whereCondition);
        }

        /// <summary>
        /// Same date-only flow as GetRemoteBodegas, applied to ccosto.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.ccostoTrack>> GetRemoteCcostos(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<ccosto, bool>> whereCondition = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }

            return await GetRemoteGenerics<ccosto, Integration.EntitiesTrack.ccostoTrack>(whereCondition);
        }
        /// <summary>
        /// Same date-only flow, applied to dpto.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.dptoTrack>> GetRemoteDptos(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<dpto, bool>> whereCondition = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }

            return await GetRemoteGenerics<dpto, Integration.EntitiesTrack.dptoTrack>(whereCondition);
        }
        /// <summary>
        /// Same date-only flow, applied to ciudad.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.ciudadTrack>> GetRemoteCiudades(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<ciudad, bool>> whereCondition = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }

            return await GetRemoteGenerics<ciudad, Integration.EntitiesTrack.ciudadTrack>(whereCondition);
        }

        /// <summary>
        /// Deletion-aware like GetRemoteCondicionPromos, but the tercerobase key is long, so the
        /// stubs cast each id to long.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.tercerobaseTrack>> GetRemoteTercerosBases(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<tercerobase, bool>> whereCondition = t => true;

            var idsForDelete = await GetIdsForDelete(EntityClassConstants.Tercerobase, typeof(Integration.EntitiesTrack.tercerobaseTrack).ToString());

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync || idsForDelete.Contains(t.id);
            }

            var result = await base.GetRemoteGenerics<tercerobase, Integration.EntitiesTrack.tercerobaseTrack>(whereCondition);

            // A stored id that does not convert through the long cast makes this projection fail.
            result.AddRange(idsForDelete.Select(p => new Integration.EntitiesTrack.tercerobaseTrack { id = (long)p, IdToDelete = p }));

            return result;
        }
        /// <summary>
        /// Queries tercero directly instead of going through GetRemoteGenerics, so the two modes
        /// use different filters.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.terceroTrack>> GetRemoteTerceros(DateTime lastDateSync)
        {
            List<tercero> result = null;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // The incremental query has no inactivo condition, so a tercero deactivated after
                // lastDateSync is still returned with its new state.
                result = await RemoteUoW.DC.tercero.Where(ter => ter.fcreo >= lastDateSync || ter.fupdate >= lastDateSync).AsNoTracking().ToListAsync();
            }
            else
            {
                // A full load returns only rows with inactivo false; inactive terceros are left
                // out of a first sync.
                result = await RemoteUoW.DC.tercero.Where(ter => ter.inactivo == false).AsNoTracking().ToListAsync();
            }

            // AsNoTracking keeps the context from tracking the rows; CloneTo then maps each
            // tercero into a terceroTrack.
            return result.AsEnumerable().CloneTo<Integration.EntitiesTrack.terceroTrack>().ToList();
        }

        /// <summary>
        /// Deletion-aware like GetRemoteCondicionPromos, with a string key for cliente.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.clienteTrack>> GetRemoteClientes(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<cliente, bool>> whereCondition = t => true;

            var idsForDelete = await GetIdsForDelete(EntityClassConstants.Cliente, typeof(Integration.EntitiesTrack.clienteTrack).ToString());

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync || idsForDelete.Contains(t.id);
            }

            var result = await base.GetRemoteGenerics<cliente, Integration.EntitiesTrack.clienteTrack>(whereCondition);

            // A stub is appended for every deleted key. The key is the text id of clienteTrack.
            result.AddRange(idsForDelete.Select(p => new Integration.EntitiesTrack.clienteTrack { id = (string)p, IdToDelete = p }));

            return result;
        }

        /// <summary>
        /// Same date-only flow, applied to grupoter.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.grupoterTrack>> GetRemoteGrupoTers(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<grupoter, bool>> whereCondition = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }

            return await GetRemoteGenerics<grupoter, Integration.EntitiesTrack.grupoterTrack>(whereCondition);
        }

        /// <summary>
        /// Deletion-aware like GetRemoteCondicionPromos, applied to tergrupo with int keys.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.tergrupoTrack>> GetRemoteTerGrupos(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<tergrupo, bool>> whereCondition = t => true;

            var idsForDelete = await GetIdsForDelete(EntityClassConstants.Tergrupo, typeof(Integration.EntitiesTrack.tergrupoTrack).ToString());

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync || idsForDelete.Contains(t.id);
            }

            var result = await base.GetRemoteGenerics<tergrupo, Integration.EntitiesTrack.tergrupoTrack>(whereCondition);

            // Each pending id is cast to int for the stub's id, while IdToDelete keeps the stored
            // value.
            result.AddRange(idsForDelete.Select(p => new Integration.EntitiesTrack.tergrupoTrack { id = (int)p, IdToDelete = p }));

            return result;
        }

        /// <summary>
        /// Same date-only flow, applied to fpago.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.fpagoTrack>> GetRemoteFpagos(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<fpago, bool>> whereCondition = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }

            return await GetRemoteGenerics<fpago, Integration.EntitiesTrack.fpagoTrack>(whereCondition);
        }

        /// <summary>
        /// Same date-only flow, applied to condipago.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.condipagoTrack>> GetRemoteCondiPagos(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<condipago, bool>> whereCondition = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }

            return await GetRemoteGenerics<condipago, Integration.EntitiesTrack.condipagoTrack>(whereCondition);
        }

        /// <summary>
        /// Same date-only flow, applied to tarete.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.tareteTrack>> GetRemoteTaRetes(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<tarete, bool>> whereCondition = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }

            return await GetRemoteGenerics<tarete, Integration.EntitiesTrack.tareteTrack>(whereCondition);
        }

        /// <summary>
        /// Same date-only flow, applied to tarica.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.taricaTrack>> GetRemoteTaricas(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<tarica, bool>> whereCondition = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }

            return await GetRemoteGenerics<tarica, Integration.EntitiesTrack.taricaTrack>(whereCondition);
        }

        /// <summary>
        /// Same date-only flow, applied to tarbomb.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.tarbombTrack>> GetRemoteTarbombs(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<tarbomb, bool>> whereCondition = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }

            return await GetRemoteGenerics<tarbomb, Integration.EntitiesTrack.tarbombTrack>(whereCondition);
        }

        /// <summary>
        /// Same date-only flow, applied to tariva.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.tarivaTrack>> GetRemoteTarivas(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<tariva, bool>> whereCondition = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }

            return await GetRemoteGenerics<tariva, Integration.EntitiesTrack.tarivaTrack>(whereCondition);
        }

        /// <summary>
        /// Unlike the other methods, even a full load is restricted: only remote tipodoc rows whose
        /// codigo already exists in DC.tipodoc are returned.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.tipodocTrack>> GetRemoteTipodocs(DateTime lastDateSync)
        {
            // The codes are loaded into a list first so the filter can test membership against
            // them. If DC.tipodoc is empty, both filters match nothing and the result is empty.
            var localTipoDocIds = DC.tipodoc.Select(t => t.codigo).ToList();

            System.Linq.Expressions.Expression<Func<tipodoc, bool>> whereCondition = t => localTipoDocIds.Contains(t.codigo);

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // The code restriction is joined with AND, so a changed remote tipodoc whose
                // codigo is not in the list is never fetched.
                whereCondition = t => localTipoDocIds.Contains(t.codigo) && (t.fcreo >= lastDateSync || t.fupdate >= lastDateSync);
            }

            return await GetRemoteGenerics<tipodoc, Integration.EntitiesTrack.tipodocTrack>(whereCondition);
        }

        /// <summary>
        /// Same date-only flow, applied to tipodocgrupo.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.tipodocgrupoTrack>> GetRemoteTipodocGrupos(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<tipodocgrupo, bool>> whereCondition = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }

            return await GetRemoteGenerics<tipodocgrupo, Integration.EntitiesTrack.tipodocgrupoTrack>(whereCondition);
        }

        /// <summary>
        /// Builds a date filter like the other methods, but the query below reads grupoimpto
        /// directly.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.grupoImptoTrack>> GetRemoteGrupoImpto(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<grupoimpto, bool>> whereCondition = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }

            // The read has no Where clause, so it returns every grupoimpto row for either value of
            // lastDateSync.
            var result = await RemoteUoW.DC.grupoimpto.AsNoTracking().ToListAsync();

            // CloneTo maps each grupoimpto into a grupoImptoTrack for the caller.
            return result.AsEnumerable().CloneTo<Integration.EntitiesTrack.grupoImptoTrack>().ToList();
        }

        /// <summary>
        /// Same shape as GetRemoteGrupoImpto, applied to grupoimptodetalle.
        /// </summary>
        public async Task<List<Integration.EntitiesTrack.grupoImptoDetalleTrack>> GetRemoteGrupoImptoDetalle(DateTime lastDateSync)
        {
            System.Linq.Expressions.Expression<Func<grupoimptodetalle, bool>> whereCondition = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                whereCondition = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }

            // Like the grupoimpto read, this has no Where clause and returns every
            // grupoimptodetalle row on each call.
            var result = await RemoteUoW.DC.grupoimptodetalle.AsNoTracking().ToListAsync();

            // Each row is mapped to a grupoImptoDetalleTrack before the list is returned.
            return result.AsEnumerable().CloneTo<Integration.EntitiesTrack.grupoImptoDetalleTrack>().ToList();
        }

        #endregion

    }
}
