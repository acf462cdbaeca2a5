using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.Common.Core;
using ERP.Constants;
using ERP.Core;
using ERP.Core.Inventory;
using ERP.Core.Purchase;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Entities.Results.Inventory;
using ERP.Entities.Results.Purchase;
using ERP.Entities.Results.Sales;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor.Purchase
{
    /// <summary>
    /// Clase con funcionalidades específicas para manejar la opción de pedido de proveedor.
    /// </summary>
    public partial class SupplierPuchasingManager : BindableBase
    {
        #region ENUMS

        /// <summary>
        /// Chooses how the suggested order is built. Only DesdePedidoDeClientes loads customer
        /// orders in Cargar.
        /// </summary>
        public enum MetodoPedidoProv
        {
            SaldosMinMaxPorArticulo = 1,
            RotacionDiariaEnVentas = 2,
            SaldosMinMaxPorRotacionDiaria = 3,
            NoSugerirCantidadPedido = 4,
            DesdePedidoDeClientes = 5,
            ReposicionMinima,
            Presupuesto,
            PlanMaestroDeProduccion,
            PedidoVentaWeb
        }
        #endregion

        #region CAMPOS

        private Func<UnitOfWorkEF> DelegateCreateUoW;
        private PurchaseCompanySettings ParametrosCompra;
        /// <summary>
        /// Filled by the preliminary purchase order routines.
        /// </summary>
        private List<PediprovOrdenCompraPreliminarResult> _ordenesCompraPreliminar;
        private List<tipodoc> _tipodocsOrdenCompra;
        private List<tipodoc> _tipodocsPedidoABodega;
        private decimal _total;
        private decimal _SUBtotal;
        private int _numItems;
        private List<BodegaSearchResult> _bodegasParaRecepcion;
        private List<InventSaldosInventario_Result> _lstSaldosInventario_Results;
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

        #endregion
        #region PROPIEDADES
        public UnitOfWorkEF UoW { get; set; }

        public ERPContext OC { get; set; }


        public pediprov pediProv { get; set; }

        // Se tiene en un solo atributo los detalles que se agregan del método de generar pedido.
        private List<PediprovdetResult> _pediProvDetResults = new();
        /// <summary>
        /// Holds lines picked for the next Filtrar call. It is emptied after each call.
        /// </summary>
        private List<PediprovdetResult> _pediProvDetFiltradosResults = new();

        #region ENTORNO PARA OPCIONES DE PEDIDO A PROVEEDOR
        /// <summary>
        /// Método actual de generación de documento pedidos a proveedor.
        /// </summary>
        public MetodoPedidoProv MetodoPedido { get; set; }

        public string TipodocOrdenCompraID { get; set; }

        public event DocProcesadoEventHandler DocProcesado;

        public List<PediprovdetResult> PediProvDetResults => _pediProvDetResults;

        public List<PediprovOrdenCompraPreliminarResult> OrdenesCompraPreliminar => _ordenesCompraPreliminar;

        public List<PediprovdetResult> PediProvDetFiltradosResults => _pediProvDetFiltradosResults;

        // Opción Pedido cliente
        public List<PedidoVentaAprobaResult> PedidosClientes { get; set; }
        #endregion
        /// <summary>
        /// Id se bodega de config predeterminado para recibir las compras
        /// </summary>
        public string BodegaRecepcionPredeterminadaID { get; set; }

        /// <summary>
        /// Clase utilitaria.
        /// </summary>
        private PurchaseOrderSupplierUtility PurchaseOrderSupplierHelp { get; set; }

        /// <summary>
        /// Lista de tipo de docs de orden de compra.
        /// </summary>
        public List<tipodoc> TipodocsOrdenCompra => _tipodocsOrdenCompra;

        /// <summary>
        /// Lista de tipo de docs de pedidos a bodega.
        /// </summary>
        public List<tipodoc> TipodocsPedidoABodega => _tipodocsPedidoABodega;

        /// <summary>
        /// Total de los detalles del pedido a proveedor.
        /// </summary>
        public decimal Total
        {
            get { return _total; }
            set
            {
                // Raises the change event only when the value differs, so assigning the same total
                // does not redraw the screen.
                if (value != _total)
                {
                    _total = value;
                    OnPropertyChanged("Total");
                }
            }
        }

        /// <summary>
        /// SubTotal de los detalles del pedido a proveedor.
        /// </summary>
        public decimal SubTotal
        {
            get { return _SUBtotal; }
            set
            {
                if (value != _SUBtotal)
                {
                    _SUBtotal = value;
                    OnPropertyChanged("SubTotal");
                }
            }
        }

        /// <summary>
        /// Número de items de los detalles del pedido a proveedor.
        /// </summary>
        public int NumItems
        {
            get { return _numItems; }
            set
            {
                if (value != _numItems)
                {
                    _numItems = value;
                    OnPropertyChanged("NumItems");
                }
            }
        }

        /// <summary>
        /// Patrón de la lista de bodegas para recepción.
        /// </summary>
        public List<BodegaSearchResult> BodegasParaRecepcion => _bodegasParaRecepcion;

        /// <summary>
        /// Lista de resultados de fn_InventSaldosInventario.
        /// </summary>
        public List<InventSaldosInventario_Result> lstSaldosInventario_Results => _lstSaldosInventario_Results;

        /// <summary>
        /// Id que debe ir el senten sql respectivo al filtrar bodegas.
        /// </summary>
        public string BodegasSaldosFiltradasIds
        {
            get
            {
                // Joins each selected filter warehouse code with the reception warehouse of the
                // same row. Union keeps first-seen order, so selected rows (A, reception B) and
                // (C, reception B) give "A,C,B".
                var bodegasId = (from d in FiltroBodegasRotacion.Where(d => d.Seleccionado == true)
                                 select d.BodegaFiltro.Codigo).Union // Unión de las dos listas de bodegas
                                (from d in FiltroBodegasRotacion.Where(d => d.Seleccionado == true)
                                 select d.BodegaRecepcionID).ToList();

                // Gives one comma-separated string of codes with no spaces. It is empty when no
                // row is selected.
                return string.Join(",", bodegasId.Distinct().ToArray());
            }
        }

        public string BodegasSaldosTodasIds
        {
            get
            {
                // Takes every loaded warehouse whether it is selected or not. This is the list the
                // stock balance query receives.
                var bodegasId = (from d in FiltroBodegasRotacion
                                 select d.BodegaFiltro.Codigo).ToList();

                return string.Join(",", bodegasId.ToArray());
            }
        }

        /// <summary>
        /// Filtro de líneas.
        /// </summary>
        public List<string> LineaIds { get; set; }

        /// <summary>
        /// Filtro de marcasFiltroIds.
        /// </summary>
        public List<string> MarcaFiltroIds { get; set; }


        /// <summary>
        /// Tercero que representa al proveedor del artículo seleccionado, necesario para mostrar los costos.
        /// </summary>
        public tercero ProveedorArticulo
        {
            get { return _proveedorArticulo; }
            set
            {
                _proveedorArticulo = value;
                OnPropertyChanged("ProveedorArticulo");
            }
        }

        /// <summary>
        /// Campo que indica si el saldo inventario se tendra en cuenta al momento del cálculo de los pedidos sugeridos.
        /// </summary>
        public bool RestarSaldoInventarioAlPedidoSugerido
        {
            get { return _restarSaldoInventarioAlPedidoSugerido; }
            set
            {
                _restarSaldoInventarioAlPedidoSugerido = value;
                OnPropertyChanged("RestarSaldoInventarioAlPedidoSugerido");
            }
        }

        /// <summary>
        /// Campo que indica la fecha desde para calcular la rotación de ventas.
        /// </summary>
        public DateTime FiltroFechaVentaDesde
        {
            get { return _filtroFechaVentaDesde; }
            set
            {
                _filtroFechaVentaDesde = value;
                OnPropertyChanged("FiltroFechaVentaDesde");
                // DiasMuestraRotacion is derived from the two sale dates, so the screen is told to
                // refresh it whenever either date changes.
                OnPropertyChanged("DiasMuestraRotacion");
            }
        }

        /// <summary>
        /// Campo que indica la fecha hasta para calcular la rotación de ventas.
        /// </summary>
        public DateTime FiltroFechaVentaHasta
        {
            get { return _filtroFechaVentaHasta; }
            set
            {
                _filtroFechaVentaHasta = value;
                OnPropertyChanged("FiltroFechaVentaHasta");
                OnPropertyChanged("DiasMuestraRotacion");
            }
        }

        /// <summary>
        /// Campo que indica la fecha para calcular los saldos inventarios.
        /// </summary>
        public DateTime FiltroFechaSaldoInventarioHasta
        {
            get { return _filtroFechaSaldoInventarioHasta; }
            set
            {
                // Notifies only on a real change, which avoids needless refreshes of bound
                // controls.
                if (_filtroFechaSaldoInventarioHasta != value)
                {
                    _filtroFechaSaldoInventarioHasta = value;
                    OnPropertyChanged("FiltroFechaSaldoInventarioHasta");
                    OnPropertyChanged("DiasMuestraRotacion");
                }
            }
        }

        /// <summary>
        /// Patrón de lista de bodegas para filtrar.
        /// </summary>
        public List<FiltroBodegaSaldoRotacionResult> FiltroBodegasRotacion => _filtroBodegasRotacion;

        /// <summary>
        /// Campo que indica el número de días de rotación de mercancías.
        /// </summary>
        public int DiasMuestraRotacion
        {
            get
            {
                // Counts both end dates, so a sale period from the 1st to the 10th of a month
                // gives a 9-day difference plus 1, which is 10 days.
                return (int)DateHelper.DateDiff(DateHelper.DateInterval.Day, FiltroFechaVentaDesde, FiltroFechaVentaHasta) + 1;
            }
        }

        /// <summary>
        /// Campo que indica el número de días para calcular el pronóstico del pedido.
        /// </summary>
        public int DiasPronosticoParaPedido
        {
            get { return _diasPronosticoParaPedido; }
            set
            {
                _diasPronosticoParaPedido = value;
                OnPropertyChanged("DiasPronosticoParaPedido");
            }
        }

        /// <summary>
        /// Campo que controla si el cálculo de máximo y mínimo se hace de forma manual
        /// o por rotación de los artículos.
        /// </summary>
        public bool SaldosMinMaxPorRotacion
        {
            get { return _saldosMinMaxPorRotacion; }
            set
            {
                _saldosMinMaxPorRotacion = value;
                OnPropertyChanged("SaldosMinMaxPorRotacion");
            }
        }

        /// <summary>
        /// Campo que recibe o asigna los días de cobertura mínimo para el pedido del artículo.
        /// </summary>
        public int DiasMinimoPorRotacion
        {
            get { return _diasMinimoPorRotacion; }
            set
            {
                _diasMinimoPorRotacion = value;
                OnPropertyChanged("DiasMinimoPorRotacion");
            }
        }

        /// <summary>
        /// Campo que recibe o asigna los días de cobertura máximo para el pedido del artículo.
        /// </summary>
        public int DiasMaximoPorRotacion
        {
            get { return _diasMaximoPorRotacion; }
            set
            {
                _diasMaximoPorRotacion = value;
                OnPropertyChanged("DiasMaximoPorRotacion");
            }
        }
        #endregion

        #region CONSTRUCTORES

        public SupplierPuchasingManager(UnitOfWorkEF uow, Func<UnitOfWorkEF> delegateCreateUoW, pediprov _pediProv, MetodoPedidoProv metodoPedido)
        {
            UoW = uow;
            OC = uow.DC;
            DelegateCreateUoW = delegateCreateUoW;
            MetodoPedido = metodoPedido;
            pediProv = _pediProv;
            _filtroBodegasRotacion = new List<FiltroBodegaSaldoRotacionResult>();
            _bodegasParaRecepcion = new List<BodegaSearchResult>();
            _lstSaldosInventario_Results = new List<InventSaldosInventario_Result>();
            LineaIds = new List<string>();
            MarcaFiltroIds = new List<string>();
            // Reads company purchase settings through the same unit of work. The default reception
            // warehouse comes from them when the manager is built, and later changes to the
            // settings are not picked up.
            ParametrosCompra = new PurchaseCompanySettings(UoW, null, false);
            BodegaRecepcionPredeterminadaID = ParametrosCompra.BodegaRecepcionCompras.Value;

            PurchaseOrderSupplierHelp = new PurchaseOrderSupplierUtility(UoW, delegateCreateUoW);
        }

        public SupplierPuchasingManager(UnitOfWorkEF uow, Func<UnitOfWorkEF> delegateCreateUoW, pediprov _pediProv, MetodoPedidoProv metodoPedido, DateTime filtroFechaVentaDesde, DateTime filtroFechaVentaHasta, DateTime filtroFechaSaldoInventarioHasta)
            : this(uow, delegateCreateUoW, _pediProv, metodoPedido)
        {
            // This overwrites the same value the chained constructor already set.
            pediProv = _pediProv;
            // Dates stored on the supplier order take priority over the dates passed in. Each
            // passed date is only a fallback for a date the order does not have.
            if (pediProv.permuestradesde.HasValue)
                FiltroFechaVentaDesde = pediProv.permuestradesde.Value;
            else
                FiltroFechaVentaDesde = filtroFechaVentaDesde;

            if (pediProv.permuestrahasta.HasValue)
                FiltroFechaVentaHasta = pediProv.permuestrahasta.Value;
            else
                FiltroFechaVentaHasta = filtroFechaVentaHasta;

            if (pediProv.fsaldocanthasta.HasValue)
                FiltroFechaSaldoInventarioHasta = pediProv.fsaldocanthasta.Value;
            else
                FiltroFechaSaldoInventarioHasta = filtroFechaSaldoInventarioHasta;
        }

        #endregion

        #region EVENTOS
        /// <summary>
        /// Método que comprueba el contenido de las listas y carga los elementos que haga falta.
        /// </summary>
        public async Task CargarDatosEntorno()
        {
            // Cargar Bodegas.
            var bodegasList = await this.UoW.BodegaRepo.GetBodegaSearchResults();
            // Both lists are cleared first so calling this again does not add the warehouses
            // twice.
            _filtroBodegasRotacion.Clear();
            _bodegasParaRecepcion.Clear();
            foreach (var item in bodegasList)
            {
                // The filter list and the reception list hold the same warehouse instances.
                this._filtroBodegasRotacion.Add(new FiltroBodegaSaldoRotacionResult() { BodegaFiltro = item });
                this._bodegasParaRecepcion.Add(item);
            }

            //Carga una lista de tipadocs.
            var b = await OC.tipodoc
                .Where(t => t.clasedoc == ClasesComprobante.OrdenDeCompra.Codigo).AsNoTracking().ToListAsync();

            // The document types are read without tracking, so they are used for lookup only and
            // never saved through this context.
            _tipodocsOrdenCompra = b;

            b = await OC.tipodoc
                .Where(t => t.clasedoc == ClasesComprobante.SolicitudDeTrasladoDeInventario.Codigo).AsNoTracking().ToListAsync();
            _tipodocsPedidoABodega = b;
        }


        public async Task Cargar()
        {
            // Only the customer-order method has anything to preload. The other methods do their
            // work in SugerirPedido.
            switch (MetodoPedido)
            {
                case MetodoPedidoProv.ReposicionMinima:
                case MetodoPedidoProv.Presupuesto:
                case MetodoPedidoProv.PlanMaestroDeProduccion:
                    break;
                case MetodoPedidoProv.DesdePedidoDeClientes:
                    // En este caso el filtro de fechas global(que es más general) se ignora
                    // y se usa la del pedido a proveedor.
                    if (pediProv.permuestradesde != null && pediProv.permuestrahasta != null)
                    {
                        // Both ends of the date range are inclusive. Every order starts unticked
                        // so the buyer chooses which ones to use.
                        var pedidosClientes = await UoW.PedidoVentaRepo.DbSet.Where(docped => pediProv.permuestradesde <= docped.fecha && docped.fecha <= pediProv.permuestrahasta).ToListAsync();
                        PedidosClientes = pedidosClientes.Select(docped => new PedidoVentaAprobaResult() { docped = docped, sel = false }).ToList();
                    }
                    else
                    {
                        // Without both dates on the supplier order, every customer order is
                        // loaded.
                        var pedidosClientes = await UoW.PedidoVentaRepo.DbSet.ToListAsync();
                        PedidosClientes = pedidosClientes.Select(docped => new PedidoVentaAprobaResult() { docped = docped, sel = false }).ToList();
                    }
                    break;
                default:
                    break;
            }
        }

        public async Task SugerirPedido()
        {
            // The three non-customer methods all build the suggestion from sales rotation.
            switch (MetodoPedido)
            {
                case MetodoPedidoProv.ReposicionMinima:
                case MetodoPedidoProv.Presupuesto:
                case MetodoPedidoProv.PlanMaestroDeProduccion:
                    await CrearPedidoAProveedorDesdeRotacionVentas();
                    break;
                case MetodoPedidoProv.DesdePedidoDeClientes:
                    await CrearPedidoAProveedorDesdePedidosDeVenta();
                    break;
                default:
                    break;
            }
        }

        public async Task CrearPedidoAProveedorDesdePedidosDeVenta(List<PedidoVentaAprobaResult> pedidoVentaAprobaResults = null)
        {
            // Returns without changes when no list of customer orders is passed. That includes the
            // parameterless call made from SugerirPedido.
            if (this._pediProvDetResults == null || pedidoVentaAprobaResults == null)
                return;

            // Recorrido de los detalles para agrupar si es necesario.
            foreach (var pedidoVentaApResult in pedidoVentaAprobaResults.Where(x => x.sel))
            {
                var pedidodet = await UoW.PedidoVentaDetRepo.DbSet.
                    Where(x => x.doctoid == pedidoVentaApResult.docped.doctoid).ToListAsync();

                var bodega = await UoW.PedidoVentaRepo.DbSet.
                    Where(x => x.doctoid == pedidoVentaApResult.docped.doctoid)
                    .Select(x => x.bodega).FirstOrDefaultAsync();
                
                var fechaPedido = await UoW.PedidoVentaRepo.DbSet.
                    Where(x => x.doctoid == pedidoVentaApResult.docped.doctoid)
                    .Select(x => x.fecha).FirstOrDefaultAsync();

                foreach (var pedidodetInfo in pedidodet)
                {
                    pedidoVentaApResult.pediprovdetResult = new PediprovdetResult();
                    // The pending quantity is ordered minus invoiced, less what supplier orders
                    // already cover. Example: ordered 10, invoiced 2, and one supplier link with
                    // cantidad 5 and cantidadfacturada 1 gives 10 - 2 - 4 = 4.
                    var cantidadpedida = pedidodetInfo.cantidadpedida - pedidodetInfo.cantidadfacturada;
                    var pedidosProvRelacion = UoW.PedidoVentaPedProvRepo.DbSet
                        .Where(x => x.pedidoventadetid == pedidodetInfo.pedidoventadetid)
                        .Select(x => new { x.cantidad, x.cantidadfacturada, pProveedorid = x.pproveedorid }).ToList();

                    // Sumatoria de cantidad en ordenes de compra o facturas o remisiones
                    // de un pedido de cliente a un pedido a proveedor
                    var cantidadEnPedidosProv = pedidosProvRelacion.Sum(x => (x.cantidad - x.cantidadfacturada));

                    // Muestra las cantidades pendientes.
                    cantidadpedida = cantidadpedida - cantidadEnPedidosProv;

                    // Solo si cantidad es mayor a 0 dejamos q se tenga en cuenta.
                    if (cantidadpedida > 0)
                    {
                        // Ubicamos en caso de no existir en la lista y agregamos para mostrar en el grid del proveedor
                        var detRelacion = PediProvDetResults.FirstOrDefault(x => x.produ.invref == pedidodetInfo.invrefcodigo);

                        // Lines are merged by product reference across all selected customer
                        // orders. Only the quantity is added here; the warehouse and date of the
                        // first order that created the line are kept.
                        if (detRelacion != null)
                        {
                            detRelacion.cantidadpedida = detRelacion.cantidadpedida + cantidadpedida;
                        }
                        else
                        {
                            var invRefCodigo = pedidodetInfo.invref.codigo;

                            // A new line starts selected. Its product is looked up by the same
                            // reference used for the merge above.
                            var pedidodetResult = new PediprovdetResult
                            {
                                sel = true,
                                produ = UoW.ProduRepo.DbSet.Where(x => x.invref == invRefCodigo).FirstOrDefault(),
                                nombreProducto = pedidodetInfo.invref.nombre
                            };

                            // Sets the reference on the loaded product so later merges by
                            // produ.invref match this line.
                            pedidodetResult.produ.invref = invRefCodigo;
                            pedidodetResult.cantidadpedida = cantidadpedida;
                            pedidodetResult.bodegasugerida = bodega.codigo + " - " + bodega.nombre;
                            pedidodetResult.pediprovBodegaCodigo = bodega.codigo;
                            pedidodetResult.nombreProducto = pedidodetInfo.invref.nombre;
                            pedidodetResult.fechaPedido = fechaPedido;
                            PediProvDetResults.Add(pedidodetResult);
                        }
                    }
                }
            }

            // Filtrar runs first and sets sel from the filter list. Any line not passed to
            // AddFiltroPediprovdetResult beforehand ends up with sel false, and Calcular then
            // counts only the lines still selected.
            Filtrar();
            Calcular();
        }

        public async Task CargarSaldosInventario()
        {
            await Task.Run(() =>
            {
                // Wraps the synchronous context query in Task.Run so the caller can await it. Each
                // call replaces the whole balance list; it does not merge with earlier results.
                this._lstSaldosInventario_Results = this.OC.GetInventSaldosInventario(this._filtroFechaSaldoInventarioHasta, BodegasSaldosTodasIds, null, this.OC.CurrentTransactionStrEnterpriseID).ToList();
            });
        }

        public void AddFiltroPediprovdetResult(PediprovdetResult pediprovdetres)
        {
            _pediProvDetFiltradosResults.Add(pediprovdetres);
        }

        /// <summary>
        /// Marks a line selected only if it is in the filter list, then empties that list. Every
        /// filter round must add its lines again through AddFiltroPediprovdetResult before calling
        /// this.
        /// </summary>
        public void Filtrar()
        {
            foreach (var item in PediProvDetResults)
            {
                // Contains compares by reference unless PediprovdetResult overrides equality, so
                // the same instances must be added to the filter list.
                item.sel = PediProvDetFiltradosResults.Contains(item);
            }
            PediProvDetFiltradosResults.Clear();

        }

        public void Calcular()
        {
            // The query is deferred, so it is evaluated once for the count and again for the sum.
            var res = PediProvDetResults.Where(t => t.sel == true);
            NumItems = res.Count();
            // Total is the sum over selected lines of costocompra times cantidadpres. For example,
            // 2 lines of 3 × 4 and 5 × 2 give 22. SubTotal is not set here.
            Total = res.Sum(t => t.costocompra * t.cantidadpres);
        }

        public bool EliminarItemsPedidoAProveedor()
        {
            // Eliminar en el de procesamiento.
            var rgPediprovdetsSelected = PediProvDetResults.Where(x => x.sel).ToList();

            foreach (var objPediprovdet in rgPediprovdetsSelected)
            {
                // Marks the entity for deletion in the context. Nothing is written to the database
                // until that context saves.
                OC.pediprovdet.Remove(objPediprovdet.pediprovdet);
                PediProvDetResults.Remove(objPediprovdet);
            }
            // Always returns true.
            return true;
        }

        #region OrdenesCompraPreliminares
        /// <summary>
        /// Método que ordena los pedidos a proveedor de diferentes maneras sin importar el método de pedidos escogido.
        /// </summary>
        public List<PediprovOrdenCompraPreliminarResult> GenerarOrdenesCompraPreliminar()
        {
            // The customer-order method groups by sales order. Every other method uses the generic
            // grouping.
            if (MetodoPedido == MetodoPedidoProv.DesdePedidoDeClientes)
            {
                return GenerarOrdenesCompraMetodoPedidosVentasPreliminar();
            }
            return GenerarOrdenesCompraGenericoPreliminar();
        }

        #endregion
        #endregion
    }
}
