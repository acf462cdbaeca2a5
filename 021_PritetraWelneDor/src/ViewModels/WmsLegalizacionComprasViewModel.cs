/*
 * View models for a purchase legalization screen. WmsLegalizacionComprasViewModel loads purchase
 * documents in the workflow state that matches the current view, and moves the selected ones from
 * physical entry to legalization in progress, or from in progress to finished. It also opens one
 * document for editing through a DocCompra builder. Each DocumentoCompraViewModel and
 * ItartCompraViewModel keeps a back-reference to its parent, so quantity edits reach the shared
 * builder and entities tracked by the shared context. HabilitarEdicionCompra must run before
 * quantities are edited, and FinalizarEdicionCompra or DeshacerEdicionCompra ends the session.
 * OrdenCompraViewModel and ItartOrdenCompraViewModel feed a separate builder for receiving against
 * a purchase order.
 */
using Fennetix.Common.Core;
using ERP.Constants;
using ERP.Core;
using ERP.Core.Exceptions;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.ViewModels
{
    /// <summary>
    /// Wraps one purchase documento for the list. Most properties read straight through to the
    /// entity, so the entity is the only store of their values.
    /// </summary>
    public class DocumentoCompraViewModel : BindableUI
    {
        /// <summary>
        /// The tracked entity. Edits made through numexterno and the item view models change it
        /// directly.
        /// </summary>
        public documento compra;

        /// <summary>
        /// Back-reference set by CargarDocumentos. CargarItarts needs it for the shared context,
        /// and item edits need it to reach DocCompraB.
        /// </summary>
        public WmsLegalizacionComprasViewModel? WmsLegalCompraVM { get; set; }

        public DocumentoCompraViewModel(documento compra)
        {
            this.compra = compra;
            ItartscompraViewModel = new();

        }

        private bool _sel;
        /// <summary>
        /// Read-through members such as nomproveedor assume the navigation (tercero) is loaded with
        /// the document.
        /// </summary>
        public int id => compra.id; 
        public bool sel
        {
            get => _sel;
            set
            {
                if (_sel != value)
                {
                    _sel = value;
                    OnPropertyChanged();
                }
            }
        }
        public string tipo => compra.tipo;
        public string numero => compra.numero;
        /// <summary>
        /// Parses the stored number as a long, so leading zeros drop: "000123" shows as "123".
        /// </summary>
        public string numeroFormatted => long.Parse(compra.numero).ToString();
        public string estadofludoc => compra.estadofludoc;
        public DateTime fecha => compra.fecha;
        public string nomproveedor => compra.tercero.nombrecompleto;
        public decimal vrtotal => compra.vrtotal;
        public string numexterno
        {
            get => compra.numexterno;
            set
            {
                if(compra.numexterno != value)
                {
                    compra.numexterno = value;
                    OnPropertyChanged();
                }
            }
        }
        public int? docrela1ID => compra.docrela1ID;
        /// <summary>
        /// Shows the related document as "tipo-numero", or "(nada)" when docrela1 is not loaded or
        /// is absent.
        /// </summary>
        public string docrela1KS => compra.docrela1 != null? compra.docrela1.tipo+"-"+compra.docrela1.numero : "(nada)";
        public ObservableCollection<ItartCompraViewModel> ItartscompraViewModel { get; set; }

        /// <summary>
        /// Explicitly loads the document's itarts with their articulo and bodega through the shared
        /// context. It then builds a fresh collection of item view models, each pointing back here.
        /// The property is replaced, and this setter raises no change notification.
        /// </summary>
        public async Task CargarItarts()
        {
            await WmsLegalCompraVM.UOW.DC.Entry(compra).Collection(t => t.itarts).Query()
                    .Include(t => t.articulo).Include(t => t.bodega)
                    .LoadAsync();

            ItartscompraViewModel = new();

            foreach(var itcompra in compra.itarts)
            {
                var compraItartVM = new ItartCompraViewModel(itcompra) { DocumentoCompraVM = this };

                ItartscompraViewModel.Add(compraItartVM);
            }
        }


    }

    /// <summary>
    /// Wraps one item line of the document being edited. Quantity changes go through the parent
    /// screen's DocCompra builder, not straight to the entity.
    /// </summary>
    public class ItartCompraViewModel : BindableUI
    {
        public itart itcompra { get; set; }

        public DocumentoCompraViewModel? DocumentoCompraVM { get; set; }
        public ItartCompraViewModel(itart itcompra)
        {
            this.itcompra = itcompra;
        }

        public int id => itcompra.id;
        public int documentID => itcompra.documentID;
        public string articuloID => itcompra.articuloID;
        public string nomarticulo => itcompra.articulo.detalle;
        public string refprovee => itcompra.articulo.refprovee;
        public string presentacion => itcompra.presentacion;
        public string bodegaID => itcompra.bodegaID;
        public string nombodega => itcompra.bodega.nombre;
        /// <summary>
        /// The setter hands the value to DocCompraB.SetCantidadPres, and the getter then reads
        /// whatever the builder left on the entity. This needs DocumentoCompraVM, its
        /// WmsLegalCompraVM and DocCompraB all set, so HabilitarEdicionCompra must have run.
        /// </summary>
        public decimal cantidadpres
        {
            get => itcompra.cantidadpres;
            set
            {
                if (itcompra.cantidadpres != value)
                {
                    DocumentoCompraVM.WmsLegalCompraVM.DocCompraB.SetCantidadPres(value, itcompra);
                    OnPropertyChanged();
                }
            }

        }
        public decimal cantidadsugerida => itcompra.cantidadsugerida ?? 0;
        public decimal cantcruza => itcompra.cantcruza ?? 0;
        /// <summary>
        /// Presented quantity minus the quantity already crossed, with null taken as 0: 10
        /// presented and 6 crossed gives 4.
        /// </summary>
        public decimal cantdif => itcompra.cantidadpres - (itcompra.cantcruza ?? 0);
        public int orden
        {
            get => itcompra.orden; 
            set
            {
                if (itcompra.orden != value)
                {
                    itcompra.orden = value;
                    OnPropertyChanged();
                    // Also raises a change for the entity property name, so bindings that read the
                    // wrapped itart refresh after a reorder.
                    OnPropertyChanged(nameof(itcompra));
                }
            }
        }
    }

    /// <summary>
    /// Order line used when receiving or extracting against a purchase order. It coordinates its
    /// own selection and withdrawn quantity with the sales-order lines attached to it.
    /// </summary>
    public class ItartOrdenCompraViewModel : BindableUI
    {
        public OrdenCompraViewModel? OrdenCompraVM { get; set; }
        public itart It { get; set; }
        /// <summary>
        /// SeleccionAuto and SeleccionAutoItartPedidoVenta let a caller turn off, for a single
        /// cantidadretira assignment, the automatic selection of this line or of its sales-order
        /// lines. That setter sets both back to true at its end.
        /// </summary>
        public bool SeleccionAuto { get; set; } = true;
        public bool SeleccionAutoItartPedidoVenta { get; set; } = true;

        public ObservableCollection<ItartPedidoVentaViewModel> ItartsPedidoVentaVMs => _itartsPedidoVentaVMs;
        /// <summary>
        /// Flag for callers that fill ItartsPedidoVentaVMs. Nothing here reads it.
        /// </summary>
        public bool CargadosItartsPedidoVentaVM { get; set; } = false;
        private ObservableCollection<ItartPedidoVentaViewModel> _itartsPedidoVentaVMs = new();

        public ItartOrdenCompraViewModel(itart itcompra)
        {
            It = itcompra;

        }

        private bool _sel;
        /// <summary>
        /// A user change of sel is copied to every sales-order line that
        /// EsValidoRetirarItartPedidoVenta accepts, as long as the cascade flag is on. SetSel
        /// changes the selection without this cascade.
        /// </summary>
        public bool sel
        {
            get => _sel;
            set
            {
                if (_sel != value)
                {
                    _sel = value;

                    if (SeleccionAutoItartPedidoVenta)
                    {
                        foreach (var itartPedVentaVM in ItartsPedidoVentaVMs)
                        {
                            if (EsValidoRetirarItartPedidoVenta(itartPedVentaVM))
                            {
                                
                                if (itartPedVentaVM.sel != value)
                                {
                                    itartPedVentaVM.sel = value;
                                }

                                OnPropertyChanged(nameof(ItartsPedidoVentaVMs));
                            }
                        }
                    }

                    

                    OnPropertyChanged();
                }
            }
        }
        public int id => It.id;
        public int documentID => It.documentID;
        public string articuloID => It.articuloID;
        /// <summary>
        /// nomarticulo, refprovee and nombodega are plain settable copies, not reads through
        /// navigations as in ItartCompraViewModel.
        /// </summary>
        public string? nomarticulo { get; set; } 
        public string? refprovee { get; set; } 
        public string presentacion => It.presentacion;
        public string bodegaID => It.bodegaID;
        public string? nombodega { get; set; }
        public decimal cantidadactual { get; set; }
        private decimal _cantidadretira;
        /// <summary>
        /// The setter spends the requested amount on valid sales-order lines in collection order. A
        /// line is selected only when its whole cantidadpres still fits, otherwise it is
        /// deselected. The stored value becomes the amount actually covered by the selected lines.
        /// Example: 10 requested over lines of 4, 5 and 3 selects 4 and 5, leaves 1 over and stores
        /// 9. With the cascade flag off, the value is stored as given.
        /// </summary>
        public decimal cantidadretira
        {
            get => _cantidadretira;
            set
            {
                if(_cantidadretira != value)
                {
                    _cantidadretira = value;
                    OnPropertyChanged();

                    decimal cantSeleccionada = 0;

                    if (SeleccionAutoItartPedidoVenta)
                    {
                        cantSeleccionada = _cantidadretira;

                        foreach (var itartPedVentaVM in ItartsPedidoVentaVMs)
                        {
                            if (!EsValidoRetirarItartPedidoVenta(itartPedVentaVM))
                            {
                                continue;
                            }

                            if (cantSeleccionada >= itartPedVentaVM.It.cantidadpres)
                            {
                                itartPedVentaVM.sel = true;
                                cantSeleccionada -= itartPedVentaVM.It.cantidadpres;
                            }
                            else
                            {
                                itartPedVentaVM.sel = false;
                            }
                        }
                    }

                    _cantidadretira -= cantSeleccionada;

                    // A second change is raised because the covered amount can differ from what
                    // the binding just wrote.
                    if (_cantidadretira != value)
                    {
                        OnPropertyChanged(nameof(cantidadretira));
                    }


                    // Writes the remaining quantity to the purchase builder: cantidadactual 20
                    // minus 9 withdrawn leaves 11.
                    OrdenCompraVM!.PurchaseBuilDoc.SetCantidadPres(cantidadnueva, It);

                    if (SeleccionAuto)
                    {
                        // The line counts as selected only when everything it held is withdrawn.
                        // SetSel is used so that the sales-order lines chosen above are not
                        // overwritten.
                        SetSel(_cantidadretira == cantidadactual);
                    }

                    SeleccionAuto = true;
                    SeleccionAutoItartPedidoVenta = true;
                }
            }
        }
        /// <summary>
        /// Sets the selection and raises its change without cascading to the sales-order lines.
        /// </summary>
        public void SetSel(bool seleccionar)
        {
            _sel = seleccionar;
            OnPropertyChanged(nameof(sel));
        }
        public decimal cantidadnueva => cantidadactual - cantidadretira;
        public decimal cantidadpres
        {
            get => It.cantidadpres;
            set
            {
                if(It.cantidadpres != value)
                {
                    OrdenCompraVM!.PurchaseBuilDoc.SetCantidadPres(value, It);
                    OnPropertyChanged();
                }
            }
        }

        private decimal _cantidadRecibeSugerida;
        /// <summary>
        /// Stores a value without raising a change notification.
        /// </summary>
        public decimal CantidadRecibeSugerida
        {
            get => _cantidadRecibeSugerida;
            set
            {
                if (_cantidadRecibeSugerida != value)
                {
                    _cantidadRecibeSugerida = value;
                }
            }
        }

        public decimal cantidadsugerida => It.cantidadsugerida ?? 0;
        /// <summary>
        /// Writes the crossed quantity straight to the entity and refreshes the pending difference
        /// that depends on it.
        /// </summary>
        public decimal cantidadrecibida
        {
            get => It.cantcruza ?? 0;
            set
            {
                It.cantcruza = value;

                OnPropertyChanged();
                OnPropertyChanged(nameof(cantdifcruce));
            }
        }

        /// <summary>
        /// The value is stored on It before the builder lookup, so it stays there even if the
        /// lookup throws. The matching builder item is the one whose originalID is this line's id.
        /// SingleOrDefault throws when more than one item matches, and the code throws
        /// ApplicationException when none does.
        /// </summary>
        public decimal cantidadrecibe
        {
            get => It.cantidadrecibe ?? 0;
            set
            {
                if ((It.cantidadrecibe ?? 0) != value)
                {
                    It.cantidadrecibe = value;

                    var itcompra = (from tt in OrdenCompraVM.PurchaseBuilDoc.Itarts
                                    where tt.originalID == It.id
                                    select tt).SingleOrDefault();

                    if(itcompra == null) throw new ApplicationException($"No se encontró el item de compra correspondiente al id orginal: {It.id}, por lo tanto no se podrá previsualizar los costos de recepción");

                    OrdenCompraVM.PurchaseBuilDoc.SetCantidadPres(It.cantidadrecibe.GetValueOrDefault(), itcompra);

                    // An extra-cost line belongs to this line when its ordenpadre equals this
                    // line's orden and otroscostos is true.
                    var otroCostoRelacionado = (from tt in OrdenCompraVM.PurchaseBuilDoc.Itarts 
                                       where tt.ordenpadre == It.orden && (tt.otroscostos ?? false)
                                       select tt).SingleOrDefault();

                    
                    // The cantidadpres > 0 test avoids dividing by zero. Example: an order extra
                    // cost of 50 over 10 ordered, with 4 received, gives 50 / 10 × 4 = 20.00.
                    if(otroCostoRelacionado != null && It.cantidadpres > 0)
                    {
                        // The prorating starts from the full extra cost of the order line the
                        // receipt line was taken from, so a later change of cantidadrecibe scales
                        // that cost again and not an already scaled value.
                        otroCostoRelacionado.vrcostototal = decimal.Round(OrdenCompraVM.OrdenCompra.itarts.Single(t => t.id == otroCostoRelacionado.originalID).vrcostototal / It.cantidadpres * (It.cantidadrecibe??0), 2);
                        // Passes the new total to the builder's CalculoHorizontal with the VrUnit
                        // field and true, so the builder works the rest of that line out.
                        OrdenCompraVM.PurchaseBuilDoc.CalculoHorizontal(otroCostoRelacionado, ERP.Constants.DocumentFields.Itart.VrUnit, true);
                    }

                    // Reception cost and VAT are computed from cantidadrecibe, so their changes
                    // are raised here too.
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(cantdifcruce));
                    OnPropertyChanged(nameof(VrIvaTotalRecepcion));
                    OnPropertyChanged(nameof(VrCostoTotalRecepcion));
                }
            }
        }

        /// <summary>
        /// Still pending on the order line: ordered minus already crossed minus received now, e.g.
        /// 10 − 3 − 4 = 3.
        /// </summary>
        public decimal cantdifcruce => It.cantidadpres - (It.cantcruza ?? 0) - (It.cantidadrecibe ?? 0);
        /// <summary>
        /// Since cantidadnueva is cantidadactual minus cantidadretira, this works out to
        /// cantidadretira.
        /// </summary>
        public decimal cantdifextraccion => cantidadactual - cantidadnueva;
        public int orden
        {
            get => It.orden;
            set
            {
                if (It.orden != value)
                {
                    It.orden = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(It));
                }
            }
        }

        public string? estadonom { get; set; }
        public decimal VrUnit => It.vrunit;
        /// <summary>
        /// Value of what this line receives now: unit value times the quantity received (null counts
        /// as 0), and its VAT at the line's rate, e.g. 3 × 100 = 300 and 57 at 19%. Both follow
        /// cantidadrecibe, whose setter raises their change.
        /// </summary>
        public decimal VrCostoTotalRecepcion => Math.Round(It.vrunit * (It.cantidadrecibe ?? 0), 2);
        public decimal VrIvaTotalRecepcion => Math.Round(VrCostoTotalRecepcion * Convert.ToDecimal(It.piva) / 100, 2);
        public bool OtrosCostos => It.otroscostos ?? false;
        public int? OrdenPadre => It.ordenpadre;

        /// <summary>
        /// A sales-order line can't be changed from here once its extra data holds an external
        /// remission or invoice number. When that extra data is null, the line counts as valid.
        /// </summary>
        public bool EsValidoRetirarItartPedidoVenta(ItartPedidoVentaViewModel itartPedVentaVM)
        {
            if (!String.IsNullOrEmpty(itartPedVentaVM.ItartPedidoCyrivikDatosEx?.NumExternoRemisionFactura))
            {
                return false;
            }

            return true;
        }
    }

    public partial class OrdenCompraViewModel : BindableUI
    {

        private bool _sel;
        public bool Sel
        {
            get => _sel;
            set
            {
                if (_sel != value)
                {
                    _sel = value;
                    OnPropertyChanged();
                }
            }
        }
        public documento OrdenCompra { get; set; }
        public ObservableCollection<ItartOrdenCompraViewModel> ItartsOrdenCompraVM { get; set; }  
        public DocCompra PurchaseBuilDoc { get; set; }

        private tercero? _proveedorNuevo;
        private int? _clasedocrecepcionordencompra;
        private DateTime _fechaRegistro;
        private DateTime? _fechaRecepcion; 
        private DateTime? _fechaSalidaRemisionDespacho;
        private string? _estadonom;

        public OrdenCompraViewModel(documento ordenCompra, DocCompra purchaseBuilDoc)
        {
            PurchaseBuilDoc = purchaseBuilDoc;
            OrdenCompra = ordenCompra;
            ItartsOrdenCompraVM = new();
        }

        public int documentoID => OrdenCompra.id;
        public string ProveedorID => OrdenCompra.terceroID1;
        /// <summary>
        /// Keeps ProveedorNuevoID in step with the chosen supplier: its id, or null when cleared.
        /// </summary>
        public tercero? ProveedorNuevo { get => _proveedorNuevo; set 
            { 
                _proveedorNuevo = value; 
                if(_proveedorNuevo != null) ProveedorNuevoID = value.id;
                else ProveedorNuevoID = null;
            }
        }
        public string? ProveedorNuevoID { get; set; }
        public string? NomProveedor { get; set; } 
        public int numeroInt { get; set; }
        public string? numeroexterno { get; set; }
        /// <summary>
        /// Plain get and set with no change notification, unlike the date properties below.
        /// </summary>
        public int? Clasedocrecepcionordencompra { get => _clasedocrecepcionordencompra; set => _clasedocrecepcionordencompra = value; }
        public DateTime FechaRegistro { get => _fechaRegistro; set 
            {
                _fechaRegistro = value;
                OnPropertyChanged(nameof(FechaRegistro));
            }
        }
        public DateTime? FechaRecepcion
        {
            get => _fechaRecepcion;
            set
            {
                _fechaRecepcion = value;
                OnPropertyChanged(nameof(FechaRecepcion));
            }
        }
        public DateTime? FechaSalidaRemisionDespacho 
        { 
            get => _fechaSalidaRemisionDespacho;
            set
            {
                _fechaSalidaRemisionDespacho = value;
                OnPropertyChanged(nameof(FechaSalidaRemisionDespacho));
            }
        }
        public string? estadonom
        {
            get => _estadonom;
            set
            {
                if (_estadonom != value)
                {
                    _estadonom = value;
                    OnPropertyChanged(nameof(estadonom));
                }
            }
        }
        public bool DespachoDirecto { get; set; }
        public bool OtrosCostos { get; set; } = false;
        public string? TipoRela { get; set; }
        public string? NumeroRela { get; set; }
        public string? TipoNumeroRela { get; set; }
        /// <summary>
        /// Totals come from the builder's document, and are 0 when the builder or its document is
        /// null.
        /// </summary>
        public decimal VrCostoTotalRecepcion => PurchaseBuilDoc?.Documento?.vrtotal ?? 0;
        public decimal VrIvaTotalRecepcion => PurchaseBuilDoc?.Documento?.vriva ?? 0;
    }


    /// <summary>
    /// Screen view model. It owns the unit of work and context that all wrapped entities are
    /// tracked by, the current view filter, the document list and the edit session state.
    /// </summary>
    public class WmsLegalizacionComprasViewModel : BindableUI
    {

        public enum UIVistaLegalComprasEnum
        {
            LegalizacionEnCurso,
            EntradaFisica,
            Legalizadas
        }
        public List<DocumentoCompraViewModel> DocumentoscompraViewModel { get; set; }
        public UnitOfWorkEF UOW { get; set; }
        /// <summary>
        /// Same context as UOW.DC. HabilitarEdicionCompra and DeshacerEdicionCompra use it
        /// directly.
        /// </summary>
        private ERPContext DC { get; set; }
        /// <summary>
        /// EstaModificandoDocumento marks an open edit session. EstaGuardandoDocumento is true only
        /// while FinalizarEdicionCompra is saving.
        /// </summary>
        public bool EstaModificandoDocumento { get; set; } = false;
        public bool EstaGuardandoDocumento { get; set; } = false;
        public GestionComprasWMS PritetraComprasWMS { get; set; }
        private DateTime? _FechaDesdeFiltro;
        /// <summary>
        /// A date is kept only while the view is Legalizadas, and any other view stores null. The
        /// check happens at assignment time, so a date set earlier survives a later change of view.
        /// </summary>
        public DateTime? FechaDesdeFiltro
        {
            get
            {
                return _FechaDesdeFiltro;
            }
            set
            {
                if(_vistaUIActual == UIVistaLegalComprasEnum.Legalizadas) _FechaDesdeFiltro = value;
                else _FechaDesdeFiltro = null;

                OnPropertyChanged();
            }
        }
        private UIVistaLegalComprasEnum _vistaUIActual = UIVistaLegalComprasEnum.EntradaFisica;
        /// <summary>
        /// Changing the view raises no notification. Callers reload through CargarDocumentos.
        /// </summary>
        public UIVistaLegalComprasEnum VistaUIactual
        {
            get => _vistaUIActual;
            set 
            { 
                _vistaUIActual = value; 
            } 
        }
        /// <summary>
        /// Maps each view to the workflow state code its list shows. A value outside the three enum
        /// members leaves it null.
        /// </summary>
        public string EstadoFludocFiltra { get 
            {
                string? result = null;
                switch (VistaUIactual)
                {
                    case UIVistaLegalComprasEnum.EntradaFisica:
                        result = ERP.Constants.EstadosFludoc.EntradaRecibidaFisica.Codigo;
                        break;
                    case UIVistaLegalComprasEnum.LegalizacionEnCurso:
                        result = ERP.Constants.EstadosFludoc.LegalizacionEnCurso.Codigo;
                        break;
                    case UIVistaLegalComprasEnum.Legalizadas:
                        result = ERP.Constants.EstadosFludoc.LegalizacionFinalizada.Codigo;
                        break;
                }
                return result;
            } }

        /// <summary>
        /// Editing is allowed only in the legalization-in-progress view and not while a save is
        /// running.
        /// </summary>
        public bool EsValidoParaEditar
        {
            get
            {
                if (EstadoFludocFiltra != ERP.Constants.EstadosFludoc.LegalizacionEnCurso.Codigo || EstaGuardandoDocumento)
                {
                    return false;
                }

                return true;
            }
        }
        

        /// <summary>
        /// Factory for separate units of work, handed to the WMS helper, the builder factory and
        /// the process manager.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW;

        /// <summary>
        /// The given unit of work becomes the shared one, and the WMS helper is built over the same
        /// unit of work and factory.
        /// </summary>
        public WmsLegalizacionComprasViewModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            UOW = UoW; 
            DC = UoW.DC;
            DelegateCreateUoW = delegateCreateUoW;
            PritetraComprasWMS = new(UoW, delegateCreateUoW);

        }

        /// <summary>
        /// Queries documents in the state chosen by the view, from FechaDesdeFiltro when one is
        /// kept. The list is rebuilt, each wrapper pointing back here, and no change notification
        /// is raised.
        /// </summary>
        public async Task CargarDocumentos()
        {

            var documentosX = await UOW.DocumentoRepo.GetDocumentosPorEstadoFludoc(EstadoFludocFiltra, FechaDesdeFiltro);

            DocumentoscompraViewModel = new();

            foreach (var d in documentosX)
            {
                var compraVM = new DocumentoCompraViewModel(d) { WmsLegalCompraVM = this };

                DocumentoscompraViewModel.Add(compraVM);

            }
        }

        #region Modificación de documento

        public DocCompra DocCompraB { get; set; }
        public DocumentoCompraViewModel DocumentoCompraCurrentVM { get; set; }

        /// <summary>
        /// Refuses a document whose stored row is not yet in the Procesado state, by throwing
        /// ValidationException. Otherwise it remembers the wrapper, builds DocCompraB over its
        /// tracked entity and opens the session. Item quantity setters rely on DocCompraB from this
        /// point.
        /// </summary>
        public void HabilitarEdicionCompra(DocumentoCompraViewModel docVM)
        {
            var documentoProcesando = DC.documento.Where(t => t.id == docVM.compra.id && t.estadoproceso != (int) ERP.Constants.EstadoProcesoSistema.Procesado ).Any();
            if (documentoProcesando)
            {
                throw new ValidationException($"El documento de compra: {docVM.compra.tipo}-{docVM.compra.numero} no está procesado. Debe ejecutar los procesos en cola.");
            }
            DocumentoCompraCurrentVM = docVM;
            DocCompraB = DocCompraFactory.Create(docVM.compra, UOW, DelegateCreateUoW);
            EstaModificandoDocumento = true;
        }

        public async Task DeshacerEdicionCompra()
        {
            // The edited entities get back the values they were read with, then AcceptAllChanges
            // marks the tracked entities as unchanged. The items are then reloaded into new view
            // models.
            foreach (var entry in DC.ChangeTracker.Entries().Where(e => e.State == EntityState.Modified).ToList())
                entry.CurrentValues.SetValues(entry.OriginalValues);
            DC.ChangeTracker.AcceptAllChanges();                        
            EstaModificandoDocumento = false;
            // DocCompraB stays assigned after the undo.
            await DocumentoCompraCurrentVM!.CargarItarts();

        }

        public async Task FinalizarEdicionCompra()
        {

            // EstaGuardandoDocumento goes back to false also if the save throws, so the edit
            // session stays open and can be saved again.
            EstaGuardandoDocumento = true;
            try
            {
                // The save uses the shared unit of work and the builder's own document.
                var saveManager = new DocSaveManager(UOW, DocCompraB.Documento);
                await DocCompraB.SaveDocumentAsync(saveManager);
                EstaModificandoDocumento = false;
            }
            finally
            {
                EstaGuardandoDocumento = false;
            }

            // Queued processes run only after a successful save, since an exception from the save
            // skips this part. They use units of work from the factory.
            StatusMessage = "Procesando documentos..";
            var processManager = new ProcessTaskManager(DelegateCreateUoW);
            await processManager.LoadTasksSchedulers(true);
        }

        #endregion

        #region Cambiar estado

        /// <summary>
        /// EntradaFisica starts legalization and LegalizacionEnCurso finishes it. In the
        /// Legalizadas view nothing happens.
        /// </summary>
        public async Task CambiarEstado()
        {
            if (VistaUIactual == UIVistaLegalComprasEnum.EntradaFisica)
            {
                await IniciarLegalizacion();
            }
            else if (VistaUIactual == UIVistaLegalComprasEnum.LegalizacionEnCurso)
            {
                await FinalizarLegalizacion();
            }
        }

        public async Task IniciarLegalizacion()
        {
            // Iterates a copy so selected wrappers can be removed during the loop. Each one is
            // removed only after its state change returns, so an exception stops the loop with the
            // earlier documents already moved and removed.
            foreach (var docVM in DocumentoscompraViewModel.ToList())
            {
                if (docVM.sel)
                {
                    var doc = docVM.compra;

                    await PritetraComprasWMS.IniciarLegalizacionCompra(doc);

                    DocumentoscompraViewModel.Remove(docVM);
                }
            }

            StatusMessage = "Procesando documentos..";
            try
            {
                // Any error from the queued-process run is wrapped in an ApplicationException with
                // the original as inner exception.
                var processManager = new ProcessTaskManager(DelegateCreateUoW);
                await processManager.LoadTasksSchedulers(true);
            }
            catch (Exception exProcess)
            {
                throw new ApplicationException("Error ejecutando procesos en cola", exProcess);
            }
        }

        public async Task FinalizarLegalizacion()
        {
            foreach (var docVM in DocumentoscompraViewModel.ToList())
            {
                if (docVM.sel)
                {
                    int docID = docVM.id;

                    // Unlike IniciarLegalizacion, this passes the document id rather than the
                    // entity.
                    await PritetraComprasWMS.FinalizarLegalizacion(docID);

                    DocumentoscompraViewModel.Remove(docVM);
                }
            }


            StatusMessage = "Procesando documentos..";
            try
            {
                var processManager = new ProcessTaskManager(DelegateCreateUoW);
                await processManager.LoadTasksSchedulers(true);
            }
            catch (Exception exProcess)
            {
                throw new ApplicationException("Error ejecutando procesos en cola", exProcess);
            }
        }

        #endregion

        /// <summary>
        /// Swaps the two rows' orden values through their setters, so each raises its change:
        /// orders 3 and 4 become 4 and 3.
        /// </summary>
        public void MoverPosicionArriba(ItartCompraViewModel row1, ItartCompraViewModel row2)
        {
            var tmp = row1.orden;

            row1.orden = row2.orden;
            row2.orden = tmp;
        }

        /// <summary>
        /// Same swap as MoverPosicionArriba. The caller passes the rows in the order that gives the
        /// intended move.
        /// </summary>
        public void MoverPosicionAbajo(ItartCompraViewModel row1, ItartCompraViewModel row2)
        {
            var tmp = row1.orden;

            row1.orden = row2.orden;
            row2.orden = tmp;
        }




    }
}
