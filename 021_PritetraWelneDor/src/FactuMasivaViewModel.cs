/*
 * Builds and saves one sales invoice per selected co-ownership contract for a billing period.
 * GenerarFacturas works out the invoice date from the configured billing day, then walks
 * ContratosCopListViewModel. It calls GenerarFactura for each checked row and raises progress
 * events after each row. GenerarFactura loads the applicable services, adds them as items to a new
 * sales document, optionally offsets the customer's advance balance, adds the remaining payment
 * line and saves the document. config must be set before either call, and the saved type and
 * number are written back into the contract row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Threading.Tasks;
using Fennetix.Common.Serialization;
using Fennetix.Common.Core.Extensions;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Core;
using ERP.Sales;
using Pritetra.WelneDor;
using ERP.Entities;


namespace Pritetra.WelneDor
{
    public class FactuMasivaViewModel
    {
        /// <summary>
        /// Unit of work used for every document created here; DC is its context, so both point at
        /// the same context.
        /// </summary>
        private UnitOfWorkEF UoW;
        /// <summary>
        /// Passed through unchanged to SalesDocumentFactory.Create for each invoice.
        /// </summary>
        private readonly Func<UnitOfWorkEF> DelegateCreateUoW;

        public ERPContext DC { get; set; }
        /// <summary>
        /// Raised after each row with the share of rows handled so far, as an integer from 0 to
        /// 100.
        /// </summary>
        public event Action<int> PorcenGenFactura;
        /// <summary>
        /// Raised before a row is processed, with its 1-based position and the total row count.
        /// </summary>
        public event Action<int,int> ProgresoGenFactura;
        /// <summary>
        /// Raised after a successful save with the display number (tipo, a dash and the parsed
        /// number), the subtotal, the total and the contract row.
        /// </summary>
        public event Action<string, decimal, decimal, contracopViewModel> ActualizaFActuraContraCop;

        /// <summary>
        /// Raised after each row so a handler can set ProcesoCAncelado; GenerarFacturas stops once
        /// it is true.
        /// </summary>
        public event Action AveriguaSiProcesoActualCAncelado;

        public bool IsBusy { get; set; }
        /// <summary>
        /// Reset to false at the start of every GenerarFacturas run.
        /// </summary>
        public bool ProcesoCAncelado { get; set; }

        public FactuMasivaViewModel(UnitOfWorkEF UoW,Func<UnitOfWorkEF> delegateCreateUoW)
        {
            this.UoW = UoW;
            this.DC = UoW.DC;
            this.DelegateCreateUoW = delegateCreateUoW;

        }

        public List<contracopViewModel> ContratosCopListViewModel { get; set; }
        /// <summary>
        /// Null means not loaded yet; filled on first read of FactorRedondVrTotalFacturacion and
        /// RedondearIva near the end of the class.
        /// </summary>
        private decimal? _FactorRedondVrTotalFacturacion;
        private bool? _RedondearIva;

        public configfacturamasiva config { get; set; }

        /// <summary>
        /// A call made while IsBusy is true returns at once without creating anything, so calls
        /// must be awaited one after another.
        /// </summary>
        public async Task GenerarFactura(contracopViewModel ctcop)
        {

            // IsBusy is cleared when generation ends, whether it completes or throws.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            try
            {

            if (config == null)
            {
                throw new ApplicationException("No se especificó la configuración para generar la factura");
            }

            
            // Selects active services whose article is not inactive, either tied to this contract
            // or tied to none, so contract-less services go on every invoice. If nothing matches,
            // no document is created.
            List<consservicio> consListOf = DC.consservicio.Where(cons => cons.activo == true && cons.articulo.inactivo == false && (cons.contratocopID == ctcop.contracopID || cons.contratocopID == null)).ToList();

            if (consListOf.Any())
            {

                SalesDocument docBVenta = SalesDocumentFactory.Create(UoW, config.tipodoc.codigo, OSUtil.GetComputerName(), DelegateCreateUoW, false);
                // Reads .Value, so fechafactura must already be set; GenerarFacturas fills it
                // before calling this method.
                docBVenta.Documento.fecha = config.fechafactura.Value;
                docBVenta.Documento.terceroID1 = ctcop.terceroID;
                docBVenta.SetVendedor(config.tipodoc.vendedorID);
                docBVenta.Documento.ccostoID = ctcop.ccostoID;
                docBVenta.Documento.copropiedadID = ctcop.copropiedadID;
                docBVenta.Documento.periodonomiID = config.periodofactu.id;
                docBVenta.Documento.tarete = config.retefuente;
                docBVenta.Documento.taretecree = config.reteCREE;
                docBVenta.Documento.tarica = config.reteIca;

                foreach (consservicio consred in consListOf)
                {
                    // Each service becomes one item with its own value and quantity.
                    docBVenta.AddItart(consred.articulo, consred.valor, consred.cantidad, false, false, null);
                }

                // Runs before vrtotal is read, so the payment lines below use the totals it leaves
                // on the document.
                docBVenta.CalculoVerticalItart();

                // vrpago is the amount still to be covered by payment lines; numfpago numbers
                // those lines in order.
                decimal vrpago = docBVenta.Documento.vrtotal;
                string numfpago="0001";
                if(config.CruzarAnticipo)
                {
                    // The advance balance is expected to be zero or negative, that is, credit
                    // nature.
                    decimal vrPagarConFpago = UoW.TerceroRepo.SaldoAnticipoCXP_Cli(docBVenta.Documento.terceroID1, null, false);
                    if(vrPagarConFpago>0)
                    {
                        // A positive balance aborts this invoice before anything is saved.
                        throw new ApplicationException("Se detectó saldo en la cuenta de anticipos con valor contrario al de su naturaleza. Un anticipo debe ser de naturaleza Crédito(-)");
                    }
                    // Flips the sign so the available advance is positive, e.g. -300 becomes 300.
                    vrPagarConFpago = vrPagarConFpago * -1;

                    //Determinar método de pago de anticipos
                    if(vrPagarConFpago!=0)
                    { 
                        // Only the first payment method bound to the advances account type is
                        // used; if there is none, no advance is applied and the full total goes to
                        // the configured method.
                        fpago fpagoAnti = UoW.FPagoRepo.FpagoPorTipoCuenta(TipoCuentaEnum.Anticipos).FirstOrDefault();
                        if(fpagoAnti!=null)
                        {
                            // Offsets the smaller of total and advance: a total of 1000 with an
                            // advance of 300 leaves vrpago at 700, while an advance of 1500
                            // offsets 1000 and leaves 0.
                            decimal vrCompensaAnticipo = vrpago>vrPagarConFpago ? vrPagarConFpago : vrpago ;
                            vrpago = vrpago - vrCompensaAnticipo;
                            itfpago itfpAnti = new itfpago();
                            itfpAnti.areadatosID = docBVenta.Documento.areadatosID;
                            itfpAnti.num = numfpago;
                            itfpAnti.fpagoID = fpagoAnti.codigo;
                            itfpAnti.vrfpago = vrCompensaAnticipo;
                            docBVenta.Documento.itfpagos.Add(itfpAnti);
                            // The regular payment line then takes the next number.
                            numfpago = "0002";
                        }

                    }
                }

                // When the advance covers the whole total, no regular payment line is added.
                if (vrpago != 0)
                { 
                    itfpago itfp = new itfpago();
                    itfp.areadatosID = docBVenta.Documento.areadatosID;
                    itfp.num = numfpago;
                    itfp.fpagoID = config.fpago.codigo;
                    itfp.vrfpago = vrpago;
                    itfp.plazo = config.plazopago;
                    // The due date comes from the configured term counted from the invoice date;
                    // see CalcularFechaVen for the month rule.
                    itfp.fechaven = fpagoUtil.CalcularFechaVen(itfp.plazo,docBVenta.Documento.fecha);
                    docBVenta.Documento.itfpagos.Add(itfp);
                }

                try
                {

                    DocSaveManager docSaveMan = new DocSaveManager(UoW, docBVenta.Documento);
                    // tipo and numero are copied to the row only if this save completes.
                    await docSaveMan.SaveDocumentAsync(true,TipoConsecNuevoDoc.Historico);

                    ctcop.tipo = docBVenta.Documento.tipo;
                    ctcop.numero = docBVenta.Documento.numero;
                    
                    // int.Parse drops leading zeros, so a number "000123" is shown as 123.
                    ActualizaFActuraContraCop?.Invoke(
                        ctcop.tipo + "-" + int.Parse(ctcop.numero).ToString(), 
                        docBVenta.Documento.vrsubtotal, 
                        docBVenta.Documento.vrtotal, 
                        ctcop);
                }
                catch (Exception ex)
                {
                    throw ex;
                }

            }

            }
            finally
            {
                IsBusy = false;
            }
        }

        #region "FACTURACION "

        

        /// <summary>
        /// Validates config and the list before the cancel flag is reset and any row is touched.
        /// </summary>
        public async Task GenerarFacturas()
        {
            if (config == null)
            {
                throw new ApplicationException("No se especificó la configuración para generar la factura");
            }
            if (ContratosCopListViewModel == null)
            {
                throw new ApplicationException("No se especificó la lista de contratos para generar las facturas");
            }

            ProcesoCAncelado = false;

            // The last day of the period's start month caps the billing day, e.g. day 31 in a
            // 30-day month becomes 30.
            int ultimodiames = new DateTime(config.periodofactu.fechainicio.Year, config.periodofactu.fechainicio.Month, 1).FechaUltimoDia().Day;
            int diafacturacion = config.diafacturacion;
            if(config.diafacturacion>ultimodiames)
            {
                diafacturacion = ultimodiames;
            }

            DateTime fechaFactura = new DateTime(config.periodofactu.fechainicio.Year, config.periodofactu.fechainicio.Month, diafacturacion);

            // A date already set in config wins; the computed one is used only when it is empty,
            // and it is stored back for every row.
            config.fechafactura = config.fechafactura.HasValue ? config.fechafactura : fechaFactura;
            int TotalContratos = ContratosCopListViewModel.Count;
            int ncontratoactual = 0;
            foreach (contracopViewModel ctcop in ContratosCopListViewModel)
            {
                ncontratoactual++;
                // Reported for every row, checked or not.
                ProgresoGenFactura?.Invoke(ncontratoactual, TotalContratos);
                if (ctcop.chequeado)
                {
                    // Rows are awaited one at a time; an exception on one row ends the whole run.
                    await GenerarFactura(ctcop);
                }


                // Share of rows done: 3 of 8 gives 37.5, which Convert.ToInt32 rounds to 38.
                int PorcenAvance = Convert.ToInt32((((double)ncontratoactual / (double)TotalContratos) * 100));

                PorcenGenFactura?.Invoke(PorcenAvance);
                // Cancellation is checked only after a row finishes, so an invoice that has
                // started is always completed.
                AveriguaSiProcesoActualCAncelado?.Invoke();
                if(ProcesoCAncelado ==true)
                {
                    break;
                }
            }

            // A final 100 is raised even after a cancel.
            PorcenGenFactura?.Invoke(100);
        }

        #endregion


        /// <summary>
        /// Row for one contract. Only totalfactura, totaliva, totalfacturamiva and factura raise
        /// PropertyChanged; tipo and numero change without notice.
        /// </summary>
        public class contracopViewModel : INotifyPropertyChanged
        {
            public bool chequeado { get; set; }
            public int contracopID { get; set; }
            public int copropiedadID { get; set; }
            public string nomcopropiedad { get; set; }
            public string terceroID { get; set; }
            public string nomtercero { get; set; }
            public string ccostoID { get; set; }
            private decimal? _totalfactura;
            public decimal? totalfactura
            {
                get { return _totalfactura; }
                set
                {
                    // Nullable Equals treats two nulls as equal, so writing null over null raises
                    // nothing.
                    if (_totalfactura.Equals(value) == false)
                    {
                        _totalfactura = value;
                        NotifyPropertyChanged("totalfactura");
                    }
                }
            }
            private decimal? _totaliva;
            public decimal? totaliva
            {
                get { return _totaliva; }
                set
                {
                    if (_totaliva.Equals(value) == false)
                    {
                        _totaliva = value;
                        NotifyPropertyChanged("totaliva");
                    }
                }
            }
            private decimal? _totalfacturamiva;
            public decimal? totalfacturamiva
            {
                get { return _totalfacturamiva; }
                set
                {
                    if (_totalfacturamiva.Equals(value) == false)
                    {
                        _totalfacturamiva = value;
                        NotifyPropertyChanged("totalfacturamiva");
                    }
                }
            }

            public int? cantservicio { get; set; }

            public bool TieneServiciosInactivos { get; set; }
            public IEnumerable<consservDTO> Consservicios { get; set; }

            public event PropertyChangedEventHandler PropertyChanged;

            private string _tipo;
            public string tipo
            {
                get { return _tipo; }
                set { if (_tipo != value) { _tipo = value; } }
            }

            private string _numero;
            public string numero
            {
                get { return _numero; }
                set { if (value != _numero) { _numero = value; } }
            }

            private string _factura;
            public string factura
            {
                get { return _factura; }
                set
                {
                    if (value != _factura)
                    {
                        _factura = value;
                        this.NotifyPropertyChanged("factura");
                    }
                }
            }

            

            private void NotifyPropertyChanged(string propiedad)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propiedad));
                }
            }
        }

        public class consservDTO
        {
            public string servicioID { get; set; }
            public decimal? cantidad { get; set; }
            public decimal? valor { get; set; }
            public decimal? piva { get; set; }
            public string contratocopID { get; set; }
        }

        /// <summary>
        /// Settings for a billing run; tipodoc, fpago and periodofactu are dereferenced during
        /// generation and must be set.
        /// </summary>
        public class configfacturamasiva
        {
            

            /// <summary>
            /// Day of month for the invoice date; values past the end of the month are capped to
            /// its last day.
            /// </summary>
            public int diafacturacion { get; set; }
            public tipodoc tipodoc { get; set; }
            public fpago fpago { get; set; }
            /// <summary>
            /// Term in days, turned into a due date by fpagoUtil.CalcularFechaVen.
            /// </summary>
            public int plazopago { get; set; }
            public periodonomi periodofactu { get; set; }
            public DateTime? fechafactura { get; set; }
            public tarete retefuente { get; set; }
            public tarete reteCREE { get; set; }
            public tarica reteIca { get; set; }
            public string copropitarioID { get; set; }
            public bool CruzarAnticipo { get; set; }
        }

        /// <summary>
        /// Read from the company query on first use and then cached; Single throws unless the query
        /// yields exactly one row.
        /// </summary>
        public decimal FactorRedondVrTotalFacturacion
        {
            get
            {
                if (_FactorRedondVrTotalFacturacion.HasValue == false)
                {
                    _FactorRedondVrTotalFacturacion = UoW.EmpresaRepo.GetEmpresaQueryable().Select(emp => emp.FactorRedondVrTotalFacturacion).Single();
                }
                return _FactorRedondVrTotalFacturacion.Value;
            }
        }

        /// <summary>
        /// Loaded and cached the same way as FactorRedondVrTotalFacturacion.
        /// </summary>
        public bool RedondearIva
        {
            get
            {
                if (_RedondearIva.HasValue == false)
                {
                    _RedondearIva = UoW.EmpresaRepo.GetEmpresaQueryable().Select(emp => emp.RedondearIva).Single();
                }
                return _RedondearIva.Value;
            }
        }
    }
}
