/*
 * Produces suggested supplier orders, per article or per category, by running stored procedures of
 * the same names through DC.ExecuteProcedure. Both methods take the same options and only forward
 * them, so the computation happens in the database and the result rows map onto PedProv_Result.
 */
using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Accounting;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.DTO.Sales.Prices;
using ERP.Entities.Results;
using ERP.Entities.Results.Article;
using ERP.Entities.Results.CEDI;
using ERP.Entities.Results.CRM;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Integration.Vision;
using ERP.Entities.Results.Inventory;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;
using ERP.Entities.Results.Sales.Route;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    public partial class PedidoProveedorRepositoryEF : RepositoryEF<pediprovdet>
    {
        public PedidoProveedorRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>Suggested supplier order per article from the sales of the sample period.</summary>
        public List<PedProv_Result> GetPedidoProveedor(bool esPedidoAProveedor, string proveedorID, DateTime? permuestradesde = null, DateTime? permuestrahasta = null, int sumarMeses = 0, DateTime? fecSaldoCantidadHasta = null, string bodegaids = null, string bodegasRotacionids = null, bool? restarSaldoPedSugerido = null, int? diasMinimoCalculado = null, int? diasMaximoCalculado = null, string articuloIdsSeparatedQuote = null)
        {
            // Each tuple pairs a procedure parameter name with its value, so the strings must
            // match the procedure's parameter names exactly. Renaming a C# parameter changes
            // nothing, but editing a string changes which parameter receives the value. Null
            // optionals are forwarded unchanged, sumarMeses is sent as 0 unless given, and
            // articuloIdsSeparatedQuote travels as one string, not a list.
            return DC.ExecuteProcedure<PedProv_Result>("GetPedidoProveedor", ("esPedidoAProveedor", esPedidoAProveedor), ("proveedorID", proveedorID), ("permuestradesde", permuestradesde), ("permuestrahasta", permuestrahasta), ("sumarMeses", sumarMeses), ("fecSaldoCantidadHasta", fecSaldoCantidadHasta), ("bodegaids", bodegaids), ("bodegasRotacionids", bodegasRotacionids), ("restarSaldoPedSugerido", restarSaldoPedSugerido), ("diasMinimoCalculado", diasMinimoCalculado), ("diasMaximoCalculado", diasMaximoCalculado), ("articuloIdsSeparatedQuote", articuloIdsSeparatedQuote));
        }

        /// <summary>Suggested supplier order per category from the sales of the sample period.</summary>
        public List<PedProv_Result> GetPedidoProveedorCategoria(bool esPedidoAProveedor, string proveedorID, DateTime? permuestradesde = null, DateTime? permuestrahasta = null, int sumarMeses = 0, DateTime? fecSaldoCantidadHasta = null, string bodegaids = null, string bodegasRotacionids = null, bool? restarSaldoPedSugerido = null, int? diasMinimoCalculado = null, int? diasMaximoCalculado = null, string articuloIdsSeparatedQuote = null)
        {
            // The tuple list here copies the one in GetPedidoProveedor and only the procedure name
            // differs, so any change to the shared options has to be made in both places.
            return DC.ExecuteProcedure<PedProv_Result>("GetPedidoProveedorCategoria", ("esPedidoAProveedor", esPedidoAProveedor), ("proveedorID", proveedorID), ("permuestradesde", permuestradesde), ("permuestrahasta", permuestrahasta), ("sumarMeses", sumarMeses), ("fecSaldoCantidadHasta", fecSaldoCantidadHasta), ("bodegaids", bodegaids), ("bodegasRotacionids", bodegasRotacionids), ("restarSaldoPedSugerido", restarSaldoPedSugerido), ("diasMinimoCalculado", diasMinimoCalculado), ("diasMaximoCalculado", diasMaximoCalculado), ("articuloIdsSeparatedQuote", articuloIdsSeparatedQuote));
        }
    }
}
