using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

using ERP.Entities.DTO;
using ERP.Entities.DTO.ThirdParty;
using ERP.Entities.Results;
using ERP.Entities.Results.AccountsReceivable;
using ERP.Entities.Results.Payments;

namespace ERP.DAL
{
    /// <summary>
    /// Repository of the third parties (customers, sellers, suppliers, employees): search, the
    /// ones of a mobile device, and their credit (cliente.cupo) and receivables: the accounting lines
    /// (itcontab) on the receivable accounts (ctas of type CxC) of documents not annulled, each
    /// owed by the document it settles (docrelaID) or its own, due at that document's fechavence.
    /// The other balances are database functions called by the method's name.
    /// </summary>
    public partial class TerceroRepositoryEF : RepositoryEF<tercero>, ITerceroRepository
    {
        public TerceroRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>Credit limit of the customer (cliente.cupo).</summary>
        public decimal Cupo(string terceroID)
        {
            return DC.cliente.AsNoTracking().Where(c => c.id == terceroID).Select(c => (decimal?)c.cupo).FirstOrDefault() ?? 0m;
        }

        /// <summary>Receivable balance of the customer per document owed, with its due date; without the lines of one document when given.</summary>
        private List<(decimal Saldo, DateTime Vence)> SaldosCXCPorDocumento(string terceroID, int? sinDocumentoID = null)
        {
            var cuentas = new CuentaRepositoryEF(Context).GetCtasPorTipo(ERP.Constants.TipoCuentaEnum.CxC);
            var lineas = DC.itcontab.AsNoTracking()
                .Where(i => i.terceroID == terceroID && cuentas.Contains(i.cuentaID) && !i.documento.anulado && i.documentID != sinDocumentoID)
                .Select(i => new { docID = i.docrelaID ?? i.documentID, i.debito, i.credito })
                .ToList();
            var ids = lineas.Select(l => l.docID).Distinct().ToList();
            var vences = DC.documento.AsNoTracking().Where(d => ids.Contains(d.id)).ToDictionary(d => d.id, d => d.fechavence);
            return lineas.GroupBy(l => l.docID)
                .Select(g => (g.Sum(l => l.debito - l.credito), vences.GetValueOrDefault(g.Key)))
                .ToList();
        }

        /// <summary>What is owed on the documents due before the date.</summary>
        private static decimal Vencido(List<(decimal Saldo, DateTime Vence)> saldos, DateTime vencidoAntesDe) =>
            saldos.Where(s => s.Saldo > 0 && s.Vence < vencidoAntesDe).Sum(s => s.Saldo);

        /// <summary>The codes of a comma-separated list; null when it is empty.</summary>
        private static List<string> Lista(string codigos) => string.IsNullOrWhiteSpace(codigos) ? null
            : codigos.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries).ToList();

        /// <summary>Date the customer's credit limit expires, if any (cliente.fechaexpiracupo).</summary>
        public DateTime? GetExpiraCupo(string terceroID)
        {
            return DC.cliente.AsNoTracking().Where(c => c.id == terceroID).Select(c => c.fechaexpiracupo).FirstOrDefault();
        }

        /// <summary>
        /// Receivable balance of the customer; with pasado false only what is overdue more than the
        /// given days.
        /// </summary>
        public decimal SaldoCXC(string terceroID, bool pasado = true, int diasVencimiento = 0)
        {
            var saldos = SaldosCXCPorDocumento(terceroID);
            if (pasado)
                return saldos.Sum(s => s.Saldo);
            return Vencido(saldos, DateTime.Today.AddDays(-diasVencimiento));
        }

        /// <summary>
        /// Balance (debit less credit) of the customer's advance payments on the account, or on all
        /// advance accounts (ctas of type PagoAnticipadoCXP). The document being edited is not in
        /// the database yet, so incluirDocumentoActual changes nothing.
        /// </summary>
        public decimal SaldoAnticipoCXP_Cli(string terceroID, string cuentaID, bool incluirDocumentoActual)
        {
            var cuentas = cuentaID != null ? new List<string> { cuentaID } : new CuentaRepositoryEF(Context).GetCtasPorTipo(ERP.Constants.TipoCuentaEnum.PagoAnticipadoCXP);
            return DC.itcontab.AsNoTracking().Where(i => i.terceroID == terceroID && cuentas.Contains(i.cuentaID) && !i.documento.anulado)
                .Select(i => new { i.debito, i.credito }).AsEnumerable().Sum(i => i.debito - i.credito);
        }

        /// <summary>
        /// Balance (debit less credit) on an account up to a date, of the third party when porTercero,
        /// of the document it settles (documentoID) and of the cost centre when given.
        /// </summary>
        public decimal Saldo(string terceroID, DateTime fechaHasta, string cuentaID, string documentoID, bool porTercero, string ccostoID)
        {
            int? docrelaID = int.TryParse(documentoID, out int id) ? id : null;
            return DC.itcontab.AsNoTracking()
                .Where(i => i.cuentaID == cuentaID && !i.documento.anulado && i.documento.fecha <= fechaHasta)
                .Where(i => !porTercero || i.terceroID == terceroID)
                .Where(i => docrelaID == null || i.docrelaID == docrelaID)
                .Where(i => ccostoID == null || i.ccostoID == ccostoID)
                .Select(i => new { i.debito, i.credito }).AsEnumerable().Sum(i => i.debito - i.credito);
        }

        /// <summary>
        /// Credit situation of the customer for a sale on credit of vrPagoCredito: its limit, balance,
        /// rating, the date its limit expires, overdue balance (debt due before today less the grace
        /// days diasTolerancia of its payment condition) and the limit left once the stored credit payments being removed
        /// (vrPagoCreditoAlmacenado) are freed and the new credit taken. Customers without a row in
        /// cliente have a limit of 0.
        /// </summary>
        public CarteraInfoResult GetCarteraInfo(string terceroID, decimal vrPagoCredito, decimal vrPagoCreditoAlmacenado, decimal? diasTolerancia = null)
        {
            var cliente = DC.cliente.AsNoTracking().Where(c => c.id == terceroID).Select(c => new { c.cupo, c.permcartvencidatmp, c.calificacion, c.fechaexpiracupo }).FirstOrDefault();
            var saldos = SaldosCXCPorDocumento(terceroID);
            decimal saldo = saldos.Sum(s => s.Saldo);
            DateTime vencidoAntesDe = DateTime.Today.AddDays(-(double)(diasTolerancia ?? 0m));
            decimal cupo = cliente?.cupo ?? 0m;
            return new CarteraInfoResult
            {
                Cupo = cupo,
                Calificacion = cliente?.calificacion,
                FechaExpira = cliente?.fechaexpiracupo,
                SaldoCartera = saldo,
                CarteraVencida = Vencido(saldos, vencidoAntesDe),
                Cupodisponible = cupo - (saldo - vrPagoCreditoAlmacenado) - vrPagoCredito,
                PermitidoTemporalFacturarConCarteraVencida = cliente?.permcartvencidatmp ?? false,
            };
        }

        /// <summary>
        /// Total receivables of the customer without the document being edited (identified by its
        /// type, number and data area), for the credit-limit check of a document of that class.
        /// </summary>
        public decimal GetTotalCartera(string clienteID, string tipo, string numero, int? areadatosID, string clasedoc)
        {
            int? documentoID = DC.documento.AsNoTracking().Where(d => d.tipo == tipo && d.numero == numero && d.areadatosID == areadatosID)
                .Select(d => (int?)d.id).FirstOrDefault();
            return SaldosCXCPorDocumento(clienteID, documentoID).Sum(s => s.Saldo);
        }

        /// <summary>
        /// Receivable balance of one document of the third party: its lines (and those that settle it)
        /// on the accounts given (codes separated by commas) or on the receivable accounts; null when
        /// it has none.
        /// </summary>
        public SaldosCXCPTer_Result GetSaldoCarteraTerDoc(int? documentoID, string terceroID, string cuentas)
        {
            var ctas = Lista(cuentas) ?? new CuentaRepositoryEF(Context).GetCtasPorTipo(ERP.Constants.TipoCuentaEnum.CxC);
            var lineas = DC.itcontab.AsNoTracking()
                .Where(i => i.terceroID == terceroID && ctas.Contains(i.cuentaID) && !i.documento.anulado && (i.docrelaID ?? i.documentID) == documentoID)
                .Select(i => new { i.cuentaID, i.tdr, i.numdocr, i.cuotadocr, i.debito, i.credito })
                .ToList();
            if (lineas.Count == 0)
                return null;
            var doc = DC.documento.AsNoTracking().Where(d => d.id == documentoID).Select(d => new { d.fecha, d.areadatosID, d.vendedorID, d.numexterno }).FirstOrDefault();
            return new SaldosCXCPTer_Result
            {
                terceroID = terceroID, docrelaID = documentoID ?? 0, cuentaID = lineas[0].cuentaID, tdr = lineas[0].tdr, numdocr = lineas[0].numdocr,
                cuotadocr = lineas[0].cuotadocr, fecha = doc?.fecha, areadatosID = doc?.areadatosID, vendedorID = doc?.vendedorID, numexterno = doc?.numexterno,
                saldo = lineas.Sum(l => l.debito - l.credito),
            };
        }

        /// <summary>
        /// Accounts payable list: one row per third party and document owed with a balance on the
        /// accounts given (codes separated by commas), from lines dated in the period, of the third
        /// parties, cost centres and document types (tipolike: a LIKE pattern of the type) given, and only overdue or
        /// only not yet due at the period's end when asked. The ageing columns (p1..p5, dias, vercuota),
        /// cities, documents, branches and the e-mail fields (asunto, mensaje, cuentaEmpresa, ctaCR) have no
        /// column of the result to fill.
        /// </summary>
        public async Task<List<PaymentsResult>> GetCuentasPorPagar(DateTime? perini, DateTime? perfin, string cuentas, string terceros, string ccostos,
            string ciudades, string documentos, int? p1, int? p2, int? p3, int? p4, int? p5, bool? vencidas, bool? novencidas, bool? vercuota,
            int? dias, string tipolike, object areadatosID, object empresaID, bool? vercarterasuc, string asunto, string mensaje, string cuentaEmpresa, string ctaCR)
        {
            var ctas = Lista(cuentas) ?? new List<string>();
            var ters = Lista(terceros);
            var ccos = Lista(ccostos);
            int? area = int.TryParse(areadatosID?.ToString(), out int a) ? a : null;
            int? empresa = int.TryParse(empresaID?.ToString(), out int e) ? e : null;
            var lineas = await DC.itcontab.AsNoTracking()
                .Where(i => ctas.Contains(i.cuentaID) && !i.documento.anulado)
                .Where(i => (perini == null || i.documento.fecha >= perini) && (perfin == null || i.documento.fecha <= perfin))
                .Where(i => ters == null || ters.Contains(i.terceroID))
                .Where(i => ccos == null || ccos.Contains(i.ccostoID))
                .Where(i => tipolike == null || EF.Functions.Like(i.documento.tipo, tipolike))
                .Where(i => (area == null || i.areadatosID == area) && (empresa == null || i.empresaID == empresa))
                .Select(i => new { i.terceroID, docID = i.docrelaID ?? i.documentID, i.debito, i.credito })
                .ToListAsync();
            var ids = lineas.Select(l => l.docID).Distinct().ToList();
            var vences = await DC.documento.AsNoTracking().Where(d => ids.Contains(d.id)).ToDictionaryAsync(d => d.id, d => d.fechavence);
            DateTime corte = perfin ?? DateTime.Today;
            return lineas.GroupBy(l => (l.terceroID, l.docID))
                .Select(g => new PaymentsResult { terceroID = g.Key.terceroID, docrelaID = g.Key.docID, saldo = g.Sum(l => l.credito - l.debito), fechavence = vences.GetValueOrDefault(g.Key.docID) })
                .Where(r => r.saldo != 0)
                .Where(r => vencidas != true || r.fechavence < corte)
                .Where(r => novencidas != true || r.fechavence >= corte)
                .ToList();
        }

        /// <summary>The seller assigned to the mobile device, as a third party.</summary>
        public async Task<tercero> GetTerceroByPda(string pdaID, bool includeRepvendInfo = false)
        {
            string vendedorID = await DC.pda.AsNoTracking().Where(p => p.codigo == pdaID).Select(p => p.vendedorID).FirstOrDefaultAsync();
            if (vendedorID == null)
                return null;
            IQueryable<tercero> query = DbSet.Where(t => t.id == vendedorID);
            if (includeRepvendInfo)
                query = query.Include(t => t.repvend);
            return await query.FirstOrDefaultAsync();
        }

        /// <summary>The customers of the seller of the mobile device: the stops (rutavendet) of the seller's sales routes.</summary>
        public Task<List<clienteDTO>> GetClientesByPda(string pdaID)
        {
            var vendedorID = DC.pda.AsNoTracking().Where(p => p.codigo == pdaID).Select(p => p.vendedorID);
            return DC.cliente.AsNoTracking()
                .Where(c => DC.rutavendet.Any(d => d.clienteID == c.id && DC.rutaven.Any(r => r.id == d.rutavenID && vendedorID.Contains(r.vendedorID))))
                .ProjectByName<cliente, clienteDTO>().ToListAsync();
        }

        /// <summary>Active sellers whose id or name contains the text (all when empty).</summary>
        public async Task<List<vendedorDTO>> GetVendedoresAsync(string searchText = null, bool incluirInactivos = false, bool incluirRepresentantes = true)
        {
            IQueryable<tercero> query = DbSet.AsNoTracking().Where(t => t.esvendedor || (incluirRepresentantes && t.esrepvend));
            if (!incluirInactivos)
                query = query.Where(t => !t.inactivo);
            if (!string.IsNullOrWhiteSpace(searchText))
                query = query.Where(t => t.id.Contains(searchText) || t.nombre.Contains(searchText) || t.nombrecompleto.Contains(searchText));
            return await query.OrderBy(t => t.nombre)
                .Select(t => new vendedorDTO { id = t.id, nombrecompleto = t.nombrecompleto })
                .ToListAsync();
        }

        /// <summary>Third parties of the given classes or ids, for the search boxes of the documents.</summary>
        public List<TerceroSearchDTO> GetTerceroSearchDTOs(string searchText, IEnumerable<string> clases, IEnumerable<string> terceroIDs)
        {
            var clasesList = clases?.ToList();
            var ids = terceroIDs?.ToList() ?? new List<string>();
            IQueryable<tercero> query = DbSet.AsNoTracking();
            if (clasesList != null)
                query = query.Where(t => clasesList.Contains(t.claseter) || ids.Contains(t.id));
            if (!string.IsNullOrWhiteSpace(searchText))
                query = query.Where(t => t.id.Contains(searchText) || t.nombre.Contains(searchText));
            return query.ProjectByName<tercero, TerceroSearchDTO>().ToList();
        }

        /// <summary>
        /// Third parties whose id (exactly, when matchOnlyExactId) or name matches the text, of the
        /// given classes (tercero.claseter), for the integration API.
        /// </summary>
        public async Task<List<terceroDTO>> SearchAsync(string searchText = null, bool matchOnlyExactId = false, ERP.Constants.ClasesTercero[] thirdClasses = null)
        {
            IQueryable<tercero> query = DbSet.AsNoTracking();
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                query = matchOnlyExactId
                    ? query.Where(t => t.id == searchText)
                    : query.Where(t => t.id.Contains(searchText) || t.nombre.Contains(searchText) || t.nombrecompleto.Contains(searchText));
            }
            if (thirdClasses != null && thirdClasses.Length > 0)
            {
                var clases = thirdClasses.Select(c => c.ToString()).ToList();
                query = query.Where(t => clases.Contains(t.claseter));
            }
            return await query.ProjectByName<tercero, terceroDTO>().ToListAsync();
        }
    }
}
