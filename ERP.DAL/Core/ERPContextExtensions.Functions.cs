using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.SQL;

/// <summary>
/// Stored procedures of the ERP database that the parts call on the context. The name of each
/// method is the name of its procedure; the values travel as parameters.
/// </summary>
public static partial class ERPContextExtensions
{
    extension(ERPContext dc)
    {
        /// <summary>Locks (UPDLOCK) and reads the stock balances of the given articles and warehouses (comma separated ids).</summary>
        public IEnumerable<BloquearExistencias_Result> GetBloquearExistencias(DateTime? fechaHasta, string articulosIDs, string bodegasIDs, object areadatosID, object empresaID)
        {
            return dc.ExecuteProcedure<BloquearExistencias_Result>("GetBloquearExistencias",
                ("fechaHasta", fechaHasta), ("articulosIDs", articulosIDs), ("bodegasIDs", bodegasIDs), ("areadatosID", areadatosID), ("empresaID", empresaID));
        }

        /// <summary>Stock balances per article (and variant/warehouse, as filtered) between two dates.</summary>
        public List<SaldosArt_Result> GetSaldosArt(DateTime? perini, DateTime? perfin, string articulosIDs = null, string bodegasIDs = null,
            string gruposIDs = null, string marcasIDs = null, string lineasIDs = null, string proveedoresIDs = null, string ccostosIDs = null,
            object areadatosID = null, object empresaID = null, string agrupado = null)
        {
            return dc.ExecuteProcedure<SaldosArt_Result>("GetSaldosArt",
                ("perini", perini), ("perfin", perfin), ("articulosIDs", articulosIDs), ("bodegasIDs", bodegasIDs), ("gruposIDs", gruposIDs),
                ("marcasIDs", marcasIDs), ("lineasIDs", lineasIDs), ("proveedoresIDs", proveedoresIDs), ("ccostosIDs", ccostosIDs),
                ("areadatosID", areadatosID), ("empresaID", empresaID), ("agrupado", agrupado));
        }

        /// <summary>Inventory balances of the warehouses up to a date.</summary>
        public IEnumerable<InventSaldosInventario_Result> GetInventSaldosInventario(DateTime? fechaHasta, string bodegasIDs, string articulosIDs, object empresaID)
        {
            return dc.ExecuteProcedure<InventSaldosInventario_Result>("GetInventSaldosInventario",
                ("fechaHasta", fechaHasta), ("bodegasIDs", bodegasIDs), ("articulosIDs", articulosIDs), ("empresaID", empresaID));
        }

        /// <summary>Stock card (kardex) of the movements of an article between two dates.</summary>
        public IEnumerable<Kardex_Result> GetKardex(DateTime? perini, DateTime? perfin, string bodegaID, string articuloID, string lote, object areadatosID, object empresaID)
        {
            return dc.ExecuteProcedure<Kardex_Result>("GetKardex",
                ("perini", perini), ("perfin", perfin), ("bodegaID", bodegaID), ("articuloID", articuloID), ("lote", lote),
                ("areadatosID", areadatosID), ("empresaID", empresaID));
        }

        /// <summary>Receivable / payable balances of the accounts (comma separated), in foreign currency with their exchange rate.</summary>
        public IEnumerable<SaldosCXCP_TRM_Result> GetSaldosCXCP_TRM(DateTime? perini, DateTime? perfin, string cuentas, string terceros, string documentos,
            int? tipo, bool? vencidas, object areadatosID, object empresaID)
        {
            return dc.ExecuteProcedure<SaldosCXCP_TRM_Result>("GetSaldosCXCP_TRM",
                ("perini", perini), ("perfin", perfin), ("cuentas", cuentas), ("terceros", terceros), ("documentos", documentos),
                ("tipo", tipo), ("vencidas", vencidas), ("areadatosID", areadatosID), ("empresaID", empresaID));
        }

        /// <summary>Receivable / payable balances per third party and document.</summary>
        public IEnumerable<SaldosCXCP_Result> GetSaldosCXCP(DateTime? perini, DateTime? perfin, string cuentas, string terceros, string ccostos,
            string documentos, bool? porDocumento, int? tipo, bool? vencidas, object areadatosID, object empresaID, bool? conSaldo)
        {
            return dc.ExecuteProcedure<SaldosCXCP_Result>("GetSaldosCXCP",
                ("perini", perini), ("perfin", perfin), ("cuentas", cuentas), ("terceros", terceros), ("ccostos", ccostos),
                ("documentos", documentos), ("porDocumento", porDocumento), ("tipo", tipo), ("vencidas", vencidas),
                ("areadatosID", areadatosID), ("empresaID", empresaID), ("conSaldo", conSaldo));
        }

        /// <summary>Receivable / payable balances of one third party.</summary>
        public IEnumerable<SaldosCXCPTer_Result> GetSaldosCXCPTer(DateTime? perini, DateTime? perfin, bool? porCuenta, string cuentas, string terceroID,
            string ccostos, string documentos, bool? porDocumento, int? tipo, bool? vencidas, object areadatosID, object empresaID, bool? conSaldo)
        {
            return dc.ExecuteProcedure<SaldosCXCPTer_Result>("GetSaldosCXCPTer",
                ("perini", perini), ("perfin", perfin), ("porCuenta", porCuenta), ("cuentas", cuentas), ("terceroID", terceroID),
                ("ccostos", ccostos), ("documentos", documentos), ("porDocumento", porDocumento), ("tipo", tipo), ("vencidas", vencidas),
                ("areadatosID", areadatosID), ("empresaID", empresaID), ("conSaldo", conSaldo));
        }

        /// <summary>Loyalty points balance of a customer.</summary>
        public IEnumerable<SaldoPuntos_Result> GetSaldoPuntos(string clienteID, object areadatosID, object empresaID)
        {
            return dc.ExecuteProcedure<SaldoPuntos_Result>("GetSaldoPuntos",
                ("clienteID", clienteID), ("areadatosID", areadatosID), ("empresaID", empresaID));
        }

        /// <summary>Customers whose sales orders wait for credit approval.</summary>
        public List<AproPedCarte_Result> GetAproPedCarte(DateTime? perini, DateTime? perfin, string terceroID, object empresaID)
        {
            return dc.ExecuteProcedure<AproPedCarte_Result>("GetAproPedCarte",
                ("perini", perini), ("perfin", perfin), ("terceroID", terceroID), ("empresaID", empresaID));
        }

        /// <summary>Visits of the sales routes (mobile sales app tracking).</summary>
        public IEnumerable<VentappSeguimientoRuta_Result> GetVentappSeguimientoRuta(DateTime? perini, DateTime? perfin, string vendedorID, string clienteID)
        {
            return dc.ExecuteProcedure<VentappSeguimientoRuta_Result>("GetVentappSeguimientoRuta",
                ("perini", perini), ("perfin", perfin), ("vendedorID", vendedorID), ("clienteID", clienteID));
        }

        /// <summary>Payroll payment orders per bank.</summary>
        public IEnumerable<ERP.Entities.Results.Payroll.NomiOrdenPago_Result> GetNomiOrdenPago(string empleados, string centrosTrabajo, string documentos, string banco,
            string cuentas, object areadatosID, object empresaID)
        {
            return dc.ExecuteProcedure<ERP.Entities.Results.Payroll.NomiOrdenPago_Result>("GetNomiOrdenPago",
                ("empleados", empleados), ("centrosTrabajo", centrosTrabajo), ("documentos", documentos), ("banco", banco),
                ("cuentas", cuentas), ("areadatosID", areadatosID), ("empresaID", empresaID));
        }

        /// <summary>Summary of the payroll settlement used for the final adjustments.</summary>
        public IEnumerable<NomiResuLiquidaNomina_Result> GetNomiResuLiquidaNomina()
        {
            return dc.ExecuteProcedure<NomiResuLiquidaNomina_Result>("GetNomiResuLiquidaNomina");
        }

        /// <summary>dc.Database roles (security).</summary>
        public IEnumerable<seguridad_Roles_Result> Getseguridad_Roles()
        {
            return dc.ExecuteProcedure<seguridad_Roles_Result>("Getseguridad_Roles");
        }

        /// <summary>dc.Database users (logins on Azure SQL, where server logins can't be read).</summary>
        public List<UsuarioSQL_Result> ObtenerUsuarios(bool isDatabaseAzure)
        {
            return dc.ExecuteProcedure<UsuarioSQL_Result>("ObtenerUsuarios", ("isDatabaseAzure", isDatabaseAzure));
        }

        /// <summary>The database user with that principal id.</summary>
        public UsuarioSQL_Result GetUserById(string id)
        {
            return dc.ExecuteProcedure<UsuarioSQL_Result>("GetUserById", ("id", id)).FirstOrDefault();
        }

        /// <summary>The foreign keys that point to a table: which tables and columns reference it.</summary>
        public List<InfoTableRelationsResult> GetTableRelationsResults(string tableName, string schemaName)
        {
            return dc.ExecuteProcedure<InfoTableRelationsResult>("GetTableRelationsResults", ("tableName", tableName), ("schemaName", schemaName));
        }

        /// <summary>The IFRS (NIIF) data area paired with a local data area.</summary>
        public int GetAreadatosniifID(object areadatosID)
        {
            return dc.ExecuteScalarFunction<int>("GetAreadatosniifID", ("areadatosID", areadatosID));
        }

        /// <summary>Sales summary of the period (documents), per third party, document types, sellers and data area.</summary>
        public IEnumerable<ResumenVentasWP_Result> GetResumenVentasWP(DateTime perini, DateTime perfin, string terceroID, string tipodocs, string vendedores, object areadatosID, object empresaID)
        {
            return dc.ExecuteProcedure<ResumenVentasWP_Result>("GetResumenVentasWP", ("perini", perini), ("perfin", perfin), ("terceroID", terceroID),
                ("tipodocs", tipodocs), ("vendedores", vendedores), ("areadatosID", areadatosID), ("empresaID", empresaID));
        }

        /// <summary>Sales summary of the period per VAT rate.</summary>
        public IEnumerable<ResumenVentasWPIvas_Result> GetResumenVentasWPIvas(DateTime perini, DateTime perfin, string terceroID, string tipodocs, string vendedores, object areadatosID, object empresaID)
        {
            return dc.ExecuteProcedure<ResumenVentasWPIvas_Result>("GetResumenVentasWPIvas", ("perini", perini), ("perfin", perfin), ("terceroID", terceroID),
                ("tipodocs", tipodocs), ("vendedores", vendedores), ("areadatosID", areadatosID), ("empresaID", empresaID));
        }

        /// <summary>Sales summary of the period: the discounts per article.</summary>
        public IEnumerable<ResumenVentasWPDto_Result> GetResumenVentasWPDto(DateTime perini, DateTime perfin, string terceroID, string tipodocs, string vendedores, object areadatosID, object empresaID)
        {
            return dc.ExecuteProcedure<ResumenVentasWPDto_Result>("GetResumenVentasWPDto", ("perini", perini), ("perfin", perfin), ("terceroID", terceroID),
                ("tipodocs", tipodocs), ("vendedores", vendedores), ("areadatosID", areadatosID), ("empresaID", empresaID));
        }

        /// <summary>Sales summary of the period: the accounting per account.</summary>
        public IEnumerable<ResumenVentasWPContab_Result> GetResumenVentasWPContab(DateTime perini, DateTime perfin, string terceroID, string tipodocs, string vendedores, object areadatosID, object empresaID)
        {
            return dc.ExecuteProcedure<ResumenVentasWPContab_Result>("GetResumenVentasWPContab", ("perini", perini), ("perfin", perfin), ("terceroID", terceroID),
                ("tipodocs", tipodocs), ("vendedores", vendedores), ("areadatosID", areadatosID), ("empresaID", empresaID));
        }

        /// <summary>Sales summary of the period: the cash (advances, discounts, withholdings).</summary>
        public IEnumerable<ResumenVentasWPCaja_Result> GetResumenVentasWPCaja(DateTime perini, DateTime perfin, string terceroID, string tipodocs, string vendedores, object areadatosID, object empresaID)
        {
            return dc.ExecuteProcedure<ResumenVentasWPCaja_Result>("GetResumenVentasWPCaja", ("perini", perini), ("perfin", perfin), ("terceroID", terceroID),
                ("tipodocs", tipodocs), ("vendedores", vendedores), ("areadatosID", areadatosID), ("empresaID", empresaID));
        }

        /// <summary>The cash count lines from the counted amounts.</summary>
        public IEnumerable<ConteoCaja_Result> GetConteoCaja(string vrEfectivo, string vrTarjetas, string vrOtros, string tarjetas, string otros, string vrTotalConteo, string vrBase)
        {
            return dc.ExecuteProcedure<ConteoCaja_Result>("GetConteoCaja", ("vrEfectivo", vrEfectivo), ("vrTarjetas", vrTarjetas), ("vrOtros", vrOtros),
                ("tarjetas", tarjetas), ("otros", otros), ("vrTotalConteo", vrTotalConteo), ("vrBase", vrBase));
        }

        /// <summary>Collections of the period per age band of the collected documents (limits p1..p3 in days).</summary>
        public IEnumerable<RecaudoxEdades_Result> GetRecaudoxEdades(DateTime perini, DateTime perfin, int p1, int p2, int p3, string vendedores, string cobradores,
            string ciudad, string zona, object areadatosID, object empresaID)
        {
            return dc.ExecuteProcedure<RecaudoxEdades_Result>("GetRecaudoxEdades", ("perini", perini), ("perfin", perfin), ("p1", p1), ("p2", p2), ("p3", p3),
                ("vendedores", vendedores), ("cobradores", cobradores), ("ciudad", ciudad), ("zona", zona), ("areadatosID", areadatosID), ("empresaID", empresaID));
        }
    }
}
