/*
 * Reads rows from a remote database through a second unit of work and returns them as track
 * objects for synchronization. GetRemoteTable picks a per-entity fetch method by the exact name of
 * the local entity type. It passes that method the last sync date, and the type name and date
 * alone decide what comes back. Each fetch method builds a LINQ filter on timestamp columns such
 * as fcreo, fupdate or factualizocosto. It runs the filter without change tracking on RemoteUoW.DC
 * and clones every row into its Track type with CloneTo. Some fetch methods return the whole table
 * when the date equals DateTimeFormats.DateFromMinimum, while the rest always apply their filter.
 */
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;
using ERP.Integration.EntitiesTrack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Fennetix.Common.Serialization;
using ERP.Integration.Core;
using Fennetix.Common.Core.FormatStrings;

namespace ERP.Sales.POS.Synchronization
{
    public partial class POSIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// Remote data context behind every GetRemote method and GetServerDateTime; it is separate
        /// from the unit of work handed to the base class.
        /// </summary>
        public UnitOfWorkEF RemoteUoW { get; set; }

        /// <summary>
        /// The local unit of work and the factory delegate go straight to IntegrationModelBase;
        /// only the remote unit of work is kept here, and it is required.
        /// </summary>
        public POSIntegrationModel(UnitOfWorkEF uow, Func<UnitOfWorkEF> delegateCreateUoWEFDC, UnitOfWorkEF remoteUoW) : base(uow, delegateCreateUoWEFDC)
        {
            // Assigned before the null check, but because the constructor then throws on null, no
            // constructed instance ever holds a null RemoteUoW.
            RemoteUoW = remoteUoW;
            if (remoteUoW == null)
            {
                throw new ArgumentNullException("remoteUoW", "No se especificó el parametro");
            }
        }
        /// <summary>
        /// Server time is asked of the remote data context, not the local one, so the value
        /// reflects the remote side's clock.
        /// </summary>
        public override DateTime GetServerDateTime()
        {
            return RemoteUoW.DC.GetDateTime();
        }

        /// <summary>
        /// Dispatch compares localType.Name with case-sensitive, exact string equality, so a type
        /// whose name differs even in casing falls through to the exception at the end. Example:
        /// localType = typeof(marca) matches the "marca" branch, calls
        /// GetRemoteMarcas(last_Sync_Date) and returns a List&lt;marcaTrack&gt;, which the caller
        /// must request as TRemote.
        /// </summary>
        public override async Task<List<TRemote>> GetRemoteTable<TLocal, TRemote>(Type localType, List<TLocal> localEntities,
            bool changesOnly, int last_Sync_Version, DateTime last_Sync_Date)
        {
            // Held as object because every branch yields a differently typed list; the single cast
            // at the end turns it into the caller's TRemote list.
            object resultObject = null;
            // The company record ignores the sync date entirely and is always fetched in full as a
            // single row.
            if (localType.Name.Equals("empresa"))// empresa
            {
                resultObject = await this.GetRemoteEmpresa();
            }
            else if (localType.Name.Equals("areadatos"))
            {
                // From here on every branch forwards only last_Sync_Date; whether the fetch
                // honours the DateFromMinimum full-load marker depends on the method called.
                resultObject = await this.GetRemoteAreaDatos(last_Sync_Date);
            }
            else if (localType.Name.Equals("cuenta"))
            {
                resultObject = await this.GetRemoteCuentas(last_Sync_Date);
            }
            else if (localType.Name.Equals("ctas"))
            {
                // GetRemoteCtas has no full-load branch, so even with DateFromMinimum its
                // fcreo/fupdate comparison still runs in the query.
                resultObject = await this.GetRemoteCtas(last_Sync_Date);
            }
            else if (localType.Name.Equals("concepto"))
            {
                resultObject = await this.GetRemoteConceptos(last_Sync_Date);
            }
            else if (localType.Name.Equals("grupoctas"))
            {
                resultObject = await this.GetRemoteGrupoCtas(last_Sync_Date);
            }
            else if (localType.Name.Equals("artgrupoctasvigencia"))
            {
                // This entity is filtered on factualizocosto or fupdate rather than fcreo, and
                // always filtered.
                resultObject = await this.GetRemoteArtGrupoCtasVigencias(last_Sync_Date);
            }
            else if (localType.Name.Equals("grupoctasfideprograma"))
            {
                resultObject = await this.GetRemoteGrupoCtasFideProgramas(last_Sync_Date);
            }
            else if (localType.Name.Equals("ctasingredev"))
            {
                resultObject = await this.GetRemoteCtasIngreDevs(last_Sync_Date);
            }
            else if (localType.Name.Equals("paramconfig"))
            {
                resultObject = await this.GetRemoteParamconfigs(last_Sync_Date);
            }
            else if (localType.Name.Equals("periodos"))
            {
                resultObject = await this.GetRemotePeriodos(last_Sync_Date);
            }
            else if (localType.Name.Equals("permisoapp"))
            {
                // "permisoapp" and "permiso" cannot shadow each other because Equals needs the
                // whole name to match, so the order of these two branches does not matter.
                resultObject = await this.GetRemotePermisoapps(last_Sync_Date);
            }
            else if (localType.Name.Equals("permiso"))
            {
                resultObject = await this.GetRemotePermisos(last_Sync_Date);
            }
            else if (localType.Name.Equals("usuario"))
            {
                resultObject = await this.GetRemoteUsuarios(last_Sync_Date);
            }
            else if (localType.Name.Equals("marca"))
            {
                resultObject = await this.GetRemoteMarcas(last_Sync_Date);
            }
            else if (localType.Name.Equals("linea"))
            {
                resultObject = await this.GetRemoteLineas(last_Sync_Date);
            }
            else if (localType.Name.Equals("grupo"))
            {
                resultObject = await this.GetRemoteGrupos(last_Sync_Date);
            }
            else if (localType.Name.Equals("articulobase"))
            {
                resultObject = await this.GetRemoteArticuloBases(last_Sync_Date);
            }
            else if (localType.Name.Equals("articulo"))
            {
                resultObject = await this.GetRemoteArticulos(last_Sync_Date);
            }
            else if (localType.Name.Equals("artkit"))
            {
                resultObject = await this.GetRemoteArtKits(last_Sync_Date);
            }
            else if (localType.Name.Equals("codbar"))
            {
                resultObject = await this.GetRemoteCodBars(last_Sync_Date);
            }
            else if (localType.Name.Equals("presentacion"))
            {
                resultObject = await this.GetRemotePresentaciones(last_Sync_Date);
            }
            else if (localType.Name.Equals("artcostoarticulo"))
            {
                resultObject = await this.GetRemoteArtCostoArticulos(last_Sync_Date);
            }
            else if (localType.Name.Equals("listprecio"))
            {
                resultObject = await this.GetRemoteListPrecios(last_Sync_Date);
            }
            else if (localType.Name.Equals("precio"))
            {
                resultObject = await this.GetRemotePrecios(last_Sync_Date);
            }
            else if (localType.Name.Equals("grupopromo"))
            {
                resultObject = await this.GetRemoteGrupoPromos(last_Sync_Date);
            }
            else if (localType.Name.Equals("promocion"))
            {
                resultObject = await this.GetRemotePromociones(last_Sync_Date);
            }
            else if (localType.Name.Equals("artspromo"))
            {
                resultObject = await this.GetRemoteArtPromos(last_Sync_Date);
            }
            else if (localType.Name.Equals("condicionpromo"))
            {
                resultObject = await this.GetRemoteCondicionPromos(last_Sync_Date);
            }
            else if (localType.Name.Equals("limitepromo"))
            {
                resultObject = await this.GetRemoteLimitePromos(last_Sync_Date);
            }
            else if (localType.Name.Equals("bodega"))
            {
                resultObject = await this.GetRemoteBodegas(last_Sync_Date);
            }
            else if (localType.Name.Equals("ccosto"))
            {
                resultObject = await this.GetRemoteCcostos(last_Sync_Date);
            }
            else if (localType.Name.Equals("dpto"))
            {
                resultObject = await this.GetRemoteDptos(last_Sync_Date);
            }
            else if (localType.Name.Equals("ciudad"))
            {
                resultObject = await this.GetRemoteCiudades(last_Sync_Date);
            }
            else if (localType.Name.Equals("tercerobase"))
            {
                resultObject = await this.GetRemoteTercerosBases(last_Sync_Date);
            }
            else if (localType.Name.Equals("tercero"))
            {
                resultObject = await this.GetRemoteTerceros(last_Sync_Date);
            }
            else if (localType.Name.Equals("cliente"))
            {
                resultObject = await this.GetRemoteClientes(last_Sync_Date);
            }
            else if (localType.Name.Equals("grupoter"))
            {
                resultObject = await this.GetRemoteGrupoTers(last_Sync_Date);
            }
            else if (localType.Name.Equals("tergrupo"))
            {
                resultObject = await this.GetRemoteTerGrupos(last_Sync_Date);
            }
            else if (localType.Name.Equals("fpago"))
            {
                resultObject = await this.GetRemoteFpagos(last_Sync_Date);
            }
            else if (localType.Name.Equals("condipago"))
            {
                resultObject = await this.GetRemoteCondiPagos(last_Sync_Date);
            }
            else if (localType.Name.Equals("tarete"))
            {
                resultObject = await this.GetRemoteTaRetes(last_Sync_Date);
            }
            else if (localType.Name.Equals("tariva"))
            {
                resultObject = await this.GetRemoteTarivas(last_Sync_Date);
            }
            else if (localType.Name.Equals("tarica"))
            {
                resultObject = await this.GetRemoteTaricas(last_Sync_Date);
            }
            else if (localType.Name.Equals("tarbomb"))
            {
                resultObject = await this.GetRemoteTarbombs(last_Sync_Date);
            }
            else if (localType.Name.Equals("tipodoc"))
            {
                resultObject = await this.GetRemoteTipodocs(last_Sync_Date);
            }
            else if (localType.Name.Equals("tipodocgrupo"))
            {
                resultObject = await this.GetRemoteTipodocGrupos(last_Sync_Date);
            }
            else if (localType.Name.Equals("grupoimpto"))
            {
                resultObject = await this.GetRemoteGrupoImpto(last_Sync_Date);
            }
            else if (localType.Name.Equals("grupoimptodetalle"))
            {
                resultObject = await this.GetRemoteGrupoImptoDetalle(last_Sync_Date);
            }
            else
            {
                // Any entity type without a branch here stops the synchronization with a plain
                // Exception whose message carries the unmatched type name.
                throw new Exception("La sincronización de la entidad no se ha configurado. Entidad.: " + localType.Name + ". Sincronizacion Base.");
            }

            // Direct cast: if TRemote is not exactly the Track type produced by the chosen branch
            // (for example typeof(marca) with TRemote other than marcaTrack), an
            // InvalidCastException is thrown here.
            return (List<TRemote>)resultObject;
        }
        /// <summary>
        /// Shared fetch used by most entity methods: the Where clause is translated into the remote
        /// query, the rows are materialized with ToListAsync, and only then are they cloned in
        /// memory into TTrack instances.
        /// </summary>
        public async Task<List<TTrack>> GetRemoteGenerics<TEntity, TTrack>(Expression<Func<TEntity, bool>> timestampFilter)
            where TEntity : class where TTrack : new()
        {
            if (timestampFilter == null)
            {
                // A null filter becomes a match-all predicate, so callers may pass null to load
                // the whole table.
                timestampFilter = t => true;
            }
            // AsNoTracking keeps the fetched rows out of the remote context's change tracker, so
            // the remote unit of work does not track or save anything read here.
            return (await RemoteUoW.DC.Set<TEntity>().AsNoTracking().Where(timestampFilter).ToListAsync()).AsEnumerable().CloneTo<TTrack>().ToList();
        }

        public async Task<List<empresaTrack>> GetRemoteEmpresa()
        {
            // SingleAsync requires exactly one company row with id 0; zero or several matches
            // throw instead of returning an empty or longer list, so the result always has exactly
            // one element.
            var item1 = (await RemoteUoW.DC.empresa.AsNoTracking().SingleAsync(t => t.id == 0)).CloneTo<empresaTrack>();

            return new List<empresaTrack>() { item1 };
        }
        public async Task<List<areadatosTrack>> GetRemoteAreaDatos(DateTime lastDateSync)
        {
            // Starts as match-all; it stays that way only when lastDateSync equals
            // DateTimeFormats.DateFromMinimum, which is treated as a request for the full table.
            Expression<Func<areadatos, bool>> timestampFilter = t => true;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // A row passes if it was created or last updated at or after the sync date; a row
                // created long ago but updated since still comes through via the fupdate test.
                timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }

            // Same query shape as GetRemoteGenerics, written inline against the typed areadatos
            // set.
            return (await RemoteUoW.DC.areadatos.AsNoTracking().Where(timestampFilter).ToListAsync()).AsEnumerable().CloneTo<areadatosTrack>().ToList();
        }
        public async Task<List<cuentaTrack>> GetRemoteCuentas(DateTime lastDateSync)
        {
            Expression<Func<cuenta, bool>> timestampFilter = t => true;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Same full-load marker and fcreo/fupdate filter pattern as GetRemoteAreaDatos,
                // delegated to GetRemoteGenerics.
                timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }
            return await this.GetRemoteGenerics<cuenta, cuentaTrack>(timestampFilter);
        }
        public async Task<List<ctasTrack>> GetRemoteCtas(DateTime lastDateSync)
        {
            // No DateFromMinimum check here: the timestamp comparison is always part of the query.
            Expression<Func<ctas, bool>> timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            return await this.GetRemoteGenerics<ctas, ctasTrack>(timestampFilter);
        }
        public async Task<List<conceptoTrack>> GetRemoteConceptos(DateTime lastDateSync)
        {
            Expression<Func<concepto, bool>> timestampFilter = t => true;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }
            return await this.GetRemoteGenerics<concepto, conceptoTrack>(timestampFilter);
        }
        public async Task<List<grupoctasTrack>> GetRemoteGrupoCtas(DateTime lastDateSync)
        {
            Expression<Func<grupoctas, bool>> timestampFilter = t => true;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }
            return await this.GetRemoteGenerics<grupoctas, grupoctasTrack>(timestampFilter);
        }
        public async Task<List<artgrupoctasvigenciaTrack>> GetRemoteArtGrupoCtasVigencias(DateTime lastDateSync)
        {
            
            // Uses factualizocosto in place of fcreo, and is applied unconditionally with no
            // full-load case.
            Expression<Func<artgrupoctasvigencia, bool>> timestampFilter = t => t.factualizocosto >= lastDateSync || t.fupdate >= lastDateSync;

            return (await RemoteUoW.DC.artgrupoctasvigencia.AsNoTracking().Where(timestampFilter).ToListAsync()).AsEnumerable().CloneTo<artgrupoctasvigenciaTrack>().ToList();
        }
        public async Task<List<grupoctasfideprogramaTrack>> GetRemoteGrupoCtasFideProgramas(DateTime lastDateSync)
        {
            Expression<Func<grupoctasfideprograma, bool>> timestampFilter = t => true;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Only fupdate is consulted here; fcreo plays no part in choosing rows for this
                // entity.
                timestampFilter = t => t.fupdate >= lastDateSync;
            }
            return await this.GetRemoteGenerics<grupoctasfideprograma, grupoctasfideprogramaTrack>(timestampFilter);
        }
        public async Task<List<ctasingredevTrack>> GetRemoteCtasIngreDevs(DateTime lastDateSync)
        {
            Expression<Func<ctasingredev, bool>> timestampFilter = t => true;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Same fupdate-only rule as GetRemoteGrupoCtasFideProgramas, with a full load on
                // DateFromMinimum.
                timestampFilter = t => t.fupdate >= lastDateSync;
            }
            return await this.GetRemoteGenerics<ctasingredev, ctasingredevTrack>(timestampFilter);
        }
        public async Task<List<paramconfigTrack>> GetRemoteParamconfigs(DateTime lastDateSync)
        {
            Expression<Func<paramconfig, bool>> timestampFilter = t => true;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Full table on DateFromMinimum; otherwise rows created or updated at or after the
                // date.
                timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }
            return await this.GetRemoteGenerics<paramconfig, paramconfigTrack>(timestampFilter);
        }
        public async Task<List<periodosTrack>> GetRemotePeriodos(DateTime lastDateSync)
        {
            Expression<Func<periodos, bool>> timestampFilter = t => true;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Same created-or-updated filter, with the full-load case for DateFromMinimum.
                timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }
            return await this.GetRemoteGenerics<periodos, periodosTrack>(timestampFilter);
        }
        public async Task<List<permisoappTrack>> GetRemotePermisoapps(DateTime lastDateSync)
        {
            // Always filtered, and only by fupdate; there is no full-load branch for this entity.
            Expression<Func<permisoapp, bool>> timestampFilter = t => t.fupdate >= lastDateSync;
            return await this.GetRemoteGenerics<permisoapp, permisoappTrack>(timestampFilter);
        }
        public async Task<List<permisoTrack>> GetRemotePermisos(DateTime lastDateSync)
        {
            

            // Always filtered by fupdate alone, like GetRemotePermisoapps.
            Expression<Func<permiso, bool>> timestampFilter = t => t.fupdate >= lastDateSync;

            return await this.GetRemoteGenerics<permiso, permisoTrack>(timestampFilter);
        }
        public async Task<List<usuarioTrack>> GetRemoteUsuarios(DateTime lastDateSync)
        {
            Expression<Func<usuario, bool>> timestampFilter = t => true;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Users follow the full-load-or-created/updated pattern through GetRemoteGenerics.
                timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }
            return await this.GetRemoteGenerics<usuario, usuarioTrack>(timestampFilter);
        }
        public async Task<List<marcaTrack>> GetRemoteMarcas(DateTime lastDateSync)
        {
            Expression<Func<marca, bool>> timestampFilter = t => true;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Same pattern as the other catalog fetches: full table on DateFromMinimum,
                // otherwise fcreo or fupdate at or after the date.
                timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }
            return await this.GetRemoteGenerics<marca, marcaTrack>(timestampFilter);
        }
        public async Task<List<lineaTrack>> GetRemoteLineas(DateTime lastDateSync)
        {
            Expression<Func<linea, bool>> timestampFilter = t => true;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Full-load marker and created-or-updated filter, as for marca.
                timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }
            return await this.GetRemoteGenerics<linea, lineaTrack>(timestampFilter);
        }
        public async Task<List<grupoTrack>> GetRemoteGrupos(DateTime lastDateSync)
        {
            Expression<Func<grupo, bool>> timestampFilter = t => true;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Full-load marker and created-or-updated filter, as for marca and linea.
                timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }
            return await this.GetRemoteGenerics<grupo, grupoTrack>(timestampFilter);
        }
        public async Task<List<articulobaseTrack>> GetRemoteArticuloBases(DateTime lastDateSync)
        {
            // Always filtered by fcreo or fupdate, with no full-load branch, and queried directly
            // on the articulobase set.
            Expression<Func<articulobase, bool>> timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            return (await RemoteUoW.DC.articulobase.AsNoTracking().Where(timestampFilter).ToListAsync()).AsEnumerable().CloneTo<articulobaseTrack>().ToList();
        }
        public async Task<List<articuloTrack>> GetRemoteArticulos(DateTime lastDateSync)
        {
            // Same unconditional fcreo/fupdate filter as GetRemoteArticuloBases, applied to the
            // articulo set.
            Expression<Func<articulo, bool>> timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            return (await RemoteUoW.DC.articulo.AsNoTracking().Where(timestampFilter).ToListAsync()).AsEnumerable().CloneTo<articuloTrack>().ToList();
        }
        public async Task<List<artkitTrack>> GetRemoteArtKits(DateTime lastDateSync)
        {
            // Always filtered, and only by fupdate.
            Expression<Func<artkit, bool>> timestampFilter = t => t.fupdate >= lastDateSync;

            return (await RemoteUoW.DC.artkit.AsNoTracking().Where(timestampFilter).ToListAsync()).AsEnumerable().CloneTo<artkitTrack>().ToList();
        }
        public async Task<List<artcostoarticuloTrack>> GetRemoteArtCostoArticulos(DateTime lastDateSync)
        {
            // Always filtered by fupdate alone, like GetRemoteArtKits.
            Expression<Func<artcostoarticulo, bool>> timestampFilter = t => t.fupdate >= lastDateSync;

            return (await RemoteUoW.DC.artcostoarticulo.AsNoTracking().Where(timestampFilter).ToListAsync()).AsEnumerable().CloneTo<artcostoarticuloTrack>().ToList();
        }
        public async Task<List<codbarTrack>> GetRemoteCodBars(DateTime lastDateSync)
        {
            // Always filtered by fcreo or fupdate; barcodes have no full-load case.
            Expression<Func<codbar, bool>> timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;

            return (await RemoteUoW.DC.codbar.AsNoTracking().Where(timestampFilter).ToListAsync()).AsEnumerable().CloneTo<codbarTrack>().ToList();
        }
        public async Task<List<presentacionTrack>> GetRemotePresentaciones(DateTime lastDateSync)
        {
            // Always filtered by fcreo or fupdate, with no DateFromMinimum shortcut.
            Expression<Func<presentacion, bool>> timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            return (await RemoteUoW.DC.presentacion.AsNoTracking().Where(timestampFilter).ToListAsync()).AsEnumerable().CloneTo<presentacionTrack>().ToList();
        }
        public async Task<List<listprecioTrack>> GetRemoteListPrecios(DateTime lastDateSync)
        {
            Expression<Func<listprecio, bool>> timestampFilter = t => true;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Price lists, unlike the prices below, get the full-load case for
                // DateFromMinimum.
                timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }
            return await this.GetRemoteGenerics<listprecio, listprecioTrack>(timestampFilter);
        }
        public async Task<List<precioTrack>> GetRemotePrecios(DateTime lastDateSync)
        {
            // Prices are always filtered, on factualizocosto or fupdate, matching the rule used
            // for artgrupoctasvigencia.
            Expression<Func<precio, bool>> timestampFilter = t => t.factualizocosto >= lastDateSync || t.fupdate >= lastDateSync;
            return (await RemoteUoW.DC.precio.AsNoTracking().Where(timestampFilter).ToListAsync()).AsEnumerable().CloneTo<precioTrack>().ToList();
        }
        public async Task<List<grupopromoTrack>> GetRemoteGrupoPromos(DateTime lastDateSync)
        {
            Expression<Func<grupopromo, bool>> timestampFilter = t => true;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Full table on DateFromMinimum; otherwise rows created or updated at or after the
                // date.
                timestampFilter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
            }
            return await this.GetRemoteGenerics<grupopromo, grupopromoTrack>(timestampFilter);
        }
        public async Task<List<promocionTrack>> GetRemotePromociones(DateTime lastDateSync)
        {
            // Promotions are always filtered, and only by fupdate.
            Expression<Func<promocion, bool>> timestampFilter = t => t.fupdate >= lastDateSync; 
            return (await RemoteUoW.DC.promocion.AsNoTracking().Where(timestampFilter).ToListAsync()).AsEnumerable().CloneTo<promocionTrack>().ToList();
        }
        public async Task<List<artspromoTrack>> GetRemoteArtPromos(DateTime lastDateSync)
        {
            // Promotion articles are always filtered by fupdate alone, queried directly on the
            // artspromo set.
            Expression<Func<artspromo, bool>> timestampFilter = t => t.fupdate >= lastDateSync;
            return (await RemoteUoW.DC.artspromo.AsNoTracking().Where(timestampFilter).ToListAsync()).AsEnumerable().CloneTo<artspromoTrack>().ToList();
        }
    }
}
