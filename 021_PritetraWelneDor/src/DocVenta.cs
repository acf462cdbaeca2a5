/*
 * Wraps an Entity Framework–tracked sales document and its lines (itart), and keeps line values
 * and header totals consistent as prices, quantities, discounts and taxes change. A change on a
 * line runs down a fixed chain: SetVrprecio or SetVrUnit, then ProcesarVrunit, CalcVrTotLin and
 * SetVrTotalLin. SetVrTotalLin works out the line's impoconsumo, discount and IVA, and then
 * ProcesarVrTotalLin rolls every Totalizar* method up into the documento header. The class also
 * picks and checks withholding-tax codes, applies discount and points promotions, checks stock for
 * sales and returns, and keeps single payment lines in step with the total. Flags shared across
 * the class switch parts of the chain off during bulk work. These are Totalizar,
 * PermiteCalcAgregadosTemp, NoCalcularCamposValor and PromocionesAplicadas. Adding or removing a
 * line resets PromocionesAplicadas.
 */
using Fennetix.Common.Core.Extensions;
using ERP.Constants;
using ERP.Core;
using ERP.Core.Exceptions;
using ERP.Core.Taxes;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.AccountsReceivable;
using Pritetra.WelneDor.SeguridadBD;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Sales-document wrapper that sits on DocItartBase, which supplies Documento, Itarts, TipDoc,
    /// OC (the tracked context) and UoWEF. Build existing documents through FabricaDocventa,
    /// because the constructors leave several flags unset.
    /// </summary>
    [Obsolete]
    public class DocVenta : DocItartBase, INotifyPropertyChanged
    {
        private List<Tuple<itart, string, separado>> itartsSeparadoTracks = new List<Tuple<itart, string, separado>>();
        private List<Tuple<itart, string, limitepromo>> itartsLimitePromTracks = new List<Tuple<itart, string, limitepromo>>();

        #region Constructores
        /// <summary>
        /// Constructor for a document started from a document type. It takes the type's price list
        /// and sets the default CREE withholding. Totalizar keeps its default of false here, so
        /// TotalizarTotal does nothing until a caller sets it.
        /// </summary>
        public DocVenta(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, tipodoc tipdoc)
            : base(UoW, delegateCreateUoW, tipdoc)
        {
            SetListPrecioDoc(tipdoc.listprecio);
            SetValoresdefectoNuevodoc();
            PermitidoSobrepasarCupo = false;
            this.SepararSoloCantidadCompletaEnItartPedido = ParametrosCEDI.SepararSoloCantidadCompletaEnItartPedido.Value;
            this.SeguimientoEstadosDocumentosNivelDetalle = ParametrosEspeciales.SeguimientoEstadosDocumentosNivelDetalle.Value;
            this.RequerirCompraParaPedidosSinDisponibilidadDeInventario = ParametrosCEDI.RequerirCompraParaPedidosSinDisponibilidadDeInventario.Value;
        }

        /// <summary>
        /// Constructor for an existing documento. It turns totalling on and takes the price list
        /// from the client's default list. The default withholdings are left alone, because
        /// FabricaDocventa applies them only when the entity is new.
        /// </summary>
        public DocVenta(documento doc, UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW)
            : base(doc, UoW, delegateCreateUoW)
        {
            Totalizar = true;
            SetListPrePredeterminadaCliente();
            PermitidoSobrepasarCupo = false;
            this.SepararSoloCantidadCompletaEnItartPedido = ParametrosCEDI.SepararSoloCantidadCompletaEnItartPedido.Value;
            this.SeguimientoEstadosDocumentosNivelDetalle = ParametrosEspeciales.SeguimientoEstadosDocumentosNivelDetalle.Value;
            this.RequerirCompraParaPedidosSinDisponibilidadDeInventario = ParametrosCEDI.RequerirCompraParaPedidosSinDisponibilidadDeInventario.Value;
        }

        /// <summary>
        /// Factory that builds a DocVenta and sets its working flags. It decides whether the
        /// document is new from the EF entry state (Added). For a new document it also applies the
        /// default CREE withholding and, for sales classes, turns on the discount-cap check.
        /// </summary>
        public static DocVenta FabricaDocventa(documento doc, UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            DocVenta docVenta = new DocVenta(doc, UoW, delegateCreateUoW);
            // setesNuevoDoc is overridden below. When the document is not new it marks promotions
            // as already applied, so loading a saved document does not count as needing a
            // promotion run.
            docVenta.setesNuevoDoc((UoW.DC.Entry(doc).State == EntityState.Added));
            //si el documento es nuevo, establecer los valores por defecto
            if (docVenta.EsNuevoDoc)
            {
                // The constructor that takes a documento does not apply the defaults, so they are
                // set here, only for documents the context will insert.
                docVenta.SetValoresdefectoNuevodoc();
                #region prendersitopesDescuentosManuales
                if (ClasesComprobante.GrupoVentas.Contains(docVenta.TipDoc.clasedoc))
                {
                    docVenta.PermitirValidarTopesDto = true;
                }
                #endregion
            }
            // Totalizar must be true or TotalizarTotal skips the header recompute.
            // PermiteCalcAgregadosTemp is set to false, so CalcAgregadosTemp does nothing until
            // someone sets it back to true, and that set recomputes immediately.
            docVenta.Totalizar = true;
            docVenta.PromocionesAplicadas = true;
            // With false, AplicarPromosyPuntos keeps promotion-generated special lines and zeroes
            // them, instead of removing them.
            docVenta.ElimItemsEspecialAlAplicarPromos = false;
            docVenta.PermiteCalcAgregadosTemp = false;
            docVenta.SobreescribirDtomanualAlSuperarTope = true;
            var salesSettings = new ERP.Core.SalesCompanySettings(UoW);
            // This setting feeds ProcesarVrIva: when it is true, fully discounted (gift) lines are
            // charged IVA on the value given away.
            docVenta.GenerarIVaVentaBonificacion = salesSettings.AsumirIVAVentaProductoBonificado.Value;            
            return docVenta;
        }
        #endregion

        #region Propiedades
        public bool MostrarSaldoBodItem { get; set; }
        public bool Totalizar { get; set; }
        private bool _PermiteCalcAgregadosTemp = true;
        /// <summary>
        /// Gate for CalcAgregadosTemp. Promotion and discount-cap routines set it to false while
        /// they change many lines, and set it back to true in a finally block. The setter then
        /// recomputes the aggregates once, not once per line.
        /// </summary>
        public bool PermiteCalcAgregadosTemp
        {
            get { return _PermiteCalcAgregadosTemp; }
            set
            {
                _PermiteCalcAgregadosTemp = value;
                if (value) CalcAgregadosTemp();
            }
        }
        /// <summary>
        /// When true, CalcVrdto, ProcesarVrIva and CalcVrIco return at once and leave the stored
        /// line values as they are.
        /// </summary>
        public bool NoCalcularCamposValor { get; set; }
        public string ListaPrecios { get; set; }
        /// <summary>
        /// Name of the document's price list, or "(General)" when none is set. First() throws if
        /// the stored code has no match in listprecio.
        /// </summary>
        public string NomListprecio
        {
            get
            {
                var res = "(General)";
                if (!string.IsNullOrEmpty(ListaPrecios))
                    res = OC.listprecio.Where(lpre => lpre.codigo == this.ListaPrecios).Select(lpre => lpre.nombre).First();
                return res;
            }
        }
        public bool ClienteTieneListaPredeterminada { get; set; }
        public bool CambiaPrecio { get; set; }
        /// <summary>
        /// True only when the document has a tercero with a cliente record whose cambiaprecio flag
        /// is true. Without a tercero or a cliente it is false.
        /// </summary>
        public bool PermiteCambiarListprecioFaventa
        {
            get
            {
                if (Documento.tercero != null && Documento.tercero.cliente != null && this.Documento.tercero.cliente.cambiaprecio == true) return true; return false;
            }
        }
        public tercero tercero { get { return Documento.tercero; } }
        public tercero terceroprincipal { get { return tercero; } }

        private empresa _oemp;

        /// <summary>
        /// Company record, loaded once and cached for the lifetime of this object. Single() throws
        /// unless the repository query returns exactly one empresa.
        /// </summary>
        public empresa oEmpresa
        {
            get
            {
                if (null == this._oemp)
                {
                    this.OC.ChangeTracker.Entries<empresa>().ToList().ForEach(t =>
                    {
                    });
                    this._oemp = UoWEF.EmpresaRepo.GetEmpresaQueryable().Single();
                }
                return _oemp;
            }
        }

        private decimal? _FactorRedondVrTotalFacturacion;
        /// <summary>
        /// Rounding factor for invoice totals, read once for the transactional company. Single()
        /// throws if that company row is missing. Callers pass it through Convert.ToInt32 as the
        /// digits argument of MatheUtility.RoundCustom.
        /// </summary>
        public decimal FactorRedondVrTotalFacturacion
        {
            get
            {
                if (_FactorRedondVrTotalFacturacion == null)
                {
                    _FactorRedondVrTotalFacturacion = this.OC.empresa.Where(emp => emp.id == EmpresaTransaccionalID).Select(emp => emp.FactorRedondVrTotalFacturacion).Single();
                }
                return _FactorRedondVrTotalFacturacion.Value;
            }
        }

        private bool? _RedondearIva;
        /// <summary>
        /// Read once. FirstOrDefault turns a missing company row into false. When it is true,
        /// CalcularVrIvaVenta rounds IVA that is not included in the price to whole units, not to
        /// two decimals.
        /// </summary>
        public bool RedondearIva
        {
            get
            {
                if (_RedondearIva == null)
                {
                    _RedondearIva = this.OC.empresa.Where(emp => emp.id == EmpresaTransaccionalID).Select(emp => emp.RedondearIva).FirstOrDefault();
                }

                return _RedondearIva.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Sentinel meaning the client's department has not been resolved yet. Dptocliente compares
        /// against it, and SetCliente restores it to force a new lookup.
        /// </summary>
        private const String strdptoClienteNotFound = "-0x1";
        string _dptocliente = strdptoClienteNotFound;
        public String Dptocliente
        {
            get
            {
                // Resolves the department lazily from the client's city. If there is no tercero or
                // no ciudadID, the sentinel is returned unchanged and the lookup is tried again on
                // the next read.
                if (_dptocliente == strdptoClienteNotFound && this.Documento.tercero != null && !String.IsNullOrEmpty(Documento.tercero.ciudadID))
                {
                    _dptocliente = this.Documento.tercero.ciudad.dptoID;
                }

                return _dptocliente;
            }
        }

        /// <summary>
        /// For sales returns with a related document, this is the related document's subtotal. It
        /// is passed to ImpuestosUtil.GetVrTarete as the base for the retefuente, retecree and
        /// reteica on the return. In every other case it is null.
        /// </summary>
        public decimal? vrBASEdocrela
        {
            get
            {
                if (ClasesComprobante.GrupoDevolucionesVenta.Contains(this.InfoClaseDoc.Codigo) && this.Documento.docrela1 != null)
                {
                    return this.Documento.docrela1.vrsubtotal;
                }
                return null;
            }
        }

        /// <summary>
        /// Same rule as vrBASEdocrela, but it gives the related document's taxed amount.
        /// CalcularReteIva uses it in place of this document's vrgravado.
        /// </summary>
        public decimal? vrGravadodocrela
        {
            get
            {
                if (ClasesComprobante.GrupoDevolucionesVenta.Contains(this.InfoClaseDoc.Codigo) && this.Documento.docrela1 != null)
                {
                    return this.Documento.docrela1.vrgravado;
                }
                return null;
            }
        }
        public bool PermitirValidarTopesDto { get; set; }
        private bool _TopeDtoManualSobrepasado;
        public bool TopeDtoManualSobrepasado
        {
            get { return _TopeDtoManualSobrepasado; }
        }
        /// <summary>
        /// Set by ValidarTopesDescuento from the role check. A line's manual discount is cut down
        /// to the promotional cap only when this flag and SobreescribirDtomanualAlSuperarTope are
        /// both true.
        /// </summary>
        public bool DenegadoSuperarDtoMaximo { get; set; }
        public bool SobreescribirDtomanualAlSuperarTope { get; set; } = true;
        public CompanySetting<decimal> _parampDtomaxcli { get; set; }
        /// <summary>
        /// General maximum client discount setting. In ValidarTopesDescuento it is the second
        /// ceiling beside the promotional cap, but exceeding only this value does not cut the
        /// discount.
        /// </summary>
        public CompanySetting<decimal> parampDtomaxcli
        {
            get
            {
                return ParametrosVenta.PDtoMaxCliente;
            }
        }

        public bool GenerarIVaVentaBonificacion { get; set; }

        /// <summary>
        /// The principal client's retetodo flag, passed to every GetVrTarete call. Without a client
        /// it is false.
        /// </summary>
        public bool RetenersiempreACliente
        {
            get
            {
                bool retetodo = false;
                var ter = this.terceroprincipal;
                if (ter != null)
                {
                    retetodo = ter.retetodo;
                }

                return retetodo;
            }
        }

        /// <summary>
        /// True when either the document type or the client is flagged noiva. While it is true,
        /// ProcesarArticulo and ProcesarVrIva use a zero IVA rate.
        /// </summary>
        public bool DocNoCalcIva
        {
            get
            {
                tercero ter = this.Documento.tercero;
                return this.TipDoc.noiva || (ter != null && ter.noiva == true);
            }
        }

        /// <summary>
        /// Si es Devolución en Venta o Remision de Devolucion en Venta
        /// </summary>
        public bool esDevolVenta
        {
            // Used in several places to treat a zero quantity as 1 on returns, so that lines with
            // no quantity still produce values.
            get
            {
                return ClasesComprobante.GrupoDevolucionesVenta.Contains(this.TipDoc.clasedoc);
            }
        }
        #endregion

        #region Eventos
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for bound views. Filas, TotalBruto, CantPositiva and CantNegativa
        /// are the names announced here.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public event Action<AgregaItemEventArgs> ItemAgregado;
        /// <summary>
        /// Raised by AdicionarItart after a line is attached to the document and has its default
        /// warehouse, and before totals are recomputed.
        /// </summary>
        public void OnItemAgregado(AgregaItemEventArgs e)
        {
            if (ItemAgregado != null)
            {
                ItemAgregado(e);
            }
        }

        public event Action<bool> PromocionesAplicadasChanged;
        /// <summary>
        /// Raised on every assignment to PromocionesAplicadas, even when the value does not change.
        /// </summary>
        public void OnPromocionesAplicadasChanged(bool e)
        {
            if (this.PromocionesAplicadasChanged != null)
            {
                this.PromocionesAplicadasChanged(e);
            }
        }
        #endregion

        #region Totales
        private decimal _TotalBruto;
        /// <summary>
        /// Bound total before taxes, written only by CalcAgregadosTemp. The notification fires only
        /// when the value changes.
        /// </summary>
        public decimal TotalBruto
        {
            get { return this._TotalBruto; }
            set
            {
                if (value != this._TotalBruto)
                {
                    this._TotalBruto = value;
                    NotifyPropertyChanged("TotalBruto");
                }
            }
        }

        /// <summary>
        /// Reads the header discount that TotalizarDescuentos writes. Line discounts are stored as
        /// negative amounts (see CalcVrdto), so a discounted document gives a negative value here.
        /// </summary>
        public decimal TotalDescuentos
        {
            get
            {
                return this.Documento.vrdto;
            }
        }

        #endregion

        #region CantidadPositiva
        private decimal _cantPositiva;
        /// <summary>
        /// Sum of the positive line quantities, kept by CalcAgregadosTemp. On returns a zero
        /// quantity counts here as 1.
        /// </summary>
        public decimal CantPositiva
        {
            get { return this._cantPositiva; }
            set
            {
                if (value != this._cantPositiva)
                {
                    this._cantPositiva = value;
                    NotifyPropertyChanged("CantPositiva");
                }
            }
        }
        #endregion

        #region CantidadNegativa
        private decimal _cantNegativa;
        /// <summary>
        /// Sum of the negative line quantities, kept by CalcAgregadosTemp. It is zero or negative.
        /// </summary>
        public decimal CantNegativa
        {
            get { return this._cantNegativa; }
            set
            {
                if (value != this._cantNegativa)
                {
                    this._cantNegativa = value;
                    NotifyPropertyChanged("CantNegativa");
                }
            }
        }
        #endregion

        #region Filas
        /// <summary>
        /// Line count for binding. Itarts_Changed announces it on every collection change.
        /// </summary>
        public decimal Filas
        {
            get { return Itarts.Count(); }
        }
        #endregion

        #region Totales por línea
        /// <summary>
        /// The per-line helpers below return 0 for a null line instead of throwing.
        /// </summary>
        public decimal VrBrutoUnit(itart it)
        {
            if (it == null)
                return 0;
            return it.vrprecio;
        }
        /// <summary>
        /// Gross line value rounded to two decimals with Decimal.Round's default midpoint-to-even
        /// rule. For example, a product of 1.125 becomes 1.12.
        /// </summary>
        public decimal VrTotalBruto(itart it)
        {
            if (it == null)
                return 0;
            return Decimal.Round(it.vrprecio * it.cantidadpres, 2);
        }
        public decimal VrNetoUnitario(itart it)
        {
            if (it == null)
                return 0;
            return it.vrunit;
        }
        /// <summary>
        /// Net line value from the discounted unit price, with the same two-decimal
        /// midpoint-to-even rounding as VrTotalBruto.
        /// </summary>
        public decimal VrNetoTotal(itart it)
        {
            if (it == null)
                return 0;
            return Decimal.Round(it.vrunit * it.cantidadpres, 2);
        }
        /// <summary>
        /// Unit price with IVA and per-unit impoconsumo added. For example, vrunit 100, piva 19 and
        /// vricouni 5 give 100 × 1.19 + 5 = 124.
        /// </summary>
        public decimal VrPrecioUnitMasImptos(itart it)
        {
            if (it == null)
                return 0;
            return (it.vrunit * (1 + it.piva.ToPercent())) + it.vricouni;
        }
        /// <summary>
        /// Line total with taxes, taken from the stored line values, not recomputed from unit
        /// prices.
        /// </summary>
        public decimal VrPrecioTotalMasImptos(itart it)
        {
            if (it == null)
                return 0;
            return (it.vrtotal + it.vriva + it.vrico);
        }
        #endregion

        public override void setesNuevoDoc(bool esnuevo)
        {
            base.setesNuevoDoc(esnuevo);
            if (!esnuevo)
            {
                PromocionesAplicadas = true;
            }
        }

        #region Seteadores Doc

        /// <summary>
        /// The cupo override is reset only when the client really changes. The department cache is
        /// reset on every call, so a city change on the same client is picked up.
        /// </summary>
        public void SetCliente(tercero cliente)
        {
            if (this.Documento.tercero != cliente)
            {
                this.Documento.tercero = cliente;
                PermitidoSobrepasarCupo = false;
            }
            _dptocliente = strdptoClienteNotFound;//para q recargue el dpto del cliente la proxima vez que lo pidan
        }
        /// <summary>
        /// Looks up the vendor's repvendID (null if the vendor id is not found) and clears the
        /// cached price factor, so the next factorprecio read loads the new vendor's factor.
        /// </summary>
        public void SetVendedor(String vendedorID)
        {
            this.Documento.vendedorID = vendedorID;
            this.Documento.repvendID = OC.tercero.Where(vend => vend.id == vendedorID).Select(vend => vend.repvendID).SingleOrDefault();
            //el factor de precio depende del vendedor pero solo se carga una vez
            this._factorprecio = null;
        }
        /// <summary>
        /// Sets the navigation property and then the id. A null vendor clears both, and clears
        /// repvendID too.
        /// </summary>
        public void SetVendedor(tercero vendedor)
        {
            this.Documento.vendedor = vendedor;
            SetVendedor(vendedor != null ? vendedor.id : null);
        }

        #endregion

        #region Totalizar
        /// <summary>
        /// Builds the header total from the values the other Totalizar methods have already
        /// written, so it must run after them. For example, subtotal 1000, global discount -50, IVA
        /// 180, retefuente 25 (company not autorete), reteica 10, bomberil 1 and freight 20 give
        /// 1000 - 50 + 180 - 25 - 10 - 1 + 20 = 1114.
        /// </summary>
        public void TotalizarTotal()
        {
            // TotalizarTotal does nothing when Totalizar is false. Only the constructor that takes
            // a documento, FabricaDocventa and RecalcularTodoValorExtranjero set it to true.
            if (!this.Totalizar) return;
            decimal vrsubtotal = this.Itarts.Select(it => it).Sum(it => it.vrtotal);
            // Withholdings are recomputed only when the subtotal moved. Passing false keeps
            // CalcularRetenciones from calling TotalizarTodo, which would otherwise lead back
            // here.
            if (this.Documento.vrsubtotal != vrsubtotal)
            {
                this.Documento.vrsubtotal = vrsubtotal;
                this.CalcularRetenciones(false);
            }

            decimal vrtotal = new decimal(0);
            vrtotal = this.Documento.vrsubtotal + this.Documento.vrdtoglobal + this.Documento.vriva + this.Documento.vripocon;
            // Retefuente is left out of the total when the company has autorete set, and retecree
            // is left out when the company is perjuridica. Both are still calculated and stored.
            if (!this.oEmpresa.autorete)
            {
                vrtotal -= this.Documento.vrretef;
            }

            if (!this.oEmpresa.perjuridica)
            {
                vrtotal -= this.Documento.vrretecree;
            }
            vrtotal -= this.Documento.vrretei;
            vrtotal -= this.Documento.vrreteic;
            vrtotal -= this.Documento.vrbomberil;
            vrtotal += this.Documento.vrfletes;
            this.Documento.vrtotal = vrtotal;
            // The accounting difference from the base class is added on credit notes and
            // subtracted on every other class.
            this.Documento.vrtotal += this.DiferenciaContab * (InfoClaseDoc.Enumeracion == ClaseComprobanteEnum.NotaCreditoVenta ? 1 : -1);
            this.Documento.vrtotal += this.Documento.vrimpbolsa;
            // A document with exactly one payment line keeps that line equal to the total. With
            // none or with several, the payment lines are not touched.
            if (this.Documento.itfpagos.Count == 1)
            {
                var itfpago = this.Documento.itfpagos.First();
                if (itfpago.vrfpago != this.Documento.vrtotal)
                {
                    itfpago.vrfpago = this.Documento.vrtotal;
                }
            }
            // Runs after vrtotal is written, because the financial discount may use the total as
            // its base.
            RecalcDtoFinanciero();
            // The foreign-currency total is the sum of the line values, with null counting as 0,
            // and it is written only when it differs.
            var v = this.Itarts.Sum(it => it.vrtotalextranjero.GetValueOrDefault(0));
            if (this.Documento.vrtotalextranjero != v) this.Documento.vrtotalextranjero = v;
            OnTotalDocChanged();
        }

        /// <summary>
        /// Lines with a nonzero rate count as taxed and the rest as exempt. For example, lines of
        /// 100 at 19% and 50 at 0% give vrgravado 100, vrexcento 50 and vriva equal to the stored
        /// line IVA.
        /// </summary>
        public void TotalizarIva()
        {
            decimal vriva = this.Itarts.Select(it => it).Sum(it => it.vriva);
            decimal vrgravado = new decimal(0);
            vrgravado = this.Itarts.Where(it => it.piva != 0).Sum(it => it.vrtotal);
            decimal vrexcento = new decimal(0);
            vrexcento = this.Itarts.Where(it => it.piva == 0).Sum(it => it.vrtotal);
            this.Documento.vriva = vriva;
            this.Documento.vrgravado = vrgravado;
            this.Documento.vrexcento = vrexcento;
        }

        public void TotalizarImpoconsumo()
        {
            decimal vripocon = this.Itarts.Select(it => it).Sum(it => it.vrico);
            this.Documento.vripocon = vripocon;
        }

        /// <summary>
        /// Writes both the line-discount sum and the global-discount sum. A null vrdtoglobal counts
        /// as 0, and TotalizarTotal adds the global sum to the total.
        /// </summary>
        public void TotalizarDescuentos()
        {
            decimal vrdto = this.Itarts.Select(it => it).Sum(it => it.vrdto);
            this.Documento.vrdto = vrdto;
            decimal vrdtoglobal = this.Itarts.Select(it => it).Sum(it => it.vrdtoglobal.GetValueOrDefault(0));
            this.Documento.vrdtoglobal = vrdtoglobal;
        }

        /// <summary>
        /// Counts full boxes and, separately, loose units expressed as boxes. It is skipped when
        /// box counting is off or the warehouse separation has been confirmed.
        /// </summary>
        public void TotalizarCajas()
        {
            if (!this.PermiteCalcularCajas) return;

            if (this.Documento.separacionconfirmada || this.Documento.estadofludoc == EstadosFludoc.SeparacionConfirmada.Codigo)
                return;

            // Grouping on a constant puts every line with an article into one group, so both sums
            // are worked out in one pass. With no such lines the result is null and totalcajas
            // becomes null. A zero packing factor is treated as 1.
            var val = this.Itarts.Where(it => !string.IsNullOrEmpty(it.articuloID)).Select(it => new { it = it, factoembala = it.articulo != null ? it.articulo.GetFactorEmbalaje() : 0 }).GroupBy(a => "constante")
                .Select(g => new { cajasC = g.Sum(t => t.it.cajas.GetValueOrDefault()), cajasV = g.Sum(t => t.it.undsueltas.GetValueOrDefault() / (t.factoembala != 0 ? t.factoembala : 1)) }).FirstOrDefault();


            // totalvarios keeps its value while separation is in progress. Otherwise it is rounded
            // to whole boxes: for example, 6 loose units with a factor of 12 give 0.5, which
            // rounds to 0 under midpoint-to-even.
            this.Documento.totalcajas = val?.cajasC;
            if (this.Documento.estadofludoc != EstadosFludoc.SeparacionIniciada.Codigo && val != null)
                this.Documento.totalvarios = Decimal.Round(val.cajasV, 0);
        }

        public void TotalizarPeso()
        {
            decimal peso = Itarts.Sum(it => it.peso);
            this.Documento.peso = peso;
        }

        /// <summary>
        /// CalcAgregadosTemp runs first and TotalizarTotal runs last, because the total reads the
        /// discount, impoconsumo and IVA sums the other steps write.
        /// </summary>
        public void TotalizarTodo()
        {
            CalcAgregadosTemp();

            TotalizarDescuentos();
            TotalizarImpoconsumo();
            TotalizarIva();
            TotalizarCajas();
            TotalizarPeso();
            TotalizarTotal();
        }

        /// <summary>
        /// Totalling is switched off while every line's foreign unit price is rederived from the
        /// current rate, and the document is then totalled once.
        /// </summary>
        public void RecalcularTodoValorExtranjero()
        {
            Totalizar = false;
            foreach (itart it in this.Itarts)
            {
                setVrunitExtranjero(it, GetVrunitExtranjero(it));
            }
            Totalizar = true;
            TotalizarTodo();
        }
        #endregion

        /// <summary>
        /// Recomputes the bound quantity and gross aggregates. Each line's price times quantity is
        /// rounded with the company factor; when prices include IVA, the line's IVA and impoconsumo
        /// are taken out. For example, before rounding, 2 × 119 with IVA 38 adds 200 to TotalBruto.
        /// </summary>
        public void CalcAgregadosTemp()
        {
            if (!PermiteCalcAgregadosTemp)
                return;
            decimal CantPos = 0;
            decimal CantNeg = 0;
            decimal totBruto = 0;
            decimal vrtotalbase;
            foreach (var itart in Itarts)
            {
                decimal cantidadpres = itart.cantidadpres;
                if (esDevolVenta && cantidadpres == 0)
                    cantidadpres = 1;
                if (cantidadpres > 0)
                    CantPos += cantidadpres;
                else
                    CantNeg += cantidadpres;

                CalcVrunitarioMasIva(itart, TipDoc.preconiva);
                CalcVrTotConIva(itart);
                vrtotalbase = MatheUtility.RoundCustom(cantidadpres * itart.vrprecio, Convert.ToInt32(FactorRedondVrTotalFacturacion), FormulasRedondeo.Redondmult.Codigo);
                totBruto += vrtotalbase - (TipDoc.preconiva ? itart.vriva + itart.vrico : 0);
            }

            CantPositiva = CantPos;
            CantNegativa = CantNeg;
            TotalBruto = totBruto;
        }

        /// <summary>
        /// Add and Remove both mean the promotions need to be run again. Only Remove recomputes
        /// totals here, because AdicionarItart totals by itself. Replace, Move and Reset only
        /// refresh Filas.
        /// </summary>
        protected override void Itarts_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.Itarts_Changed(sender, e);
            bool coleccionModificada = false;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    coleccionModificada = true;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    coleccionModificada = true;
                    if (Totalizar)
                        TotalizarTodo();
                    break;
            }
            NotifyPropertyChanged("Filas");
            if (coleccionModificada && PromocionesAplicadas)
                PromocionesAplicadas = false;
        }

        #region Validacion Impuestos
        /// <summary>
        /// Export documents (noiva) must not carry a retefuente code. Otherwise, when a code is
        /// set, the client is known and self-withholding under the simple regime is off, the client
        /// must be flagged as a retefuente agent, or TerceroNoAgentRetefteException is thrown.
        /// </summary>
        public void ValidarReteFte()
        {
            if (TipDoc.noiva)
            {
                if (!string.IsNullOrEmpty(Documento.tareteID))
                    throw new ApplicationException("Quíte este impuesto. El documento es una exportación al exterior");
                return;
            }
            if (!string.IsNullOrEmpty(Documento.tareteID))
            {
                if (terceroprincipal != null && !ParametrosFiscales.AutoRetenerEnVentaRegSimple.Value)
                {
                    if (!terceroprincipal.retefte)
                        throw new TerceroNoAgentRetefteException("El cliente no es agente retenedor. Quite la retención");
                }
            }
        }
        /// <summary>
        /// Export documents must not carry reteIVA. With a code set, a company that is a large
        /// taxpayer is rejected, and so is a client that is not one.
        /// </summary>
        public void ValidarReteIva()
        {
            if (TipDoc.noiva)
            {
                if (!String.IsNullOrEmpty(Documento.tarete_ivaID))
                    throw new System.ApplicationException("Quíte este impuesto. El documento es una exportación al exterior");
                return;
            }
            if (!String.IsNullOrEmpty(Documento.tarete_ivaID))
            {
                if (oEmpresa.grancontr)
                {
                    throw new empresaGranContrNoReteivaException(String.Format("{0} esta clasificada como gran contribuyente. Quite el reteIva", oEmpresa.nombre));
                }

                if (terceroprincipal != null)
                {
                    if (!terceroprincipal.grancontr)
                    {
                        throw new empresaGranContrNoReteivaException(String.Format("{0} NO esta clasificada como gran contribuyente. Quite el reteIva", Documento.tercero.nombrecompleto));
                    }
                }
            }
        }
        /// <summary>
        /// Export documents must not carry reteICA. With a code set, the client's fiscal extra data
        /// (JSON in datosextra) is read. A large-taxpayer company is accepted only if the client is
        /// flagged AgenteRetenedorIca. A client that is not a large taxpayer also needs that flag.
        /// </summary>
        public void ValidarReteICA()
        {
            if (TipDoc.noiva)
            {
                if (!string.IsNullOrEmpty(Documento.taricaID))
                    throw new System.ApplicationException("Quíte este impuesto. El documento es una exportación al exterior");
                return;
            }
            if (!string.IsNullOrEmpty(Documento.taricaID))
            {
                ERP.Core.DatosExtra.TerceroFiscales tercDatosFiscales = null;
                if (!string.IsNullOrEmpty(terceroprincipal.datosextra))
                    tercDatosFiscales = (ERP.Core.DatosExtra.TerceroFiscales)ERP.Core.DatosExtra.DatosExtraHelper.GetObjectsFromJSON(terceroprincipal.datosextra).SingleOrDefault(t => t.TipoId == ERP.Constants.EntidadesTomaInf.TipoEntidad.TIPOTERCERO);
                if (oEmpresa.grancontr)
                {
                    if (tercDatosFiscales == null || !tercDatosFiscales.AgenteRetenedorIca)
                    {
                        throw new empresaGranContrNoReteICAException(String.Format("{0} esta clasificada como gran contribuyente. Quite el reteICA", oEmpresa.nombre));
                    }
                }
                if (terceroprincipal != null)
                {
                    if (!terceroprincipal.grancontr)
                    {
                        if (tercDatosFiscales == null || !tercDatosFiscales.AgenteRetenedorIca)
                        {
                            throw new empresaGranContrNoReteICAException(String.Format("{0} NO esta clasificada como gran contribuyente. Quite el reteICA", Documento.tercero.nombrecompleto));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For exports under the simplified regime the CREE code is removed first, so only other
        /// export documents that still carry one are rejected. For non-exports, unless CREE is
        /// optional, a juridical company must have a CREE code on invoices, debit notes and
        /// returns.
        /// </summary>
        public void ValidarAutoRentaEspecial()
        {
            if (TipDoc.noiva)
            {
                if (oEmpresa.regimen == ClasesRegimen.Simplificado.Codigo)
                {
                    Documento.taretecree = null;
                    Documento.taretecreeID = null;
                }
                if (!String.IsNullOrEmpty(Documento.taretecreeID))
                    throw new System.ApplicationException("Quíte este impuesto. El documento es una exportación al exterior");
                return;
            }
            if (!ParametrosContables.ReteCREEOpcional.Value)
            {
                if (TipDoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo || TipDoc.clasedoc == ClasesComprobante.NotaDebitoVenta.Codigo
                    || TipDoc.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo)
                {
                    if (oEmpresa.perjuridica && String.IsNullOrEmpty(Documento.taretecreeID))
                        throw new System.ApplicationException("Impuesto requerido");
                }
            }
        }

        /// <summary>
        /// Dispatch remissions and their returns carry no withholdings, so nothing is recalculated
        /// for them. The four calculations run in a fixed order, and each one with editando true
        /// retotals the document by itself.
        /// </summary>
        public void CalcularRetenciones(bool editando)
        {
            if (InfoClaseDoc.Codigo == ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo
                || InfoClaseDoc.Codigo == ClasesComprobante.DevolucionDeRemisionParaDespacho.Codigo)
                return;

            CalcularReteFuente(editando);
            CalcularReteCREE(editando);
            CalcularReteIva(editando);
            CalcularReteIca(editando);
        }

        /// <summary>
        /// ReteIVA is computed on the document's IVA. The taxed base passed along comes from the
        /// related document on returns, and from this document otherwise. With no reteIVA tariff
        /// the value is 0.
        /// </summary>
        public void CalcularReteIva(bool editando)
        {
            tarete intarete = this.Documento.tareteiva;
            decimal vrReteiva = new decimal(0);
            if (intarete != null)
            {
                decimal vrGravadoGU = vrGravadodocrela.HasValue ? vrGravadodocrela.Value : this.Documento.vrgravado;
                vrReteiva = ImpuestosUtil.GetVrTarete(intarete, this.Documento.vriva, this.RetenersiempreACliente, vrGravadoGU);
            }
            this.Documento.vrretei = vrReteiva;
            // Documents whose observalegaliza equals the "PedidoICommerce" marker are not
            // retotalled here, even while editing. The same check appears in each withholding
            // calculation.
            if (editando && this.Documento.observalegaliza != "PedidoICommerce") this.TotalizarTodo();
        }
        /// <summary>
        /// Retefuente is computed on the subtotal, or on the related document's subtotal for
        /// returns. On monthly service invoices the base is forced to 0 when the client is not a
        /// retefuente agent.
        /// </summary>
        public void CalcularReteFuente(bool editando)
        {
            tarete intarete = this.Documento.tarete;
            decimal vrRetef = new decimal(0);
            if (intarete != null)
            {
                decimal vr = this.Documento.vrsubtotal;

                tercero clifac = terceroprincipal;

                if (InfoClaseDoc.Codigo == ClasesComprobante.FacturaServiciosMensuales.Codigo)
                    if (clifac != null && !clifac.retefte)
                        vr = 0;

                vrRetef = ImpuestosUtil.GetVrTarete(intarete, vr, this.RetenersiempreACliente, this.vrBASEdocrela);
            }
            this.Documento.vrretef = vrRetef;
            if (editando && this.Documento.observalegaliza != "PedidoICommerce") this.TotalizarTodo();
        }

        /// <summary>
        /// Retecree uses the same bases as retefuente. With no CREE tariff the value is 0.
        /// </summary>
        public void CalcularReteCREE(bool editando)
        {
            tarete intarete = this.Documento.taretecree;
            decimal vrReteCree = new decimal(0);
            if (intarete != null)
            {
                vrReteCree = ImpuestosUtil.GetVrTarete(intarete, this.Documento.vrsubtotal, this.RetenersiempreACliente, this.vrBASEdocrela);
            }
            this.Documento.vrretecree = vrReteCree;
            if (editando && this.Documento.observalegaliza != "PedidoICommerce") this.TotalizarTodo();
        }

        /// <summary>
        /// Reteica is computed on the subtotal. The fire-brigade surcharge (bomberil) is then
        /// computed on the reteica through the tariff's tarbomb. A reteica of zero or less sets
        /// both to 0, so a negative result is never stored.
        /// </summary>
        public void CalcularReteIca(bool editando)
        {
            tarica intarica = this.Documento.tarica;
            if (intarica != null)
            {
                this.Documento.vrreteic = ImpuestosUtil.GetVrTarete(intarica, this.Documento.vrsubtotal, this.RetenersiempreACliente, this.vrBASEdocrela);
                if (this.Documento.vrreteic > 0)
                {
                    this.Documento.vrbomberil = ImpuestosUtil.GetVrTarete(intarica.tarbomb, this.Documento.vrreteic, this.RetenersiempreACliente);
                }
                else
                {
                    this.Documento.vrreteic = 0;
                    this.Documento.vrbomberil = 0;
                }
            }
            else
            {
                this.Documento.vrreteic = 0;
                this.Documento.vrbomberil = 0;
            }
            if (editando && this.Documento.observalegaliza != "PedidoICommerce") this.TotalizarTodo();
        }

        /// <summary>
        /// True only when the company has autorete set and retefuente applies to this document.
        /// </summary>
        public bool EsValidoAplicarAutoReteFte()
        {
            if (this.oEmpresa.autorete && EsValidoAplicarReteFte())
                return true;
            return false;
        }

        /// <summary>
        /// Retefuente applies only to non-export documents with a known client that is flagged
        /// retefte.
        /// </summary>
        public bool EsValidoAplicarReteFte()
        {
            if (this.TipDoc.noiva)
                return false;
            if (terceroprincipal == null) return false;
            if (terceroprincipal.retefte)
                return true;
            return false;
        }

        /// <summary>
        /// ReteIVA applies only to non-export documents whose client is a large taxpayer while the
        /// company is not one.
        /// </summary>
        public bool EsValidoAplicarReteIVA()
        {
            if (this.TipDoc.noiva)
                return false;
            if (terceroprincipal == null) return false;
            if (terceroprincipal.grancontr && !this.oEmpresa.grancontr)
                return true;
            return false;
        }

        /// <summary>
        /// ReteICA applies when the client is a large taxpayer and the company is not, or when the
        /// client's fiscal extra data marks it AgenteRetenedorIca. Unlike the other checks, this
        /// one does not look at the noiva flag.
        /// </summary>
        public bool EsValidoAplicarReteICA()
        {
            bool ret = false;
            if (terceroprincipal == null) return ret;
            ERP.Core.DatosExtra.TerceroFiscales tercDatosFiscales = null;
            if (!string.IsNullOrEmpty(terceroprincipal.datosextra))
                tercDatosFiscales = (ERP.Core.DatosExtra.TerceroFiscales)ERP.Core.DatosExtra.DatosExtraHelper.GetObjectsFromJSON(terceroprincipal.datosextra).SingleOrDefault(t => t.TipoId == ERP.Constants.EntidadesTomaInf.TipoEntidad.TIPOTERCERO);

            if ((terceroprincipal.grancontr && !this.oEmpresa.grancontr) || (tercDatosFiscales?.AgenteRetenedorIca == true))//Debe estar configurado como responsable del reteica en los datos fiscales
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Sets the default tariff codes in a fixed order (CREE, retefuente, reteIVA, reteICA) and
        /// then recalculates with editing on, so the document is retotalled.
        /// </summary>
        public void setTarifaImpuestosPredet()
        {
            SetReteCREEempresa();
            setReteFtePredet();
            setReteIvaPredet();
            setReteIcaPredet();
            CalcularRetenciones(true);
        }

        public void SetValoresdefectoNuevodoc()
        {
            SetReteCREEempresa();
        }

        /// <summary>
        /// Gives invoices, debit notes and sales returns the company's CREE tariff. Exports and
        /// every other class end up with no CREE tariff.
        /// </summary>
        public void SetReteCREEempresa()
        {
            this.Documento.taretecree = null;
            if (TipDoc.noiva)
            {
                this.Documento.taretecree = null;
                return;
            }

            if (this.Documento.taretecree == null)
                if (InfoClaseDoc.Codigo == ClasesComprobante.FacturaDeVenta.Codigo || InfoClaseDoc.Codigo == ClasesComprobante.NotaDebitoVenta.Codigo
                    || InfoClaseDoc.Codigo == ClasesComprobante.DevolucionesEnVenta.Codigo)
                    this.Documento.taretecree = empresaUtil.miRETECREE(this.OC);
        }

        /// <summary>
        /// For an autorete company the deductible retefuente configured on the company is required,
        /// and ApplicationException is thrown when it is missing. Otherwise the document type's
        /// tariff is used. When retefuente does not apply, tareteID is cleared.
        /// </summary>
        public void setReteFtePredet()
        {
            tarete tareteprev = null;
            if (EsValidoAplicarReteFte())
            {
                if (this.oEmpresa.autorete)
                {
                    if (this.oEmpresa.reteftedescon != null)
                        tareteprev = this.oEmpresa.reteftedescon;
                    else
                        throw new ApplicationException("Debe especificar en la configuración fiscal de la empresa la retefuente descontable y por pagar para la autoretención en renta");
                }
                else
                {
                    if (TipDoc.tarete != null)
                        tareteprev = TipDoc.tarete;
                }
            }

            Documento.tareteID = tareteprev != null ? tareteprev.codigo : null;
        }
        /// <summary>
        /// Uses the company's deductible reteIVA code only when reteIVA applies. Otherwise
        /// tarete_ivaID is cleared.
        /// </summary>
        public void setReteIvaPredet()
        {
            string idTareteIva = null;
            if (EsValidoAplicarReteIVA())
            {
                if (!String.IsNullOrEmpty(this.oEmpresa.reteivadescontID))
                    idTareteIva = this.oEmpresa.reteivadescontID;
            }
            Documento.tarete_ivaID = idTareteIva;
        }

        /// <summary>
        /// Uses the company's deductible reteICA code only when reteICA applies. Otherwise taricaID
        /// is cleared.
        /// </summary>
        public void setReteIcaPredet()
        {
            string idTareteIca = null;
            if (EsValidoAplicarReteICA())
            {
                if (!String.IsNullOrEmpty(this.oEmpresa.reteicadescontID))
                    idTareteIca = this.oEmpresa.reteicadescontID;
            }
            Documento.taricaID = idTareteIca;
        }
        #endregion

        #region Seteadores item

        #region agregarItem
        /// <summary>
        /// Adding a line the collection already contains does nothing. A line without an order
        /// number gets the current maximum plus 1: for example, orders 1, 2 and 5 give 6, and the
        /// first line gets 1.
        /// </summary>
        public void AdicionarItart(itart it)
        {
            if (Itarts.Contains(it))
                return;
            if (it.orden == 0)
            {
                int maxOrden = Itarts.Any() ? Itarts.Max(its => its.orden) : 0;
                it.orden = maxOrden + 1;
            }
            it.estadoproceso = 0;
            Documento.itarts.Add(it);
            // When the document type assigns warehouses per item, a line without a warehouse takes
            // the document type's default.
            if (TipDoc.bodegaitem && string.IsNullOrEmpty(it.bodegaID))
                it.bodegaID = TipDoc.bodegaID;
            OnItemAgregado(new AgregaItemEventArgs(it, false));
            TotalizarTotal();
            CalcAgregadosTemp();
        }

        /// <summary>
        /// Crea un Itart a partir de un artículo
        /// </summary>
        /// <param name="art"></param>
        /// <param name="cant"></param>
        /// <param name="editando"></param>
        public itart AdicionarItart(articulo art, decimal cant = 1, bool editando = true)
        {
            // The line is attached to the document first, and then the article and the quantity
            // are set. Those setters run the article, price and total chain for that line.
            itart it = new itart();
            it.factorpres = 1;
            AdicionarItart(it);
            SetArticulo(art, it, editando);
            SetCantidadPres(cant, it, editando);
            it.estadoproceso = 0;
            return it;
        }

        /// <summary>
        /// Expands a kit line into component lines. It acts only when the line's article is of kit
        /// type, and it ignores any other article.
        /// </summary>
        public void AdicionarKitVenta(itart Itartkit, decimal cant = 1)
        {
            articulo kit = Itartkit.articulo;
            if (kit.tipo == TiposArticulo.Kit.Codigo)
            {
                Itartkit.tipoit = 1;
                Itartkit.cantidadpres = cant;

                // Kit group numbers are stored in ref1. The next one is the largest numeric ref1
                // plus 1: for example, "1" and "3" give 4. A null ref1 converts to 0, and a ref1
                // that is not numeric makes Convert.ToInt32 throw.
                var consecutivo = 1;
                if (Itarts.Count() > 0)
                    consecutivo = Itarts.Select(i => i).Max(i => Convert.ToInt32(i.ref1)) + 1;

                Itartkit.ref1 = consecutivo.ToString();
                // The components are loaded explicitly, together with their article and
                // presentation, before the loop walks them.
                OC.Entry<articulo>(kit).Collection(t => t.artkits_kitID).Query().Include(t => t.articulo).Include(t => t.presentacion).Load();//Con Motivo de la configuración de kit que puede estar inactiva
                foreach (artkit a in kit.artkits_kitID.ToList())
                {
                    // Component quantity is the configured quantity times the kit quantity, with a
                    // configured quantity of zero or less counting as 1. For example, 2 × 3 gives
                    // 6 and 0 × 3 gives 3.
                    decimal artcant = (a.cantidad <= 0 ? 1 : a.cantidad) * cant;
                    itart it = AdicionarItart(a.articulo, artcant, true);
                    SetPresentacion(a.presentacion, it, true);
                    // Sharing ref1 and setting ref2 to the kit code makes RecalculePrecioBase
                    // price the component from the kit configuration. noaplicarpromos keeps
                    // AplicarPromosyPuntos away from it.
                    it.ref1 = Itartkit.ref1;
                    it.ref2 = kit.codigo;
                    it.noaplicarpromos = true;
                    ProcesarArticulo(it, true);
                }
            }
        }

        /// <summary>
        /// Adds a service line at a price given by the caller. It does not go through
        /// ProcesarArticulo, so there is no price-list lookup. The service's tariva must be loaded,
        /// because its rate is read directly.
        /// </summary>
        public itart AdicionarServicioMasivo(articulo serv, decimal valorprecio, decimal cant = 1, bool editando = true)
        {
            itart it = new itart();
            it.factorpres = 1;
            AdicionarItart(it);
            it.articuloID = serv.codigo;
            it.presentacion = serv.nombrepres;
            it.piva = serv.tariva.piva;
            it.tarivaID = serv.tarivaID;
            it.vrprecio = valorprecio;
            it.vrunit = Decimal.Round(it.vrprecio, 2);
            SetCantidadPres(cant, it, editando);
            return it;
        }

        #endregion

        #region quitarItem
        /// <summary>
        /// Lines that are null or already detached are skipped.
        /// </summary>
        public override void QuitarItem(itart it)
        {
            if (it == null)
                return;
            if (this.OC.Entry(it).State == EntityState.Detached)//si fue borrado en el sp procesarproduccion desde la lam
                return;
            try
            {
                this.Documento.itarts.Remove(it);

                // Removing the line from the collection is not enough for EF. A line that was only
                // Added is detached, so it is never inserted. A tracked line is marked Deleted, so
                // it is removed on save.
                it.documentID = -1;

                var itOC = OC.Entry<itart>(it);
                if (itOC.State == EntityState.Added)
                    itOC.State = EntityState.Detached;
                else if (itOC.State != EntityState.Detached)
                    itOC.State = EntityState.Deleted;

                // Drops every pending validation message attached to this line, so MsjValidaciones
                // stops reporting removed lines.
                AgregarOQuitarValidacion(it); // si se llama AgregarOQuitarValidacion(objeto) el item que se quitó de la colección damos por hecho q se borro y no se validó
            }

            catch (Exception ex)
            {
                throw new Exception("Error quitando item de venta de la colección", ex);
            }
            // Retotals after any removal. Itarts_Changed may already have done this when Totalizar
            // is on.
            this.TotalizarTodo();
        }
        #endregion

        /// <summary>
        /// Caps the invoice total only for two fixed tercero ids, and only when the company maximum
        /// is positive. A maximum of 0 turns the check off.
        /// </summary>
        public void ValidarMontoMaximoCuantiasMenores()
        {
            if (this.Documento.tercero != null)
            {
                if (this.Documento.tercero.id == "222222222" || this.Documento.tercero.id == "99999999")
                {
                    //monto maximo permitido para el tercero Cuantias menores
                    if (oEmpresa.maxfacturarclientesv > 0)
                    {
                        if (this.Documento.vrtotal > oEmpresa.maxfacturarclientesv)
                        {
                            throw new MontoCuantiaMenorException("El monto de la factura sobrepasa el permitido para el tercero 'Cuantías menores'");
                        }
                    }
                }
            }
        }

        public bool PermitidoSobrepasarCupo { get; set; }

        public void ValidarCupoDisponible()
        {
            // Asks the repository for the client's receivables position, given the credit payments
            // on this document and the credit payments already pending insert.
            CarteraInfoResult cartinfo = UoWEF.TerceroRepo.GetCarteraInfo(this.Documento.terceroID1, this.TotalVrpagoCredito,
                               TotalVrPagoCreditoAlmacenado);
            // A client with zero cupo passes when the NOValidarCupoCeroCliente parameter is on.
            // Every other client needs an available cupo above 0, or CupoNoDisponibleException is
            // thrown.
            if (cartinfo.Cupo == 0 && ParametrosVenta.NOValidarCupoCeroCliente.Value == true) { }
            else
                if (cartinfo.Cupodisponible <= 0) throw new CupoNoDisponibleException("Cupo de cartera no disponible");

        }

        /// <summary>
        /// Sums the original amounts of tracked payment lines in the Added state whose payment
        /// method posts to either of two receivables account types. The non-short-circuit "|" runs
        /// both account checks.
        /// </summary>
        public decimal TotalVrPagoCreditoAlmacenado
        {
            get
            {
                decimal totalvrpagocreditoalmacenado = 0;
                List<EntityEntry<itfpago>> itfsa = OC.ChangeTracker.Entries<itfpago>().Where(fp => fp.State == EntityState.Added).ToList();

                foreach (EntityEntry<itfpago> it in itfsa)
                {
                    string fpagoorigID = it.OriginalValues["fpagoID"].ToString();
                    fpago fp = OC.fpago.SingleOrDefault(fp => fp.codigo == fpagoorigID);

                    if (UoWEF.CuentaRepo.CuentaPerteneceAlTipoEspecificado(fp.cuentaID, ERP.Constants.TipoCuentaEnum.CarteraClientesNaties) | UoWEF.CuentaRepo.CuentaPerteneceAlTipoEspecificado(fp.cuentaID, ERP.Constants.TipoCuentaEnum.CarteraNatiesCompraHipotecada))
                        totalvrpagocreditoalmacenado += (decimal)it.OriginalValues["vrfpago"];
                }
                return totalvrpagocreditoalmacenado;
            }
        }
        /// <summary>
        /// Sums the current payment lines whose method posts to the client receivables account
        /// type. Lines without a payment method are skipped.
        /// </summary>
        public decimal TotalVrpagoCredito
        {
            get
            {
                return Itfpagos.Where(itf => !string.IsNullOrEmpty(itf.fpagoID) && UoWEF.CuentaRepo.CuentaPerteneceAlTipoEspecificado(itf.fpago.cuentaID, ERP.Constants.TipoCuentaEnum.CarteraClientesNaties)).Sum(itf => itf.vrfpago);

            }
        }
        /// <summary>
        /// Runs only when invoicing with overdue receivables is forbidden, the client has overdue
        /// balance, and the rating is not Excelente. The document is allowed if the role check
        /// returns false or the client has the temporary permission; otherwise
        /// CarteraVencidaException is thrown.
        /// </summary>
        public void ValidarCarteraVencida(CarteraInfoResult cartinfo)
        {
            bool permitirsinaprobacion = OC.cliente.Where(ter => ter.id == this.Documento.terceroID1).Select(ter => ter.permcartvencidatmp == true).SingleOrDefault();
            if (ParametrosVenta.NoFacturarConCarteraVencida.Value && cartinfo.CarteraVencida > 0 && cartinfo.Calificacion != CalificacionesCartera.Excelente.Codigo)
            {
                if (!SeguridadBD.Seguridad.EsMiembroDelRoleDenegado(this.OC, RolesPermiso.BypassControlCarteraVencida) || permitirsinaprobacion)
                {
                    // The temporary permission is cleared once it has been used, so it allows a
                    // single document.
                    if (permitirsinaprobacion) tercero.cliente.permcartvencidatmp = false;
                }
                else throw new CarteraVencidaException("El cliente tiene cartera vencida y no se podrá facturar.");
            }
        }
        public ChequeRepositoryEF chequeRep { get; set; }
        /// <summary>
        /// Marks every post-dated cheque recorded in the payment lines of the given document id as
        /// received post-dated. It works against the given unit of work, not against an instance.
        /// </summary>
        public static void setEstadoReciboChequePosf(int documentoID, UnitOfWorkEF UoW)
        {
            ChequeRepositoryEF cheqRepoLocal = UoW.ChequeRepo;
            foreach (cheque c in UoW.DC.itfpago.Where(itf => itf.documentID == documentoID && itf.chequeID.HasValue && itf.fpago.tipopago == (int)TipoPagoEnum.ChequePosfechado).Select(itf => itf.cheque).ToList())
                cheqRepoLocal.CambiarEstado(c, EstadosCheque.RecibidoPosfecha.Codigo);
        }
        /// <summary>
        /// Post-dated cheques become RecibidoPosfecha and transfer cheques become Recibido. This
        /// happens only on invoices and debit notes, and only for payment lines with a cheque.
        /// chequeRep must be assigned before calling.
        /// </summary>
        public void CambiarEstadoCheques()
        {
            foreach (var itf in this.Itfpagos)
            {
                string nuevoestadocheq = null;
                switch (itf.fpago.tipopago)
                {
                    case (int)TipoPagoEnum.ChequePosfechado:
                        nuevoestadocheq = EstadosCheque.RecibidoPosfecha.Codigo;
                        break;
                    case (int)TipoPagoEnum.ChequeTransfer:
                        nuevoestadocheq = EstadosCheque.Recibido.Codigo;
                        break;
                }

                if (!String.IsNullOrEmpty(nuevoestadocheq))
                {
                    if (TipDoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo || TipDoc.clasedoc == ClasesComprobante.NotaDebitoVenta.Codigo)
                    {
                        if (itf.cheque!= null)
                            chequeRep.CambiarEstado(itf.cheque, nuevoestadocheq);

                    }
                }
            }
        }

        #region Lista de precios
        /// <summary>
        /// Reads the client's default price list. A missing client or an empty list leaves
        /// ListaPrecios null and ClienteTieneListaPredeterminada false.
        /// </summary>
        public void SetListPrePredeterminadaCliente()
        {
            String lipre = OC.cliente.Where(cli => cli.id == this.Documento.terceroID1).Select(cli => cli.listprecioID).FirstOrDefault();
            if (!String.IsNullOrEmpty(lipre))
            {
                ClienteTieneListaPredeterminada = true;
            }
            else
            {
                ClienteTieneListaPredeterminada = false;
            }
            ListaPrecios = lipre;
        }

        /// <summary>
        /// Changes one line's price list and reprices the line at once. A null list clears it.
        /// </summary>
        public void SetListPrecioItem(itart it, listprecio listprecio)
        {
            it.listprecioID = (listprecio != null) ? listprecio.codigo : null;
            RecalculePrecioBase(it);
        }

        /// <summary>
        /// Changes only the document-level list. Existing lines keep their prices; ProcesarArticulo
        /// copies this list onto lines when they are processed.
        /// </summary>
        public void SetListPrecioDoc(listprecio listpre)
        {
            ListaPrecios = (listpre != null) ? listpre.codigo : null;
        }

        private decimal? _factorprecio = null;
        /// <summary>
        /// Vendor price factor, cached until SetVendedor clears it. A missing vendor or a null
        /// factor reads as 0, which leaves prices unchanged.
        /// </summary>
        public decimal factorprecio
        {
            get
            {
                if (this._factorprecio == null)
                {
                    this._factorprecio = this.OC.tercero.Where(ter => ter.id == this.Documento.vendedorID).Select(ter => ter.factorprecio).SingleOrDefault();
                }
                return this._factorprecio.GetValueOrDefault();
            }
        }
        #endregion
        #region procesar articulo
        /// <summary>
        /// Sets tax, cost centre and price data on a line after the base class resolves its
        /// article. A line without an article has its price, presentation, impoconsumo and cost
        /// cleared.
        /// </summary>
        public override void ProcesarArticulo(itart it, bool Editando = false)
        {
            base.ProcesarArticulo(it, Editando);
            if (it.articulo == null)
            {
                SetVrprecio(0, it, Editando);
                SetPresentacion((string)null, it, Editando);
                it.vrico = 0;
                it.vrcosto = 0;
                return;
            }

            // When not editing (for example, a line that was just loaded), the stored prices and
            // taxes are kept as they are.
            if (Editando == false)
                return;

            if (!string.IsNullOrEmpty(it.articulo.ccostoID))
                it.ccosto = it.articulo.ccosto;

            if (DocNoCalcIva == true)
            {
                SetpIva(0, it, Editando);
            }
            else
            {
                decimal valorpIva = 0;
                // An article without an IVA tariff is removed from the document before the
                // exception is thrown, so the line does not stay half-processed.
                if (string.IsNullOrEmpty(it.articulo.tarivaID))
                {
                    QuitarItem(it);
                    throw new Exception(string.Format("El articulo {0} no tiene una tarifa de iva asignada.", it.articulo.codigo));
                }

                valorpIva = it.articulo.tariva.piva;
                if (!string.IsNullOrEmpty(it.articulo.tariva.datosextra))
                {
                    // A regional rate in the tariff's JSON extra data replaces the standard rate
                    // when its date range contains today and its city is the client's city. The
                    // first match wins.
                    var datosTarifaIvaRegion = Fennetix.Common.Serialization.JsonSerialization.Deserialize<List<TmpImptoValorImpuestoRegion>>(it.articulo.tariva.datosextra).FirstOrDefault(t => DateTime.Now.Date >= t.FechaDesde && DateTime.Now.Date <= t.FechaHasta && t.CiudadID == Documento.tercero?.ciudadID);
                    if (datosTarifaIvaRegion != null)
                        valorpIva = datosTarifaIvaRegion.Valor;
                }
                SetpIva(valorpIva, it, Editando);
            }
            it.tarivaID = it.articulo.tarivaID;
            it.vricouni = it.articulo.impoconsumo;
            CalcVrIco(it);
            // The line takes the document's price list and is then repriced, so the price reflects
            // the presentation, quantity and list in effect.
            it.listprecioID = ListaPrecios;
            this.RecalculePrecioBase(it);

            // When entidadderivada equals 2, the sibling bases of the article's base are cached.
            // The first cached base whose parent is the article's base becomes the line's variant;
            // if none is found, ApplicationException is thrown.
            if (it.articulo.entidadderivada == 2)
            {
                foreach (var t in it.articulo.articulobase.articulobases)
                {
                    if (!articulosBaseVariantes.Contains(t))
                        articulosBaseVariantes.Add(t);
                }
                var detVariante = articulosBaseVariantes.FirstOrDefault(t => t.articulobasepadreID.Equals(it.articulo.articulobaseID));
                if (detVariante != null)
                    it.articulobasevarianteID = detVariante.id;
                else
                    throw new System.ApplicationException("Este articulo no tiene al menos una variante predeterminada. Es un error porque este articulo es maestro y debe tener variantes");
            }
        }

        /// <summary>
        /// After the base class handles the quantity, this refreshes boxes, weight, total cost and
        /// line totals. Any quantity change means promotions must be applied again.
        /// </summary>
        public override void ProcesarCantidadPres(itart it, bool editando = false)
        {
            base.ProcesarCantidadPres(it, editando);
            this.CalcularCajas(it);
            this.CalcularPeso(it);

            it.vrcostototal = Costeo.CalcularCostoVenta(it.vrcosto, (decimal)it.cantidad);

            CalcVrTotLin(it);
            if (this.PromocionesAplicadas) PromocionesAplicadas = false;

            // On sales returns, a modified line keeps its saved presentation quantity in
            // cantidadsugerida, taken from the EF original values.
            if (TipDoc.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo)
            {
                if (this.OC.Entry(it).State == EntityState.Modified)
                    it.cantidadsugerida = Convert.ToDecimal(this.OC.Entry(it).OriginalValues["cantidadpres"]);
            }

        }

        /// <summary>
        /// Splits the line quantity into whole boxes and loose units. For example, if
        /// GetCantEmbalaje returns 2.5 and the packing factor is 12, cajas is 2 and undsueltas is
        /// round(0.5 × 12) = 6.
        /// </summary>
        public virtual void CalcularCajas(itart it)
        {
            decimal cajas = 0;
            decimal undsueltas = 0;

            if (it.articulo != null)
            {
                decimal canttemp = it.articulo.GetCantEmbalaje((decimal)it.cantidad);
                cajas = Decimal.Truncate(canttemp);
                // The fraction is rounded to four places before it is multiplied, so tiny decimal
                // remainders do not turn into a loose unit.
                undsueltas = Decimal.Round(Decimal.Round(canttemp - cajas, 4) * it.articulo.GetFactorEmbalaje(), 0);
            }
            it.cajas = cajas;
            it.undsueltas = undsueltas;
        }

        /// <summary>
        /// Line weight is the quantity times the article's unit weight, rounded to three decimals
        /// with midpoint-to-even. For example, 3 × 1.2345 = 3.7035 gives 3.704. A line without an
        /// article weighs 0.
        /// </summary>
        public virtual void CalcularPeso(itart it)
        {
            decimal peso = 0;
            if (it.articulo != null)
            {
                decimal pesoart = it.articulo.peso;
                peso = Decimal.Round(it.cantidad.GetValueOrDefault(0) * pesoart, 3);
            }
            it.peso = peso;
        }


        #endregion

        #region Precios

        /// <summary>
        /// Works out the list price and stores it through SetVrprecio, so the unit price is rebuilt
        /// from the existing discounts.
        /// </summary>
        public void RecalculePrecioBase(itart it)
        {
            decimal vrbase = 0;
            if (it.articulo != null)
            {
                //Se calcula el precio del presentación
                if (!string.IsNullOrEmpty(it.ref1) && !string.IsNullOrEmpty(it.ref2) || it.tipoit == (int)TipoItem.ARTICULOKIT)
                {
                    String kitID = it.ref2;
                    String artcomponeID = it.articuloID;
                    vrbase = OC.artkit.Where(ak => ak.kitID == kitID && ak.articuloID == artcomponeID).Select(ak => ak.valor).FirstOrDefault().GetValueOrDefault();
                }
                else
                {
                    string artbasepadre = null;
                    if (it.articulo.articulobase.articulobasepadreID.HasValue)
                        artbasepadre = it.articulo.articulobase.articulobasepadre.codigo;
                    // Every other article is priced by the repository from its code, whether
                    // prices include IVA, the line's list, the presentation and the quantity, plus
                    // the parent base code for variants.
                    vrbase = UoWEF.PrecioRepo.ObtenerPrecio(it.articulo.codigo, this.TipDoc.preconiva, it.listprecioID, it.presentacion, it.cantidadpres, artbasepadre);

                }
            }
            // Clients flagged aplicafactorprecio get the vendor factor added. For example, a base
            // of 1000 with a factor of 5 becomes 1050 before rounding to two decimals.
            if (this.tercero?.cliente != null && this.tercero.cliente.aplicafactorprecio)
            {
                vrbase = vrbase * (1 + this.factorprecio.ToPercent());
            }
            SetVrprecio(decimal.Round(vrbase, 2), it, true);
        }

        /// <summary>
        /// Stores the list price and rebuilds the unit price through the non-editing branch of
        /// ProcesarVrunit.
        /// </summary>
        public void SetVrprecio(decimal valor, itart it, bool editando = false)
        {
            it.vrprecio = valor;
            ProcesarVrunit(it);
        }
        #endregion

        #region Vrunit
        /// <summary>
        /// A unit price typed by the user. With editando true, the discount percentage is worked
        /// back from it.
        /// </summary>
        public void SetVrUnit(decimal valor, itart it, bool editando = false)
        {
            it.vrunit = valor;
            ProcesarVrunit(it, editando);
        }
        /// <summary>
        /// Same as SetVrUnit, but the derived percentage is stored as the special (promotional)
        /// discount pdtoe instead of pdto.
        /// </summary>
        public void SetVrUnitDtoEspecial(decimal valor, itart it, bool editando = false)
        {
            it.vrunit = valor;
            ProcesarVrunit(it, editando, true);
        }

        /// <summary>
        /// Keeps at most one message per key and line, matched by reference. An empty description
        /// removes the message without adding one.
        /// </summary>
        private void AgregarOQuitarValidacion(string llave, object objeto, string descripcion)
        {
            var res = InfoValidaciones.SingleOrDefault(t => t.Item1 == llave && t.Item2 == objeto);
            if (res != null)
                InfoValidaciones.Remove(res);
            if (!string.IsNullOrEmpty(descripcion))
                InfoValidaciones.Add(new System.Tuple<string, object, string>(llave, objeto, descripcion));
        }
        private void AgregarOQuitarValidacion(object objeto)
        {
            InfoValidaciones.RemoveAll(t => t.Item2 == objeto);
        }

        /// <summary>
        /// Joins every pending validation message, each preceded by a line break. The result is
        /// empty when there are none.
        /// </summary>
        public string MsjValidaciones
        {
            get
            {
                string values = string.Empty;
                foreach (var item in InfoValidaciones)
                {
                    values += "\r\n" + item.Item3;
                }
                return values;
            }

        }

        public List<Tuple<string, object, string>> InfoValidaciones { get; set; } = new List<Tuple<string, object, string>>();

        #endregion

        /// <summary>
        /// Keeps vrunit, vrprecio and the discount consistent in one of two directions, depending
        /// on editando. It then refreshes the foreign value and the line totals, and on invoices it
        /// checks the price against cost.
        /// </summary>
        public void ProcesarVrunit(itart it, bool editando = false, bool vrunitDtoEspecial = false)
        {
            if (editando)
            {
                //Calcular descuento
                decimal pdto = Decimal.Zero;
                // Editing branch: the discount is derived from the typed unit price. For example,
                // price 200 and unit 150 give pdto 25, while unit 220 gives -10, so a surcharge is
                // stored as a negative discount. With no price set, the price takes the unit
                // value.
                if (it.vrprecio != 0)
                {
                    if (it.vrunit >= it.vrprecio)
                    {
                        pdto = -Decimal.Round(((it.vrunit / it.vrprecio - 1) * 100), 2);
                    }
                    else
                    {
                        pdto = Decimal.Round(((1 - (it.vrunit / it.vrprecio)) * 100), 2);
                    }
                    // SetPdto and SetPdtoEspecial are called without editando here, so
                    // ProcesarPdto does nothing and the unit price just typed is not recalculated
                    // over.
                    if (vrunitDtoEspecial)
                        SetPdtoEspecial(pdto, it);
                    else
                        SetPdto(pdto, it);
                }
                else
                {
                    it.vrprecio = it.vrunit;
                }
            }
            else
            {
                // Non-editing branch: the two discounts are combined in sequence, not added. For
                // example, pdto 10 and pdtoe 20 give 10% + 90% × 20% = 28%, so vrunit is vrprecio
                // × 0.72 rounded to two decimals.
                decimal dtoTotal = it.pdto;
                var pdtoespecial = it.pdtoe.GetValueOrDefault();
                if (pdtoespecial != 0)
                {
                    dtoTotal = (dtoTotal.ToPercent() + (1 - dtoTotal.ToPercent()) * pdtoespecial.ToPercent()) * 100;
                }

                // A combined discount of 100 or a special line keeps the full price as vrunit. The
                // value given away is then carried through vrdto and vrdtoglobal.
                if (dtoTotal != 100 && !it.especial.GetValueOrDefault(false))
                {
                    it.vrunit = Math.Round(it.vrprecio * (1 - dtoTotal.ToPercent()), 2);
                }
                else
                    it.vrunit = it.vrprecio;
            }
            if (!string.IsNullOrEmpty(Documento.monedaext)) setVrunitExtranjero(it, GetVrunitExtranjero(it), editando);
            CalcVrTotLin(it);

            // The below-cost check applies only to invoices and debit notes outside an independent
            // cash register, and only to regular article lines without a full or special discount.
            if (Documento.tipodoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo || Documento.tipodoc.clasedoc == ClasesComprobante.NotaDebitoVenta.Codigo)
            {
                if (!ERPApplication.Current.EsCajaIndependiente)
                {
                    if (!it.especial.GetValueOrDefault(false))
                    {
                        if (it.pdto != 100 && (it.pdtoe == null || it.pdtoe == 0))
                        {
                            //Simplemente valida que los precios de venta no puedan ser inferiores al costo neto o costo promedio                        
                            if (oEmpresa.favmprecos && it.articulo != null && it.articulo.tipo == TiposArticulo.Articulo.Codigo)
                            {
                                decimal costo = InventoryUtility.GetUltcostcompra(this.OC, Documento.areadatosID.ToString(), TipoCostoCompra.Neto, it.articuloID, factorpres: it.factorpres);
                                string errormsg = string.Empty;

                                // When prices include IVA, the unit price is reduced to its
                                // pre-IVA value before it is compared with cost. For example, 119
                                // at 19% becomes 100.
                                decimal valoriva = it.piva != 0 ? 1 + (it.piva / 100) : 1;
                                decimal itvrunit = Documento.tipodoc.preconiva ? Math.Round(it.vrunit / valoriva, 2) : it.vrunit;
                                if (itvrunit < costo)
                                    errormsg = $"El precio de venta es inferior al costo neto {costo.ToString("#,###,###.##")} del artículo {it.articulo.detalle} ";

                                // An empty message removes any earlier warning for this line, so a
                                // corrected price clears it.
                                AgregarOQuitarValidacion("llave_validacionprecioinferiorcostoneto", it, errormsg);
                            }

                            if (oEmpresa.favmprecos2 && it.articulo != null && it.articulo.tipo == TiposArticulo.Articulo.Codigo)
                            {
                                decimal costo = InventoryUtility.Getcostpromedio(this.OC, Documento.areadatosID.ToString(), it.articuloID, Documento.fecha);
                                string errormsg = string.Empty;

                                decimal valoriva = it.piva != 0 ? 1 + (it.piva / 100) : 1;
                                decimal itvrunit = Documento.tipodoc.preconiva ? Math.Round(it.vrunit / valoriva, 2) : it.vrunit;
                                if (itvrunit < costo)
                                    errormsg = $"El precio de venta es inferior al costo promedio {costo.ToString("#,###,###.##")} del artículo {it.articulo.detalle} ";

                                AgregarOQuitarValidacion("llave_validacionprecioinferiorcostopromedio", it, errormsg);
                            }
                        }
                    }
                }
            }
        }

        #region Moneda Extranjera
        /// <summary>
        /// Stores the foreign unit price and recomputes the foreign line total.
        /// </summary>
        public void setVrunitExtranjero(itart it, decimal valor, bool editando = false)
        {
            it.vrunitextranjero = valor;
            ProcesarVrunitExtranjero(it, editando);
        }
        /// <summary>
        /// Converts the local unit price at the document's exchange rate, to four decimals. For
        /// example, 4000 at a rate of 4000 gives 1.0000. A missing or zero rate gives 0.
        /// </summary>
        private decimal GetVrunitExtranjero(itart it)
        {
            if (Documento.tasacambiof.GetValueOrDefault(0) != 0)
                return Decimal.Round(it.vrunit / Documento.tasacambiof.Value, 4);
            return 0;
        }
        public void ProcesarVrunitExtranjero(itart it, bool editando = false)
        {
            CalcVrTotExtranjero(it);
        }
        /// <summary>
        /// Foreign line total to four decimals. On returns a zero quantity counts as 1.
        /// </summary>
        public void CalcVrTotExtranjero(itart it)
        {
            decimal cantidadpres = it.cantidadpres;
            if (esDevolVenta && cantidadpres == 0)
                cantidadpres = 1;
            it.vrtotalextranjero = Decimal.Round(it.vrunitextranjero.GetValueOrDefault(0) * cantidadpres, 4);
        }
        #endregion



        #region Pdto
        /// <summary>
        /// A new regular discount replaces any special discount: pdtoe is set to 0 first. A zero
        /// discount also clears the line's discount amount.
        /// </summary>
        public void SetPdto(decimal pdto, itart it, bool editando = false)
        {
            it.pdto = pdto;
            SetPdtoEspecial(0, it);
            if (it.pdto == 0)
            {
                it.vrdto = 0;
            }
            ProcesarPdto(it, editando);
        }

        /// <summary>
        /// A special discount of exactly 100 is not stored, so pdtoe keeps its earlier value.
        /// ProcesarPdto still runs.
        /// </summary>
        public void SetPdtoEspecial(decimal pdtoespecial, itart it, bool editando = false)
        {
            if (pdtoespecial != new decimal(100))
            {
                it.pdtoe = pdtoespecial;
            }
            ProcesarPdto(it, editando);
        }

        /// <summary>
        /// With editando false this does nothing. While editing, a special discount wins over a
        /// regular one, and the sub-discounts are cleared when they no longer add up to pdto: for
        /// example, 5 + 5 + 0 against 12.
        /// </summary>
        public void ProcesarPdto(itart it, bool editando = false)
        {
            if (editando)
            {
                if (it.pdtoe != null && it.pdtoe != 0 && it.pdto != 0)
                {
                    it.pdto = 0;
                    it.vrdto = 0;
                }
                decimal dtoTotalEnPorciento = it.pdto;
                if (dtoTotalEnPorciento != (it.pdto1 + it.pdto2 + it.pdto3))
                {
                    it.pdto1 = 0;
                    it.pdto2 = 0;
                    it.pdto3 = 0;
                }

                // A 100% regular discount turns the line into a special (gift) line with pdto 0.
                // ProcesarVrunit then keeps the full price and CalcVrdto cancels the line's value
                // through vrdtoglobal.
                if (dtoTotalEnPorciento == 100)
                {
                    it.pdto = 0;
                    it.vrdto = 0;
                    it.especial = true;

                }
                //Calcular descuento
                ProcesarVrunit(it);
            }
        }

        #endregion

        #region VrDto
        /// <summary>
        /// Stores the discount amount only. Call ProcesarVrdto to change the unit price.
        /// </summary>
        public void SetVrdto(decimal vrdto, itart it, bool editando = false)
        {
            it.vrdto = vrdto;
        }

        /// <summary>
        /// While editing, recomputes the unit price and then clears the sub-discounts if they no
        /// longer add up to pdto.
        /// </summary>
        public void ProcesarVrdto(itart it, bool editando = false)
        {
            if (editando)
            {
                //Calcular descuento
                ProcesarVrunit(it);
                if (it.pdto != (it.pdto1 + it.pdto2 + it.pdto3))
                {
                    it.pdto1 = 0;
                    it.pdto2 = 0;
                    it.pdto3 = 0;
                }
            }
        }

        /// <summary>
        /// Discount amount from the combined percentage, rounded to whole units and stored as a
        /// negative number. For example, quantity 3, price 1000 and 10% give -300.
        /// </summary>
        void CalcVrdto(itart it)
        {
            if (NoCalcularCamposValor) return;
            decimal pdto = it.pdto;
            decimal pdtoespecial = it.pdtoe.GetValueOrDefault();
            if (pdtoespecial != 0)
            {
                pdto = (pdto.ToPercent() + (1 - pdto.ToPercent()) * pdtoespecial.ToPercent()) * 100;
            }
            it.vrdto = decimal.Round(it.cantidadpres * it.vrprecio * -pdto.ToPercent(), 0);

            // A special line's whole total becomes a negative global discount. TotalizarTotal adds
            // it, so the line adds nothing to the document total.
            if (it.especial.GetValueOrDefault(false))
            {
                it.vrdtoglobal = Decimal.Negate(it.vrtotal);
            }
        }
        #endregion

        #region Impuestos
        /// <summary>
        /// Calcula el impoconsumo
        /// </summary>
        /// <param name="it"></param>
        public static decimal CalculeVrIco(itart it, bool isICOEnabled)
        {
            // Impoconsumo is the per-unit amount times the base quantity. It is 0 when impoconsumo
            // is disabled or when quantity times unit price is 0, so free lines carry none. A null
            // cantidad makes .Value throw.
            if (!isICOEnabled)
                return 0;
            if (it.cantidad.Value * it.vrunit == 0)
                return 0;

            return it.vricouni * it.cantidad.Value;
        }

        /// <summary>
        /// Base line total without IVA. When prices include IVA, the rounded gross value minus
        /// impoconsumo is divided by 1 plus the rate: for example, 2 × 119 with no impoconsumo at
        /// 19% gives 200 before the final rounding. Otherwise the base is simply unit price times
        /// quantity, rounded with the factor.
        /// </summary>
        public static decimal CalcularVrTotalBaseVenta(itart it, bool preconiva, decimal FactorRedondBase_Cuando_No_EsPos, bool esDevolVenta, bool isICOEnabled, bool aplicarRedondeoIva)
        {
            decimal vrtotal = 0;
            decimal cantidadpres = it.cantidadpres;

            if (preconiva)
            {
                vrtotal =
                    (MatheUtility.RoundCustom(it.vrunit * cantidadpres,
                        Convert.ToInt32(FactorRedondBase_Cuando_No_EsPos), FormulasRedondeo.Redondmult.Codigo) -
                     CalculeVrIco(it, isICOEnabled)) / (1 + it.piva.ToPercent());
                //se redondea el valor excluido el impoconsumo
              
                var formuladR = FormulasRedondeo.Redondmult.Codigo;

                // Without IVA rounding, the final rounding of the IVA-included base switches to
                // the plain rounding formula with 2 as the factor, instead of the company factor.
                if (!aplicarRedondeoIva)
                {
                    formuladR = FormulasRedondeo.Redondear.Codigo;
                    FactorRedondBase_Cuando_No_EsPos = 2;
                }

                vrtotal = MatheUtility.RoundCustom(vrtotal,  Convert.ToInt32(FactorRedondBase_Cuando_No_EsPos), formuladR);

            }
            else
            {
                vrtotal = MatheUtility.RoundCustom(it.vrunit * cantidadpres,
                        Convert.ToInt32(FactorRedondBase_Cuando_No_EsPos), FormulasRedondeo.Redondmult.Codigo);
            }
            return vrtotal;
        }

        /// <summary>
        /// Line total with IVA. For IVA-included prices it is the rounded gross value. Otherwise it
        /// is the base times 1 plus the rate, rounded, with impoconsumo added after the rounding.
        /// </summary>
        public static decimal CalcularVrTotalMasIvaVenta(itart it, bool preconiva, decimal FactorRedond, bool esDevolVenta, bool isICOEnabled)
        {
            decimal vrtotal = 0;
            decimal cantidadpres = it.cantidadpres;
            if (preconiva)
            {
                vrtotal = MatheUtility.RoundCustom(it.vrunit * cantidadpres, Convert.ToInt32(FactorRedond), FormulasRedondeo.Redondmult.Codigo);
            }
            else
            {
                vrtotal = MatheUtility.RoundCustom((it.vrunit * cantidadpres * (1 + it.piva.ToPercent())), Convert.ToInt32(FactorRedond), FormulasRedondeo.Redondmult.Codigo);
                vrtotal += CalculeVrIco(it, isICOEnabled);
            }
            return vrtotal;
        }

        /// <summary>
        /// A zero rate gives no IVA. With IVA included, IVA is the remainder of the rounded gross
        /// value after the base and impoconsumo are taken out: 238 - 200 - 0 = 38. This way the
        /// three parts always add back to the gross.
        /// </summary>
        public static decimal CalcularVrIvaVenta(decimal cant, decimal vrunit, decimal vrTotalbase, decimal pIva, decimal vrIcoTotal,
            decimal FactorRedond, bool IvaIncluido, bool redoniva = false)
        {
            decimal vriva = 0;
            if (pIva != 0)
            {
                if (IvaIncluido)
                {
                    vriva = MatheUtility.RoundCustom(cant * vrunit, Convert.ToInt32(FactorRedond),
                        FormulasRedondeo.Redondmult.Codigo) - vrTotalbase - vrIcoTotal;
                }
                else
                {

                    // With IVA not included, IVA is the base times the rate, rounded to 2 decimals
                    // or to 0 when redoniva is set. For example, 105.50 at 19% is 20.045, which
                    // gives 20.04 under midpoint-to-even or 20 with redoniva.
                    vriva = Decimal.Round(vrTotalbase * pIva.ToPercent(), redoniva && pIva != 0 ? 0 : 2);
                }
            }
            return vriva;
        }

        private void CalcVrTotLin(itart it)
        {
            if (TipDoc.preconiva)
            {
                CalcVrTotConIva(it);
            }
            // The base total is computed with the company rounding factor, the impoconsumo switch
            // and the IVA rounding flag, and is then pushed through SetVrTotalLin.
            decimal vrtotal = CalcularVrTotalBaseVenta(it, TipDoc.preconiva, this.FactorRedondVrTotalFacturacion, esDevolVenta, ParametrosCompra.ImpconsumoActivado.Value, this.RedondearIva);
            SetVrTotalLin(vrtotal, it);
        }

        /// <summary>
        /// Impoconsumo is computed before IVA because IVA-included IVA subtracts vrico. The
        /// discount is computed before IVA because the gift IVA in ProcesarVrIva uses vrdto.
        /// ProcesarVrTotalLin runs last to roll the line into the header.
        /// </summary>
        private void SetVrTotalLin(decimal vr, itart it, bool editando = false)
        {
            it.vrtotal = vr;
            if (!string.IsNullOrEmpty(Documento.monedaext)) CalcVrTotExtranjero(it);
            CalcVrIco(it);
            CalcVrdto(it);
            ProcesarVrIva(it, editando);
            ProcesarVrTotalLin(it, editando);
        }

        /// <summary>
        /// With editando true, a typed line total is turned back into a unit price and a discount.
        /// In every case the header totals are then recomputed, and the aggregates last.
        /// </summary>
        public void ProcesarVrTotalLin(itart it, bool editando = false)
        {
            if (editando)
            {
                decimal cantidadpres = it.cantidadpres;
                // A zero quantity is treated as 1 so the division works. Outside returns, the
                // line's quantity is also set to 1.
                if (cantidadpres == 0)
                {
                    cantidadpres = 1;
                    if (!esDevolVenta)
                        it.cantidadpres = cantidadpres;
                }

                // The regular and special discounts are cleared first; then pdto is worked out
                // from the derived unit price against the list price. For example, price 50,
                // quantity 4 and a typed total of 180 give unit 45 and pdto 10.
                SetPdto(0, it);
                decimal ivaTotal = !TipDoc.preconiva ? it.vrtotal : it.vrtotalconiva;
                decimal vrunit = ivaTotal / cantidadpres;
                it.vrunit = vrunit;
                decimal pdto = 0.0m;
                if (it.vrprecio != 0)
                {
                    if (it.vrunit >= it.vrprecio)
                    {
                        pdto = -Decimal.Round(((it.vrunit / it.vrprecio - 1) * 100), 2);
                    }
                    else
                    {
                        pdto = Decimal.Round(((1 - (it.vrunit / it.vrprecio)) * 100), 2);
                    }
                    it.pdto = pdto;
                }
                if (!string.IsNullOrEmpty(Documento.monedaext)) setVrunitExtranjero(it, GetVrunitExtranjero(it));
                if (!TipDoc.preconiva)
                {
                    CalcVrTotConIva(it);
                    // SetVrTotalLin is called without editando, so it runs the non-editing branch
                    // and the line is not derived twice.
                    SetVrTotalLin(ivaTotal, it);
                }
                else
                {
                    decimal subTOt = CalcularVrTotalBaseVenta(it, TipDoc.preconiva, this.FactorRedondVrTotalFacturacion, esDevolVenta, ParametrosCompra.ImpconsumoActivado.Value, this.RedondearIva);

                    SetVrTotalLin(subTOt, it);
                }
            }
            //Totals
            TotalizarDescuentos();
            TotalizarIva();
            TotalizarImpoconsumo();
            TotalizarCajas();
            TotalizarPeso();
            TotalizarTotal();
            CalcAgregadosTemp();
        }

        /// <summary>
        /// Stores the IVA rate and recomputes the line IVA.
        /// </summary>
        public void SetpIva(decimal pIva, itart it, bool editando = false)
        {
            it.piva = pIva;
            ProcesarVrIva(it, editando);
        }

        public void ProcesarVrIva(itart it, bool editando = false)
        {
            // Works out the line IVA on the line total. The exception is gift lines while gift IVA
            // is on; remissions are left out of that case.
            if (NoCalcularCamposValor) return;
            //advetencia el calculo sólo considera los precios 
            //si no son preconiva se deberian calcular el vriva a partir del vrunitconiva
            //no se modifica aca para no alterar el comportamiento actual de la caja
            object piva = DocNoCalcIva ? 0 : it.piva;
            decimal cantidadpres = it.cantidadpres;
            decimal preciounitario = it.vrunit;

            var baseIva = it.vrtotal;

            if (this.GenerarIVaVentaBonificacion && 
                !(InfoClaseDoc.Codigo == ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo || InfoClaseDoc.Codigo == ClasesComprobante.DevolucionDeRemisionParaDespacho.Codigo))
            {
                //para los regalos y bonificaciones calcular iva sobre el valor del descuento
                if (it.pdtoe.GetValueOrDefault(0) == 100 || it.pdto == 100)
                {
                    preciounitario = it.vrprecio;

                    baseIva = Math.Abs(it.vrdto);

                    var preconiva = this.TipDoc.preconiva;
                    //facturas pos preconiva sin excepcion ni valor
                    if (this.InfoClaseDoc.Codigo == ClasesComprobante.FacturaPOS.Codigo) preconiva = true;

                    if (preconiva)
                    {
                        baseIva = (baseIva - CalculeVrIco(it, ParametrosCompra.ImpconsumoActivado.Value)) / (1 + it.piva.ToPercent());
                        baseIva = MatheUtility.RoundCustom(baseIva, Convert.ToInt32(this.FactorRedondVrTotalFacturacion), FormulasRedondeo.Redondmult.Codigo);
                    }
                }
            }

            // The IVA-included flag passed on is the document type's own flag, even when the POS
            // branch above treated the gift value as IVA-included.
            it.vriva = CalcularVrIvaVenta(cantidadpres, preciounitario, baseIva, Convert.ToDecimal(piva), it.vrico,
                this.FactorRedondVrTotalFacturacion, TipDoc.preconiva, this.RedondearIva);
            CalcVrunitarioMasIva(it, TipDoc.preconiva);
            TotalizarIva();
        }



        private void CalcVrTotConIva(itart it)
        {
        }
        private void CalcVrunitarioMasIva(itart it, bool preconiva = false)
        {
        }

        #endregion

        #region Impoconsumo
        /// <summary>
        /// Recomputes the line's impoconsumo and the header sum unless stored values are frozen.
        /// </summary>
        private void CalcVrIco(itart it)
        {
            if (NoCalcularCamposValor) return;
            it.vrico = CalculeVrIco(it, ParametrosCompra.ImpconsumoActivado.Value);
            TotalizarImpoconsumo();
        }
        #endregion


        #region Pago en Efectivo Moneda Extrangera

        /// <summary>
        /// A null rate stores 0, which makes GetVrunitExtranjero return 0. The rate id joins the
        /// company currency and the document currency with a hyphen.
        /// </summary>
        public void setTasaCambio(tasacambiopar tasacambiopar)
        {
            Documento.tasacambiof = tasacambiopar != null ? tasacambiopar.factor : 0;
            Documento.tasacambioID = ParametrosEmpresa.MonedaEmpresa.Value + "-" + Documento.monedaext;
        }

        #endregion


        #region Cambiar Estado Itart
        /// <summary>
        /// Turns a line into a special (gift) line and runs the editing discount path. Its total is
        /// then cancelled through vrdtoglobal.
        /// </summary>
        public void SetEspecial(itart it)
        {
            it.especial = true;
            ProcesarPdto(it, true);
        }
        #endregion

        #endregion

        #region Actualizar excepciones en promodco
        /// <summary>
        /// False means the lines changed since promotions were last applied. Collection changes,
        /// quantity changes and the editing chain reset it.
        /// </summary>
        public bool PromocionesAplicadas
        {
            get
            {
                return _PromocionesAplicadas;
            }
            set
            {
                _PromocionesAplicadas = value;
                OnPromocionesAplicadasChanged(value);
            }
        }

        private bool _PromocionesAplicadas;

        /// <summary>
        /// The discount-cap pass can cut line discounts, but it does not change the result, which
        /// comes only from the base validation.
        /// </summary>
        public override bool Validar()
        {
            bool ok = base.Validar();
            ValidarTopesDescuento();
            return ok;
        }

        /// <summary>
        /// Caps manual line discounts at the sum of header-level discount-cap promotions plus at
        /// most one item-level promotion. For example, global caps of 5 and 3 plus an item cap of 4
        /// give 12, so a typed 15% becomes 12% when overwriting is allowed.
        /// </summary>
        public void ValidarTopesDescuento()
        {
            try
            {
                PermiteCalcAgregadosTemp = false;
                var promos = Promos.GetPromocionesValidasParaDoc(this.Documento.fecha, this.Documento, this.UoWEF, oEmpresa);
                List<promocion> promosDtoAcumGlobal = Promos.GetPromosXTipoAcum(TipoPromocion.TopeDtoManual.Codigo, true, promos).ToList();
                List<promocion> promosDtoAcumItem = Promos.GetPromosXTipoAcum(TipoPromocion.TopeDtoManual.Codigo, false, promos).ToList();

                if (promosDtoAcumGlobal.Any() || promosDtoAcumItem.Any()) //Existen promociones equivalentes a un descuento máximo 
                {
                    // The role check runs only when a discount-cap promotion exists, and its
                    // result decides whether over-cap discounts are cut.
                    DenegadoSuperarDtoMaximo = SeguridadBD.Seguridad.EsMiembroDelRoleDenegado(this.OC, RolesPermiso.PermitirSuperarDescuentoMaximoConfigurado);
                    foreach (var it in Itarts)
                    {
                        // Special lines and lines without a manual discount are skipped. Document
                        // classes outside the sales group are skipped line by line.
                        if (it.especial.GetValueOrDefault(false) || it.pdto == 0) continue;//Excluir los de Dcto de Especie
                        if (!ClasesComprobante.GrupoVentas.Contains(this.InfoClaseDoc.Codigo)) continue; //Validar sólo en documentos de venta
                        var dctomaximo = Promos.GetPromosValidasParaArt(it.articulo, it, promosDtoAcumGlobal).ToList().Sum(t => t.VrVeneficioDefinitivo); //Dtos en cabecera. Siempre debe aplicarse ya que no se puede desactivar en cabecera                                                                  
                        var promoItem = Promos.GetPromosValidasParaArt(it.articulo, it, promosDtoAcumItem).FirstOrDefault();
                        if (promoItem != null)
                            dctomaximo += promoItem.VrVeneficioDefinitivo; // se asegura que el descuento sume sólo una vez                        
                        if (it.pdto > dctomaximo || it.pdto > parampDtomaxcli.Value)//si algunos dtos son permitidos  pero es superado el máximo general permitido (dctomaximo) o el parametro parampDtomaxcli
                        {
                            // Going over only the general client maximum is tolerated. A cut
                            // happens only when the promotional cap is exceeded, the user is
                            // denied going over it, and overwriting is enabled.
                            if (DenegadoSuperarDtoMaximo && SobreescribirDtomanualAlSuperarTope && it.pdto > dctomaximo)
                            {
                                SetPdto(dctomaximo, it, true);
                            }
                        }
                    }
                }
                // The finally block still runs after this return and turns aggregates back on,
                // which recomputes them once.
                return;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error procesando topes de descuento", ex);
            }
            finally
            {
                PermiteCalcAgregadosTemp = true;
            }
        }

        //Método anterior para aplicar descuentos promocionales y puntos 
        public void AplicarPromosyPuntos()
        {
            try
            {
                PermiteCalcAgregadosTemp = false;
                if (Documento.estadofludoc == EstadosFludoc.SeparacionIniciada.Codigo || Documento.estadofludoc == EstadosFludoc.SeparacionConfirmada.Codigo || Documento.separacionconfirmada)
                    return;
                // Special lines are reset before promotions run again. They are either removed
                // when promotion-generated and removal is enabled, or have their quantity saved in
                // vrvalor1 and, when promotion-generated, zeroed with no special discount.
                foreach (var item in Itarts.Where(it => it.especial.GetValueOrDefault()).ToList())
                {
                    if (ElimItemsEspecialAlAplicarPromos)
                    {
                        if (!String.IsNullOrEmpty(item.promosaplicadas))
                            this.QuitarItem(item);
                        continue;
                    }
                    item.vrvalor1 = item.cantidadpres;
                    if (!String.IsNullOrEmpty(item.promosaplicadas))
                    {
                        SetCantidadPres(0, item, true);
                        this.SetPdtoEspecial(0, item, true);
                    }
                }
                var promos = Promos.GetPromocionesValidasParaDoc(this.Documento.fecha, this.Documento, this.UoWEF, oEmpresa);
                List<promocion> promosDtoAcumGlobal = Promos.GetPromosXTipoAcum(TipoPromocion.Descuentos.Codigo, true, promos).ToList();
                List<promocion> promosDtoAcumItem = Promos.GetPromosXTipoAcum(TipoPromocion.Descuentos.Codigo, false, promos).ToList();
                List<promocion> promosPuntosAcumGlobal = Promos.GetPromosXTipoAcum(TipoPromocion.Puntos.Codigo, true, promos).ToList();
                List<promocion> promosPuntosAcumItem = Promos.GetPromosXTipoAcum(TipoPromocion.Puntos.Codigo, false, promos).ToList();
                //calculo los puntos
                decimal puntosgeneral = 0;
                foreach (var it in Itarts)
                {
                    // Promotion ids are cleared on every regular line, so stale ids do not remain
                    // on lines that no longer qualify. Lines with a manual discount keep it and
                    // get no promotions. An earlier promotional discount is removed first.
                    if (!it.especial.GetValueOrDefault(false))
                    {
                        it.promosaplicadas = null;
                        if (it.pdto != 0) continue;
                        if (it.pdtoe.GetValueOrDefault(0) != 0)
                        {
                            SetPdtoEspecial(0, it, true);
                        }

                        //si se desea no aplicar promos al item entonces saltar
                        if (it.noaplicarpromos.GetValueOrDefault(false)) continue;

                        List<string> IDsPromos = new List<string>();

                        //Dctos al cabecera
                        decimal dcto = 0m;
                        bool dtocomovalor = false;

                        // Header-level discount promotions add up. dtocomovalor follows the last
                        // matching promotion, so it decides whether the sum is an amount or a
                        // percentage.
                        foreach (var p in Promos.GetPromosValidasParaArt(it.articulo, it, promosDtoAcumGlobal).ToList())
                        {
                            IDsPromos.Add(p.id.ToString());
                            dcto += p.VrVeneficioDefinitivo;
                            dtocomovalor = p.CondicionDefinitiva.dtocomovalor;
                        }

                        //solo puede haber uno, ya que este tipo acum siempre se valida por condición específica del articulo y ninguon artículo puede tener dos condiciones específicas excluyentes
                        //por esa misma razón no necesito un foreach
                        var p2 = Promos.GetPromosValidasParaArt(it.articulo, it, promosDtoAcumItem).FirstOrDefault();
                        if (p2 != null)
                        {
                            IDsPromos.Add(p2.id.ToString());
                            dcto += p2.VrVeneficioDefinitivo;
                            dtocomovalor = p2.CondicionDefinitiva.dtocomovalor;
                        }

                        if (dtocomovalor)
                        {
                            // An amount discount is taken off the list price and floored at 0, and
                            // the percentage is then worked back into pdtoe. For example, price
                            // 1000 minus 150 gives 850 and pdtoe 15.
                            var vrnuevo = it.vrprecio - dcto;
                            vrnuevo = vrnuevo < 0 ? 0 : vrnuevo;
                            SetVrUnitDtoEspecial(vrnuevo, it, true);
                        }
                        else
                            if (it.pdtoe.GetValueOrDefault(0) != dcto) SetPdtoEspecial(dcto, it, true);

                        // The applied promotion ids are stored as a comma-separated list.
                        if (IDsPromos.Any())
                            it.promosaplicadas = string.Join(", ", IDsPromos.ToArray());

                        foreach (var p in Promos.GetPromosValidasParaArt(it.articulo, it, promosPuntosAcumGlobal).ToList())
                        {
                            //si es por valor la acum entonces se calculan los puntos en absoluto
                            if (p.CondicionDefinitiva.montovalor > 0)
                                puntosgeneral += ((it.vrtotal + it.vriva + it.vrico) / p.CondicionDefinitiva.montovalor) * p.CondicionDefinitiva.vrveneficio;

                        }

                        var p3 = Promos.GetPromosValidasParaArt(it.articulo, it, promosPuntosAcumItem).FirstOrDefault();
                        if (p3 != null && p3.CondicionDefinitiva.montovalor > 0)
                            puntosgeneral += ((it.vrtotal + it.vriva + it.vrico) / p3.CondicionDefinitiva.montovalor) * p3.CondicionDefinitiva.vrveneficio;
                    }
                }

                // Points are summed over all lines and rounded to an integer with
                // midpoint-to-even, so 2.5 becomes 2.
                puntosgeneral = Decimal.Round(puntosgeneral);
                Documento.puntos = Convert.ToInt32(puntosgeneral);

                PromocionesAplicadas = true;

                // Variant bases used by lines but not yet cached are loaded in one query and added
                // to articulosBaseVariantes.
                var articulosvarIds = Itarts.Select(i => i.articulobasevarianteID).ToList();
                var articulosVariantesIds = articulosBaseVariantes.Select(t => t.id).ToList();
                //se verifica los que aun no están creados
                var articulosvariantesSincargarIds = articulosvarIds.Where(t => !articulosVariantesIds.Contains(t));
                articulosBaseVariantes.AddRange(UoWEF.ArticuloBaseRepo.GetQuery().Where(a => articulosvariantesSincargarIds.Contains(a.id)).ToList());
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error aplicando promociones", ex);
            }
            finally
            {
                PermiteCalcAgregadosTemp = true;
            }
        }

        /// <summary>
        /// On sales returns, lowering a saved line's quantity takes stock out again. This throws
        /// ExistenciaAgotadaException listing every article and warehouse whose period-end balance
        /// cannot cover that.
        /// </summary>
        public void ValidarInventarioNegativoDevolucionesEnVenta(string areadatosID = null)
        {
            List<ItemStockNegativo> existenciasNegatItems = null;
            try
            {
                string ids = string.Join(",", Itarts.Select(it => it.articuloID).ToArray());
                string idsBodegas = string.Join(",", Itarts.Select(it => it.bodegaID).ToArray());
                DateTime fechahastaSaldo = ERPApplication.Current.CurrentPeriod.FechaUltimoDia();

                var losBloqueados = OC.GetBloquearExistencias(null, ids, idsBodegas, areadatosID, OC.CurrentTransactionStrEnterpriseID).ToList();

                // For each article and warehouse, the quantity leaving is the saved quantity minus
                // the current one. New lines count 0 saved. For example, 10 returned and now 4
                // means 6 leave, and a balance of 5 flags the group. Services are not checked.
                var existencias = from it in Itarts
                                  group it by new { art = it.articulo, it.bodegaID } into g
                                  let cantidad = g.Sum(it => Convert.ToDecimal(it.cantidad))
                                  let CantidadOriginal = g.Sum(it => (decimal)((OC.Entry(it).State == EntityState.Modified || OC.Entry(it).State == EntityState.Unchanged) ? OC.Entry(it).OriginalValues["cantidad"] : 0m))
                                  let CantidadReal = CantidadOriginal - cantidad
                                  let SaldoGeneral = InventoryUtility.GetSaldoCant(OC, g.Key.art.codigo, null, fechahastaSaldo)
                                  let SaldoPorBodega = InventoryUtility.GetSaldoCant(OC, g.Key.art.codigo, g.Key.bodegaID, fechahastaSaldo)
                                  where SaldoPorBodega < CantidadReal && g.Key.art.tipo != TiposArticulo.Servicio.Codigo//desactivar control cuando es servicio 
                                  select new
                                  {
                                      articuloID = g.Key.art.codigo,
                                      nomarticulo = g.Key.art.detalle,
                                      nombodega = (string)null,
                                      cantidad,
                                      cantidadpres = cantidad,
                                      cantidadreal = CantidadReal,
                                      cantidadoriginal = CantidadOriginal,
                                      g.Key.bodegaID,
                                      SaldoGeneral,
                                      SaldoPorBodega
                                  };

                // Flagged groups are split again by presentation, and balances and quantities are
                // divided by the presentation factor so they can be reported in the units the user
                // sees.
                existenciasNegatItems = (from it in Itarts
                                         group it by new { art = it.articulo, bod = it.bodega, ItNomPres = it.presentacion, ItFactorPres = it.factorpres } into g
                                         let cantidad = g.Sum(it => Convert.ToDecimal(it.cantidad))
                                         let CantidadOriginal = g.Sum(it => (decimal)((OC.Entry(it).State == EntityState.Modified || OC.Entry(it).State == EntityState.Unchanged) ? OC.Entry(it).OriginalValues["cantidad"] : 0m))
                                         join it0 in existencias on g.Key.art.codigo equals it0.articuloID
                                         where it0.bodegaID == g.Key.bod.codigo
                                         let CantidadReal = CantidadOriginal - cantidad
                                         where g.Key.art.tipo != TiposArticulo.Servicio.Codigo
                                         select new ItemStockNegativo
                                         {
                                             articuloID = g.Key.art.codigo,
                                             nomarticulo = g.Key.art.detalle + " - " + g.Key.ItNomPres,
                                             bodegaID = g.Key.bod.codigo,
                                             nombodega = g.Key.bod.nombre,
                                             SaldoPorBodega = it0.SaldoPorBodega / (decimal)g.Key.ItFactorPres,
                                             SaldoGeneral = it0.SaldoGeneral / (decimal)g.Key.ItFactorPres,
                                             cantidad = cantidad,
                                             cantidadpres = CantidadReal / (decimal)g.Key.ItFactorPres,
                                             cantidadreal = CantidadReal,
                                             cantidadoriginal = CantidadOriginal
                                         }).ToList();
            }
            catch (System.Exception ex)
            {
                throw new System.ApplicationException("Error validando existencias de inventario.", ex);
            }
            if (existenciasNegatItems.Any())
                throw new ExistenciaAgotadaException("Se encontraron agotadas las existencias", existenciasNegatItems);
        }

        /// <summary>
        /// Works only on lines whose tipoit is 0. For article and warehouse pairs whose balance
        /// cannot cover the quantity leaving, lines whose estadoproceso is 2 are put back to their
        /// original quantity, and the rest are left unchanged.
        /// </summary>
        public void ValidarYCorregirInventarioNegativoDevolucionesEnVenta(string areadatosID = null)
        {
            try
            {
                var itartsInventariables = Itarts.Where(t => t.tipoit == 0);
                string ids = string.Join(",", itartsInventariables.Select(it => it.articuloID).ToArray());
                string idsBodegas = string.Join(",", itartsInventariables.Select(it => it.bodegaID).ToArray());
                DateTime fechahastaSaldo = ERPApplication.Current.CurrentPeriod.FechaUltimoDia();

                var losBloqueados = OC.GetBloquearExistencias(null, ids, idsBodegas, areadatosID, OC.CurrentTransactionStrEnterpriseID).ToList();

                var existencias = from it in itartsInventariables
                                  group it by new { art = it.articulo, it.bodegaID } into g
                                  let cantidad = g.Sum(it => Convert.ToDecimal(it.cantidad))
                                  let CantidadOriginal = g.Sum(it => it.estadoproceso == 2 ? it.cantidadoriginal.GetValueOrDefault(0) : 0)
                                  let CantidadComparaReal = CantidadOriginal - cantidad
                                  let SaldoPorBodega = InventoryUtility.GetSaldoCant(OC, g.Key.art.codigo, g.Key.bodegaID, fechahastaSaldo)
                                  where SaldoPorBodega < CantidadComparaReal && g.Key.art.tipo != TiposArticulo.Servicio.Codigo//desactivar control cuando es servicio 
                                  select new
                                  {
                                      articuloID = g.Key.art.codigo,
                                      nomarticulo = g.Key.art.detalle,
                                      nombodega = (string)null,
                                      cantidad,
                                      cantidadpres = cantidad,
                                      cantidadreal = CantidadComparaReal,
                                      cantidadoriginal = CantidadOriginal,
                                      g.Key.bodegaID,
                                      SaldoGeneral = 0m,
                                      SaldoPorBodega
                                  };
                foreach (var sald in existencias.ToList())
                {
                    var itartsDelArtConDependenciaPosibleConBodega = itartsInventariables.Where(t => t.articuloID == sald.articuloID && t.bodegaID == sald.bodegaID);
                    decimal primeroRecortaInventarioHastaElInvento = 0;
                    // Lines are visited largest first. Lines keep being restored while the running
                    // sum of visited quantities is still below the warehouse balance.
                    foreach (var it in itartsDelArtConDependenciaPosibleConBodega.OrderByDescending(t => t.cantidad))
                    {
                        if (primeroRecortaInventarioHastaElInvento < sald.SaldoPorBodega)
                        {
                            if (it.estadoproceso == 2)
                                SetCantidadPres(it.cantidadoriginal.GetValueOrDefault(0) / it.factorpres, it, false);
                            primeroRecortaInventarioHastaElInvento += it.cantidad.Value;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.ApplicationException("Error validando existencias de inventario.", ex);
            }
        }

        /// <summary>
        /// Stock check for outgoing sales documents (invoice, debit note, POS). Other classes get
        /// null; otherwise the result is the list of shortages, empty when stock is enough.
        /// </summary>
        public List<ItemStockNegativo> ValidarExistenciaInventarioSalidas()
        {
            List<ItemStockNegativo> existenciasNegatItems = null;
            if (!new string[] { ClasesComprobante.FacturaDeVenta.Codigo, ClasesComprobante.NotaDebitoVenta.Codigo, ClasesComprobante.FacturaPOS.Codigo }.Contains(TipDoc.clasedoc)) return existenciasNegatItems;
            try
            {
                var existencias = from it in Itarts
                                  group it by new { art = it.articulo, it.bodegaID } into g
                                  let cantidad = g.Sum(it => it.cantidad)
                                  let CantidadOriginal = g.Sum(it => (OC.Entry(it).State == EntityState.Modified || OC.Entry(it).State == EntityState.Unchanged) && ((string)OC.Entry(it).OriginalValues["bodegaID"]) == it.bodegaID ? (decimal)OC.Entry(it).OriginalValues["cantidad"] : 0)
                                  let CantidadReal = cantidad - CantidadOriginal
                                  let SaldoGeneral = InventoryUtility.GetSaldoCant(OC, g.Key.art.codigo, null, ERPApplication.Current.CurrentPeriod.FechaUltimoDia())
                                  let SaldoPorBodega = InventoryUtility.GetSaldoCant(OC, g.Key.art.codigo, g.Key.bodegaID, ERPApplication.Current.CurrentPeriod.FechaUltimoDia())
                                  where SaldoPorBodega < CantidadReal && g.Key.art.tipo != TiposArticulo.Servicio.Codigo
                                  select new { cantidad, articuloID = g.Key.art.codigo, g.Key.bodegaID, SaldoGeneral, SaldoPorBodega };

                existenciasNegatItems = (from it in Itarts
                                         group it by new { art = it.articulo, bod = it.bodega, ItNomPres = it.presentacion, ItFactorPres = it.factorpres } into g
                                         let cantidad = g.Sum(it => it.cantidad.Value)
                                         let CantidadOriginal = g.Sum(it => (OC.Entry(it).State == EntityState.Modified || OC.Entry(it).State == EntityState.Unchanged) && ((string)OC.Entry(it).OriginalValues["bodegaID"]) == it.bodegaID ? (decimal)OC.Entry(it).OriginalValues["cantidad"] : 0)
                                         join it0 in existencias on g.Key.art.codigo equals it0.articuloID
                                         where it0.bodegaID == g.Key.bod.codigo
                                         let CantidadReal = cantidad - CantidadOriginal
                                         where g.Key.art.tipo != TiposArticulo.Servicio.Codigo
                                         select new ItemStockNegativo
                                         {
                                             articuloID = g.Key.art.codigo,
                                             nomarticulo = g.Key.art.detalle + " - " + g.Key.ItNomPres,
                                             bodegaID = g.Key.bod.codigo,
                                             nombodega = g.Key.bod.nombre,
                                             SaldoPorBodega = (it0.SaldoPorBodega + CantidadOriginal) / (decimal)g.Key.ItFactorPres,
                                             SaldoGeneral = (it0.SaldoGeneral + CantidadOriginal) / (decimal)g.Key.ItFactorPres,
                                             cantidad = cantidad,
                                             cantidadpres = cantidad / (decimal)g.Key.ItFactorPres,
                                             cantidadreal = CantidadReal,
                                             cantidadoriginal = CantidadOriginal
                                         }).ToList();
            }
            catch (System.Exception ex)
            {
                throw new System.ApplicationException("Error consultando existencias para validación de inventario.", ex);
            }
            return existenciasNegatItems;
        }

        /// <summary>
        /// Copies a line's pricing, tax, discount and promotion values into a new line in another
        /// warehouse. Tracking fields are cleared. orden is not copied, so AdicionarItart gives the
        /// new line the next order number.
        /// </summary>
        public itart DuplicarItemConNuevaBodega(itart it, string nuevabodegaID, decimal nuevacantidad)
        {
            itart ret = new itart();
            ret.articuloID = it.articuloID;
            ret.presentacion = it.presentacion;
            ret.factorpres = it.factorpres;
            ret.cantidadpres = it.cantidadpres;
            ret.bodegaID = nuevabodegaID;
            ret.cantidadsugerida = null;
            ret.cruzado = null;
            ret.separado = null;
            ret.sincfoxc = null;
            ret.peso = it.peso;
            ret.listprecioID = it.listprecioID;
            ret.vrcosto = it.vrcosto;
            ret.vrprecio = it.vrprecio;
            ret.vrunit = it.vrunit;
            ret.vrtotal = it.vrtotal;
            ret.vrcostototal = it.vrcostototal;
            ret.tarivaID = it.tarivaID;
            ret.piva = it.piva;
            ret.vriva = it.vriva;
            ret.vrico = it.vrico;
            ret.vricouni = it.vricouni;
            ret.vrreteiva = it.vrreteiva;
            ret.vrdto = it.vrdto;
            ret.pdto = it.pdto;
            ret.pdtoe = it.pdtoe;
            ret.pdto1 = it.pdto1;
            ret.pdto2 = it.pdto2;
            ret.pdto3 = it.pdto3;
            ret.especial = it.especial;
            ret.promosaplicadas = it.promosaplicadas;
            ret.noaplicarpromos = it.noaplicarpromos;
            ret.cajas = it.cajas;
            ret.undsueltas = it.undsueltas;
            AdicionarItart(ret);
            // Setting the new quantity without editing recomputes the copy's totals from the
            // copied prices and discounts.
            SetCantidadPres(nuevacantidad, ret, false);
            ret.estadoproceso = 0;
            return ret;
        }
        #endregion

        /// <summary>
        /// Keeps a single payment line equal to the document total. Documents that apply an
        /// exchange rate also copy the foreign total and recalculate the payment with no field
        /// given priority. With more than one payment line nothing is changed.
        /// </summary>
        public override void RecalcItfFpago()
        {
            if (Itfpagos.Count() == 1)
            {
                var itf = Itfpagos.SingleOrDefault();
                if (TipDoc.aplicatasacambio)
                {
                    itf.vrfpagoex = Documento.vrtotalextranjero;
                    itf.vrfpago = Documento.vrtotal;
                    CalculoHorizontaItfpago(itf, CampoPriorizadoItfpago.Ninguno, true); // se envia CampoPriorizadoItfpago.Ninguno para que no modifique los calculos de los campos ya modificados
                }
                else
                    setVrfpago(Documento.vrtotal, itf, true);
            }
        }
        /// <summary>
        /// Applies the conditional (financial) discount to the payment lines that have one. The
        /// base is the subtotal or the total, depending on the company setting. A missing or zero
        /// setting gives base 0.
        /// </summary>
        public void RecalcDtoFinanciero()
        {
            if (!this.Itfpagos.Any(itf => itf.pdtocond != 0)) return;
            var tipocalcdtofin = (oEmpresa.tipocalcdtofin ?? 0) != 0 ? (TipoCalcDtoFin)Enum.Parse(typeof(TipoCalcDtoFin), oEmpresa.tipocalcdtofin.Value.ToString()) : TipoCalcDtoFin.Ninguno;
            decimal vrBase = tipocalcdtofin == TipoCalcDtoFin.SubtotalFacturacion ? this.Documento.vrsubtotal : (tipocalcdtofin == TipoCalcDtoFin.TotalFactura ? this.Documento.vrtotal : 0);
            foreach (var itf in this.Itfpagos)
            {
                if (itf.pdtocond != 0)
                    itf.vrdtocond = fpagoUtil.CalcDtoFinanciero(vrBase, itf.pdtocond);
            }
        }

        /// <summary>
        /// Turns TotalizarCajas on or off.
        /// </summary>
        public bool PermiteCalcularCajas { get; set; } = true;

        public bool SepararSoloCantidadCompletaEnItartPedido { get; set; }

        /// <summary>
        /// FabricaDocventa sets this to false, which keeps promotion-generated special lines and
        /// zeroes them on the next promotion run.
        /// </summary>
        public bool ElimItemsEspecialAlAplicarPromos { get; set; } = true;

        public bool SeguimientoEstadosDocumentosNivelDetalle { get; set; }
        public bool RequerirCompraParaPedidosSinDisponibilidadDeInventario { get; set; }
        /// <summary>
        /// Cache of variant bases shared by ProcesarArticulo, which looks up variants in it, and
        /// AplicarPromosyPuntos, which fills in the missing ones.
        /// </summary>
        public List<articulobase> articulosBaseVariantes { get; set; } = new List<articulobase>();
    }
}
