using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Repositories;
using Microsoft.EntityFrameworkCore;

namespace ERP.Core
{
    /// <summary>
    /// Sales routes: the programmed visits (rutavenprogramacion) generated from the route details (rutavendet): a
    /// one-time detail (TipoProgramacionVisita.UnaVez) is visited on its start date; a recurring one on the week days
    /// it marks (lun..dom) every <c>cada</c> weeks counted from the week of its start, and on the days of the month
    /// listed in <c>diames</c> ("5" or "1,15"), always between its start and end dates. Visits already programmed
    /// are kept (not repeated); visits with a route follow-up (seguimientoruta) are never removed. Nothing is saved
    /// here: the caller saves the unit of work.
    /// </summary>
    public class SalesRouteManager
    {
        public SalesRouteManager(UnitOfWorkEF uow)
        {
            UoW = uow ?? throw new ArgumentNullException(nameof(uow));
        }

        public UnitOfWorkEF UoW { get; }

        /// <summary>Dates of the detail's visits between the two dates (both included).</summary>
        public static List<DateTime> GetFechasVisita(rutavendet det, DateTime desde, DateTime hasta)
        {
            var fechas = new List<DateTime>();
            if (det == null) return fechas;
            var inicio = det.fechainicio.Date;
            var fin = det.fechafin == default ? DateTime.MaxValue.Date : det.fechafin.Date;
            var d0 = desde.Date > inicio ? desde.Date : inicio;
            var d1 = hasta.Date < fin ? hasta.Date : fin;
            if (d1 < d0) return fechas;
            if (det.tipoprogramacion == ERP.Constants.TipoProgramacionVisita.UnaVez.Codigo)
            {
                if (inicio >= d0 && inicio <= d1) fechas.Add(inicio);
                return fechas;
            }
            var dias = new HashSet<DayOfWeek>();
            if (det.lun) dias.Add(DayOfWeek.Monday);
            if (det.mar) dias.Add(DayOfWeek.Tuesday);
            if (det.mie) dias.Add(DayOfWeek.Wednesday);
            if (det.jue) dias.Add(DayOfWeek.Thursday);
            if (det.vie) dias.Add(DayOfWeek.Friday);
            if (det.sab) dias.Add(DayOfWeek.Saturday);
            if (det.dom) dias.Add(DayOfWeek.Sunday);
            var diasMes = (det.diames ?? string.Empty).Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => int.TryParse(x, out var n) ? n : 0).Where(n => n >= 1 && n <= 31).ToHashSet();
            int cada = det.cada <= 0 ? 1 : det.cada;
            var semanaInicio = inicio.AddDays(-(((int)inicio.DayOfWeek + 6) % 7));
            for (var f = d0; f <= d1; f = f.AddDays(1))
            {
                var semana = (int)((f.AddDays(-(((int)f.DayOfWeek + 6) % 7)) - semanaInicio).TotalDays / 7);
                bool porSemana = dias.Contains(f.DayOfWeek) && semana % cada == 0;
                bool porMes = diasMes.Contains(f.Day) || (diasMes.Any(n => n > DateTime.DaysInMonth(f.Year, f.Month)) && f.Day == DateTime.DaysInMonth(f.Year, f.Month));
                if (porSemana || porMes) fechas.Add(f);
                if (f == DateTime.MaxValue.Date) break;
            }
            return fechas;
        }

        private async Task Programar(List<rutavendet> dets, DateTime desde, DateTime hasta)
        {
            var ids = dets.Where(d => d.id != 0).Select(d => d.id).ToList();
            var existentes = ids.Count == 0 ? new List<rutavenprogramacion>()
                : await UoW.DC.Set<rutavenprogramacion>().Where(p => ids.Contains(p.rutavendetID) && p.fecha >= desde.Date && p.fecha <= hasta.Date).ToListAsync();
            foreach (var det in dets)
            {
                var fechas = GetFechasVisita(det, desde, hasta);
                var propias = det.id == 0 ? new List<rutavenprogramacion>() : existentes.Where(p => p.rutavendetID == det.id).ToList();
                foreach (var f in fechas.Where(f => !propias.Any(p => p.fecha.Date == f)))
                {
                    var prog = new rutavenprogramacion { fecha = f };
                    if (det.id == 0) prog.rutavendet = det;
                    else prog.rutavendetID = det.id;
                    UoW.DC.Set<rutavenprogramacion>().Add(prog);
                }
                // Visits of the period the detail no longer programs leave, unless a follow-up hangs from them.
                var sobrantes = propias.Where(p => !fechas.Contains(p.fecha.Date)).ToList();
                if (sobrantes.Any())
                {
                    var sobIds = sobrantes.Select(p => p.id).ToList();
                    var conSeguimiento = await UoW.DC.Set<seguimientoruta>().Where(s => sobIds.Contains(s.rutavenprogramacion.id)).Select(s => s.rutavenprogramacion.id).ToListAsync();
                    UoW.DC.Set<rutavenprogramacion>().RemoveRange(sobrantes.Where(p => !conSeguimiento.Contains(p.id)));
                }
            }
        }

        /// <summary>Programs the visits of all the details of the routes between the two dates.</summary>
        public async Task GenerateProgramacionByRutaVen(IEnumerable<rutaven> rutas, DateTime desde, DateTime hasta)
        {
            var ids = (rutas ?? Enumerable.Empty<rutaven>()).Select(r => r.id).ToList();
            var dets = await UoW.DC.Set<rutavendet>().AsNoTracking().Where(d => d.rutavenID != null && ids.Contains(d.rutavenID.Value)).ToListAsync();
            await Programar(dets, desde, hasta);
        }

        /// <summary>
        /// Programs the visits of the details from the date to the end of its month. Details not saved yet (id 0)
        /// are saved with their visits; saved ones (tracked or not, detachEntries) are referred to by id.
        /// </summary>
        public Task GenerateProgramacionByRutaVenDet(IEnumerable<rutavendet> rutaVenDets, DateTime desde, bool detachEntries = false)
        {
            var hasta = new DateTime(desde.Year, desde.Month, DateTime.DaysInMonth(desde.Year, desde.Month));
            return Programar((rutaVenDets ?? Enumerable.Empty<rutavendet>()).ToList(), desde, hasta);
        }

        /// <summary>
        /// Removes the route detail and its programmed visits; the route follow-ups (seguimientoruta) that hang from
        /// its visits are returned and then nothing is removed.
        /// </summary>
        private async Task<List<seguimientoruta>> Remove(int rutaVenDetID)
        {
            var progs = await UoW.DC.Set<rutavenprogramacion>().Where(p => p.rutavendetID == rutaVenDetID).ToListAsync();
            var progIds = progs.Select(p => p.id).ToList();
            var seguimientos = await UoW.DC.Set<seguimientoruta>().Include(s => s.rutavenprogramacion).ThenInclude(p => p.rutavendet).ThenInclude(d => d.tercero)
                .Where(s => progIds.Contains(s.rutavenprogramacion.id)).ToListAsync();
            if (seguimientos.Any()) return seguimientos;
            UoW.DC.Set<rutavenprogramacion>().RemoveRange(progs);
            var det = UoW.DC.Set<rutavendet>().Local.FirstOrDefault(d => d.id == rutaVenDetID) ?? await UoW.DC.Set<rutavendet>().FirstOrDefaultAsync(d => d.id == rutaVenDetID);
            if (det != null) UoW.DC.Set<rutavendet>().Remove(det);
            return seguimientos;
        }

        /// <summary>Removes the route detail and its visits (not when a route follow-up hangs from one: then it throws).</summary>
        public async Task RemoveRutaVenDetWithProgramacion(ERP.Entities.Results.Sales.Route.RutaVenDetResult rutaVenDet)
        {
            if (rutaVenDet == null) throw new ArgumentNullException(nameof(rutaVenDet));
            var seguimientos = await Remove(rutaVenDet.id);
            if (seguimientos.Any())
                throw new Exceptions.ValidationException($"La definición de ruta {rutaVenDet.id} tiene {seguimientos.Count} seguimientos de ruta; no se puede eliminar.");
        }

        /// <summary>Removes the route details and their visits; returns the route follow-ups that prevent removing some.</summary>
        public async Task<List<seguimientoruta>> RemoveAllRutaVenDetWithProgramacion(IEnumerable<ERP.Entities.Results.Sales.Route.RutaVenDetResult> rutaVenDets)
        {
            var bloqueos = new List<seguimientoruta>();
            foreach (var r in rutaVenDets ?? Enumerable.Empty<ERP.Entities.Results.Sales.Route.RutaVenDetResult>())
                bloqueos.AddRange(await Remove(r.id));
            return bloqueos;
        }
    }

    /// <summary>Transport services of a carrier and the cost of shipping the dispatch list.</summary>
    public class TransportShippingManagement
    {
        public TransportShippingManagement(UnitOfWorkEF uow)
        {
            UoW = uow ?? throw new ArgumentNullException(nameof(uow));
        }

        public UnitOfWorkEF UoW { get; }

        /// <summary>Services the carrier offers (from its datos extra), loaded by <see cref="LoadInfoThirdServiceTransport"/>.</summary>
        public ThirdServiceTransportInfo ThirdServiceTransport { get; private set; }

        /// <summary>Reads the transport services of the carrier (tercero.datosextra); null when it has none.</summary>
        public async Task LoadInfoThirdServiceTransport(string transportadorID)
        {
            var datos = await UoW.DC.Set<tercero>().Where(t => t.id == transportadorID).Select(t => t.datosextra).FirstOrDefaultAsync();
            ThirdServiceTransport = string.IsNullOrWhiteSpace(datos) ? null : DatosExtra.DatosExtraHelper.FindObject<ThirdServiceTransportInfo>(datos);
        }

        /// <summary>
        /// Preview of the dispatch list of the carrier: one row per document of the items (the items it contains),
        /// going to its customer's city. With destination cities and the excluding condition only documents going
        /// to those cities enter; without the condition they come first. Each row takes the first of the asked
        /// services (messaging, parcel, values) that the carrier offers (all asked ones when its services are not
        /// recorded) and carries the document's weight (item weights, else article weight x units) and value
        /// (totals with taxes) when the row has those fields. The user reviews the rows before saving the list.
        /// </summary>
        public async Task<List<ERP.Entities.Results.CEDI.PlaniEntregaDetResult>> CalculateTransportation(string transportadorID, ERP.Constants.TipoServicioTransporte[] servicios,
            string ciudadOrigenID, List<string> ciudadesDestinoIds, bool condicionExcluyente, List<ERP.Entities.Results.CEDI.ItartGeneralResult> items)
        {
            var pedidos = servicios ?? Array.Empty<ERP.Constants.TipoServicioTransporte>();
            if (pedidos.Length == 0) throw new Exceptions.ValidationException("Debe seleccionar al menos un servicio de transporte.");
            if (ThirdServiceTransport == null && !string.IsNullOrEmpty(transportadorID)) await LoadInfoThirdServiceTransport(transportadorID);
            var info = ThirdServiceTransport;
            bool Ofrece(ERP.Constants.TipoServicioTransporte t) => info == null
                || (t == ERP.Constants.TipoServicioTransporte.Mensajeria && info.OfreceServicioMensajeria)
                || (t == ERP.Constants.TipoServicioTransporte.Paqueteo && info.OfreceServicioPaqueteo)
                || (t == ERP.Constants.TipoServicioTransporte.Valores && info.OfreceServicioValores);
            var servicio = pedidos.OrderBy(t => (int)t).Where(Ofrece).Cast<ERP.Constants.TipoServicioTransporte?>().FirstOrDefault()
                ?? throw new Exceptions.ValidationException($"La transportadora {transportadorID} no ofrece ninguno de los servicios seleccionados.");

            var itemIds = (items ?? new List<ERP.Entities.Results.CEDI.ItartGeneralResult>()).Select(i => i.id).Distinct().ToList();
            var its = await UoW.DC.Set<itart>().AsNoTracking().Include(i => i.articulo).Where(i => itemIds.Contains(i.id)).ToListAsync();
            var docIds = its.Select(i => i.documentID).Distinct().ToList();
            var destinos = await (from d in UoW.DC.Set<documento>()
                                  join t in UoW.DC.Set<tercero>() on d.terceroID1 equals t.id
                                  where docIds.Contains(d.id)
                                  select new { d.id, t.ciudadID }).ToListAsync();
            var preferidas = ciudadesDestinoIds ?? new List<string>();

            var rows = new List<(bool preferida, ERP.Entities.Results.CEDI.PlaniEntregaDetResult row)>();
            foreach (var g in its.GroupBy(i => i.documentID).OrderBy(g => g.Key))
            {
                var ciudad = destinos.FirstOrDefault(x => x.id == g.Key)?.ciudadID;
                bool preferida = preferidas.Count > 0 && preferidas.Contains(ciudad);
                if (preferidas.Count > 0 && condicionExcluyente && !preferida) continue;
                var ids = g.OrderBy(i => i.orden).Select(i => i.id).ToList();
                var row = new ERP.Entities.Results.CEDI.PlaniEntregaDetResult
                {
                    documentID = g.Key,
                    ItartsContieneIds = ids,
                    itartcontieneidscad = string.Join(",", ids),
                    serviciotransporte = (int)servicio,
                    observac = $"Origen {ciudadOrigenID} - destino {ciudad}",
                };
                EntityMapper.Set(row, "pesodoc", g.Sum(i => i.peso != 0 ? i.peso : (i.articulo?.peso ?? 0m) * i.cantidad.GetValueOrDefault()));
                EntityMapper.Set(row, "vrtotaldoc", g.Sum(i => i.vrtotal + i.vriva + i.vrico));
                rows.Add((preferida, row));
            }
            return rows.OrderByDescending(r => r.preferida).Select(r => r.row).ToList();
        }

        public void ExportToExcel(SimpleExcelExporter excel, System.Collections.IEnumerable planilla, System.Collections.IEnumerable items)
        {
            excel.Write(planilla.Cast<object>().ToList());
        }
    }

    /// <summary>Transport services of a carrier (datos extra of the third party).</summary>
    public class ThirdServiceTransportInfo
    {
        public string CiudadOrigenID { get; set; }
        public bool CondicionCiudadDestinoEsEscluyente { get; set; }
        public List<string> CiudadesDestinoPreferenciaIds { get; set; } = new List<string>();
        public bool OfreceServicioMensajeria { get; set; }
        public bool OfreceServicioPaqueteo { get; set; }
        public bool OfreceServicioValores { get; set; }
        public ERP.Constants.TipoArchivoPlanoServicioTransportadora PlanoServicioTransportadora { get; set; }
    }

    /// <summary>Search of purchase-receipt remissions of a supplier.</summary>
    public class DocSearch
    {
        public DocSearch(UnitOfWorkEF uow)
        {
            UoW = uow ?? throw new ArgumentNullException(nameof(uow));
        }

        public UnitOfWorkEF UoW { get; }

        /// <summary>Filter: the document whose fields are searched (its tercero is the supplier).</summary>
        public documento documento { get; } = new documento();

        /// <summary>Items of the supplier's receipt remissions (class RemisionRecepcionOrdenDeCompra) not cancelled.</summary>
        public async Task<List<ERP.Entities.Results.ItartRemisionRecepcionCompraResult>> GetItartRemisionRecepcionCompraByProvId()
        {
            var proveedorID = documento.tercero?.id ?? documento.terceroID1;
            var clase = ERP.Constants.ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo;
            var q = from it in UoW.DC.Set<itart>()
                    join d in UoW.DC.Set<documento>() on it.documentID equals d.id
                    join t in UoW.DC.Set<tipodoc>() on d.tipo equals t.codigo
                    where t.clasedoc == clase && !d.anulado && d.terceroID1 == proveedorID
                    select new { it, d };
            var rows = await q.AsNoTracking().ToListAsync();
            return rows.Select(r =>
            {
                var res = EntityMapper.CopyTo(r.it, new ERP.Entities.Results.ItartRemisionRecepcionCompraResult());
                EntityMapper.Set(res, "documentoID", r.d.id);
                EntityMapper.Set(res, "proveedorID", r.d.terceroID1);
                EntityMapper.Set(res, "tipo", r.d.tipo);
                EntityMapper.Set(res, "numero", r.d.numero);
                return res;
            }).ToList();
        }
    }

    /// <summary>Search of the items of given receipt remissions (for purchase returns).</summary>
    public class DocDevolucionCompraRemisionRecepcionSearch
    {
        public DocDevolucionCompraRemisionRecepcionSearch(UnitOfWorkEF uow)
        {
            UoW = uow ?? throw new ArgumentNullException(nameof(uow));
        }

        public UnitOfWorkEF UoW { get; }

        public documento documento { get; } = new documento();

        /// <summary>Receipt remissions whose items are searched.</summary>
        public List<documento> ListaRemisionRecepcionCompra1 { get; set; } = new List<documento>();

        public async Task<List<ERP.Entities.Results.ItartRemisionRecepcionCompraResult>> GetItartRemisionRecepcionbyProvId()
        {
            var ids = ListaRemisionRecepcionCompra1.Select(d => d.id).ToList();
            var rows = await UoW.DC.Set<itart>().AsNoTracking().Where(i => ids.Contains(i.documentID)).ToListAsync();
            return rows.Select(i =>
            {
                var res = EntityMapper.CopyTo(i, new ERP.Entities.Results.ItartRemisionRecepcionCompraResult());
                EntityMapper.Set(res, "documentoID", i.documentID);
                EntityMapper.Set(res, "proveedorID", documento.tercero?.id);
                return res;
            }).ToList();
        }
    }

    /// <summary>Result of an electronic issuance run.</summary>
    public class ElectronicIssuanceResult
    {
        public int estado { get; set; }
        public string resultado { get; set; }
    }

    /// <summary>Task that issues the pending electronic documents (the electronic-billing model does the sending).</summary>
    public class ElectronicDocumentIssuanceTask
    {
        public ElectronicDocumentIssuanceTask(UnitOfWorkEF uow, Func<UnitOfWorkEF> createUoW)
        {
            UoW = uow;
            CreateUoW = createUoW;
        }

        public UnitOfWorkEF UoW { get; }
        public Func<UnitOfWorkEF> CreateUoW { get; }
        /// <summary>Log of the run's errors: null while nothing went wrong (callers take a log as a failure).</summary>
        public LogFactory.ILogService Logger { get; set; }

        /// <summary>Issuer registered by the electronic-billing layer; it sends the pending documents.</summary>
        public static Func<UnitOfWorkEF, Task<ElectronicIssuanceResult>> Issuer { get; set; }

        public async Task<ElectronicIssuanceResult> Ejecutar()
        {
            if (Issuer == null) throw new InvalidOperationException("No hay un emisor de documentos electrónicos registrado (ElectronicDocumentIssuanceTask.Issuer).");
            try
            {
                return await Issuer(UoW);
            }
            catch (Exception ex)
            {
                Logger ??= new LogFactory.LogService();
                Logger.TraceError("Emisión electrónica {@error}", ex);
                throw;
            }
        }
    }

    /// <summary>Reports to the credit bureaus.</summary>
    public class CentralesDeRiesgoManager
    {
        public CentralesDeRiesgoManager(UnitOfWorkEF uow)
        {
            UoW = uow;
        }

        public UnitOfWorkEF UoW { get; }

        /// <summary>
        /// Not written: what the DataCrédito report computes (a record per customer obligation from the receivables,
        /// itfpago: balance, due date, days past due, in the layout of 022's Plano_datacredito) has nowhere to be kept
        /// or shown. The report (inforiesgo) holds only its id (no period or cut-off date to compute at); its rows
        /// (inforiesgodet) hold only a customer, with no column tying them to their report nor any amount or date;
        /// DataCredito_Result has no members; and the caller (021 InfoRiesgoManagerViewModel) reads nothing back.
        /// </summary>
        public Task GenerateDataCredito(object infoRiesgo, bool guardar)
            => throw new NotSupportedException("El informe de DataCrédito no se puede generar: inforiesgo no tiene fecha de corte e inforiesgodet no tiene su informe ni saldos por obligación.");
    }

    /// <summary>
    /// Query of the loyalty-redemption sales orders of the given document types (not cancelled): of the given
    /// loyalty programmes (all when none), whose total compares with the value by the operator (=, &lt;&gt;, &lt;, &lt;=, &gt;, &gt;=;
    /// none: no condition), leaving out the repeated orders that <see cref="HashQueryGeneratorFilters"/> names. The
    /// repeated orders are those that carry the same external consecutive (numexterno, the platform's order number):
    /// <see cref="GeneraConsecutivoTipodocsQueryStr"/> makes the next <see cref="GetResultsAsync{T}"/> return one row per
    /// repeated consecutive (numexterno, DocumentIDs in id order, NumDocsRepetidos = the copies beyond the first).
    /// Values go to the database as parameters.
    /// </summary>
    public class HashQueryGeneratorPedidoLealtad
    {
        private static readonly string[] Operadores = { "=", "<>", "<", "<=", ">", ">=" };
        private readonly Dictionary<string, object> filtroParametros = new Dictionary<string, object>();
        private bool consecutivoPendiente;

        public HashQueryGeneratorPedidoLealtad(IEnumerable<string> tipodocIDs, string operadorMatematico, decimal? valor, IEnumerable<int> programas)
        {
            TipodocIDs = tipodocIDs?.ToList() ?? new List<string>();
            OperadorMatematico = string.IsNullOrWhiteSpace(operadorMatematico) ? null : operadorMatematico.Trim();
            if (OperadorMatematico == "!=") OperadorMatematico = "<>";
            if (OperadorMatematico != null && !Operadores.Contains(OperadorMatematico))
                throw new ArgumentException($"Operador no admitido: {operadorMatematico}", nameof(operadorMatematico));
            Valor = valor;
            Programas = programas?.ToList() ?? new List<int>();
        }

        public List<string> TipodocIDs { get; }
        public string OperadorMatematico { get; }
        public decimal? Valor { get; }
        public List<int> Programas { get; }

        /// <summary>Condition that leaves orders out (from <see cref="HashQueryGeneratorFilters"/>); empty: none.</summary>
        public string queryStrConsecutive { get; set; }

        /// <summary>The next <see cref="GetResultsAsync{T}"/> returns the repeated consecutives instead of the orders.</summary>
        public HashQueryGeneratorPedidoLealtad GeneraConsecutivoTipodocsQueryStr()
        {
            consecutivoPendiente = true;
            return this;
        }

        /// <summary>Condition leaving out every repeated order but the first of each consecutive (its parameters kept here).</summary>
        public string HashQueryGeneratorFilters(IEnumerable<ERP.Entities.Results.Document.PedidoVentaResult> consecutivos)
        {
            filtroParametros.Clear();
            var ids = (consecutivos ?? Enumerable.Empty<ERP.Entities.Results.Document.PedidoVentaResult>()).SelectMany(c => c.DocumentIDsExceptTop1).Distinct().ToList();
            if (!ids.Any()) return string.Empty;
            var nombres = new List<string>();
            for (int i = 0; i < ids.Count; i++)
            {
                var n = "@x" + i;
                nombres.Add(n);
                filtroParametros[n] = ids[i];
            }
            return $"d.id NOT IN ({string.Join(", ", nombres)})";
        }

        private string Where(Dictionary<string, object> ps)
        {
            var condiciones = new List<string> { "d.anulado = 0" };
            var tipos = new List<string>();
            for (int i = 0; i < TipodocIDs.Count; i++)
            {
                tipos.Add("@t" + i);
                ps["@t" + i] = TipodocIDs[i];
            }
            condiciones.Add(tipos.Any() ? $"d.tipo IN ({string.Join(", ", tipos)})" : "1 = 0");
            if (Programas.Any())
            {
                var progs = new List<string>();
                for (int i = 0; i < Programas.Count; i++)
                {
                    progs.Add("@f" + i);
                    ps["@f" + i] = Programas[i];
                }
                condiciones.Add($"d.fideprogramaID IN ({string.Join(", ", progs)})");
            }
            if (OperadorMatematico != null && Valor.HasValue)
            {
                condiciones.Add($"CAST(d.vrtotal AS DECIMAL(19,4)) {OperadorMatematico} @valor");
                ps["@valor"] = Valor.Value;
            }
            return string.Join(" AND ", condiciones);
        }

        /// <summary>The pending query (repeated consecutives, or the orders) on the connection, as rows of T by column name.</summary>
        public async Task<List<T>> GetResultsAsync<T>(System.Data.Common.DbConnection connection) where T : new()
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            var ps = new Dictionary<string, object>();
            string sql;
            bool consecutivo = consecutivoPendiente;
            consecutivoPendiente = false;
            if (consecutivo)
            {
                var where = Where(ps);
                sql = "SELECT d.numexterno AS numexterno, d.id AS documentID FROM documento d WHERE " + where +
                      " AND d.numexterno IS NOT NULL AND d.numexterno <> '' AND d.numexterno IN (SELECT d.numexterno FROM documento d WHERE " + where +
                      " GROUP BY d.numexterno HAVING COUNT(*) > 1) ORDER BY d.numexterno, d.id";
            }
            else
            {
                var where = Where(ps);
                if (!string.IsNullOrWhiteSpace(queryStrConsecutive))
                {
                    where += " AND " + queryStrConsecutive;
                    foreach (var kv in filtroParametros) ps[kv.Key] = kv.Value;
                }
                sql = "SELECT d.id AS documentID, d.tipo AS tipo, d.numero AS numero, d.fecha AS fecha, d.terceroID1 AS terceroID, t.nombrecompleto AS nomcliente, " +
                      "d.numexterno AS numexterno, d.fideprogramaID AS FideProgramaID, d.estado AS estadodoc, d.vrsubtotal AS vrsubtotal, d.vriva AS vriva, d.vrtotal AS vrtotal " +
                      "FROM documento d LEFT JOIN tercero t ON t.id = d.terceroID1 WHERE " + where + " ORDER BY d.fecha, d.id";
            }

            var abierta = connection.State == System.Data.ConnectionState.Open;
            if (!abierta) await connection.OpenAsync();
            var filas = new List<Dictionary<string, object>>();
            try
            {
                using var cmd = connection.CreateCommand();
                cmd.CommandText = sql;
                foreach (var kv in ps)
                {
                    var p = cmd.CreateParameter();
                    p.ParameterName = kv.Key;
                    p.Value = kv.Value ?? DBNull.Value;
                    cmd.Parameters.Add(p);
                }
                using var reader = await cmd.ExecuteReaderAsync();
                while (await reader.ReadAsync())
                {
                    var fila = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++) fila[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    filas.Add(fila);
                }
            }
            finally
            {
                if (!abierta) await connection.CloseAsync();
            }

            if (consecutivo)
            {
                return filas.GroupBy(f => Convert.ToString(f["numexterno"])).Select(g =>
                {
                    var r = new T();
                    var ids = g.Select(f => Convert.ToInt32(f["documentID"])).OrderBy(i => i).ToList();
                    EntityMapper.Set(r, "numexterno", g.Key);
                    EntityMapper.Set(r, "documentID", ids[0]);
                    EntityMapper.Set(r, "DocumentIDs", string.Join(",", ids));
                    EntityMapper.Set(r, "NumDocsRepetidos", ids.Count - 1);
                    return r;
                }).ToList();
            }
            return filas.Select(f =>
            {
                var r = new T();
                foreach (var kv in f) EntityMapper.Set(r, kv.Key, kv.Value);
                return r;
            }).ToList();
        }
    }

    /// <summary>Sales document built and calculated from a stored document (registered by the sales layer).</summary>
    public static class SalesDocumentCreatorAndCalc
    {
        /// <summary>Creator registered by the sales layer (it builds its sales document and calculates it).</summary>
        public static Func<documento, ERPContext, bool, bool, bool, bool, DocumentBuilderItartBase> Creator { get; set; }

        /// <summary>Without a creator yet (nothing has loaded the sales layer), the sales layer is loaded and registers it.</summary>
        public static DocumentBuilderItartBase Calculate(documento doc, ERPContext dc, bool recalcularPrecios, bool aplicarPromociones, bool calcularImpuestos, bool totalizar)
        {
            if (Creator == null) Type.GetType("ERP.Sales.SalesDocumentCreatorRegistration, ERP.Sales")?.GetMethod("Register")?.Invoke(null, null);
            if (Creator == null) throw new InvalidOperationException("No hay un creador de documentos de venta registrado (SalesDocumentCreatorAndCalc.Creator).");
            return Creator(doc, dc, recalcularPrecios, aplicarPromociones, calcularImpuestos, totalizar);
        }
    }
}

namespace ERP.Core.RecurringBilling
{
    using ERP.Constants.RecurringBilling;
    using ERP.Entities.Results.RecurringBilling;

    /// <summary>
    /// Schedule of recurring billing: the configurations (favrecurrconfigprogramacion) and their dated schedules
    /// (favrecurrprogramacion), read as the results the billing screen lists and bills.
    /// </summary>
    public class RecurringBillingSchedulerManager
    {
        public RecurringBillingSchedulerManager(ERP.DAL.Repositories.UnitOfWorkEF uow, Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW)
        {
            UoW = uow ?? throw new ArgumentNullException(nameof(uow));
            DelegateCreateUoW = delegateCreateUoW;
        }

        public ERP.DAL.Repositories.UnitOfWorkEF UoW { get; }
        public Func<ERP.DAL.Repositories.UnitOfWorkEF> DelegateCreateUoW { get; }

        /// <summary>All the recurring-billing configurations with the names of their customer and template.</summary>
        public async Task<List<FavRecurrConfigProgramacionResult>> GetConfigProgramacionResults()
        {
            var dc = UoW.DC;
            var q = from c in dc.Set<favrecurrconfigprogramacion>()
                    join t in dc.Set<tercero>() on c.clienteID equals t.id into ts
                    from t in ts.DefaultIfEmpty()
                    join p in dc.Set<favrecurrplantilla>() on c.favrecurrplantillaID equals p.id into ps
                    from p in ps.DefaultIfEmpty()
                    orderby c.id
                    select new FavRecurrConfigProgramacionResult
                    {
                        Id = c.id,
                        ClienteID = c.clienteID,
                        NomCliente = t.nombrecompleto,
                        PlantillaID = c.favrecurrplantillaID,
                        NomPlantilla = p.nombre,
                        CondiPagoID = c.condipagoID,
                        DistribFact = c.distribfact,
                        FideProgramaID = c.fideprogramaID,
                        observac = c.observac,
                        tareteID = c.tareteID,
                        taricaID = c.taricaID,
                        tarivaID = c.tarivaID,
                        tareteCreeID = c.taretecreeID,
                        Activo = c.activo,
                    };
            return await q.AsNoTracking().ToListAsync();
        }

        /// <summary>
        /// The schedules of the billing day (any time of that day), each with what its configuration bills: customer,
        /// template, payment condition, withholdings, split and loyalty program; in the order of their configuration.
        /// </summary>
        public async Task<List<FavRecurrProgramacionResult>> GetProgramacionResults(DateTime diaFacturacion)
        {
            var desde = diaFacturacion.Date;
            var hasta = desde.AddDays(1);
            var dc = UoW.DC;
            var q = from pr in dc.Set<favrecurrprogramacion>()
                    join c in dc.Set<favrecurrconfigprogramacion>() on pr.favrecurrconfigprogramacionID equals c.id
                    join t in dc.Set<tercero>() on c.clienteID equals t.id into ts
                    from t in ts.DefaultIfEmpty()
                    join p in dc.Set<favrecurrplantilla>() on c.favrecurrplantillaID equals p.id into ps
                    from p in ps.DefaultIfEmpty()
                    where pr.fechaprogramacion >= desde && pr.fechaprogramacion < hasta
                    orderby c.id, pr.id
                    select new { pr, c, NomCliente = t.nombrecompleto, NomPlantilla = p.nombre };
            var rows = await q.AsNoTracking().ToListAsync();
            return rows.Select(r => new FavRecurrProgramacionResult
            {
                Id = r.pr.id,
                ConfigProgramacionID = r.c.id,
                FechaProgramacion = r.pr.fechaprogramacion,
                Estado = (RecurrBillingScheduleState)r.pr.estado,
                ClienteID = r.c.clienteID,
                NomCliente = r.NomCliente,
                PlantillaID = r.c.favrecurrplantillaID,
                NomPlantilla = r.NomPlantilla,
                CondiPagoID = r.c.condipagoID,
                DistribFact = r.c.distribfact,
                FideProgramaID = r.c.fideprogramaID,
                observac = r.c.observac,
                tareteID = r.c.tareteID,
                taricaID = r.c.taricaID,
                tarivaID = r.c.tarivaID,
                tareteCreeID = r.c.taretecreeID,
            }).ToList();
        }
    }
}
