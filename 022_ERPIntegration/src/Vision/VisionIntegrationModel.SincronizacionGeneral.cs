/*
 * Runs the Vision integration's synchronization in two stages. GetRemoteTable picks a reader by
 * local entity type. The readers build track rows from the cartera and inventory records that the
 * unit of work's file manager exposes. SincronizarGeneral then writes cached, already transformed
 * data into the local database. Receivable readers drop any file document whose number already
 * appears as a numexterno in pdasaldoscxc, so the same document is not imported twice.
 * SincronizarGeneral works in a fixed order. First come receivables, with sellers reassigned from
 * principal terceroVendedor links. Next come prefixed inventory copies made through raw SQL, a
 * delete of the file manager's records and the pventa DSGetOrInsert pass. Entradas come last.
 * State is shared through param and extraInfo.CacheObject.
 */
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;
using ERP.Sales;
using FileHelpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using VFPClient;
using static Fennetix.Common.DataIO.DbFactory;
using Fennetix.Common.Synchronization;
using ERP.Constants;
using WooCommerceNET.WooCommerce.v2;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;
using static Fennetix.Common.Core.StringHelper;
using ClosedXML.Excel;
using ERP.Integration.Gama;

namespace ERP.Integration.Vision
{
    public partial class VisionIntegrationModel : IntegrationModelBase
    {
        #region SincronizacionBase

        /// <summary>
        /// The entity is chosen by comparing simple type names. changesOnly is inverted into each
        /// reader's initial-synchronization flag. Every result is cast through object to
        /// List&lt;TRemote&gt;, so the caller must ask for the matching track type or the cast
        /// fails at runtime. Types that are not listed throw before any reader runs.
        /// </summary>
        public async override Task<List<TRemote>> GetRemoteTable<TLocal, TRemote>(Type localType, List<TLocal> localEntities,
             bool changesOnly, int last_Sync_Version, DateTime last_Sync_Date)
        {
            if (localType.Name == typeof(pdasaldoscxc).Name)
            {
                // First collects the numexterno values already stored locally. GetPDASaldoCXC then
                // skips every file row whose numero is in that list.
                var extrainfo = new PDASaldosCxcExtraInfo()
                {
                    Documentos = await GetLocalDocPDASaldoCXC(changesOnly, 24)
                };

                return (List<TRemote>)(object)await GetPDASaldoCXC(!changesOnly, extrainfo);

            }
            else if (localType.Name == typeof(inventario).Name)
            {
                return (List<TRemote>)(object)await GetInventario(!changesOnly);
            }
            else if (localType.Name == typeof(linea).Name)
            {
                return (List<TRemote>)(object)await GetLinea(!changesOnly);
            }
            else if (localType.Name == typeof(grupo).Name)
            {
                return (List<TRemote>)(object)await GetGrupo(!changesOnly);
            }
            else if (localType.Name == typeof(usuario).Name)
            {
                return (List<TRemote>)(object)await GetUsuario(!changesOnly);
            }
            else if (localType.Name == typeof(ERP.Entities.tmpcartera).Name)
            {
                return (List<TRemote>)(object)await GetTmpCartera(!changesOnly, 24);

            }
            else if (localType.Name == typeof(tercero).Name)
            {
                return (List<TRemote>)(object)await GetTerceros();
            }
            else
            {
                throw new Exception("La sincronización de la entidad no se ha configurado." + "Entidad: " + localType.Name
                    + ". Sincronizacion Base.");
            }
        }

        /// <summary>
        /// Returns the numexterno of every local pdasaldoscxc row where numexterno is not an empty
        /// string. The query runs as one projection, so only those strings are loaded.
        /// </summary>
        public async Task<List<string>> GetLocalDocPDASaldoCXC(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {

            return await ImportLocalCollection<pdasaldoscxc>(query => query
            .Where(p => p.numexterno != ""))
            .Query<pdasaldoscxc, string>(p => p.numexterno)
            .ToListAsync();

        }
        /// <summary>
        /// Maps each cartera file row whose numero is not yet stored locally into a receivable.
        /// Dates in the file are read as yyyyMMdd strings. A day past the end of its month is
        /// capped at that month's last day in the document year. Strings shorter than 8 characters
        /// throw on Substring.
        /// </summary>
        public async Task<List<pdasaldoscxcTrack>> GetPDASaldoCXC(bool initial_synchronization, PDASaldosCxcExtraInfo extraInfo)
        {

            // The list is checked once per file row with Any. The cost therefore grows with the
            // number of file rows times the number of stored documents.
            var Documentos = extraInfo.Documentos;

            // numero keeps only the right 10 characters, but numexterno keeps the full file
            // number, and later runs compare against the full number. For example,
            // "FV000001234567" gives numero "0001234567" and numexterno "FV000001234567". plazo
            // counts the days from fecha to fechaven, so a document due 30 days after issue gets
            // 30. mora counts the days from fechaven to now. tipo, cuentaID and cuota are the same
            // constants on every row.
            return (await uow.CreateFileManager().GetRecords<vision_tmpCartera>())
                .Where(r => !Documentos.Any(x => x == r.numero)).Select(doc => new pdasaldoscxcTrack
                {
                    tipo = "FV",
                    numero = doc.numero.Right(10),
                    fechadoc = VisionDate(doc.fecha),
                    terceroID = doc.clienteID,
                    vendedorID = doc.vendedorID,
                    vrtotal = doc.vrtotal,
                    vrsubtotal = doc.vrsubtotal,
                    vriva = doc.vriva,
                    fechaven = VisionDate(doc.fechaven),

                    cuentaID = "130505001",
                    mora = (int)DateHelper.DateDiff(DateHelper.DateInterval.Day, VisionDate(doc.fechaven), DateTime.Now),
                    plazo = (int)DateHelper.DateDiff(DateHelper.DateInterval.Day, VisionDate(doc.fecha), VisionDate(doc.fechaven)),
                    cuota = "0001",
                    numexterno = doc.numero,


                }).ToList();



        }
        /// <summary>
        /// Reads the same cartera file and drops the same already-stored documents as the
        /// receivables path. The difference is that numero has every "FV" removed before the right
        /// 10 characters are kept. For example, "FV123" becomes "123". The dates are converted with
        /// ToString(), so their text follows the current culture.
        /// </summary>
        public async Task<List<tmpCarteraTrack>> GetTmpCartera(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            var vision_carteraList = (await uow.CreateFileManager().GetRecords<vision_tmpCartera>());
            // Loaded once, before the filter, so that each file row is checked against an
            // in-memory list.
            var docExistentes = await uow.ImportLocalCollection<pdasaldoscxc>().Where(p => p.numexterno != "").Query<pdasaldoscxc, string>(p => p.numexterno).ToListAsync();

            return vision_carteraList.Where(r => !docExistentes.Any(x => x == r.numero)).Select(r => new tmpCarteraTrack
            {
                tipo = "FV",
                numero = r.numero.Replace("FV","").Right(10),
                fecha = VisionDate(r.fecha).ToString(),
                clienteID = r.clienteID,
                vendedorID = r.vendedorID,
                vrtotal = r.vrtotal,
                vrsubtotal = r.vrsubtotal,
                vriva = r.vriva,
                fechaven = VisionDate(r.fechaven).ToString(),
                nomvendedor = r.nomvendedor,
                dias1sipagaAntesDe = (int?)r.dias1sipagaAntesDe,
                vrDto1sipagaAntesDe = r.vrDto1sipagaAntesDe,
                dias2sipagaAntesDe = (int?)r.dias2sipagaAntesDe,
                vrDto2sipagaAntesDe = r.vrDto2sipagaAntesDe,
                dias3sipagaAntesDe = (int?)r.dias3sipagaAntesDe,
                vrDto3sipagaAntesDe = r.vrDto3sipagaAntesDe,
                dias4sipagaAntesDe = (int?)r.dias4sipagaAntesDe,
                vrDto4sipagaAntesDe = r.vrDto4sipagaAntesDe,

            }).ToList();
        }
        #endregion

        #region SincronizacionGeneral
        /// <summary>
        /// Must run after the readers have filled extraInfo.CacheObject, because every section
        /// reads its rows from there. The three sections run in order: receivables, inventory, then
        /// entradas. Each section does nothing when its cached list is empty, except that the
        /// file-manager delete and the DSGetOrInsert call always run.
        /// </summary>
        public override async Task SincronizarGeneral(ParamsSynchronization param, ExtraInfo extraInfo)
        {
            // EF Core treats this value as seconds, so each command on this context may run for up
            // to 15000 seconds.
            param.uow.GetDbContext().Database.SetCommandTimeout(15000);

            #region SincronizacionPDASaldoCXC

            var psc_transformado = extraInfo.CacheObject.psc_transformado;
            // When there are no cached receivables, seller reassignment and the receivables upsert
            // are skipped as well.
            if (psc_transformado.Count() > 0)
            {
                // The run is initial only when pdasaldoscxcTrack is in param's initial list.
                var InitialSynchronization = param.InitialSynchronization_tr.Contains(typeof(pdasaldoscxcTrack));
                // The source name is put into the SQL below as a column of documentos. The
                // destination name is the key for the file manager Create call.
                var local_source_id_variable = "numero";
                var local_dest_id_variable = nameof(pdasaldoscxcTrack.numero);

                var procedencia = extraInfo.CacheObject.procedencia;
                var diaslimitefiltro = extraInfo.CacheObject.diaslimitefiltro;

                // On an initial run, the whole cached set goes through the file manager in one
                // Create. DocumentosExportados is replaced by its tipo/numero pairs, and later
                // non-initial passes that share param filter against that list.
                if (InitialSynchronization)
                {
                    param.sb.AppendLine($"Iniciando {nameof(pdasaldoscxcTrack)} envío... {DateTime.Now}...").EscribirLog_mt()
                        .Clear();

                    param.DocumentosExportados = psc_transformado.Select(d => new
                    {
                        tipo = d.tipo,
                        numero = d.numero
                    }).ToList();

                    if (psc_transformado.Count() > 0)
                    {
                        await param.uow.CreateFileManager().Create(psc_transformado, indexkeyname: local_dest_id_variable);
                    }

                    param.sb.AppendLine($"Procesados envio... {DateTime.Now}.. {psc_transformado.Count()} records.")
                        .EscribirLog_mt();
                    param.sb.Clear();


                }
                else
                {
                    param.sb.AppendLine($"Iniciando {nameof(pdasaldoscxcTrack)} envío campos difusos... {DateTime.Now}...").EscribirLog_mt()
                        .Clear();

                    // Documents already exported are removed by numero alone, ignoring tipo. The
                    // rest are then added to the list, so a later pass in the same run skips them.
                    psc_transformado = psc_transformado.Where(r => !param.DocumentosExportados.Any(x => x.numero == r.numero)).ToList();
                    param.DocumentosExportados.AddRange(psc_transformado.Select(d => new
                    {
                        tipo = d.tipo,
                        numero = d.numero
                    }));

                    if (psc_transformado.Count() > 0)
                    {

                        // Takes the distinct tipo/numero pairs in batches. For each batch, the
                        // select counts application rows in recaudosaplicacion, matched either on
                        // tipodoc/numr or on tipodoc_fv/numr_fv. Keys are built as 'tipo|numero'
                        // with single quotes doubled, so "O'1" becomes 'FV|O''1'. The update
                        // subtracts the exported amounts only where documentos.cruce is positive
                        // and equals t._cruces.
                        await param.Synchronization_Others_Batch(
                                        InitialSynchronization
                                        
                                        , psc_transformado.Select
                                            (r => new { r.tipo, r.numero }).Distinct()
                                        , tuples =>
                    @$"select doc.{local_source_id_variable} as tiponumero, 
                       count(ra.cruc_id)+ count(ra2.cruc_id) cruces from documentos doc with (nolock)
                    left join recaudosaplicacion ra with (nolock) on (doc.tipodocu= ra.tipodoc and doc.{local_source_id_variable} = ra.numr)
                    left join recaudosaplicacion ra2 with (nolock) on (
                    doc.tipodocu= ra2.tipodoc_fv and doc.{local_source_id_variable} = ra2.numr_fv)
                    where doc.tipodocu + '|' + doc.{local_source_id_variable} in ({string.Join(", ", tuples.Select(n => "'" + n.tipo?.Replace("'", "''") + "|" + n.numero?.Replace("'", "''") + "'"))})
                    group by doc.{local_source_id_variable}", nameof(pdasaldoscxcTrack.numero), @$"
                    update {nameof(pdasaldoscxcTrack)}
                        set vrtotal = (vrtotal - d2.vrcobrexp),
                    vrsubtotal = (vrsubtotal - d2.vrsubexp),
                    vriva = (vriva - d2.vrivaexp),
                    vrflete = (vrflete - d2.vrfleteexp)
                    from {nameof(ERP.Entities.documentos)} d2
                    where {nameof(ERP.Entities.pdasaldoscxc)}.numero = d2.{local_source_id_variable} and d2.cruce > 0 and d2.cruce = t._cruces
                    ");

                    }

                    param.sb.AppendLine($"Procesados envios campos difusos... {DateTime.Now}.. {psc_transformado.Count()} records.")
                        .EscribirLog_mt();
                    param.sb.Clear();

                }

                // asignacion de terceros vendedores

                var terceroVendedor = (await param.mtds.GetRemoteTable<pdasaldoscxc, terceroVendedorTrack>(null, null, false,
                    param.lastVersion.SynchronizationVersion, param.lastVersion.EndSynchronizationTimeLOCAL_REMOTE)).Where(r=> r.principal).ToList();

                // Keeps documents with no vendedorID whose cached source row has a different
                // seller. A document with no cached source row is treated as having no seller.
                var aux = psc_transformado.Select(a => new { a, doc = extraInfo.CacheObject.PDASaldosCxcExtraInfo.FirstOrDefault(r => r.tipo == a.tipo && r.numero == a.numero)  }).Where(r=> string.IsNullOrEmpty(r.a.vendedorID) &&
                r.a.vendedorID != r.doc?.vendedorID);

                // Joins the filtered documents with principal seller links on terceroID. Each
                // match becomes a copy of the document that takes vendedorID from repvendID. A
                // tercero with two principal links produces two rows. terv is a deferred query, so
                // each Count, Select or First below runs the join again.
                var terv = aux.Join(terceroVendedor, a => a.a.terceroID, b => b.terceroID, (a, b) => new { a,b }).Select(r=> new pdasaldoscxcTrack { 
                tipo = r.a.a.tipo,
                cuentaID = r.a.a.cuentaID,
                cuota = r.a.a.cuota,
                fechadoc = r.a.a.fechadoc,
                fechaven = r.a.a.fechaven,
                mora = r.a.a.mora,
                numero = r.a.a.numero,
                numexterno = r.a.a.numexterno,
                plazo = r.a.a.plazo,
                terceroID = r.a.a.terceroID,
                vendedorID = r.b.repvendID,
                vrsubtotal = r.a.a.vrsubtotal,
                vrtotal = r.a.a.vrtotal,
                vriva = r.a.a.vriva,
                });

                // Only non-initial runs send the reassigned documents through the same batch
                // adjustment used above.
                if (!InitialSynchronization)
                {
                    if (terv.Count() > 0)
                    {
                        param.sb.AppendLine($"Iniciando {nameof(pdasaldoscxcTrack)} envío campos difusos vendedores... {DateTime.Now}...").EscribirLog_mt()
                        .Clear();

                    await param.Synchronization_Others_Batch(
                                                        InitialSynchronization
                                                        , terv.Select
                                                            (r => new { r.tipo, r.numero }).Distinct()
                                                        , tuples =>
                                            @$"select doc.{local_source_id_variable} as tiponumero, 
                                               count(ra.cruc_id)+ count(ra2.cruc_id) cruces from documentos doc with (nolock)
                                            left join recaudosaplicacion ra with (nolock) on (doc.tipodocu= ra.tipodoc and doc.{local_source_id_variable} = ra.numr)
                                            left join recaudosaplicacion ra2 with (nolock) on (
                                            doc.tipodocu= ra2.tipodoc_fv and doc.{local_source_id_variable} = ra2.numr_fv)
                                            where doc.tipodocu + '|' + doc.{local_source_id_variable} in ({string.Join(", ", tuples.Select(n => "'" + n.tipo?.Replace("'", "''") + "|" + n.numero?.Replace("'", "''") + "'"))})
                                            group by doc.{local_source_id_variable}", nameof(pdasaldoscxcTrack.numero), @$"
                                            update {nameof(pdasaldoscxcTrack)}
                                                set vrtotal = (vrtotal - d2.vrcobrexp),
                                            vrsubtotal = (vrsubtotal - d2.vrsubexp),
                                            vriva = (vriva - d2.vrivaexp),
                                            vrflete = (vrflete - d2.vrfleteexp)
                                            from {nameof(ERP.Entities.documentos)} d2
                                            where {nameof(ERP.Entities.pdasaldoscxc)}.numero = d2.{local_source_id_variable} and d2.cruce > 0 and d2.cruce = t._cruces
                                            ");
                    }
                }

                if (terv.Count() > 0)
                {

                // Local pdasaldoscxc rows whose tipo/numero pair appears in terv get the new
                // vendedorID from the first matching terv row. Each is flagged unsynchronized with
                // an Update action so it is sent again. Anonymous types compare field by field, so
                // the Contains test matches on values.
                param.mtds.LocalTable_ChangeIf<ERP.Entities.pdasaldoscxc>(r => terv.Select(r=> new { r.tipo, r.numero } ).Contains(new { r.tipo, r.numero } ), u => new pdasaldoscxc()
                {
                    vendedorID = terv.First(t => t.tipo == u.tipo && t.numero == u.numero).vendedorID,
                    sincronizado = false,
                    action = Framework.ActionRowState.Update,
                });
                }

                // fin asignacion de terceros vendedores


                param.sb.AppendLine($"Iniciando {nameof(pdasaldoscxcTrack)} almacenamiento... {DateTime.Now}...").EscribirLog_mt()
                    .Clear();

                // The three empty lists fill the leading upsert slots. The receivables go in the
                // fourth slot. On non-initial runs this is the already-filtered list, limited by
                // the procedencia condition string.
                await param.mtds.upsert(new List<pdasaldoscxcTrack>(),
                        new List<pdasaldoscxcTrack>(),
                        new List<pdasaldoscxcTrack>(),
                        psc_transformado, param.sb, param.logEvent, $"dezcarteraextraid = {procedencia}");

                param.sb.AppendLine($"Procesados almacenamiento... {DateTime.Now}...").EscribirLog_mt()
                    .Clear();
            }
            #endregion

            #region SincronizacionInventario
            var logEvent = param.logEvent;
            var sb = param.sb;



            #region ProcesarInventario

            // The cache count only decides whether the statement runs. The SQL copies existing
            // inventario rows, not cached ones, into new rows whose codigo is the procedencia
            // value plus the original codigo and whose articuloID is the original codigo. For
            // example, with "P1" and codigo "ABC", the copy is "P1ABC". That copy is never copied
            // again, because its codigo equals "P1" plus its articuloID. A row is skipped when a
            // prefixed codigo already exists. New rows start unsynchronized with action 'INSERT'.
            if (extraInfo.CacheObject.inventario_transformado.Count > 0)
            {
                sb.AppendLine($"Iniciando {nameof(inventario)} {DateTime.Now}...").EscribirLog_mt()
                        .Clear();

                await uow.GetDbContext().Database.ExecuteSqlRawAsync( @$"INSERT INTO [dbo].[{nameof(inventario)}]
           ([articuloID]
           ,[codigo]
           ,[nombre]
           ,[invpublicar]
           ,[unidad]
           ,[grupoID]
           ,[invfechacrea]
           ,[invstockmaximo]
           ,[invstockminimo]
           ,[invstockpedido]
           ,[invundalt]
           ,[invalto]
           ,[invancho]
           ,[invlargo]
           ,[invcantupaq]
           ,[invpesoxunidad]
           ,[invimpuestoconsumo]
           ,[invgeneraCM]
           ,[invvalidaGrupo]
           ,[inventario1]
           ,[inventario2]
           ,[inventario3] 
           ,[clasificacionart]
           ,[existencia]
           ,[exunidad]
           ,[sincronizado]
           ,[action])
        select DISTINCT i.[codigo] as articuloID, @codigo + i.[codigo] as  [codigo]
           ,i.[nombre]
           ,i.[invpublicar]
           ,i.[unidad]
           ,i.[grupoID]
           ,i.[invfechacrea]
           ,i.[invstockmaximo]
           ,i.[invstockminimo]
           ,i.[invstockpedido]
           ,i.[invundalt]
           ,i.[invalto]
           ,i.[invancho]
           ,i.[invlargo]
           ,i.[invcantupaq]
           ,i.[invpesoxunidad]
           ,i.[invimpuestoconsumo]
           ,i.[invgeneraCM]
           ,i.[invvalidaGrupo]
           ,i.[inventario1]
           ,i.[inventario2]
           ,i.[inventario3] 
           ,i.[clasificacionart]
           ,i.[existencia]
           ,i.[exunidad]
			,0
			,'INSERT' from  {nameof(inventario)} i 
		where (select count(*) from inventario i2 where i2.codigo = @codigo + i.[codigo]) = 0 and i.[codigo] <> isnull(@codigo + i.[articuloID], '') order by i.codigo", new SqlParameter("@codigo", procedencia));
            }






            // The condition matches every record, so the file manager's whole set is deleted
            // before DSGetOrInsert and entradas run.
            await uow.CreateFileManager().Where(r => true).DeleteAsync();


            // Prepares the generic call with pventa and the inventario/inventarioTrack pair, then
            // calls DSGetOrInsert with both leading arguments null. The arguments also include the
            // log objects, a true flag and the same procedencia condition used for receivables.
            param.mtds.InitializeGenericMethod2(typeof(pventa), new Type[] { typeof(inventario), typeof(inventarioTrack) });
            param.mtds.CallGenericMethodParams2("DSGetOrInsert", new object[] { null, null,
                logEvent, sb,  true,  "dezcarteraextraid = " + $"{procedencia}" });

            sb.AppendLine($"Finalizado {nameof(inventario)} {DateTime.Now}...").EscribirLog_mt()
                        .Clear();
            #endregion


            #endregion

            #region SincronizacionEntrada

            // Entradas are upserted with the same empty-list pattern. They are limited by the
            // procedencia stored in the cache.
            var entradas_transformado = extraInfo.CacheObject.entradas_transformado;

            if (entradas_transformado.Count() > 0)
            {
                sb.AppendLine($"Iniciando entradas almacenamiento... {DateTime.Now}...").EscribirLog_mt()
                    .Clear();

                await param.mtds.upsert(new List<entradaTrack>(), new List<entradaTrack>(), new List<entradaTrack>(),
                        entradas_transformado, sb, logEvent, $"dezcarteraextraid = {extraInfo.CacheObject.procedencia}");


            }

            #endregion
        }
        #endregion

        #region DD

        #region DatosBase

        #region Lineas
        /// <summary>
        /// Only an initial run returns rows. The group is the first 5 characters of each inventory
        /// codigo and the line is the next 3. For example, "ABCDE123X" gives grupoID "ABCDE" and
        /// codigo "123". A codigo shorter than 8 characters throws in Substring. Distinct removes
        /// duplicates only as far as linea's equality treats two rows as the same.
        /// </summary>
        private async Task<List<linea>> GetLinea(bool initial_synchronization, DateTime? LastDateSync = null)
        {
            if (initial_synchronization)
            {
                var lineaList = (await uow.CreateFileManager().GetRecords<vision_tmpInventario>()).Select(r => new linea
                {
                    codigo = r.codigo.Substring(5, 3),
                    grupoID = r.codigo.Left(5),
                    nombre = r.nomlinea,
                    action = "INSERT",
                }).Distinct().ToList();

                return lineaList;
            }
            else
            {
                return new List<linea>();
            }
        }
        #endregion

        #region Grupo
        /// <summary>
        /// Only an initial run returns rows. Groups come from the first 5 characters of each
        /// inventory codigo.
        /// </summary>
        private async Task<List<grupo>> GetGrupo(bool initial_synchronization, DateTime? LastDateSync = null)
        {

            if (initial_synchronization)
            {
                var grupoList = new List<grupo>();

                var vision_inventarioList = (await uow.CreateFileManager().GetRecords<vision_tmpInventario>()).ToList();

                // Groups that already exist locally are returned with action UPDATE and keep their
                // stored nombre.
                grupoList = await (uow.ImportLocalCollection<grupo>().Where(gr => vision_inventarioList.Select(r => r.codigo.Left(5)).Contains(gr.codigo)).ToListAsync());

                grupoList = grupoList.Select(gr => { gr.action = "UPDATE"; return gr; }).ToList();

                // Codes not found locally are added once each as INSERT, and the first file row's
                // nomgrupo wins. For example, with file codes "ABCDE001", "ABCDE002" and
                // "FGHIJ001", and "ABCDE" already stored, the result is ABCDE as UPDATE and FGHIJ
                // as INSERT.
                grupoList = grupoList.Concat(vision_inventarioList.Select(r => new grupo
                {
                    codigo = r.codigo.Left(5),
                    nombre = r.nomgrupo,
                    action = "INSERT",
                }).Where(gr => grupoList.Count == 0 || !grupoList.Any(r => r.codigo == gr.codigo))
                .GroupBy(gr => gr.codigo).Select(grgroup => grgroup.First())).ToList();

                return grupoList;
            }
            else
            {
                return new List<grupo>();
            }

        }
        #endregion

        #endregion



        /// <summary>
        /// On the initial load inventario1 holds the item's position in the distinct SKU list,
        /// matched on the right 12 characters of codigo. Every item is returned; those with no match
        /// are set to 9999.
        /// </summary>
        private async Task<List<inventarioTrack>> GetInventario(bool initial_synchronization)
        {
            if (initial_synchronization)
            {
                var inventarioList = await uow.ImportLocalCollection<inventario>().ToListAsync();

                var skus = (await uow.CreateFileManager().GetRecords<vision_tmpInventario>()).Select(r => r.sku).Distinct().ToList();

                var inventarioListDM = inventarioList.Select(inv =>
                {
                    // Any stops at the first match, so when several SKUs could match, the first
                    // index wins. The scan exists only for its side effect on inv. The index is
                    // zero-based: with SKUs ["A","B","C"], an item whose right 12 characters are
                    // "B" gets 1.
                    _ = skus.Select((sku, i) => new { sku, i }).Any(r2 =>
                    {
                        if (r2.sku == inv.codigo.Right(12))
                        {
                            inv.inventario1 = (decimal?)r2.i;

                            return true;
                        }
                        return false;
                    });
                    return inv;
                }).ToList();

                // Changes the same objects in place, which is how the 9999 values reach the list
                // returned below.
                var inventarioListMax = inventarioListDM.Where(invlist => invlist.inventario1 == null)
                    .Select(invlist => { invlist.inventario1 = 9999; return invlist; }).ToList();

                return inventarioListDM;
            }
            else
            {
                // Only items with inventario1 set, meaning items matched during an initial load,
                // are checked on later runs.
                var inventarioList = uow.ImportLocalCollection<inventario>().Query(query => query.
                Where(inv => inv.inventario1 != null));


                // File rows are grouped by sku, and only the first row of each group is compared.
                // An item is kept when that row's Cantidad differs from its local existencia. For
                // example, a local 5 against a file 3 is kept, while 5 against 5 is dropped.
                var inventarioListInv = inventarioList.Join((await uow.CreateFileManager().GetRecords<vision_tmpInventario>())
                    .AsQueryable().GroupBy(doc => doc.sku).Select(g => new { g, sku = g.Key }),
                    a => a.codigo.Right(12), b => b.sku, (a, b) => new { a, b })
                    .Where(r => r.b.g.FirstOrDefault().Cantidad != r.a.existencia).Select(r => r.a).ToList();

                // Every returned item has existencia, exunidad and the property named
                // "invtxibaseex" set to zero. Items whose quantities already matched are not
                // returned at all.
                var inventarioListInvZero = inventarioListInv.Select(inv =>
                {
                    inv.existencia = 0;
                    inv.exunidad = 0;

                    inv.Find_Replace_In_Object("invtxibaseex", (object)0);

                    return inv;
                }).ToList();


                return inventarioListInvZero;
            }
        }



        #endregion
    }
}
