/*
 * Holds the state for building a supplier order (the pediprov entity) and suggests its lines. It
 * keeps a unit of work, the context taken from it, and company purchase and inventory settings.
 * The constructor seeds the date filters from the entity or from the current period.
 * CargarDatosEntorno must then fill the warehouse lists, because the comma-joined warehouse ID
 * properties and CargarSaldosInventario read them. Callers stage rows with
 * AddFiltroPediprovdetResult, apply them with Filtrar and total the selected rows with Calcular.
 * MetodoPedido decides which suggestion routine and which preliminary order generator run.
 */
#region Directives

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.Common.Core;
using Fennetix.Common.Core.Extensions;
using ERP.Constants;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Entities.Results.Inventory;
using ERP.Entities.Results.Purchase;
using Microsoft.EntityFrameworkCore;
using System.IO.Compression;
using Fennetix.Common.Data.Core;
using ClosedXML.Excel;
using Fennetix.Common.Serialization;
using ERP.Core;
using Fennetix.Common.Data.Core.Repositories;
using ERP.Core.Purchase;
using ERP.DAL.EntityManagers;
using ERP.Entities.Integration.TemplateLlenadoExcel;
using ERP.Entities.Results.Inventory.Movements;
using ERP.Entities.Results.Integration;
using ERP.EntityManagers;
using ERP.EntityManagers.Integration;
using ERP.EntityManagers.Purchases;
using ERP.EntityManagers.Sales;
using ERP.EntityManagers.Variables;
using ERP.DAL.Core.Repositories.Integration;
using ERP.DAL.Core.Repositories;
using Newtonsoft.Json;
#endregion

namespace Pritetra.WelneDor.ViewModels
{
    public partial class PedidoProveedorViewModel : BindableUI
    {
        #region Atributos

        /// <summary>
        /// Context taken from UoW.DC in the constructor, so queries here share the unit of work's
        /// context and change tracking.
        /// </summary>
        private ERPContext OC;
        private ERP.DAL.Repositories.UnitOfWorkEF UoW;
        /// <summary>
        /// Factory for new units of work; it is stored here and also passed to
        /// PurchaseOrderSupplierUtility.
        /// </summary>
        private Func<ERP.DAL.Repositories.UnitOfWorkEF> DelegateCreateUoW;
        private PurchaseCompanySettings ParametrosCompra;
        private InventoryCompanySettings ParametrosInventario;
        /// <summary>
        /// Chooses the routine in SugerirPedido and the generator in
        /// GenerarOrdenesCompraPreliminar; it must be set before either is called.
        /// </summary>
        public MetodoPedidoProv MetodoPedido;
        private decimal _total; //Totales
        private decimal _SUBtotal; //Totales
        private int _numItems; //Totales
        private List<PediprovOrdenCompraPreliminarResult> _ordenesCompraPreliminar;
        private List<BodegaSearchResult> _bodegasParaRecepcion;
        private List<InventSaldosInventario_Result> _lstSaldosInventario_Results;
        private List<tipodoc> _tipodocsOrdenCompra;
        private List<tipodoc> _tipodocsPedidoABodega;
        private tercero _proveedorArticulo;
        private bool _restarSaldoInventarioAlPedidoSugerido;
        private DateTime _filtroFechaVentaDesde;
        private DateTime _filtroFechaVentaHasta;
        private DateTime _filtroFechaSaldoInventarioHasta;
        private List<FiltroBodegaSaldoRotacionResult> _filtroBodegasRotacion;
        private int _diasPronosticoParaPedido;
        private bool _saldosMinMaxPorRotacion;
        private int _diasMinimoPorRotacion;
        private int _diasMaximoPorRotacion;
        public event DocProcesadoEventHandler DocProcesado;
        #endregion
        #region Propiedades

        public string TipodocOrdenCompraID { get; set; }
        private List<PediprovdetResult> _pediProvDetResults = new List<PediprovdetResult>();
        /// <summary>
        /// Staging list: AddFiltroPediprovdetResult appends to it, and Filtrar reads it and then
        /// empties it.
        /// </summary>
        private List<PediprovdetResult> _pediProvDetFiltradosResults = new List<PediprovdetResult>();
        
        public pediprov pediProv { get; set; }
        public int Id { get { return this.pediProv.id; } }
        public string Tipo { get { return this.pediProv.tipo; } }
        public DateTime Fecha { get { return this.pediProv.fecha; } }
        public string Nombre { get { return this.pediProv.nombre; } }
        /// <summary>
        /// Raises a change notification only when the new total differs from the stored one.
        /// </summary>
        public decimal Total { get { return this._total; } set { if (value != this._total) { this._total = value; this.OnPropertyChanged("Total"); } } }
        public decimal SubTotal { get { return this._SUBtotal; } set { if (value != this._SUBtotal) { this._SUBtotal = value; this.OnPropertyChanged("SubTotal"); } } }
        public int NumItems { get { return this._numItems; } set { if (value != this._numItems) { this._numItems = value; this.OnPropertyChanged("NumItems"); } } }
        public List<PediprovOrdenCompraPreliminarResult> OrdenesCompraPreliminar { get { return this._ordenesCompraPreliminar; } }
        public List<PediprovdetResult> PediProvDetResults { get { return this._pediProvDetResults; } }
        public List<PediprovdetResult> PediProvDetFiltradosResults { get { return this._pediProvDetFiltradosResults; } }
        public List<PedidoVentaAprobaResult> PedidosClientes { get; set; }
        public string BodegaRecepcionPredeterminadaID { get; set; }   
        private PurchaseOrderSupplierUtility PurchaseOrderSupplierHelp { get; set; }
        public List<BodegaSearchResult> BodegasParaRecepcion { get { return _bodegasParaRecepcion; } }
        public List<InventSaldosInventario_Result> lstSaldosInventario_Results { get { return _lstSaldosInventario_Results; } }
        /// <summary>
        /// Joins the codes of the selected warehouses with their reception warehouse IDs, without
        /// duplicates, codes first. For example, selected A receiving into B and selected B
        /// receiving into B gives "A,B". It is empty while FiltroBodegasRotacion is empty.
        /// </summary>
        public String BodegasSaldosFiltradasIds { get { return String.Join(",", FiltroBodegasRotacion.Where(d => d.Seleccionado).Select(d => d.BodegaFiltro.Codigo).Union(FiltroBodegasRotacion.Where(d => d.Seleccionado).Select(d => d.BodegaRecepcionID)).Distinct().ToList()); } }
        /// <summary>
        /// Same selection as above, but only the warehouse codes, without the reception IDs.
        /// </summary>
        public String RotacionBodegaDestinoIds { get { return String.Join(",", FiltroBodegasRotacion.Where(d => d.Seleccionado).Select(d => d.BodegaFiltro.Codigo).Distinct().ToList()); } }
        /// <summary>
        /// Every warehouse code, whatever its selection; CargarSaldosInventario passes this list.
        /// </summary>
        public String BodegasSaldosTodasIds { get { return String.Join(",", FiltroBodegasRotacion.Select(d => d.BodegaFiltro.Codigo).ToList()); } }   
        public List<String> FiltroLineaIds { get; set; }
        public List<String> FiltroMarcaIds { get; set; }
        public List<String> FiltroGrupoIds { get; set; }
        public String FiltroArticuloId { get; set; }
        public List<tipodoc> TipodocsOrdenCompra { get { return _tipodocsOrdenCompra; } }
        public List<tipodoc> TipodocsPedidoABodega { get { return _tipodocsPedidoABodega; } }
        public tercero ProveedorArticulo { 
            get { 
                return this._proveedorArticulo; 
            } 
            set { 
                this._proveedorArticulo = value;
                this.OnPropertyChanged("ProveedorArticulo");
            } 
        }
        public Boolean RestarSaldoInventarioAlPedidoSugerido { 
            get { 
                return this._restarSaldoInventarioAlPedidoSugerido; 
            } 
            set { 
                this._restarSaldoInventarioAlPedidoSugerido = value;
                this.OnPropertyChanged("RestarSaldoInventarioAlPedidoSugerido");
            } 
        }
        /// <summary>
        /// Also notifies DiasMuestraRotacion, because that count is derived from this date.
        /// </summary>
        public DateTime FiltroFechaVentaDesde { 
            get { 
                return this._filtroFechaVentaDesde; 
            } 
            set { 
                this._filtroFechaVentaDesde = value;
                this.OnPropertyChanged("FiltroFechaVentaDesde");
                this.OnPropertyChanged("DiasMuestraRotacion");
            } 
        }
        /// <summary>
        /// Also notifies DiasMuestraRotacion, because that count is derived from this date.
        /// </summary>
        public DateTime FiltroFechaVentaHasta { 
            get { 
                return this._filtroFechaVentaHasta; 
            } 
            set { 
                this._filtroFechaVentaHasta = value;
                this.OnPropertyChanged("FiltroFechaVentaHasta");
                this.OnPropertyChanged("DiasMuestraRotacion");
            } 
        }
        public DateTime FiltroFechaSaldoInventarioHasta { 
            get 
            {
                return this._filtroFechaSaldoInventarioHasta; 
            } 
            set 
            {
                // Notifies only on a real change, so setting the same date again raises nothing.
                if (this._filtroFechaSaldoInventarioHasta != value)
                {
                    this._filtroFechaSaldoInventarioHasta = value;
                    this.OnPropertyChanged("FiltroFechaSaldoInventarioHasta");                    
                    this.OnPropertyChanged("DiasMuestraRotacion");
                }
            } 
        }
        public List<FiltroBodegaSaldoRotacionResult> FiltroBodegasRotacion { get { return this._filtroBodegasRotacion; } }
        /// <summary>
        /// Adds one to the day difference so both end dates count; a range from the 1st to the
        /// 31st, with a difference of 30, gives 31.
        /// </summary>
        public Int32 DiasMuestraRotacion { get { return (Int32)DateHelper.DateDiff(DateHelper.DateInterval.Day, FiltroFechaVentaDesde, FiltroFechaVentaHasta) + 1; } }
        public Int32 DiasPronosticoParaPedido { 
            get { 
                return this._diasPronosticoParaPedido; 
            } 
            set { 
                this._diasPronosticoParaPedido = value;
                this.OnPropertyChanged("DiasPronosticoParaPedido");
            } 
        }
        public Boolean SaldosMinMaxPorRotacion { 
            get { 
                return this._saldosMinMaxPorRotacion; 
            } 
            set { 
                this._saldosMinMaxPorRotacion = value;
                this.OnPropertyChanged("SaldosMinMaxPorRotacion");
            } 
        }
        public Int32 DiasMinimoPorRotacion {
            get {
                return this._diasMinimoPorRotacion; 
            }
            set {
                this._diasMinimoPorRotacion = value;
                this.OnPropertyChanged("DiasMinimoPorRotacion");
            } 
        }
        public Int32 DiasMaximoPorRotacion { 
            get { 
                return this._diasMaximoPorRotacion; 
            } 
            set { 
                this._diasMaximoPorRotacion = value;
                this.OnPropertyChanged("DiasMaximoPorRotacion");
            } 
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Every collection is created here, so the list properties are non-null before
        /// CargarDatosEntorno runs. The settings and the helper are built over the same unit of
        /// work as OC.
        /// </summary>
        public PedidoProveedorViewModel(pediprov pediProv, ERP.DAL.Repositories.UnitOfWorkEF UoW, Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW) {
            this.pediProv = pediProv;
            this.UoW = UoW;
            this.OC = UoW.DC;
            this.DelegateCreateUoW = delegateCreateUoW;
            
            this._filtroBodegasRotacion = new List<FiltroBodegaSaldoRotacionResult>();

            _bodegasParaRecepcion = new List<BodegaSearchResult>();
            _lstSaldosInventario_Results = new List<InventSaldosInventario_Result>();

            ParametrosCompra = new PurchaseCompanySettings(UoW);
            ParametrosInventario = new InventoryCompanySettings(UoW);
            PurchaseOrderSupplierHelp = new PurchaseOrderSupplierUtility(UoW, delegateCreateUoW);

            FiltroLineaIds = new List<string>();
            FiltroMarcaIds = new List<string>();
            FiltroGrupoIds = new List<string>();
            

            // Each date uses the value stored on the entity when it has one. Otherwise it falls
            // back to the first or last day of the current period. Assigning through the
            // properties raises their change notifications.
            if (this.pediProv.permuestradesde.HasValue) {
                this.FiltroFechaVentaDesde = this.pediProv.permuestradesde.Value;
            } else {
                this.FiltroFechaVentaDesde = ERPApplication.Current.CurrentPeriod.FechaConPrimerDia();
            }
            if (this.pediProv.permuestrahasta.HasValue) {
                this.FiltroFechaVentaHasta = this.pediProv.permuestrahasta.Value;
            } else {
                this.FiltroFechaVentaHasta = ERPApplication.Current.CurrentPeriod.FechaUltimoDia();
            }
            if (pediProv.fsaldocanthasta.HasValue) {
                this.FiltroFechaSaldoInventarioHasta = pediProv.fsaldocanthasta.Value;
            } else {
                this.FiltroFechaSaldoInventarioHasta = ERPApplication.Current.CurrentPeriod.FechaUltimoDia();
            }
        }
        #endregion

        #region Métodos

        public async Task CargarDatosEntorno()
        {

            // Both warehouse lists are cleared and rebuilt from this one result, so a repeated
            // call replaces the entries rather than duplicating them.
            var resultsBodegas = await UoW.BodegaRepo.GetBodegaSearchResults();
            this._filtroBodegasRotacion.Clear();
            this._bodegasParaRecepcion.Clear();
            foreach (BodegaSearchResult bodega in resultsBodegas)
            {
                // Each warehouse gets a fresh filter entry; any earlier selection state is lost on
                // reload.
                this._filtroBodegasRotacion.Add(new FiltroBodegaSaldoRotacionResult() { BodegaFiltro = bodega });
                this._bodegasParaRecepcion.Add(bodega);
            }

            // Document types are read without tracking, so they are not attached to the shared
            // context. This query takes the purchase-order class; the next one reuses the variable
            // for the inventory transfer request class.
            var tipodocordenescompra = await this.OC.tipodoc.AsNoTracking().Where(t => t.clasedoc == ClasesComprobante.OrdenDeCompra.Codigo).ToListAsync();
            this._tipodocsOrdenCompra = tipodocordenescompra;

            tipodocordenescompra = await this.OC.tipodoc.AsNoTracking().Where(t => t.clasedoc == ClasesComprobante.SolicitudDeTrasladoDeInventario.Codigo).ToListAsync();
            this._tipodocsPedidoABodega = tipodocordenescompra;

            // Reads the default reception warehouse from the purchase settings through .Value.
            this.BodegaRecepcionPredeterminadaID = ParametrosCompra.BodegaRecepcionCompras.Value;
        }

        public async Task SugerirPedido()
        {
            // The three rotation-based methods share one routine, customer orders use another, and
            // any other value does nothing.
            switch (MetodoPedido)
            {
                case MetodoPedidoProv.PedidoPrimeraVez:
                case MetodoPedidoProv.DesdeRotacionParaProveedor:
                case MetodoPedidoProv.DesdeRotacionParaProveedorArchivoExterno:
                    await CrearPedidoAProveedorDesdeRotacionVentas();
                    break;
                case MetodoPedidoProv.DesdePedidoDeClientes:
                    await CrearPedidoAProveedorDesdePedidosDeVenta();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Carga los Saldos de inventario modificando la lista "_lstSaldosInventario_Results"
        /// </summary>
        public async Task CargarSaldosInventario()
        {
            // Runs the synchronous saldo query on a pool thread. It uses the saldo cutoff date,
            // every warehouse and the context's current enterprise ID.
            await Task.Run(() =>
            {
                // The list is replaced rather than filled in place, so a reference taken earlier
                // from lstSaldosInventario_Results keeps the old rows.
                this._lstSaldosInventario_Results = this.OC.GetInventSaldosInventario(this._filtroFechaSaldoInventarioHasta, this.BodegasSaldosTodasIds, null, this.OC.CurrentTransactionStrEnterpriseID).ToList();
            });
        }

        public void AddFiltroPediprovdetResult(PediprovdetResult pediprovdetres)
        {
            this._pediProvDetFiltradosResults.Add(pediprovdetres);
        }

        public void Filtrar()
        {
            // Each row is selected only if it was staged, using the type's equality in Contains. A
            // row not staged before this call becomes unselected.
            foreach (PediprovdetResult pediprovdetres in PediProvDetResults)
            {
                pediprovdetres.sel = (PediProvDetFiltradosResults.Contains(pediprovdetres));
            }

            // Clearing the stage means each call to Filtrar starts a fresh selection.
            this.PediProvDetFiltradosResults.Clear();
        }

        public void Calcular()
        {
            // Counts and totals only the rows with sel set. For example, selected rows costing 10
            // × 3 and 5 × 2 give NumItems 2 and Total 40. SubTotal is not touched here.
            IEnumerable<PediprovdetResult> selected = this.PediProvDetResults.Where<PediprovdetResult>(t => t.sel);
            NumItems = selected.Count();
            this.Total = selected.Sum<PediprovdetResult>(t => t.costocompra * t.cantidadpres);
        }

        public bool EliminarItemsPedidoAProveedor() {
            
            // Iterates over a snapshot copy, because removing items from the list being enumerated
            // would throw InvalidOperationException.
            foreach (var item in this.PediProvDetResults.ToList()) {
                // Removes the entity from the context, which marks it for deletion; nothing is
                // saved in this method.
                this.OC.pediprovdet.Remove(item.pediprovdet);
                this.PediProvDetResults.Remove(item);
            }
            
            // The result is true on every path that does not throw.
            return true;
        }
        
        public List<PediprovOrdenCompraPreliminarResult> GenerarOrdenesCompraPreliminar()
        {
            // Orders built from customer orders use their own generator; every other method,
            // including an unset one, uses the generic generator.
            if (this.MetodoPedido == MetodoPedidoProv.DesdePedidoDeClientes)
                return GenerarOrdenesCompraMetodoPedidosVentasPreliminar();
            return GenerarOrdenesCompraGenericoPreliminar();
        }
        #endregion
    }
}
