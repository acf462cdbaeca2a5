/*
 * Imports item records from the Cafe integration model into the local articulo table, first
 * creating any group rows the items refer to. SynchronizeAsync runs three passes, each saved
 * before the next: top-level groups built from subgroup codes, then child groups keyed by group
 * code and parent code, then items inserted or updated by code. After each group pass the local
 * group list is reloaded from the database, so the next pass can match rows that were just saved.
 * AfterSynchronizeComplete then runs raw SQL that creates and links articulobase rows. Any
 * exception is traced and sets the Failed state instead of propagating.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Synchronization;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using ERP.Integration.Cafe;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.Integration.CafeSync
{
    /// <summary>
    /// Uses the base Synchronizer's unit of work, integration model, Last_Sync_Version, trace and
    /// State. It overrides SynchronizeAsync with its own handling of groups and items.
    /// </summary>
    public class tmpArticulo_synchronizer : Synchronizer<articulo, articuloTrack>
    {

        public tmpArticulo_synchronizer() { }

        protected override void SetupFieldsDontUpdate()
        {
            // codigo is added to FieldsToNotInsert here, not to FieldsToNotUpdate.
            FieldsToNotInsert.Add("codigo");
        }


        public override async Task SynchronizeAsync()
        {
            try
            {
                // If the model is not a CafeIntegrationModel, this cast throws; the catch below
                // then sets State to Failed.
                var _integrationModel = (CafeIntegrationModel)IntegrationModel;

                // Both local tables are loaded whole into memory, and every lookup below is a
                // linear List.Find over these snapshots.
                List<ERP.Entities.grupo> gruposLocales = UOW.GrupoRepo.GetQuery().ToList();
                List<ERP.Entities.articulo> articulosLocales = UOW.ArticuloRepo.GetQuery().ToList();

                List<ERP.Entities.grupo> ListGrupos = new List<grupo>();
                List<tmpArticuloTrack> Articulos = await _integrationModel.GetTmpArticulo(true, Last_Sync_Version);

               

                // Collects the distinct (subgrupo, nomsubgrupo) pairs that have a non-null
                // subgrupo. For example, items with "10"/"DRINKS" and "10"/"DRINK" give two
                // entries with code "10"; the loop below keeps only the first.
                var GruposARevisar = Articulos.Select(a => new { a.subgrupo, a.nomsubgrupo })
                              .GroupBy(gru => new { gru.subgrupo, gru.nomsubgrupo }).Select(a => new { a, a.Key.subgrupo, a.Key.nomsubgrupo }).Where(f => f.subgrupo != null)
                              .Select(a => new { a.subgrupo, a.nomsubgrupo, Grupo = a.a }).ToList();

                // Collects the distinct (grupoID, subgrupo, nomgrupo) combinations; the chained
                // Selects only flatten the grouping key into the fields used below.
                var GruposHijos = Articulos.Select(a => new { a.grupoID, a.subgrupo, a.nomgrupo })
                         .GroupBy(gru => new { gru.grupoID, gru.subgrupo, gru.nomgrupo }).Select(Grupo => new { Grupo, Grupo.Key.grupoID }).Select(a => new { a, a.Grupo.Key.subgrupo }).Select(a => new { a, a.a.Grupo.Key.nomgrupo }).Select(a => new { a.a.a.grupoID, a.a.subgrupo, a.nomgrupo, a.a.a.Grupo }).Where(f => ((f.subgrupo == null || string.IsNullOrEmpty(f.subgrupo.Trim())) & f.grupoID != null) || f.grupoID != "")
                         .Select(a => new { a.grupoID, a.subgrupo, a.nomgrupo, Grupo = a.Grupo }).ToList();

                foreach (var art in GruposARevisar)
                {
                    grupo gru = new grupo();
                    // Every group and item this class creates gets empresaID 0.
                    gru.empresaID = 0;
                    gru.nombre = art.nomsubgrupo;
                    gru.codigo = art.subgrupo;
                    gru.grupopadre = null;
                    ERP.Entities.grupo gru1 = gruposLocales.Find(delegate (ERP.Entities.grupo f) { return f.codigo == art.subgrupo; });
                    ERP.Entities.grupo gru2 = ListGrupos.Find(delegate (ERP.Entities.grupo f) { return f.codigo == art.subgrupo; });
                    // A code is checked against both the database snapshot and the groups added in
                    // this pass, so a code seen twice creates only one row.
                    if (gru1 == null & gru2 == null)
                    {
                        ListGrupos.Add(gru);
                        UOW.GrupoRepo.Add(gru);
                    }
                }


                // The top-level groups are saved and the snapshot is reloaded, so the child pass
                // sees them in gruposLocales.
                await UOW.GrupoRepo.BulkSaveChangesAsync(false);
                List<ERP.Entities.grupo> ListGruposPadres = new List<grupo>();
                gruposLocales = UOW.GrupoRepo.GetQuery().ToList();

                foreach (var art in GruposHijos)
                {
                    // codigopadre is a composite code: it joins Right(4) of the space-stripped
                    // grupoID and Right(4) of the space-stripped subgrupo. It is used only when
                    // grupoID already exists as a code.
                    string codigopadre = null;
                    if (art.subgrupo != null)
                    {
                        if (art.grupoID != null && art.subgrupo != null)
                        {
                            codigopadre = art.grupoID.Replace(" ", "").Right(4) + art.subgrupo.Replace(" ", "").Right(4);
                        }
                        if (art.grupoID != null && art.subgrupo == null)
                        {
                            codigopadre = art.grupoID.Replace(" ", "").Right(4);
                        }
                        if (art.grupoID == null && art.subgrupo != null)
                        {
                            codigopadre = art.subgrupo.Replace(" ", "").Right(4);
                        }

                        var grupoID = art.grupoID;
                        var grupopadre = art.subgrupo;

                        // The candidate row takes grupoID as its code and the subgroup code as its
                        // parent code.
                        grupo gru = new grupo();
                        gru.empresaID = 0;
                        gru.codigo = grupoID;
                        gru.grupopadre = grupopadre;
                        gru.nombre = art.nomgrupo;

                        ERP.Entities.grupo gru1 = gruposLocales.Find(delegate (ERP.Entities.grupo f) { return f.codigo == grupoID; });
                        ERP.Entities.grupo gru2 = ListGruposPadres.Find(delegate (ERP.Entities.grupo f) { return f.codigo == grupoID; });


                        // The row is added under grupoID only if that code is in neither the
                        // database snapshot nor this pass's list.
                        if (gru1 == null && gru2 == null && grupoID != null)
                        {
                            ListGruposPadres.Add(gru);
                            UOW.GrupoRepo.Add(gru);
                        }
                        else
                        {
                            // Hijos
                            ERP.Entities.grupo gru3 = gruposLocales.Find(f => ((f.codigo == codigopadre) || (f.codigo == grupoID && (grupopadre == null || f.grupopadre == grupopadre))));
                            // When grupoID is already taken, the code searches for a row with the
                            // composite code, or with the same code and the same parent (any
                            // parent if grupopadre is null). If none is found, the row is added
                            // under codigopadre, so the same group code under a different parent
                            // gets its own row.
                            ERP.Entities.grupo gru4 = ListGruposPadres.Find(f => ((f.codigo == codigopadre) || (f.codigo == grupoID && (grupopadre == null || f.grupopadre == grupopadre))));
                            if (gru3 == null & gru4 == null)
                            {
                                gru.codigo = codigopadre;
                                ListGruposPadres.Add(gru);
                                UOW.GrupoRepo.Add(gru);
                            }
                        }
                    }
                }

                // The child groups are saved and the groups are reloaded, so items can resolve
                // every group created above.
                await UOW.GrupoRepo.BulkSaveChangesAsync(false);

                gruposLocales = UOW.GrupoRepo.GetQuery().ToList();

                var articulosImportados = new List<articulo>();
                foreach (var art in Articulos)
                {
                    // Only new items go into articulosImportados, so this trimmed, upper-case
                    // check skips repeats of a code that was not found locally. A repeated code of
                    // an existing item updates art1 again, and the later row wins.
                    if (!articulosImportados.Any(t => t.codigo.Trim().ToUpper() == art.codigo.Trim().ToUpper()))
                    {
                        // Matches the local item by upper-cased code but, unlike the check above,
                        // without trimming.
                        articulo art1 = articulosLocales.Find(delegate (ERP.Entities.articulo f) { return f.codigo.ToUpper() == art.codigo.ToUpper(); });

                        string nomgrupox = art.nomgrupo;
                        string nomsubgrupox = art.nomsubgrupo;

                        // Looks up the group by code equal to grupoID first. Otherwise it looks by
                        // group name and, when the item has a subgroup name, by parent code equal
                        // to the item's subgrupo.
                        grupo gru = gruposLocales.Find(delegate (ERP.Entities.grupo f) { return f.codigo == art.grupoID; })
                            ?? gruposLocales.Find(delegate (ERP.Entities.grupo f) { return f.nombre == nomgrupox && (nomsubgrupox == null || f.grupopadre == art.subgrupo); });
                        if (art1 == null)
                        {
                            articulo art2 = new articulo();
                            art2.empresaID = 0;
                            // The item code is stored in upper case, on both the insert path and
                            // the update path.
                            art2.codigo = art.codigo.ToUpper();
                            art2.codigo2 = art.codigo2;
                            art2.detalle = art.detalle;
                            art2.grupoctasID = art.grupoctasID;
                            // The item's grupoID is set to the matched group's codigo only when
                            // the remote grupoID is non-null and a group was found; otherwise it
                            // is left unset.
                            if (art.grupoID != null && gru != null) art2.grupoID = gru.codigo;
                            art2.tarivaID = art.tarivaID;
                            art2.marcaID = art.marcaID;
                            // A null weight or cost is stored as the type's default value.
                            art2.peso = art.peso.GetValueOrDefault();
                            art2.nombrepres = art.nombrepres;
                            art2.tipo = art.tipo_inv;
                            art2.ultcosto = art.costo.GetValueOrDefault();
                            // New items always get false here, while existing items copy the
                            // remote value on update.
                            art2.facturarconpreciokit = false;
                            art2.inactivo = art.inactivo;
                            // An empty or null cost centre leaves ccostoID unset on insert, while
                            // the update path clears it to null.
                            if (art.ccostoID != null && art.ccostoID != "") art2.ccostoID = art.ccostoID;
                            articulosImportados.Add(art2);
                        }
                        else
                        {
                            // Existing items are changed in place on the tracked snapshot
                            // entities. Weight, cost, tipo and grupoctasID are not refreshed.
                            art1.detalle = art.detalle;
                            art1.codigo = art.codigo.ToUpper();
                            art1.tarivaID = art.tarivaID;
                            art1.marcaID = art.marcaID;
                            art1.codigo2 = art.codigo2;
                            art1.facturarconpreciokit = art.facturarconpreciokit;
                            art1.inactivo = art.inactivo;
                            if (art.ccostoID != null && art.ccostoID != "") art1.ccostoID = art.ccostoID; else art1.ccostoID = null;
                            art1.nombrepres = art.nombrepres;
                            if (art.grupoID != null && gru != null) art1.grupoID = gru.codigo;
                        }
                    }
                }

                // New items are added straight to the context's articulo set, and the item and
                // group repository saves follow.
                UOW.DC.articulo.AddRange(articulosImportados);


                await UOW.ArticuloRepo.BulkSaveChangesAsync(false);
                await UOW.GrupoRepo.BulkSaveChangesAsync(false);

                // null is passed for the repository; this class's override does not use it.
                await AfterSynchronizeComplete(null);
                // Completed is reached only when every save and the follow-up SQL succeed.
                State = SyncState.Completed;

            }
            catch (Exception ex)
            {
                var textomsg = string.Empty;

                // The logged message includes the inner exception's message when there is one, and
                // an empty string otherwise, along with the full exception text.
                if (ex.InnerException != null)
                {
                    textomsg = ex.InnerException.Message;
                }

                Trace.Error($"Error sincronizando datos de tabla {EntityName} ------- ESTADO: {State.ToString()}  ------->>> {textomsg}. Detalle de excepción: {ex.ToString()} ");
                // Any failure is written to the trace and sets the error state; the exception is
                // not rethrown, and changes already saved in earlier steps remain.
                State = SyncState.Failed;
            }
        }

        protected override async Task<bool> AfterSynchronizeComplete(RepositoryEF<articulo> localREPO)
        {
            // The SQL runs in three steps. First, if no articulobase row with id 0 exists, it
            // inserts one with IDENTITY_INSERT on. Next, it adds one articulobase row per item
            // that has a null articulobaseID: tipoproducto is 2 for tipo 'S' and 1 otherwise, and
            // nombrebusqueda is the first 60 characters of detalle. Finally, it links those items
            // to articulobase rows by equal codigo.
            await UOW.DC.Database.ExecuteSqlRawAsync(@"
                IF NOT EXISTS(SELECT * FROM articulobase WHERE id=0)
				begin
                SET IDENTITY_INSERT [dbo].[articulobase] ON
                INSERT INTO [dbo].[articulobase]
                          (id,
                           [empresaID]
                          ,[articulobasepadreID]
                          ,[codigo]
                          ,[relacioninstanciatipo]
                          ,[tipoproducto]
                          ,[nombrebusqueda])
                SELECT 0 as id,
                        0 as empresaID,
                            NULL as articulobasepadreID
                          ,'PREDETERMINADA' AS codigo
                          ,1 as relacioninstanciatipo -- Articulo base variante
                          ,1 as tipo
                          ,'PREDETERMINADA'
                SET IDENTITY_INSERT [dbo].[articulobase] OFF
				end
                INSERT INTO [dbo].[articulobase]
                          ([empresaID]
                          ,[articulobasepadreID]
                          ,[codigo]
                          ,[relacioninstanciatipo]
                          ,[tipoproducto]
                          ,[nombrebusqueda])
                SELECT articulo.empresaID,
                            NULL as articulobasepadreID
                          ,articulo.codigo
                          ,0 as relacioninstanciatipo
                          ,CASE WHEN articulo.tipo<>'S' THEN 1 ELSE 2 END  as tipo
                          ,LEFT(articulo.detalle,60)
                FROM articulo where articulobaseID IS NULL

                UPDATE dbo.articulo SET articulobaseID=articulobase.id from articulo INNER JOIN articulobase ON articulo.codigo=articulobase.codigo WHERE articulo.articulobaseID IS NULL
               ");
            // This always returns true; a SQL failure throws instead and is caught in
            // SynchronizeAsync.
            return true;
        }
    }
}
