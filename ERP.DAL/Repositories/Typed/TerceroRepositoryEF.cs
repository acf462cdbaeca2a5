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
    /// ones of a mobile device, and their credit and balances, which are database functions and
    /// procedures of the receivables module called by the method's name.
    /// </summary>
    public partial class TerceroRepositoryEF : RepositoryEF<tercero>, ITerceroRepository
    {
        public TerceroRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>Credit limit of the customer (function Cupo).</summary>
        public decimal Cupo(string terceroID)
        {
            return DC.ExecuteScalarFunction<decimal?>("Cupo", ("terceroID", terceroID)) ?? 0m;
        }

        /// <summary>Date the customer's temporary credit limit expires, if any (function GetExpiraCupo).</summary>
        public DateTime? GetExpiraCupo(string terceroID)
        {
            return DC.ExecuteScalarFunction<DateTime?>("GetExpiraCupo", ("terceroID", terceroID));
        }

        /// <summary>
        /// Receivable balance of the customer (function SaldoCXC); with pasado false only what is
        /// overdue more than the given days.
        /// </summary>
        public decimal SaldoCXC(string terceroID, bool pasado = true, int diasVencimiento = 0)
        {
            return DC.ExecuteScalarFunction<decimal?>("SaldoCXC", ("terceroID", terceroID), ("pasado", pasado), ("diasVencimiento", diasVencimiento)) ?? 0m;
        }

        /// <summary>Balance of the customer's advance payments on the account, or on all advance accounts (function SaldoAnticipoCXP_Cli).</summary>
        public decimal SaldoAnticipoCXP_Cli(string terceroID, string cuentaID, bool incluirDocumentoActual)
        {
            return DC.ExecuteScalarFunction<decimal?>("SaldoAnticipoCXP_Cli", ("terceroID", terceroID), ("cuentaID", cuentaID),
                ("incluirDocumentoActual", incluirDocumentoActual)) ?? 0m;
        }

        /// <summary>Balance of the third party on an account up to a date (function Saldo).</summary>
        public decimal Saldo(string terceroID, DateTime fechaHasta, string cuentaID, string documentoID, bool porTercero, string ccostoID)
        {
            return DC.ExecuteScalarFunction<decimal?>("Saldo", ("terceroID", terceroID), ("fechaHasta", fechaHasta), ("cuentaID", cuentaID),
                ("documentoID", documentoID), ("porTercero", porTercero), ("ccostoID", ccostoID)) ?? 0m;
        }

        /// <summary>Credit situation of the customer for a sale on credit (procedure GetCarteraInfo).</summary>
        /// With diasTolerancia (days of grace of the customer's payment condition) the procedure also
        /// gets them, so overdue debt within the grace days does not count as overdue.
        public CarteraInfoResult GetCarteraInfo(string terceroID, decimal vrPagoCredito, decimal vrPagoCreditoAlmacenado, decimal? diasTolerancia = null)
        {
            if (diasTolerancia == null)
                return DC.ExecuteProcedure<CarteraInfoResult>("GetCarteraInfo", ("terceroID", terceroID), ("vrPagoCredito", vrPagoCredito),
                    ("vrPagoCreditoAlmacenado", vrPagoCreditoAlmacenado)).FirstOrDefault();
            return DC.ExecuteProcedure<CarteraInfoResult>("GetCarteraInfo", ("terceroID", terceroID), ("vrPagoCredito", vrPagoCredito),
                ("vrPagoCreditoAlmacenado", vrPagoCreditoAlmacenado), ("diasTolerancia", diasTolerancia.Value)).FirstOrDefault();
        }

        /// <summary>
        /// Total receivables of the customer without the document being edited (identified by its
        /// type, number and data area), for the credit-limit check of a document of that class
        /// (function GetTotalCartera).
        /// </summary>
        public decimal GetTotalCartera(string clienteID, string tipo, string numero, int? areadatosID, string clasedoc)
        {
            return DC.ExecuteScalarFunction<decimal?>("GetTotalCartera", ("clienteID", clienteID), ("tipo", tipo), ("numero", numero),
                ("areadatosID", areadatosID), ("clasedoc", clasedoc)) ?? 0m;
        }

        /// <summary>Receivable balance of one document of the third party (procedure GetSaldoCarteraTerDoc).</summary>
        public SaldosCXCPTer_Result GetSaldoCarteraTerDoc(int? documentoID, string terceroID, string cuentas)
        {
            return DC.ExecuteProcedure<SaldosCXCPTer_Result>("GetSaldoCarteraTerDoc", ("documentoID", documentoID), ("terceroID", terceroID),
                ("cuentas", cuentas)).FirstOrDefault();
        }

        /// <summary>Accounts payable list with its filters (procedure GetCuentasPorPagar).</summary>
        public Task<List<PaymentsResult>> GetCuentasPorPagar(DateTime? perini, DateTime? perfin, string cuentas, string terceros, string ccostos,
            string ciudades, string documentos, int? p1, int? p2, int? p3, int? p4, int? p5, bool? vencidas, bool? novencidas, bool? vercuota,
            int? dias, string tipolike, object areadatosID, object empresaID, bool? vercarterasuc, string asunto, string mensaje, string cuentaEmpresa, string ctaCR)
        {
            return DC.ExecuteProcedureAsync<PaymentsResult>("GetCuentasPorPagar", ("perini", perini), ("perfin", perfin), ("cuentas", cuentas),
                ("terceros", terceros), ("ccostos", ccostos), ("ciudades", ciudades), ("documentos", documentos), ("p1", p1), ("p2", p2),
                ("p3", p3), ("p4", p4), ("p5", p5), ("vencidas", vencidas), ("novencidas", novencidas), ("vercuota", vercuota), ("dias", dias),
                ("tipolike", tipolike), ("areadatosID", areadatosID), ("empresaID", empresaID), ("vercarterasuc", vercarterasuc),
                ("asunto", asunto), ("mensaje", mensaje), ("cuentaEmpresa", cuentaEmpresa), ("ctaCR", ctaCR));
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

        /// <summary>The customers of the seller of the mobile device (procedure GetClientesByPda).</summary>
        public Task<List<clienteDTO>> GetClientesByPda(string pdaID)
        {
            return DC.ExecuteProcedureAsync<clienteDTO>("GetClientesByPda", ("pdaID", pdaID));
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
                .Select(t => new vendedorDTO { nombrecompleto = t.nombrecompleto })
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
