/*
 * Declares the service interfaces that controllers call and implements them over the services
 * database, plus one client for a remote import API. Most services receive an
 * ERP.DAL.Core.DbContext and work on its ERPbd context, so the reads and saves of one caller share
 * whatever context that object holds. FactorizajeMovimientosService is itself such an object,
 * while SalesDocumentService opens its own context on first use from the environment set in
 * Ambiente. Invoices, quotes and POS advances all live in facturas_cabecero, so most queries
 * filter on EsCotizacion or EsPosAnticipo. Validation failures are raised as ApplicationException,
 * except in AutorizacionesItemsService, which returns the message in the result's Error.
 */
using System.Security.Cryptography;
using CatalogoService.DataModel.Autorizaciones;
using ERP.Core.LogFactory;
using ERP.DAL.Core;
using ERP.DAL.SP01Context;
using ERP.DAL.SP01Context.Tables;
using ERP.EB.Models;
using ERP.EB.Resources.Abstractions;
using ERP.Entities.Tools.Extensions;
using ERP.ExportTool;
using ERP.ServiceHelper.Documents.v20.Interfaces;
using ERP.ServiceHelper.Interfaces.Services;
using Fennetix.EDocuments.Entities.Responses;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace ERP.ServiceHelper.Interfaces.Services
{
    /// <summary>A service that works on the database of an environment.</summary>
    public interface IAmbienteService
    {
        /// <summary>
        /// In SalesDocumentService this is read only when its context is first opened, so it must
        /// be set before the first database call. A null value means the resources provider's
        /// default environment.
        /// </summary>
        string Ambiente { get; set; }
        int? CommandTimeoutSeconds { get; set; }
    }

    /// <summary>A service that calls a remote API.</summary>
    public interface IRemoteService
    {
        /// <summary>
        /// Root address from which ServiceDocument builds a new client on every call.
        /// </summary>
        string BaseUrl { get; set; }
    }

    public interface IFacturasCabeceroService
    {
        FacturasCabeceroDTO RecuperarFacturasPosAnticipo(string cSerie, int folioInicial, int folioFinal, DateTime fechaInicial, DateTime fechaFinal, int? iUsuarioID = null);
    }

    public interface IServiceFactorizajeMovimientos
    {
        facturas_cabecero GetInvoce(int iIdUsuario, string cRFCReceptor, string cSerie, string nFolio, string nAnioAprob, string cNumero, string cSucursalFactura, string cSucursalReferencia);
        List<facturas_cabecero> SearchInvoce(string cRFCEmisor, string cRFCCliente, string cSerie, int iFolioInicial, int iFolioFinal, DateTime dFechaFactura, string cEstatusDocumento, string cEmitidoPorReferencia, string cPagadoDocumento, string cUUID, string cMoneda, string cFormaPago, IEnumerable<Search> expresions, string cIdUsuario);
        void ReprogramarViaje(int iIdUsuario, string cSerie, int nFolio, DateTime dFechaReferencia);
        List<facturas_cabecero> GetGroupInvoceOffline(int iIdAgrupador);
        void obtenerValidaCotizacion(string serie, int folio, int iIdUsuario, out bool lPermite, out string mensaje);
    }

    public interface IConfigService
    {
        IEnumerable<ExGeneral_Config_Params> GetParams(WSGeneralParametersIn.Proceso proceso, WSGeneralParametersIn.Nivel nivel);
        bool SaveParameters(string cveProceso, string nivel, string cveCompany, int numSucursal, string cveUser, List<ExGeneral_Config_Params_SetEC> entities, out string mensajeOutGen);
        bool SaveLabelName(string cveProceso, string nivel, string cveCompany, int numSucursal, string cveUser, List<ExGeneral_Config_Params_SetLabelNameDCT> entities, out string mensajeOutGen);
        bool SaveVisibleField(string cveProceso, string nivel, string cveCompany, int numSucursal, string cveUser, List<ExGeneral_Config_Params_SetVF> entities, out string mensajeOutGen);
        bool SaveFieldDisable(string cveProceso, string nivel, string cveCompany, int numSucursal, string cveUser, List<ExGeneral_Config_Params_SetDC> entities, out string mensajeOutGen);
        bool SaveRequiredField(string cveProceso, string nivel, string cveCompany, int numSucursal, string cveUser, List<ExGeneral_Config_Params_SetRF> entities, out string mensajeOutGen);
    }

    public interface IAutorizacionesItemsService
    {
        AutorizacionesItemsDTO ModificarAutorizacionCompleta(AutorizacionesItemsSetDTO entity, ItemAdicionalesSetDTO[] itemAdicionales, ComponentesSetDTO[] componentes, int idAutorizacionItemAnt);
    }

    /// <summary>Self-delivery service handed to AutorizacionesItemsController (the controller calls none of its members).</summary>
    public interface IAutoentregasService { }

    /// <summary>PAC (stamping provider) secrets service handed to AutorizacionesItemsController (the controller calls none of its members).</summary>
    public interface IPacSecretService { }
}

namespace ERP.ServiceHelper.Documents.v20.Interfaces
{
    public interface IServiceSalesDocument
    {
        Task<DescargaXMLPDFDTO> DescargarXMLPDFv2(string cUUID);
        Task<string> InvoiceAdvance(FacturaAnticipadaDTO dataModel);
        Task<string> PedidoIngresoAlmacen(EmisorPedidoDTO dataModel);
        Task<WSArchivoCifrado> GuardarArchivoSeguro2(ArchivoSeguroDTO dataModel);
        Task<bool> InterfazContable(InterfazContableDTO dataModel);
    }

    public interface IServiceDocument
    {
        Task<object> Importar(string cveCompany, string cCodigoBarras, bool bCodigoBarrasConColchon, string cSerie, string cFormato, double? dTipoCambio, InputImportDto dataModel);
    }
}

namespace ERP.ServiceHelper.Tools
{
    public static class ServiceInstanceExtensions
    {
        /// <summary>The factoring service on the given connection, for a controller that was handed none.</summary>
        public static ERP.ServiceHelper.Services.FactorizajeMovimientosService CreateInstanceType(this ControllerBase controller, ServicesDbContext conn, ControllerBase owner)
            => new ERP.ServiceHelper.Services.FactorizajeMovimientosService(conn);
    }
}

namespace ERP.ServiceHelper.Services
{
    /// <summary>Opens the services database of the default environment (Resources:DefaultAmbiente).</summary>
    public static class DefaultServicesConnection
    {
        /// <summary>
        /// GetRequiredService throws when no resources provider is registered. The SERVICES
        /// connection string of the default environment is opened with the provider passed on, so
        /// the context's GetService works. No command timeout is given, so the provider default
        /// applies, and the caller owns the new context.
        /// </summary>
        public static ServicesDbContext Open(IServiceProvider sp)
        {
            var resources = sp.GetRequiredService<IResourcesProvider>();
            return ServicesDbContext.Create(resources.GetConnectionString(ERP.EB.Resources.Abstractions.BaseCatalogoController.SERVICES, resources.DefaultAmbiente), sp);
        }
    }

    public class FacturasCabeceroService : IFacturasCabeceroService
    {
        private readonly ERP.DAL.Core.DbContext conn;

        public FacturasCabeceroService(ERP.DAL.Core.DbContext conn)
        {
            this.conn = conn;
        }

        /// <summary>POS advance-payment invoices of a series within a folio range and a date range (whole days), optionally of one user.</summary>
        public FacturasCabeceroDTO RecuperarFacturasPosAnticipo(string cSerie, int folioInicial, int folioFinal, DateTime fechaInicial, DateTime fechaFinal, int? iUsuarioID = null)
        {
            // Checks run in this order and stop at the first failure. Equal folios or equal days
            // are valid single-value ranges.
            if (string.IsNullOrWhiteSpace(cSerie))
                throw new ApplicationException("Debe indicar la serie del documento.");
            if (folioInicial > folioFinal)
                throw new ApplicationException("El folio inicial es mayor que el folio final.");
            if (fechaInicial.Date > fechaFinal.Date)
                throw new ApplicationException("La fecha inicial es mayor que la fecha final.");
            var desde = fechaInicial.Date;
            // The end becomes the following midnight, exclusive, so a fechaFinal of 15:30 still
            // includes invoices at 23:59 of that day. Times of day in both arguments are ignored.
            var hasta = fechaFinal.Date.AddDays(1);
            // Only POS advance rows are read, and the folio range includes both ends.
            var query = conn.ERPbd.facturas_cabecero.AsNoTracking()
                .Where(f => f.EsPosAnticipo && f.Serie == cSerie && f.Folio >= folioInicial && f.Folio <= folioFinal && f.Fecha >= desde && f.Fecha < hasta);
            // Without a user, the advances of every user are returned.
            if (iUsuarioID.HasValue)
                query = query.Where(f => f.IdUsuario == iUsuarioID.Value);
            // The projection runs inside the database query. No match gives an empty list, not an
            // error.
            return new FacturasCabeceroDTO
            {
                Facturas = query.OrderBy(f => f.Folio).Select(f => new FacturaCabeceroDTO
                {
                    Serie = f.Serie, Folio = f.Folio, Fecha = f.Fecha, RFCReceptor = f.RFCReceptor, UUID = f.UUID, Total = f.Total, IdUsuario = f.IdUsuario
                }).ToList()
            };
        }
    }

    /// <summary>Invoices of the issuer's company: lookup, search, rescheduling, groups and quote validation.</summary>
    public class FactorizajeMovimientosService : ERP.DAL.Core.DbContext, IServiceFactorizajeMovimientos
    {
        /// <summary>
        /// Either an open context or a factory for one is handed to the base class, and every
        /// method below goes through its ERPbd.
        /// </summary>
        public FactorizajeMovimientosService(ServicesDbContext erpbd) : base(erpbd) { }
        public FactorizajeMovimientosService(Func<ServicesDbContext> open) : base(open) { }

        public facturas_cabecero GetInvoce(int iIdUsuario, string cRFCReceptor, string cSerie, string nFolio, string nAnioAprob, string cNumero, string cSucursalFactura, string cSucursalReferencia)
        {
            // The folio arrives as text and must parse as an integer. A missing series or a
            // non-numeric folio fails here, before any query runs.
            if (string.IsNullOrWhiteSpace(cSerie) || !int.TryParse(nFolio, out var folio))
                throw new ApplicationException("Debe indicar la serie y un folio numérico.");
            // Quotes never match, so a quote that shares an invoice's series and folio is not
            // returned.
            var q = ERPbd.facturas_cabecero.AsNoTracking().Where(f => f.Serie == cSerie && f.Folio == folio && !f.EsCotizacion);
            // Each optional filter applies only when its argument is non-empty. The approval year
            // and number are compared as text.
            if (!string.IsNullOrEmpty(cRFCReceptor)) q = q.Where(f => f.RFCReceptor == cRFCReceptor);
            if (!string.IsNullOrEmpty(nAnioAprob)) q = q.Where(f => f.AnioAprobacion == nAnioAprob);
            if (!string.IsNullOrEmpty(cNumero)) q = q.Where(f => f.NumeroAprobacion == cNumero);
            if (!string.IsNullOrEmpty(cSucursalFactura)) q = q.Where(f => f.SucursalFactura == cSucursalFactura);
            if (!string.IsNullOrEmpty(cSucursalReferencia)) q = q.Where(f => f.SucursalReferencia == cSucursalReferencia);
            // No match throws an exception naming the series and folio instead of returning null.
            return q.FirstOrDefault() ?? throw new ApplicationException($"No existe la factura {cSerie}-{nFolio}.");
        }

        public List<facturas_cabecero> SearchInvoce(string cRFCEmisor, string cRFCCliente, string cSerie, int iFolioInicial, int iFolioFinal, DateTime dFechaFactura, string cEstatusDocumento, string cEmitidoPorReferencia, string cPagadoDocumento, string cUUID, string cMoneda, string cFormaPago, IEnumerable<Search> expresions, string cIdUsuario)
        {
            // Starts from every non-quote invoice. Each filter below narrows the set only when its
            // argument is given.
            var q = ERPbd.facturas_cabecero.AsNoTracking().Where(f => !f.EsCotizacion);
            if (!string.IsNullOrEmpty(cRFCCliente)) q = q.Where(f => f.RFCReceptor == cRFCCliente);
            if (!string.IsNullOrEmpty(cSerie)) q = q.Where(f => f.Serie == cSerie);
            // The folio bounds are independent, and 0 leaves that side open: initial 10 with final
            // 0 returns folio 10 and up.
            if (iFolioInicial > 0) q = q.Where(f => f.Folio >= iFolioInicial);
            if (iFolioFinal > 0) q = q.Where(f => f.Folio <= iFolioFinal);
            // A default date turns the day filter off. Any other value matches its whole calendar
            // day, from midnight to the next midnight.
            if (dFechaFactura != default)
            {
                var d = dFechaFactura.Date; var d1 = d.AddDays(1);
                q = q.Where(f => f.Fecha >= d && f.Fecha < d1);
            }
            if (!string.IsNullOrEmpty(cEstatusDocumento)) q = q.Where(f => f.Estatus == cEstatusDocumento);
            if (!string.IsNullOrEmpty(cEmitidoPorReferencia)) q = q.Where(f => f.EmitidoPorReferencia == cEmitidoPorReferencia);
            if (!string.IsNullOrEmpty(cPagadoDocumento)) q = q.Where(f => f.Pagado == cPagadoDocumento);
            if (!string.IsNullOrEmpty(cUUID)) q = q.Where(f => f.UUID == cUUID);
            if (!string.IsNullOrEmpty(cMoneda)) q = q.Where(f => f.Moneda == cMoneda);
            if (!string.IsNullOrEmpty(cFormaPago)) q = q.Where(f => f.FormaPago == cFormaPago);
            if (!string.IsNullOrEmpty(cIdUsuario))
            {
                // A user id that is given but is not an integer makes the search throw instead of
                // being ignored.
                if (!int.TryParse(cIdUsuario, out var idUsuario))
                    throw new ApplicationException("El usuario no es válido.");
                q = q.Where(f => f.IdUsuario == idUsuario);
            }
            // The database query runs here. The expression filters below run in memory on the rows
            // already loaded.
            IEnumerable<facturas_cabecero> rows = q.ToList();
            // Each expression keeps the rows whose column Key equals Value (as text).
            foreach (var e in expresions ?? Enumerable.Empty<Search>())
            {
                // The property lookup ignores case, so Key "folio" finds Folio. An unknown key
                // throws even when no rows were loaded.
                var prop = typeof(facturas_cabecero).GetProperty(e.Key ?? "", System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                           ?? throw new ApplicationException($"La columna '{e.Key}' no existe.");
                // Values are compared as invariant text, ignoring case: Folio 12 matches "12" and
                // a true flag matches "true". A decimal keeps its scale, so Total 150.50 needs
                // "150.50", and a null column becomes an empty string. The filters are lazy; each
                // captures its own prop and e, which are per-iteration, and they all run at the
                // final ToList.
                rows = rows.Where(r => string.Equals(Convert.ToString(prop.GetValue(r), System.Globalization.CultureInfo.InvariantCulture), e.Value, StringComparison.OrdinalIgnoreCase));
            }
            // Results are sorted in memory by series, then folio.
            return rows.OrderBy(f => f.Serie).ThenBy(f => f.Folio).ToList();
        }

        public void ReprogramarViaje(int iIdUsuario, string cSerie, int nFolio, DateTime dFechaReferencia)
        {
            // The read is tracked (no AsNoTracking), so SaveChanges detects the date change below.
            // Quotes are excluded, and a missing invoice throws.
            var f = ERPbd.facturas_cabecero.FirstOrDefault(t => t.Serie == cSerie && t.Folio == nFolio && !t.EsCotizacion)
                    ?? throw new ApplicationException($"No existe la factura {cSerie}-{nFolio}.");
            f.FechaReferencia = dFechaReferencia;
            ERPbd.SaveChanges();
        }

        /// <summary>
        /// Returns all non-quote invoices of one group, ordered by folio. An unknown group gives an
        /// empty list.
        /// </summary>
        public List<facturas_cabecero> GetGroupInvoceOffline(int iIdAgrupador)
            => ERPbd.facturas_cabecero.AsNoTracking().Where(f => f.IdAgrupador == iIdAgrupador && !f.EsCotizacion).OrderBy(f => f.Folio).ToList();

        public void obtenerValidaCotizacion(string serie, int folio, int iIdUsuario, out bool lPermite, out string mensaje)
        {
            // Only quote rows are looked up. A missing quote and an already invoiced quote are
            // both denied with a message; an allowed quote leaves the message empty.
            var c = ERPbd.facturas_cabecero.AsNoTracking().FirstOrDefault(t => t.Serie == serie && t.Folio == folio && t.EsCotizacion);
            if (c == null) { lPermite = false; mensaje = $"La cotización {serie}-{folio} no existe."; }
            else if (c.Facturada) { lPermite = false; mensaje = $"La cotización {serie}-{folio} ya fue facturada."; }
            else { lPermite = true; mensaje = ""; }
        }
    }

    /// <summary>General configuration parameters by process and level (company, branch, user).</summary>
    public class ConfigService : IConfigService
    {
        private readonly ERP.DAL.Core.DbContext conn;

        public ConfigService(ERP.DAL.Core.DbContext conn)
        {
            this.conn = conn;
        }

        public IEnumerable<ExGeneral_Config_Params> GetParams(WSGeneralParametersIn.Proceso proceso, WSGeneralParametersIn.Nivel nivel)
        {
            // The enum member names are compared with the stored text, so stored process and level
            // values must use the same spelling.
            var p = proceso.ToString(); var n = nivel.ToString();
            // Only process and level are filtered, so the rows of every company, branch and user
            // at that level come back, sorted by field name.
            return conn.ERPbd.general_config_params.AsNoTracking().Where(t => t.CveProceso == p && t.Nivel == n).OrderBy(t => t.Campo)
                .Select(t => new ExGeneral_Config_Params
                {
                    CveProceso = t.CveProceso, Nivel = t.Nivel, CveCompany = t.CveCompany, NumSucursal = t.NumSucursal, CveUser = t.CveUser,
                    Campo = t.Campo, Valor = t.Valor, LabelName = t.LabelName, Visible = t.Visible, Disabled = t.Disabled, Required = t.Required
                }).ToList();
        }

        /// <summary>
        /// Each Save method turns its entries into (field, setter) pairs that change one column, so
        /// a single shared upsert serves all five. The pairs are enumerated only inside Save.
        /// </summary>
        public bool SaveParameters(string cveProceso, string nivel, string cveCompany, int numSucursal, string cveUser, List<ExGeneral_Config_Params_SetEC> entities, out string mensajeOutGen)
            => Save(cveProceso, nivel, cveCompany, numSucursal, cveUser, entities.Select(e => (e.Campo, (Action<general_config_params>)(r => r.Valor = e.Valor))), out mensajeOutGen);

        public bool SaveLabelName(string cveProceso, string nivel, string cveCompany, int numSucursal, string cveUser, List<ExGeneral_Config_Params_SetLabelNameDCT> entities, out string mensajeOutGen)
            => Save(cveProceso, nivel, cveCompany, numSucursal, cveUser, entities.Select(e => (e.Campo, (Action<general_config_params>)(r => r.LabelName = e.LabelName))), out mensajeOutGen);

        public bool SaveVisibleField(string cveProceso, string nivel, string cveCompany, int numSucursal, string cveUser, List<ExGeneral_Config_Params_SetVF> entities, out string mensajeOutGen)
            => Save(cveProceso, nivel, cveCompany, numSucursal, cveUser, entities.Select(e => (e.Campo, (Action<general_config_params>)(r => r.Visible = e.Visible))), out mensajeOutGen);

        public bool SaveFieldDisable(string cveProceso, string nivel, string cveCompany, int numSucursal, string cveUser, List<ExGeneral_Config_Params_SetDC> entities, out string mensajeOutGen)
            => Save(cveProceso, nivel, cveCompany, numSucursal, cveUser, entities.Select(e => (e.Campo, (Action<general_config_params>)(r => r.Disabled = e.Disabled))), out mensajeOutGen);

        public bool SaveRequiredField(string cveProceso, string nivel, string cveCompany, int numSucursal, string cveUser, List<ExGeneral_Config_Params_SetRF> entities, out string mensajeOutGen)
            => Save(cveProceso, nivel, cveCompany, numSucursal, cveUser, entities.Select(e => (e.Campo, (Action<general_config_params>)(r => r.Required = e.Required))), out mensajeOutGen);

        /// <summary>Adds or updates one row per field for the process, level, company, branch and user.</summary>
        private bool Save(string cveProceso, string nivel, string cveCompany, int numSucursal, string cveUser, IEnumerable<(string campo, Action<general_config_params> set)> changes, out string mensajeOutGen)
        {
            // The process and level text are parsed to their enums and turned back into names, so
            // rows are stored under the same member names that GetParams queries with.
            var p = cveProceso.ParseEnum<WSGeneralParametersIn.Proceso>().ToString();
            var n = nivel.ParseEnum<WSGeneralParametersIn.Nivel>().ToString();
            var db = conn.ERPbd;
            var count = 0;
            foreach (var (campo, set) in changes)
            {
                // A row is identified by all six columns: process, level, company, branch, user
                // and field.
                var row = db.general_config_params.FirstOrDefault(t => t.CveProceso == p && t.Nivel == n && t.CveCompany == cveCompany && t.NumSucursal == numSucursal && t.CveUser == cveUser && t.Campo == campo);
                if (row == null)
                {
                    // A new row gets only its key columns before the setter runs. Its other
                    // columns keep the row class defaults, such as Visible true and Disabled
                    // false.
                    row = new general_config_params { CveProceso = p, Nivel = n, CveCompany = cveCompany, NumSucursal = numSucursal, CveUser = cveUser, Campo = campo };
                    db.general_config_params.Add(row);
                }
                set(row);
                count++;
            }
            // One SaveChanges writes every insert and update together once the loop ends.
            db.SaveChanges();
            mensajeOutGen = $"{count} parámetro(s) guardado(s).";
            // Counts the entries processed: three entries give "3 parámetro(s) guardado(s)." and
            // true, while an empty list gives 0 and false.
            return count > 0;
        }
    }

    /// <summary>Item authorizations: a complete change replaces the previous authorization with a new one.</summary>
    public class AutorizacionesItemsService : IAutorizacionesItemsService
    {
        private readonly ERP.DAL.Core.DbContext conn;

        public AutorizacionesItemsService(ERP.DAL.Core.DbContext conn)
        {
            this.conn = conn;
        }

        public AutorizacionesItemsDTO ModificarAutorizacionCompleta(AutorizacionesItemsSetDTO entity, ItemAdicionalesSetDTO[] itemAdicionales, ComponentesSetDTO[] componentes, int idAutorizacionItemAnt)
        {
            // Invalid input, and a missing or already replaced authorization, return the message
            // in Error without writing anything.
            if (entity == null || string.IsNullOrWhiteSpace(entity.CveItem))
                return new AutorizacionesItemsDTO { Error = "Datos inválidos." };
            var db = conn.ERPbd;
            var anterior = db.autorizaciones_items.FirstOrDefault(t => t.IdAutorizacionItem == idAutorizacionItemAnt);
            if (anterior == null)
                return new AutorizacionesItemsDTO { Error = $"No existe la autorización {idAutorizacionItemAnt}." };
            // An inactive authorization has already been replaced, so a second replacement of the
            // same one is refused.
            if (!anterior.Activa)
                return new AutorizacionesItemsDTO { Error = $"La autorización {idAutorizacionItemAnt} ya fue modificada." };

            // The transaction covers both saves. If anything throws before Commit, disposing the
            // transaction rolls it back and the previous authorization stays active.
            using var tx = db.Database.BeginTransaction();
            anterior.Activa = false;
            var nueva = new autorizaciones_items { CveItem = entity.CveItem, Descripcion = entity.Descripcion, Cantidad = entity.Cantidad, Activa = true, IdAutorizacionItemAnt = idAutorizacionItemAnt };
            db.autorizaciones_items.Add(nueva);
            // The first save generates the new IdAutorizacionItem, which the child rows below need
            // as their link.
            db.SaveChanges();
            // Null arrays and null entries are dropped, so the counts in the result are the rows
            // actually added.
            var adicionales = (itemAdicionales ?? Array.Empty<ItemAdicionalesSetDTO>()).Where(a => a != null).ToList();
            var comps = (componentes ?? Array.Empty<ComponentesSetDTO>()).Where(c => c != null).ToList();
            db.autorizaciones_items_adicionales.AddRange(adicionales.Select(a => new autorizaciones_items_adicionales { IdAutorizacionItem = nueva.IdAutorizacionItem, CveItem = a.CveItem, Cantidad = a.Cantidad }));
            db.autorizaciones_items_componentes.AddRange(comps.Select(c => new autorizaciones_items_componentes { IdAutorizacionItem = nueva.IdAutorizacionItem, CveComponente = c.CveComponente, Cantidad = c.Cantidad }));
            db.SaveChanges();
            tx.Commit();
            return new AutorizacionesItemsDTO
            {
                IdAutorizacionItem = nueva.IdAutorizacionItem, CveItem = nueva.CveItem, Descripcion = nueva.Descripcion, Cantidad = nueva.Cantidad,
                ItemsAdicionales = adicionales.Count, Componentes = comps.Count
            };
        }
    }

    public class AutoentregasService : IAutoentregasService { }

    public class PacSecretService : IPacSecretService { }

    /// <summary>Sales documents of an environment's services database.</summary>
    public class SalesDocumentService : IServiceSalesDocument, IAmbienteService
    {
        private readonly IResourcesProvider resources;
        private readonly IConfiguration configuration;
        private readonly IServiceProvider services;
        /// <summary>
        /// Opened lazily by Db and then kept for the lifetime of this service.
        /// </summary>
        private ServicesDbContext db;

        public SalesDocumentService(IResourcesProvider resources, IConfiguration configuration, IServiceProvider services)
        {
            this.resources = resources;
            this.configuration = configuration;
            this.services = services;
        }

        public string Ambiente { get; set; }
        public int? CommandTimeoutSeconds { get; set; }

        /// <summary>
        /// The first access creates the context from Ambiente (or the default environment) and
        /// CommandTimeoutSeconds. Later changes to either are not seen.
        /// </summary>
        private ServicesDbContext Db => db ??= ServicesDbContext.Create(resources.GetConnectionString(ERP.EB.Resources.Abstractions.BaseCatalogoController.SERVICES, Ambiente ?? resources.DefaultAmbiente), services, CommandTimeoutSeconds);

        /// <summary>
        /// Builds one ApplicationException whose Data maps each field name to its error, so a
        /// caller can report several fields at once.
        /// </summary>
        private static ApplicationException Invalid(params (string campo, string error)[] errors)
        {
            var ex = new ApplicationException("Datos inválidos.");
            foreach (var (campo, error) in errors)
                ex.Data[campo] = error;
            return ex;
        }

        public async Task<DescargaXMLPDFDTO> DescargarXMLPDFv2(string cUUID)
        {
            if (string.IsNullOrWhiteSpace(cUUID))
                throw Invalid(("cUUID", "requerido"));
            // The UUID lookup returns only the stored XML, and a missing document throws.
            var f = await Db.facturas_cabecero.AsNoTracking().FirstOrDefaultAsync(t => t.UUID == cUUID)
                    ?? throw new ApplicationException($"No existe el documento con UUID {cUUID}.");
            return new DescargaXMLPDFDTO { UUID = f.UUID, Xml = f.Xml };
        }

        public async Task<string> InvoiceAdvance(FacturaAnticipadaDTO d)
        {
            // All checks run before anything is thrown, so an empty series with folio 0 and total
            // 0 reports all three fields together.
            var errors = new List<(string, string)>();
            if (string.IsNullOrWhiteSpace(d.Serie)) errors.Add(("Serie", "requerida"));
            if (d.Folio <= 0) errors.Add(("Folio", "debe ser mayor que cero"));
            if (d.Total <= 0) errors.Add(("Total", "debe ser mayor que cero"));
            if (errors.Count > 0) throw Invalid(errors.ToArray());
            // Quotes are left out of the duplicate check, so a quote with the same series and
            // folio does not block the advance.
            if (await Db.facturas_cabecero.AnyAsync(t => t.Serie == d.Serie && t.Folio == d.Folio && !t.EsCotizacion))
                throw Invalid(("Folio", $"la factura {d.Serie}-{d.Folio} ya existe"));
            // A default date becomes the current time. EsPosAnticipo set to true is what lets
            // RecuperarFacturasPosAnticipo find the row later.
            Db.facturas_cabecero.Add(new facturas_cabecero
            {
                Serie = d.Serie, Folio = d.Folio, Fecha = d.Fecha == default ? DateTime.Now : d.Fecha, RFCReceptor = d.RFCReceptor, Moneda = d.Moneda,
                FormaPago = d.FormaPago, Total = d.Total, IdUsuario = d.IdUsuario, EsPosAnticipo = true, Estatus = "ANTICIPO"
            });
            await Db.SaveChangesAsync();
            return $"Factura anticipada {d.Serie}-{d.Folio} guardada.";
        }

        public async Task<string> PedidoIngresoAlmacen(EmisorPedidoDTO d)
        {
            var errors = new List<(string, string)>();
            if (string.IsNullOrWhiteSpace(d.Serie)) errors.Add(("Serie", "requerida"));
            if (d.Folio <= 0) errors.Add(("Folio", "debe ser mayor que cero"));
            if (errors.Count > 0) throw Invalid(errors.ToArray());
            // Only series and folio are validated, and that pair must not already exist in
            // pedidos_almacen.
            if (await Db.pedidos_almacen.AnyAsync(t => t.Serie == d.Serie && t.Folio == d.Folio))
                throw Invalid(("Folio", $"el pedido {d.Serie}-{d.Folio} ya existe"));
            Db.pedidos_almacen.Add(new pedidos_almacen { Serie = d.Serie, Folio = d.Folio, Fecha = d.Fecha == default ? DateTime.Now : d.Fecha, RFCEmisor = d.RFCEmisor, Total = d.Total, IdUsuario = d.IdUsuario });
            await Db.SaveChangesAsync();
            return $"Pedido {d.Serie}-{d.Folio} registrado.";
        }

        public async Task<WSArchivoCifrado> GuardarArchivoSeguro2(ArchivoSeguroDTO d)
        {
            byte[] content;
            // Null content is read as an empty string and decodes to zero bytes, which the next
            // check rejects. Malformed base 64 is reported under ContenidoBase64.
            try { content = Convert.FromBase64String(d.ContenidoBase64 ?? ""); }
            catch (FormatException) { throw Invalid(("ContenidoBase64", "no es base 64")); }
            if (string.IsNullOrWhiteSpace(d.Nombre) || content.Length == 0)
                throw Invalid(("Nombre", "requerido con contenido"));
            // The upper-case hex form of the SHA-256 of the decoded bytes, 64 characters long.
            var hash = Convert.ToHexString(SHA256.HashData(content));
            var row = new archivos_seguros { Nombre = d.Nombre, Contenido = content, Hash = hash, Fecha = DateTime.Now };
            Db.archivos_seguros.Add(row);
            await Db.SaveChangesAsync();
            // The Id is read after the save, once the database has generated it.
            return new WSArchivoCifrado { Id = row.Id, Nombre = row.Nombre, Hash = hash };
        }

        /// <summary>Writes the accounting interface rows as a CSV file in the folder Resources:InterfazContableFolder.</summary>
        public async Task<bool> InterfazContable(InterfazContableDTO d)
        {
            var folder = configuration["Resources:InterfazContableFolder"];
            if (string.IsNullOrEmpty(folder))
                throw new ApplicationException("No hay una carpeta configurada para la interfaz contable.");
            // The name may not contain characters the platform forbids in file names, which
            // include the directory separator, so the file stays in the folder. At least one
            // column is required.
            if (string.IsNullOrWhiteSpace(d.NombreArchivo) || d.NombreArchivo.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || d.Columnas == null || d.Columnas.Count == 0)
                throw new ApplicationException("Datos inválidos.");
            // Creates the folder when it is missing and leaves an existing folder as it is.
            Directory.CreateDirectory(folder);
            // A field is quoted only when it holds a comma, a quote or a line break, with inner
            // quotes doubled: a"b,c becomes "a""b,c". Null becomes an empty field.
            static string Csv(string v) => v == null ? "" : v.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + v.Replace("\"", "\"\"") + "\"" : v;
            // The header comes first, then one line per row. Null rows give a file with only the
            // header.
            var lines = new List<string> { string.Join(",", d.Columnas.Select(Csv)) };
            lines.AddRange((d.Filas ?? new List<List<string>>()).Select(r => string.Join(",", r.Select(Csv))));
            // ".csv" is appended to the name, and an existing file with that name is overwritten.
            await File.WriteAllLinesAsync(Path.Combine(folder, d.NombreArchivo + ".csv"), lines);
            return true;
        }
    }

    /// <summary>Document import through the document REST API (address from Service3 / settings).</summary>
    public class ServiceDocument : IServiceDocument, IAmbienteService, IRemoteService
    {
        public string Ambiente { get; set; }
        public int? CommandTimeoutSeconds { get; set; }
        public string BaseUrl { get; set; }

        public async Task<object> Importar(string cveCompany, string cCodigoBarras, bool bCodigoBarrasConColchon, string cSerie, string cFormato, double? dTipoCambio, InputImportDto dataModel)
        {
            // An input with no rows is refused before any network call.
            if (dataModel?.Filas == null || dataModel.Filas.Count == 0)
                throw new ApplicationException("Datos inválidos.");
            // A new client is built from BaseUrl on every call. The environment and route values,
            // along with format and exchange rate, are passed as the values object.
            var client = new ServiceClient(BaseUrl);
            var response = await client.PostAsync<InputImportDto, object>("{ambiente}/Importar/{cveCompany}/{cCodigoBarras}/{bCodigoBarrasConColchon}/{cSerie}", dataModel,
                new { ambiente = Ambiente, cveCompany, cCodigoBarras, bCodigoBarrasConColchon, cSerie, cFormato, dTipoCambio });
            // Any status outside 200 to 299 throws with the status code and the body. Otherwise
            // the body is returned as it is.
            if (response.StatusCode < 200 || response.StatusCode > 299)
                throw new ApplicationException($"El servicio de importación respondió {response.StatusCode}: {response.Content}");
            return response.Content;
        }
    }
}
