using System;
using System.Collections.Generic;
using System.Linq;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Constants;
using ERP.Entities.Results;
using Fennetix.Common.Core;
using Fennetix.Common.Data.Core.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System.Threading.Tasks;
using Fennetix.Common.Serialization;
using ERP.Core;
using System.Data.Common;
using ERP.Core.DatosExtra;

namespace Pritetra.WelneDor
{
    [ObsoleteAttribute("Fue reemplazado por otra clase mejorada")]
    public class DocBuilderBase : IDisposable
    {
        #region Variables y propiedades

        public Func<UnitOfWorkEF> DelegateCreateUoW = null;

        private documento _documento = null;
        private ERPContext _OC = null;
        public UnitOfWorkEF UoWEF { get; set; } //Se usa esta propiedad tambien en FormFacturacionMasiva.cs
        protected RepositoryEF<ittran> ItTransRep;

        private Dictionary<string, decimal> _totalesDebito = null;
        private Dictionary<string, decimal> _totalesCredito = null;

        private decimal _totalDebito = 0;
        private decimal _totalcredito = 0;
        private decimal _DiferenciaVrfpago = 0;
        private DateTime? _FechaInicioParaVencimiento = null;

        private List<AreaDatosResult> _AreasDatosList = null;


        public documento Documento
        {
            get { return _documento; }
        }
        protected ClaseComprobante InfoClaseDoc
        {
            get
            {
                if (TipDoc != null)
                {
                    return ClasesComprobante.Coleccion[TipDoc.clasedoc];
                }
                else
                {
                    throw new ApplicationException("No se puede obtener la clase de documento.");
                }
            }
        }

        public ERPContext OC
        {
            get { return _OC; }
        }
        public tipodoc TipDoc
        {
            get { return Documento.tipodoc; }
        }

        public bool CreaPeriodoFechaDoc { get; set; }
        public bool EstaCargandoDoc { get; set; }
        private bool _esnuevodoc = true;
        public bool EsNuevoDoc
        {
            get { return _esnuevodoc; }
            set
            {
                if (value != _esnuevodoc)
                {
                    _esnuevodoc = value;
                }
            }
        }

        public Dictionary<string, decimal> TotalesDebito
        {
            get
            {
                if (_totalesDebito == null)
                {
                    _totalesDebito = new Dictionary<string, decimal>();
                }
                return _totalesDebito;
            }
        }
        public Dictionary<string, decimal> TotalesCredito
        {
            get
            {
                if (_totalesCredito == null)
                {
                    _totalesCredito = new Dictionary<string, decimal>();
                }
                return _totalesCredito;
            }
        }

        public decimal TotalDebito
        {
            get { return _totalDebito; }
            set
            {
                if (value != _totalDebito)
                {
                    _totalDebito = value;
                }
            }
        }
        public decimal TotalCredito
        {
            get { return _totalcredito; }
            set
            {
                if (value != _totalcredito)
                {
                    _totalcredito = value;
                }
            }
        }

        #region Areadatos Capa compañía
        public int EmpresaTransaccionalID { get; set; }

        #endregion

        #region ParametrosEmpresa
        /// <summary>
        /// Parametros de Datos Especiales
        /// </summary>
        protected ERP.Core.LogisticsDistributionCenterSettings ParametrosCEDI { get; set; }
        /// <summary>
        /// Parametros de contabilidad de capa empresa
        /// </summary>
        protected ERP.Core.AccountingCompanySettings ParametrosContables { get; set; }
        /// <summary>
        /// Parametros de configuración especial de capa empresa
        /// </summary>
        protected ERP.Core.SpecialCompanySettings ParametrosEspeciales { get; set; }
        /// <summary>
        /// Parametros de inventario de capa empresa
        /// </summary>
        protected ERP.Core.InventoryCompanySettings ParametrosInventario { get; set; }
        /// <summary>
        /// Parametros configuracion de moneda de capa empresa
        /// </summary>
        protected ERP.Core.CurrencyCompanySettings ParametrosMoneda { get; set; }
        /// <summary>
        /// Parametros de nomina de la capa empresa
        /// </summary>
        protected ERP.Core.PayRollSettings ParametrosNomina { get; set; }
        /// <summary>
        /// Parametros de Cartera de capa empresa
        /// </summary>
        protected ERP.Core.AccountsReceivableSettings ParametrosCartera { get; set; }
        /// <summary>
        /// Parametros de Compra de capa empresa
        /// </summary>
        protected ERP.Core.PurchaseCompanySettings ParametrosCompra { get; set; }
        /// <summary>
        /// Parametros de Venta de capa empresa
        /// </summary>
        protected ERP.Core.SalesCompanySettings ParametrosVenta { get; set; }
        #endregion
        #region ParametrosSistema
        /// <summary>
        /// Parametros de la capa de empresa
        /// </summary>
        protected ERP.Core.EnterpriseSettings ParametrosEmpresa { get; set; }
        /// <summary>
        /// Parametros de contabilidad en capa de plataforma
        /// </summary>
        protected ERP.Core.FiscalSettings ParametrosFiscales { get; set; }
        #endregion

        #endregion

        #region Constructor y Destructor
        public DocBuilderBase(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, tipodoc xtipdoc)
        {
            if (UoW == null) throw new ArgumentNullException("UoW");
            if (xtipdoc == null) throw new ArgumentNullException("xtipdoc");
            UoWEF = UoW;
            _OC = UoW.DC;

            DelegateCreateUoW = delegateCreateUoW;

            // The type is reloaded by codigo with its area, so the passed instance supplies only
            // the code. First throws when the code does not exist.
            tipodoc tp = OC.tipodoc.Include(t => t.areadatos).First(td => td.codigo == xtipdoc.codigo);
            // The transactional company comes from the type's area and is set before the settings
            // are loaded.
            EmpresaTransaccionalID = tp.areadatos.empresaID;

            //Inicializar Parametros de Empresa.
            InitializeAllCompanySettings();

            //Inicializar
            InitializeDocumentBuilder();

            _documento = new documento();
            // The document is added to the repository first, so EF tracks it as Added before its
            // fields are filled.
            UoW.DocumentoRepo.Add(_documento);
            _documento.tipodoc = tp;
            _documento.areadatosID = tp.areadatosID;
            _documento.fecha = DateTime.Now.Date;
            // This uses the same ten-digit zero padding as FormatConsec, applied to the type's
            // current consec.
            _documento.numero = tp.consec.ToString().PadLeft(10, '0');

            _OC = UoW.DC;
        }
        public DocBuilderBase(documento doc, UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            if (doc == null) throw new ArgumentNullException("doc");
            if (UoW == null) throw new ArgumentNullException("UoW");

            UoWEF = UoW;
            _OC = UoW.DC;

            DelegateCreateUoW = delegateCreateUoW;

            EmpresaTransaccionalID = doc.empresaID;

            //Inicializar Parametros de Empresa.
            InitializeAllCompanySettings();

            //Inicializar
            InitializeDocumentBuilder();

            _documento = doc;

        }
        /// <summary>
        /// This constructor leaves Documento null. Members that read Documento or TipDoc need
        /// ReAsignarDocumento called first.
        /// </summary>
        public DocBuilderBase(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            if (UoW == null) throw new ArgumentNullException("UoW");

            UoWEF = UoW;

            _OC = UoW.DC;

            DelegateCreateUoW = delegateCreateUoW;

            //Inicializar Parametros de Empresa.
            InitializeAllCompanySettings();

            //Inicializar
            InitializeDocumentBuilder();
        }

        public virtual void InitializeDocumentBuilder()
        {
            ItTransRep = UoWEF.ItTranRepo;
        }

        /// <summary>
        /// This is called from the base constructors, so an override runs before the derived
        /// constructor body has set its own fields. The same holds for InitializeDocumentBuilder.
        /// </summary>
        protected virtual void InitializeAllCompanySettings()
        {
            string[] claves = new string[] { "DatosPedidosRedencionAIntegrar" };
            // All settings objects share this dictionary, read for the single key listed.
            Dictionary<string, string> dicParam = UoWEF.paramconfigRepo.GetParamconfigResult(claves);

            ParametrosCEDI = new ERP.Core.LogisticsDistributionCenterSettings(UoWEF, dicParam);
            ParametrosEspeciales = new ERP.Core.SpecialCompanySettings(UoWEF, dicParam);
            ParametrosInventario = new ERP.Core.InventoryCompanySettings(UoWEF, dicParam);
            ParametrosMoneda = new ERP.Core.CurrencyCompanySettings(UoWEF, dicParam);
            ParametrosNomina = new ERP.Core.PayRollSettings(UoWEF, dicParam);
            ParametrosCartera = new ERP.Core.AccountsReceivableSettings(UoWEF, dicParam);
            ParametrosCompra = new ERP.Core.PurchaseCompanySettings(UoWEF, dicParam);
            ParametrosVenta = new ERP.Core.SalesCompanySettings(UoWEF, dicParam);
            ParametrosContables = new ERP.Core.AccountingCompanySettings(UoWEF, dicParam);
            ParametrosEmpresa = new ERP.Core.EnterpriseSettings(UoWEF, dicParam);
            ParametrosFiscales = new ERP.Core.FiscalSettings(UoWEF, dicParam);
        }

        #endregion

        #region Eventos

        //Se dispara cuando se recalcula el total del documento
        public event EventHandler TotalDocChanged;
        protected virtual void OnTotalDocChanged()
        {
            if (TotalDocChanged != null)
                this.TotalDocChanged(this, EventArgs.Empty);
        }

        //Se dispara cuando el campo de itfpago diga se haya modificado
        public event EventHandler TotalItfpagosChanged;
        protected virtual void OnTotalItfpagoChanged()
        {
            if (TotalItfpagosChanged != null)
                TotalItfpagosChanged(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        ///  Metodo que convierte el numero al consecutivo del documento.
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static string FormatConsec(int num)
        {
            // PadLeft never truncates: 42 gives "0000000042", and numbers longer than ten digits
            // are returned whole.
            return num.ToString().PadLeft(10, '0');
        }
        /// <summary>
        /// Reasigna el documento a ejecutar el docbuilder
        /// </summary>
        /// <param name="doc">documento a reasignar</param>
        public virtual void ReAsignarDocumento(documento doc)
        {
            _documento = doc;
        }
        /// <summary>
        /// Metodo para indicar si un documento es nuevo o no
        /// </summary>
        public virtual void setesNuevoDoc(bool esnuevo)
        {
            EsNuevoDoc = esnuevo;
        }
        public virtual bool GuardarDocumento()
        {
            return false;
        }


        /// <summary>
        /// Persiste el documento o guarda el documento en tablas principales.
        /// </summary>
        public virtual async Task<bool> SaveDocumentAsync(List<proceso> procesos = null, ConfiguracionComandoSQL taskCommandParameter = null)
        {
            //ESTADO se da el comportamiento en el caso de que sea guardado en Servidor ó localmente
            DocSaveManager manager = new DocSaveManager(
                                                        UoW: UoWEF,
                                                        documento: Documento
                                                        );

            // The flags passed here are fixed: normal consecutive, terminaExN true and bloquear
            // false. A failed save throws, so this method only ever returns true.
            bool exitoGuardarDocumento = await manager
                .SaveDocumentAsync(
                    EsNuevoDoc: EsNuevoDoc,
                    TipoConsec: TipoConsecNuevoDoc.Normal,
                    ValidarExistLock: true,
                    NoVerificarCaja: false,
                    procesos: procesos,
                    taskCommandParameter: taskCommandParameter
                    );
            if (!exitoGuardarDocumento)
            {
                throw new ApplicationException("No se pudo grabar el documento");
            }

            return true;
        }

        public virtual async Task<bool> ContabilizarDocumento()
        {
            await System.Threading.Tasks.Task.Run(() => {
                // Posting runs on the thread pool by document id, so the document should be saved
                // first for the id to refer to the stored row.
                contabUtil.Imputar(Documento.id, TipDoc.clasedoc, Documento.inventariado.GetValueOrDefault(), this.DelegateCreateUoW);
            });
            return true;
        }

        protected virtual bool ValidateX()
        {
            var doc = Documento;
            //Opcion Guardar Fecha de Sistema en la Fecha del documento
            if (TipDoc.fechadocserv)
            {
                if (OC.Entry(doc).State == EntityState.Added)
                {
                    try
                    {
                        doc.fecha = OC.GetDateTime();
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("Error obteniendo fecha del servidor", ex);
                    }
                }
            }

            //se asigan usuario que realiza el ultimo cambio

            if (OC.Entry(doc).State != EntityState.Added)
            {
                doc.logpcnamemodi = Environment.MachineName;
            }
            else
            {
                doc.logfecreo = null;
                doc.logusucreo = null;
            }

            // When no period row exists for the document's month in the current transactional
            // company, a separate unit of work from DelegateCreateUoW checks for it.
            // DelegateCreateUoW must be non-null on that path.
            if (!OC.periodos.Any(p => p.ano == doc.fecha.Year && p.mes == doc.fecha.Month && p.empresaID == OC.CurrentTransactionEnterpriseID))
            {
                //Se crea el periodo en el OC y en el UOW de donde se llama el metodo del OC
                var DelegateCreateUoW = this.DelegateCreateUoW;
                using (var uoW = DelegateCreateUoW())
                using (var oc2 = uoW.DC)
                {
                    if (!PeriodoRepositoryEF.VerificarExistePeriodo(doc.fecha, oc2))
                    {
                        throw new ApplicationException("No se puede grabar el documento");
                    }
                }
            }

            // A closed period rejects the document even when the period exists.
            if (this.UoWEF.PeriodosRepo.PeriodoCerrado(doc.fecha.Year, doc.fecha.Month)){
                throw new ApplicationException("La fecha del documento pertenece a un periodo que ya fue cerrado.");
            }

            //Verificación de centro de costo de cabecera Documento
            if (doc.ccosto != null)
            {
                // Only last-level cost centers are accepted. A cost center that is the parent of
                // any other is rejected.
                if (OC.ccosto.Where(ch => ch.ccostopadre == doc.ccosto.codigo).Any())
                {
                    throw new ApplicationException("El centro de costo especificado para el documento tiene uno o varios dependencias. Debe especificar el centro de último nivel.");
                }
            }

            OC.ChangeTracker.HasChanges();
            return true;
        }

        public virtual void SetDatosPredeterminados()
        {
            SetCcosto();
        }


        #region Metodos metodos de cabecera

        /// <summary>
        /// Metodo que cambia el centro de costo del documento
        /// </summary>
        /// <param name="ccostoID"></param>
        public void SetCcosto(string ccostoID = null)
        {
            if (!string.IsNullOrEmpty(ccostoID))
            {
                Documento.ccostoID = ccostoID;
            }
            else
            {
                Documento.ccostoID = TipDoc.ccostoID;
            }
        }

        public void SetBodega(string bodegaID = null)
        {
            if (!string.IsNullOrEmpty(bodegaID))
            {
                Documento.bodegaID = bodegaID;
            }
            else
            {
                Documento.bodegaID = TipDoc.bodegaID;
            }
        }

        public void SetBodegaItem(itart it, string bodegaID)
        {
            it.bodegaID = bodegaID;
        }

        public void SetBodega2(string bodegaID = null)
        {
            Documento.bodega2ID = bodegaID;
        }

        public void SetItTranAreaDatos(int areadatosID, ittran itt)
        {
            itt.areadatosID = areadatosID;
        }

        #endregion
        #region Metodos de detalle

        public event EventHandler<DetailChangedEventArgs> DetailChanged;
        // OnDetailChanged is called when a Item was added/removed/property changed to notify the GUI
        protected void OnDetailChanged(DetailChangeTypeOld type, object entity)
        {
            DetailChangedEventArgs e = new DetailChangedEventArgs(type, entity);
            if (DetailChanged != null)
            {
                DetailChanged(this, e);
            }
        }


        /// <summary>
        /// Obtiene la colección de items contables hecho para evitar conflicto al inicializar el formulario y recibir el documento
        /// cuando no está en modo creación
        /// </summary>
        public IEnumerable<itcontab> Itcontabs
        {
            get
            {
                // For stored documents only lines with auto false are loaded from the database.
                // New documents return what is in memory.
                if (OC.Entry(Documento).State != EntityState.Added)
                {
                    if (!OC.Entry(Documento).Collection(t => t.itcontabs).IsLoaded)
                        OC.Entry(Documento).Collection(t => t.itcontabs).Query().Where(t => t.auto == false).Load();
                    // ToList returns a snapshot, so callers can add or remove lines while
                    // iterating. The same holds for Itfpagos and ItTrans.
                    return Documento.itcontabs.ToList();
                }
                return Documento.itcontabs.ToList();

            }
        }
        /// <summary>
        /// Obtiene la colección de items de formas de pago hecho para evitar conflicto al inicializar el formulario y recibir el documento
        /// cuando no está en modo creación
        /// </summary>
        public IEnumerable<itfpago> Itfpagos
        {
            get
            {
                return Documento.itfpagos.ToList();
            }
        }


        /// <summary>
        /// Obtiene la colección de items de transacciones hecho para evitar conflicto al inicializar el formulario y recibir el documento
        /// cuando no está en modo creación
        /// </summary>
        public IEnumerable<ittran> ItTrans
        {
            get
            {
                return Documento.ittrans.ToList();
            }
        }

        #endregion

        #region Estructuras para la coleccion itfpago

        public ERP.Constants.TipoCalcDtoFin Tipocalcdtofin { get; set; }

        public decimal TotalVrfpago
        {
            get
            {
                if (Itfpagos == null)
                {
                    return 0;
                }
                return Itfpagos.Select(dif => dif).Sum(dif => dif.vrfpago);
            }
        }

        public decimal DiferenciaVrfpago
        {
            get
            {
                //La diferencia es siempre con el total del documento
                return Documento.vrtotal - TotalVrfpago;
            }
        }

        public decimal TotalVrfpagoEx
        {
            get
            {
                if (Itfpagos == null)
                {
                    return 0;
                }
                decimal tt = Itfpagos.Sum(dif => dif.vrfpagoex.GetValueOrDefault());

                return tt;
            }
        }

        public decimal DiferenciaVrfpagoEx
        {
            get
            {
                return Documento.vrtotalextranjero - TotalVrfpagoEx;
            }
        }

        public decimal VrPagoAcredito
        {
            get
            {
                // This sums only payment lines whose method's account is a receivable type, with
                // one repository call per line.
                return Itfpagos
                    .Where(itf => !string.IsNullOrEmpty(itf.fpagoID) && this.UoWEF.CuentaRepo.CuentaPerteneceAlTipoEspecificado(itf.fpago.cuentaID, TipoCuentaEnum.CuentasCobrarAginar))
                    .Sum(itf => itf.vrfpago);
            }
        }

        /// <summary>
        /// Calcula la fecha a partir de la cual debe inicializarse los calculos de vencimiento en
        /// las formas de pago.
        /// </summary>
        public DateTime? FechaInicioParaVencimiento
        {
            get
            {
                // The getter always resets the cached field to the document date first, so every
                // read reflects the current document values.
                _FechaInicioParaVencimiento = Documento.fecha;

                //determinar si el tipo de documento es de la clase de ventas y tiene fecha de entrega
                if (ClasesComprobante.GrupoVentas.Contains(TipDoc.clasedoc) && Documento.fechaentrega != null)
                {
                    //es de venta, y si la recalculación de fechas de vencimiento se hace
                    //con la fecha de entrega, se debe inicializar la fecha de
                    //vencimiento con la fecha de entrega
                    if (ParametrosCartera.RecalcularFechaVencimientoConFechaEntrega.Value)
                    {
                        _FechaInicioParaVencimiento = Documento.fechaentrega.Value.Date;
                    }
                }
                else
                {
                    //en otro caso se determina con la fecha de recibo
                    //pero esto solo sucede cuando hay parámetrización compra.rcvefecharecibe
                    if (Documento.fecharecibe != null)
                    {
                        // Both settings are read with .Value, so they must be loaded for the
                        // branch that reaches them.
                        if (ParametrosCompra.RecalcularFechaVencimientoConFechaRecibe.Value)
                        {
                            _FechaInicioParaVencimiento = Documento.fecharecibe;
                        }
                    }
                }

                return _FechaInicioParaVencimiento;
            }
        }

        public event Action<AgregaItfpagoEventArgs> ItfpagoAgregado;
        public void OnItfpagoAgregado(AgregaItfpagoEventArgs e)
        {
            if (ItfpagoAgregado != null)
            {
                ItfpagoAgregado(e);
            }
        }


        #region Codigo modificado caso polizas de cumplimiento
        /// <summary>
        /// Poner consecutivo automatico
        /// </summary>
        /// <param name="fp"></param>
        /// <param name="valor"></param>
        /// <returns></returns>
        public itfpago CreateItfpago(fpago fp, decimal valor = 0)
        {
            itfpago itf = new itfpago();
            // num is assigned before setFpago so the line already has an instalment number when
            // setFpago recalculates it.
            itf.num = ObtenerNumCuotaItFpago();
            setFpago(fp, itf);
            setPlazo(0, itf);
            // vrfpago is set after setFpago and setPlazo, so the passed valor replaces any amount
            // setFpago computed. The line is not in the document yet, so DiferenciaVrfpago does
            // not include it.
            itf.vrfpago = valor;
            return itf;
        }

        /// <summary>
        /// Poner consecutivo automatico (Ya incluye el adicionar al documento)
        /// </summary>
        /// <param name="fp"></param>
        /// <param name="valor"></param>
        /// <returns></returns>
        public itfpago AdicionarItfpago(fpago fp, decimal valor = 0)
        {
            var itf = this.CreateItfpago(fp, valor);
            this.AdicionarItfpago(itf);
            return itf;
        }
        /// <summary>
        /// Adicionar itfpago por una condicion de pago (Ya incluye el adicionar al documento)
        /// Poner consecutivo automatico
        /// </summary>
        /// <param name="condipago"></param>
        /// <param name="valor"></param>
        /// <returns></returns>
        public itfpago AdicionarItfpago(condipago condipago, decimal valor = 0)
        {
            fpago fp = this.UoWEF.FPagoRepo.GetById(condipago.fpagoID);
            itfpago itf = this.CreateItfpago(fp, valor);
            itf.condipagoID = condipago.codigo;
            // The condition's term replaces the 0 set by CreateItfpago, and fechaven is recomputed
            // from it.
            int plazo = condipago.plazo;
            setPlazo(plazo, itf);
            this.AdicionarItfpago(itf);
            return itf;
        }
        /// <summary>
        /// Adicionar a la colección intintendo tomar el consecutivo del ultimo del itfpago
        /// </summary>
        /// <param name="itf"></param>
        public void AdicionarItfpago(itfpago itf)
        {
            // A line already in the collection is ignored, so adding it twice neither renumbers it
            // nor raises the event again.
            if (this.Itfpagos.Contains(itf))
            {
                return;
            }

            if (itf.orden == 0)
            {
                // A new line gets the highest existing orden plus one, or 1 when there are none. A
                // nonzero orden set by the caller is kept.
                int newOrden = Itfpagos.Any() ? Itfpagos.Max(its => its.orden) : 0;
                itf.orden = newOrden + 1;
            }

            if (string.IsNullOrEmpty(itf.num))
            {
                itf.num = this.ObtenerNumCuotaItFpago();
            }
            Documento.itfpagos.Add(itf);
            OnItfpagoAgregado(new AgregaItfpagoEventArgs(itf));
        }

        /// <summary>
        /// Elimina itfpago segun parametros de entrada
        /// </summary>
        public void QuitarItfpago(itfpago itf)
        {
            if (itf == null)
            {
                return;
            }
            // The line is marked for deletion in the repository and also removed from the
            // collection. Any failure is rethrown with context, and the totals notification runs
            // only after a successful removal.
            try
            {
                this.UoWEF.ItFpagoRepo.Remove(itf);
                Documento.itfpagos.Remove(itf);
            }
            catch (Exception ex)
            {
                throw new Exception("Error quitando item de forma de pago de la colección", ex);
            }
            CalculoVerticalItfpago();
        }
        /// <summary>
        ///  Dado el numero de la cuota del FP (itfpago.num), retorna un numero de cuota válido 
        ///  para poderlo asignar inmediatamente a un registro de itfpago
        /// </summary>
        /// <param name="numcuota"></param>
        /// <returns></returns>
        public string ObtenerNumCuotaItFpago(int numcuota = -1)
        {
            if (numcuota == -1)
            {
                // The default -1 means "next after the current count". Example: with "0001" and
                // "0002" present it proposes "0003"; if "0003" is taken after a removal, it moves
                // on to "0004".
                numcuota = this.Itfpagos.Count() + 1;
            }

            // PadLeft never truncates, so instalment 10000 gives five digits.
            var numcuotaStr = numcuota.ToString().PadLeft(4, '0');
            while (Itfpagos.Any(t => t.num == numcuotaStr))
            {
                numcuota++;
                numcuotaStr = numcuota.ToString().PadLeft(4, '0');
            }
            return numcuotaStr;
        }
        #endregion

        /// <summary>
        /// Calcula el % dto + el vr de dto, el vrfpago (valor en moneda local) de un 
        /// itfpago a partir de un campo capo critico (vrpagoex ó plazo)
        /// </summary>
        /// <param name="itf">itfpago a calcular</param>
        /// <param name="campoPriorizado"> </param>
        /// <param name="totalizar">Indica si realiza totalizaciones necesarias después de realizar el calculo</param>
        public void CalculoHorizontaItfpago(itfpago itf, CampoPriorizadoItfpago campoPriorizado = CampoPriorizadoItfpago.Ninguno, bool totalizar = true)
        {
            //Calcula el campo primordial pagado en dolares
            if (campoPriorizado == CampoPriorizadoItfpago.Vrfpagoex)
            {
                // This converts the foreign amount proportionally to the document totals. Example:
                // total 4,000,000 local and 1,000 foreign, so a line of 250 foreign becomes
                // 1,000,000. A zero foreign total gives 0.
                itf.vrfpago = (Documento.vrtotalextranjero != 0) ? Documento.vrtotal * itf.vrfpagoex.GetValueOrDefault() / Documento.vrtotalextranjero : 0;
            }

            //Calcula el campo primordial plazo
            if (campoPriorizado == CampoPriorizadoItfpago.Plazo)
            {
                // Plazo 0 falls due on the document date, not on FechaInicioParaVencimiento. Other
                // terms count from that start date.
                itf.fechaven = (itf.plazo == 0) ? Documento.fecha : fpagoUtil.CalcularFechaVen(itf.plazo, this.FechaInicioParaVencimiento);
            }
            if (campoPriorizado == CampoPriorizadoItfpago.Fechaven)
            {
                // A cleared fechaven leaves plazo at 0.
                itf.plazo = 0;
                if (itf.fechaven != null)
                {
                    itf.plazo = fpagoUtil.CalcularPlazo((DateTime)itf.fechaven, (DateTime)this.FechaInicioParaVencimiento);
                }
            }
            //Calcula el dto % y Dto $

            decimal vrbase = 0;
            // For any Tipocalcdtofin other than the two listed, the discount base stays 0.
            switch (Tipocalcdtofin)
            {
                case TipoCalcDtoFin.ValorTotalDoc: vrbase = Documento.vrtotal; break;
                case TipoCalcDtoFin.ValorSubtotal: vrbase = Documento.vrsubtotal; break;
                default: break;
            }

            // si el tipodocumento aplica tasa de cambio, se debe colocar, el descuento en la forma de pago
            // igual a 0, 
            if (TipDoc.aplicatasacambio)
            {
                itf.vrdtocond = 0;
            }
            else
            {
                itf.vrdtocond = fpagoUtil.CalcDtoFinanciero(vrbase, itf.pdtocond);
            }
            if (totalizar)
            {
                CalculoVerticalItfpago();
            }
        }

        /// <summary>
        /// Notifica el cambio de los totales de las formas de pago
        /// </summary>
        public void CalculoVerticalItfpago()
        {
            this.OnTotalItfpagoChanged();
        }


        
        /// <summary>
        /// Establece la condición de pago o el tipo de pago del documento  USADO DOCUMENTOS INVENTARIO AFTER TERCERO
        /// SI EL DOCUMENTO NO TIENE FORMAS DE PAGO Y SE LE COLOCA EL TERCERO, LA FECHA,
        /// EN ESTE CASO SI QUEDA ES UNA FORMA DEL PAGO ESTAS DEL TDOC O DEL TERCERO Y 
        /// TODAS LAS VALIDACIONES PARA QUE SE LE COLOQUE EL FECHaVEN
        /// SI EL USUARIO ELIMINÓ EL FP NO SE RECALCULA.
        /// </summary>
        /// <param name="ter"></param>
        public void SetCondicionPagoTercero(tercero ter, bool TenerEncuentaCondiPagoTercero = true)
        {
            if (ter == null)
            {
                return;
            }
            // Defaults are applied only while the document has no payment lines. Once any line
            // exists, changing the tercero leaves payments alone.
            if (Itfpagos.Count() == 0)
            {
                bool hyTDocFpago = !string.IsNullOrEmpty(TipDoc.fpagoID);
                bool hyTxCondipago = !string.IsNullOrEmpty(ter.condipagoID) && TenerEncuentaCondiPagoTercero;
                condipago cp = null;

                if (hyTxCondipago)
                {
                    cp = this.UoWEF.CondiPagoRepo.GetById(ter.condipagoID);
                }

                // Rule set: with neither source, nothing is added. With only the type's method,
                // the client's plazo is used (0 without a client record). With only the tercero's
                // condition, that condition is used.
                if (hyTDocFpago == false && hyTxCondipago == false)
                {
                    return;
                }

                if (hyTDocFpago == true && hyTxCondipago == false)
                {
                    cliente cli = this.UoWEF.clienteRepo.GetById(ter.id);
                    int plazo = (cli != null) ? cli.plazo : 0;
                    this.EstablecerFormadepagoTipodoc(plazo);
                    return;
                }
                if (hyTDocFpago == false && hyTxCondipago == true)
                {
                    this.EstablecerFormadepagoCondicionPago(cp);
                    return;
                }
                if (hyTDocFpago == true && hyTxCondipago == true)
                {
                    // With both sources and forfpago on, the type's method wins. The condition's
                    // term is kept only when both name the same payment method; otherwise plazo is
                    // 0.
                    if (TipDoc.forfpago == true)
                    {
                        int plazo = (TipDoc.fpagoID == cp.fpagoID) ? cp.plazo : 0;
                        this.EstablecerFormadepagoTipodoc(plazo);
                        return;
                    }
                    this.EstablecerFormadepagoCondicionPago(cp);
                    return;
                }
            }
        }

        /// <summary>
        /// establece en la colección del formulario una forma de pago por defecto a partir del tipodoc
        /// </summary>
        /// <param name="plazo">plazo de la forma de pago a agregar</param>
        private void EstablecerFormadepagoTipodoc(int plazo)
        {
            var fp = this.UoWEF.FPagoRepo.GetById(TipDoc.fpagoID);
            if (fp != null)
            {
                bool esCuentaXCP = this.UoWEF.CuentaRepo.EsCuentaXCP(fp.cuentaID, true);
                // Only receivable or payable accounts carry a term. Other methods are forced to
                // plazo 0.
                if (!esCuentaXCP) plazo = 0; // si no es cuenta por cobrar/pagar el plazo debe ser cero
                var itf = this.AdicionarItfpago(fp, default(decimal));
                // setPlazo runs after the line is added, so the recalculated due date lands on a
                // line already in the document.
                setPlazo(plazo, itf);
            }
        }
        /// <summary>
        /// Establece en la colección del formulario una forma de pago por defecto en base a una condicion de pago
        /// </summary>
        /// <param name="condip"></param>
        private void EstablecerFormadepagoCondicionPago(condipago condip)
        {
            var itf = this.AdicionarItfpago(condip, default(decimal));

        }
        #region Colocar valores itfpago

        /// <summary>
        /// Metodo que coloca la forma de pago al itfpago y realiza todos los calculos necesarios del itfpago
        /// </summary>
        /// <param name="fp"></param>
        /// <param name="itf"></param>
        public void setFpago(fpago fp, itfpago itf)
        {
            itf.fpago = fp;
            // A null payment method clears the line's method and skips the advance logic, the
            // tercero and the recalculation.
            if (fp == null)
            {
                return;
            }

            if (
                TipDoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo
                ||
                TipDoc.clasedoc == ClasesComprobante.NotaDebitoVenta.Codigo
               )
            {
                /**
                 * Sólo calcula el vrfpago es decir el valor a pagar en la moneda local,
                 * en el caso de que el tipodoc no maneje tasa de cambio
                 */
                if (!TipDoc.aplicatasacambio)
                {
                    // This applies only to sale invoices and sale debit notes without an exchange
                    // rate. On a customer-advance account the line takes the customer's balance,
                    // capped at what is still pending. Example: pending 500 and balance -700 give
                    // 500; a balance of 300 gives 300.
                    if (this.UoWEF.CuentaRepo.CuentaPerteneceAlTipoEspecificado(fp.cuentaID, TipoCuentaEnum.AnticiposClientes) && Documento.tercero != null)
                    {
                        /**
                         * Si el fp es una cuenta de anticipos de clientes
                         * se toma el saldo que tiene el cliente, sin superar
                         * el valor pendiente del documento
                         */
                        decimal saldo = this.UoWEF.TerceroRepo.SaldoAnticipoCXP_Cli(Documento.terceroID1, fp.cuentaID, false);

                        // Math.Abs is used because the sign of the balance returned by
                        // SaldoAnticipoCXP_Cli is ignored here.
                        if (Math.Abs(saldo) > itf.vrfpago + DiferenciaVrfpago)
                        {
                            setVrfpago(itf.vrfpago + DiferenciaVrfpago, itf, true);
                        }
                        else
                        {
                            setVrfpago(Math.Abs(saldo), itf, true);
                        }
                    }

                    // Setting the due date to the start date recomputes plazo from that date
                    // through the Fechaven branch.
                    setFechaVencimiento(this.FechaInicioParaVencimiento, itf, true);
                }
            }
            SetTerceroItfpago(fp.tercero, itf);
            this.CalculoHorizontaItfpago(itf, CampoPriorizadoItfpago.Ninguno);
        }

        public itfpago RedondearVrFpago(itfpago itf)
        {
            if (itf.fpago.redondefectifpago == null)
            {
                return null;
            }

            // Only payment lines with tipopago 1 and a rounding payment method are rounded. Any
            // other line returns null and is left unchanged.
            if (itf.fpago.tipopago == 1 && itf.fpago.redondefectifpago != null)
            {
                var redondefectiFp = itf.fpago.redondefectifpago;

                //Comprueba si ya se aplicaron ajustes por redondeo para ese efectivo
                var itAjusteRedondeo = Itfpagos.SingleOrDefault(t => t.fpago.codigo == redondefectiFp.codigo);
                var valorRedondeado = (decimal)MatheUtility.RoundCustom(itf.vrfpago, Convert.ToInt32(redondefectiFp.redondefectifactor), redondefectiFp.redondefectimetodo);
                // The difference is the original amount minus the rounded one. Example: if
                // RoundCustom turns 10,030 into 10,000, the difference is 30 and it goes to the
                // adjustment line.
                var diferenciaRedon = itf.vrfpago - valorRedondeado;
                if (diferenciaRedon != 0 || itAjusteRedondeo != null)
                {
                    // An existing adjustment line is overwritten with the new difference, not
                    // added to. When the difference is zero it is set to 0 and kept.
                    if (itAjusteRedondeo != null)
                    {
                        //Si ya existía mantiene la misma forma de pago
                        setVrfpago(diferenciaRedon, itAjusteRedondeo);
                    }
                    if (diferenciaRedon != 0)
                    {
                        // This assigns the rounded amount directly and bypasses setVrfpago, so no
                        // recalculation or total notification happens for this line.
                        itf.vrfpago = valorRedondeado;

                        //Coloca el valor de la diferencia en el efectivo de redondeo
                        if (itAjusteRedondeo == null)
                        {
                            itAjusteRedondeo = AdicionarItfpago(redondefectiFp, diferenciaRedon);
                        }
                    }
                }
                // This returns the adjustment line, or null when there was no difference and no
                // earlier adjustment line.
                return itAjusteRedondeo;
            }
            return null;
        }

        public void setVrfpago(decimal valor, itfpago itf, bool totalizar = true)
        {

            // An unchanged value returns early, so no recalculation or totals event fires.
            if (itf.vrfpago == valor)
            {
                return;
            }
            itf.vrfpago = valor;
            if (!TipDoc.aplicatasacambio)
            {
                // Without an exchange rate a foreign amount has no meaning, so it is cleared
                // whenever the local one is set.
                itf.vrfpagoex = null;
            }
            this.CalculoHorizontaItfpago(itf, CampoPriorizadoItfpago.Vrfpago, totalizar);
        }
        public void setVrfpagoEx(decimal valor, itfpago itf, bool totalizar = true)
        {
            itf.vrfpagoex = valor;
            // The local amount is zeroed and then rebuilt from the foreign one in
            // CalculoHorizontaItfpago.
            itf.vrfpago = 0;
            this.CalculoHorizontaItfpago(itf, CampoPriorizadoItfpago.Vrfpagoex, totalizar);
        }
        public void setPdtocond(decimal valor, itfpago itf, bool totalizar = true)
        {
            itf.pdtocond = valor;
            this.CalculoHorizontaItfpago(itf, CampoPriorizadoItfpago.Ninguno, totalizar);
        }
        public void setPlazo(int plazo, itfpago itf, bool totalizar = true)
        {
            itf.plazo = plazo;
            this.CalculoHorizontaItfpago(itf, CampoPriorizadoItfpago.Plazo, totalizar);
        }
        public void setFechaVencimiento(DateTime? fechaven, itfpago itf, bool totalizar = true)
        {
            itf.fechaven = fechaven;
            this.CalculoHorizontaItfpago(itf, CampoPriorizadoItfpago.Fechaven, totalizar);
        }

        public void SetVoucherItfpago(string numvoucher, itfpago itf)
        {
            itf.voucher = numvoucher;
        }
        public void SetDocAfectaItfpago(int docrelaID, string cuotadocr, itfpago itf)
        {
            itf.docrelaID = docrelaID;
            itf.cuotadocr = cuotadocr;
        }

        public void SetTerceroItfpago(tercero terce, itfpago itf)
        {
            itf.tercero = terce;
        }

        #endregion


        /// <summary>
        /// Metodo que recalcula todas las fechas de vencimiento de las formas de pago
        /// cuando cambia fecha/fecha de entrega de la factura
        /// </summary>
        public void RecalcularFechaVencimientoTodo()
        {            
            foreach (var itf in Itfpagos)
            {
                // Lines are recalculated with totalizar false and notified once at the end, so
                // listeners get a single event.
                CalculoHorizontaItfpago(itf, CampoPriorizadoItfpago.Plazo, false);
            }
            this.CalculoVerticalItfpago();
        }

        /// <summary>
        /// Sobreescribir este metoodo en los padres para todos los cambios que tengan que ver al momento de
        /// cambiar algo que repercuta en los calculos del itfpago
        /// </summary>
        public virtual void RecalcItfFpago()
        {
            // The single line is synced only when there is exactly one payment line. With several
            // lines the split is left to the user.
            if (Itfpagos.Count() == 1)
            {
                var itf = Itfpagos.SingleOrDefault();

                if (TipDoc.aplicatasacambio)
                {
                    // With an exchange rate the foreign total is copied and the local amount
                    // zeroed directly, with no recalculation or notification.
                    itf.vrfpagoex = Documento.vrtotalextranjero;
                    itf.vrfpago = 0;
                }
                else
                {
                    setVrfpago(Documento.vrtotal, itf);
                }
            }
        }
        #endregion

        #region Estructuras para la coleccion itcontab
        /// <summary>
        ///  Este valor es el que se usa para mostrar los totales en el formulario cuando
        /// > 0 Se colocan totales debito
        /// < 0 Se colocan totales credito
        /// 
        /// Los ajustes pueden derivar los totales tambien
        /// </summary>
        public decimal TotalContab { get; set; }
        /// <summary>
        /// Metodo usado cuando se quieran hacer pruebas regV7
        /// </summary>
        public decimal TotalLocal { get; set; }
        /// <summary>
        /// Metodo para control de valores alternos, como lo son el aui y el iva 
        /// Esete existe para cuando el usuario desea ingresar a los valores externos
        /// </summary>
        public decimal? valorAlterno { get; set; }
        /// <summary>
        /// Este valor  indica la diferencia cuando hay diferencias de dolares
        /// </summary>
        public decimal DiferenciaContab
        {
            // This property is stored on the document itself, so both vertical calculations
            // overwrite it.
            get { return Documento.vrdifcontabmanual; }
            set
            {
                if (value != Documento.vrdifcontabmanual)
                {
                    Documento.vrdifcontabmanual = value;
                }
            }
        }

        /// <summary>
        /// Sólo se usa para las diferencias contables en USD si es que las hay
        /// </summary>
        public decimal DiferenciaContabEx { get; set; }
        public TipoDiferenciaItcontabEnum TipoDiferencia { get; set; }
        public TipoTotalContable TipoTotalContab { get; set; }
        public bool HayDiferenciaContabAreaDatos { get; set; }
        public string mensajestadocontab { get; set; }

        //Este atributo indica a solicitud de los documentos que el atributo reqtercero no debe ser validado en ninguna circunstancia
        //por ejemplo notas bancarias
        public bool NoValidarAtributosCuenta { get; set; }

        public event Action<AgregaItcontabEventArgs> ItcontabAgregado;
        public void OnItcontabAgregado(AgregaItcontabEventArgs e)
        {
            if (ItcontabAgregado != null)
            {
                ItcontabAgregado(e);
            }
        }

        /// <summary>
        /// Adiciona un item contable asociado al documento
        /// </summary>
        /// <param name="itc"></param>
        public void AdicionarItc(itcontab itc, bool isBulkImportOperation = false)
        {
            if (Itcontabs.Contains(itc))
                return;

            if (itc.orden == 0)
            {
                int newOrden = Itcontabs.Any() ? Itcontabs.Max(its => its.orden) : 0;
                itc.orden = newOrden + 1;
            }
            Documento.itcontabs.Add(itc);

            // Navigation properties are loaded when only their IDs are set, so later code such as
            // ProcesarCuenta can read itc.cuenta.
            if (!string.IsNullOrEmpty(itc.cuentaID) && itc.cuenta == null)
                itc.cuenta = UoWEF.CuentaRepo.GetById(itc.cuentaID);

            if (!string.IsNullOrEmpty(itc.terceroID) && itc.tercero == null)
                itc.tercero = UoWEF.TerceroRepo.GetById(itc.terceroID);

            if (!string.IsNullOrEmpty(itc.ccostoID) && itc.ccosto == null)
                itc.ccosto = UoWEF.CCostoRepo.GetById(itc.ccostoID);

            if (itc.docrelaID.HasValue && itc.docrelaID != 0 && itc.documentorela == null)
                itc.documentorela = UoWEF.DocumentoRepo.GetById(itc.docrelaID);

            // The area is always loaded by areadatosID when missing, so areadatosID must point to
            // an existing area.
            if (itc.areadatos == null)
                itc.areadatos = UoWEF.AreaDatosRepo.GetById(itc.areadatosID);

            // Bulk imports skip the per-line event.
            if (!isBulkImportOperation)
                OnItcontabAgregado(new AgregaItcontabEventArgs(itc));
        }
        #region colocar valores itcontab

        public event EventHandler TotalContabChanged;
        protected virtual void OnTotalContabChanged()
        {
            if (TotalContabChanged != null)
                TotalContabChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Coloca la cuenta del itcontab
        /// </summary>
        /// <param name="itc"></param>
        /// <param name="cuenta"></param>
        public void SetCuenta(itcontab itc, cuenta cuenta)
        {
            itc.cuenta = cuenta;
            if (cuenta != null)
            {
                ProcesarCuenta(itc);
            }
        }

        /// <summary>
        /// Establece el valor del debito del itcontab
        /// </summary>
        /// <param name="valor"></param>
        /// <param name="itc"></param>
        public void setDebito(decimal valor, itcontab itc, bool totalizar = true)
        {
            itc.debito = valor;
            this.CalculoHorizontalItcontab(itc, CamposPriorizadosItcontab.Debito, totalizar);
        }
        public void setCredito(decimal valor, itcontab itc, bool totalizar = true)
        {
            itc.credito = valor;
            this.CalculoHorizontalItcontab(itc, CamposPriorizadosItcontab.Credito, totalizar);
        }
        /// <summary>
        /// Coloca el valor externo en el itcontab
        /// </summary>
        /// <param name="valorext"></param>
        /// <param name="itc"></param>
        public void setValorex(decimal valorext, itcontab itc, bool totalizar = true)
        {
            itc.valorex = valorext;
            itc.debito = 0;
            itc.credito = 0;
            // The sign of valorext picks the side; zero counts as credit. Example: 100 at
            // tasacambiof 3,950.25 gives a debit of 395,025.00, and -100 gives the same amount as
            // credit.
            this.CalculoHorizontalItcontab(itc, valorext > 0 ? CamposPriorizadosItcontab.DebitoEx : CamposPriorizadosItcontab.CreditoEx, totalizar);
        }
        public void setValorAlterno(decimal valor)
        {
            this.valorAlterno = valor;
            CalculoVerticalItcontab();
        }
        #endregion
        /// <summary>
        /// Procesa la cuenta seleccionada, para poner datos de manera automatica, basados en el valor de la cuenta
        /// 
        /// Se usa en la asignación directa de cuentas (SetCuenta) en evento en DetailRowEntering
        /// </summary>
        /// <param name="itc"></param>
        public void ProcesarCuenta(itcontab itc)
        {   
            // On cash receipts the collector and cost center are filled from the related document.
            // They are filled only when empty, so user entries are kept.
            if (TipDoc.clasedoc == ClasesComprobante.ReciboDeCaja.Codigo)
            {
                //Establece el vendedor por defecto a partir del documento relacionado con la forma de pago()
                if (string.IsNullOrEmpty(Documento.cobradorID))
                {
                    if (itc.docrelaID != null)
                    {
                        string vendedorID = OC.documento.Where(d => d.id == itc.docrelaID).Select(d => d.vendedorID).SingleOrDefault();
                        Documento.cobradorID = vendedorID;
                    }
                }
                //Establece el ccosto por defecto a partir del documento relacionado con la forma de pago
                if (string.IsNullOrEmpty(itc.ccostoID))
                {
                    if (itc.docrelaID != null)
                    {
                        itc.ccostoID = OC.documento.Where(d => d.id == itc.docrelaID).Select(d => d.ccostoID).SingleOrDefault();
                    }
                }
                if (string.IsNullOrEmpty(Documento.ccostoID))
                {
                    Documento.ccostoID = itc.ccostoID;
                }
            }
            //Ccosto de la cuenta
            if (itc.ccostoID == null)
            {
                if (itc.cuenta != null)
                {
                    if (itc.cuenta.reqcco == true)
                    {
                        itc.ccosto = Documento.ccosto;
                    }
                }
            }
            //Documento relacionado en documentorela_del cuenta
            if (itc.docrelaID == null && itc.cuentaID != null)
            {
                // This reads itc.cuenta whenever cuentaID is set, so the account entity must be
                // loaded first, as AdicionarItc does.
                if (itc.cuenta.reqdoc == true)
                {
                    itc.documentorela = Documento;
                }
            }
        }

        #region Codigo para las areadatos

        /// <summary>
        /// Coloca el valor de areadatos de manera manual por el usuario
        /// </summary>
        /// <param name="itc"></param>
        /// <param name="ad"></param>
        public void SetAreadatos(itcontab itc, areadatos ad)
        {
            itc.areadatos = ad;

        }


        /// <summary>
        /// Crea los items de ajuste interareas
        /// Siempre calcula interareas solo cuando es necesario lo crea y lo envia
        /// </summary>
        public void AjusteAutomaticoInterareas()
        {
            try
            {
                // Only lines with auto false are grouped, by area and account. A group whose debit
                // minus credit is zero needs no adjustment and is dropped.
                var agrupados = Itcontabs
                    .Where(itc => itc.auto == false)
                    .GroupBy(itc => new { itc.areadatosID, itc.cuentaID })
                    .Select(g => new { g, g.Key.areadatosID })
                    .Select(a => new { a, a.g.Key.cuentaID })
                    .Select(a => new { a, valajuste = a.a.g.Sum(itc => itc.debito - itc.credito) })
                    .Where(a => a.valajuste != 0)
                    .Select(a => new { a.a.a.g.Key.cuentaID, a.valajuste, a.a.a.areadatosID })
                    .ToList();

                List<itcontab> itcontabs = new List<itcontab>();

                if (agrupados.Any())
                {
                    // When CtaBalanceoInterad has no value, no adjustment lines are added at all.
                    if (ParametrosContables.CtaBalanceoInterad.Value != null)
                    {
                        var cta = ParametrosContables.CtaBalanceoInterad.Value;
                        foreach (var q in agrupados)
                        {
                            // ter is never assigned, so the adjustment lines always have no
                            // tercero.
                            string ter = null;
                            // The adjustment goes on the balancing account, on the opposite side,
                            // in the same area. Example: area 2, account X, debit 500 and credit
                            // 200 gives net 300, so the new line is a 300 credit in area 2.
                            var itc1 = (q.valajuste > 0) ?
                                                         new itcontab
                                                         {
                                                             cuentaID = cta,
                                                             terceroID = ter,
                                                             auto = false,
                                                             credito = Math.Abs(q.valajuste),
                                                             areadatosID = q.areadatosID
                                                         }
                                : new itcontab
                                {
                                    cuentaID = cta,
                                    terceroID = ter,
                                    auto = false,
                                    debito = Math.Abs(q.valajuste),
                                    areadatosID = q.areadatosID
                                };

                            if (string.IsNullOrEmpty(itc1.detalle))
                            {
                                // New lines never have a detalle, so this always runs. It uses the
                                // document observation cut with Left(300), or the fixed text when
                                // there is none.
                                itc1.detalle = !string.IsNullOrEmpty(Documento.observac) ? Documento.observac.Left(300) : @"INTERSEGMENTO";
                            }

                            // The new lines have auto false, so a later call groups them along
                            // with the rest.
                            itcontabs.Add(itc1);
                        }

                        // Lines are added sorted by area. AdicionarItc gives each one the next
                        // orden and raises ItcontabAgregado for it.
                        foreach (var item in itcontabs.OrderBy(t => t.areadatosID).ToList())
                        {
                            AdicionarItc(item);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error haciendo ajuste interáreas automatico", ex);
            }
        }

        #endregion
        #region Calculos
        public void CalculoHorizontalItcontab(itcontab it, CamposPriorizadosItcontab campoPriorizado = CamposPriorizadosItcontab.Ninguno, bool totalizar = true)
        {
            //Calcula campo debito externo y campo debito
            if (campoPriorizado == CamposPriorizadosItcontab.DebitoEx)
            {
                // For the debit case valorex is stored positive; for the credit case below it is
                // stored negative. A missing exchange rate yields 0.
                if (it.valorex < 0) { it.valorex = -it.valorex; }
                it.debito = Decimal.Round(it.valorex.GetValueOrDefault(0) * Documento.tasacambiof.GetValueOrDefault(0), 2);
                it.credito = 0;
            }
            //Calcula campo credito externo y campo credito
            if (campoPriorizado == CamposPriorizadosItcontab.CreditoEx)
            {
                if (it.valorex > 0) { it.valorex = -it.valorex; }
                it.credito = Math.Abs(Decimal.Round(it.valorex.GetValueOrDefault(0) * Documento.tasacambiof.GetValueOrDefault(0), 2));
                it.debito = 0;
            }

            // controles para cuando los valores no pueden ser negativos
            if (campoPriorizado == CamposPriorizadosItcontab.Debito)
            {
                // A negative entry is flipped to the same side. A nonzero amount clears the
                // opposite side, so setDebito(-50) gives debit 50 and credit 0. A zero amount
                // leaves the other side untouched.
                if (it.debito < 0) { it.debito = -it.debito; }
                if (it.debito != 0) { it.credito = 0; }
            }

            if (campoPriorizado == CamposPriorizadosItcontab.Credito)
            {
                if (it.credito < 0) { it.credito = -it.credito; }
                if (it.credito != 0) { it.debito = 0; }
            }
            if (totalizar)
                CalculoVerticalItcontab();

        }

        /// <summary>
        /// Este calculo se lanza también cuando se determina el valor de valorAlterno para tener en cuenta ese total en lblTotCont
        /// </summary>
        public void CalculoVerticalItcontab(bool notificarTotalChanged = true)
        {
            decimal totcont = 0;
            decimal totcont2 = 0;
            bool totalChanged = false;

            // DiferenciaContabEx is rebuilt on every call. It only adds valorex when the document
            // type uses an exchange rate.
            DiferenciaContabEx = 0;

            foreach (var it in Itcontabs)
            {
                if (it.valorex != null)
                {
                    if (it.valorex != 0 && this.TipDoc.aplicatasacambio)
                    {
                        DiferenciaContabEx += it.valorex.GetValueOrDefault();
                    }

                }
                totcont += it.debito;
                totcont2 += it.credito;

            }

            //Agrega el valor alterno
            if (valorAlterno != null)
            {
                // A positive valorAlterno counts as debit and a negative one as credit. Example:
                // debits 1,000, credits 400 and valorAlterno -100 give a credit total of 500, a
                // difference of 500 and "Total (DB)".
                totcont += (valorAlterno > 0) ? valorAlterno.Value : 0;
                totcont2 += (valorAlterno < 0) ? -valorAlterno.Value : 0;
            }

            // Math.Round with two decimals rounds halves to even, so 2.345 becomes 2.34.
            totcont = Math.Round(totcont, 2);
            totcont2 = Math.Round(totcont2, 2);

            //Cálculo total
            DiferenciaContab = totcont - totcont2;
            if (DiferenciaContab == 0)
            {
                mensajestadocontab = "Sumas iguales";
                // totalChanged is set only when the shown total or its side changes, so
                // TotalContabChanged does not fire on recalculations that change nothing.
                if (TotalContab != totcont || TipoDiferencia != TipoDiferenciaItcontabEnum.SumasIguales)
                    totalChanged = true;
                // With equal sums TotalContab is the debit total. Otherwise it is the absolute
                // difference, and TipoDiferencia tells which side.
                TotalContab = totcont;
                TipoDiferencia = TipoDiferenciaItcontabEnum.SumasIguales;
            }
            else if (DiferenciaContab > 0)
            {
                mensajestadocontab = "Total (DB)";
                if (TotalContab != Math.Abs(DiferenciaContab) || TipoDiferencia != TipoDiferenciaItcontabEnum.TotalDebito)
                    totalChanged = true;
                TotalContab = Math.Abs(DiferenciaContab);
                TipoDiferencia = TipoDiferenciaItcontabEnum.TotalDebito;
            }
            else if (DiferenciaContab < 0)
            {
                mensajestadocontab = "Total (CR)";
                if (TotalContab != Math.Abs(DiferenciaContab) || TipoDiferencia != TipoDiferenciaItcontabEnum.TotalCredito)
                    totalChanged = true;
                TotalContab = Math.Abs(DiferenciaContab);
                TipoDiferencia = TipoDiferenciaItcontabEnum.TotalCredito;
            }


            /*calculo de las diferencias de la tabla item contable*/
            var sumaDifItcontab = (from itc in Itcontabs
                                   where itc.areadatosID != Documento.areadatosID || this.TipDoc.clasedoc == ClasesComprobante.NotaDeContabilidad.Codigo
                                   group itc by itc.areadatosID into g
                                   select new
                                   {
                                       g,
                                       areadatosID = g.Key
                                   }
                                       into a
                                       select new
                                       {
                                           a,
                                           valor = a.g.Sum(itc => (itc.debito - itc.credito))
                                       }
                                           into t
                                           select new
                                   {
                                       t.a.areadatosID,
                                       t.valor
                                   }).ToList();

            if (sumaDifItcontab.Any(t => t.valor != decimal.Zero))
            {
                HayDiferenciaContabAreaDatos = true;
            }
            else
            {
                HayDiferenciaContabAreaDatos = false;
            }
            //Envía el evento de cambio de totales
            if (totalChanged && notificarTotalChanged)
                OnTotalContabChanged();
        }

        public void CalculoHorizTodoItcontab()
        {
            foreach (var it in Itcontabs)
            {
                CalculoHorizontalItcontab(it, CamposPriorizadosItcontab.Ninguno, false);
            }
            CalculoVerticalItcontab();
        }

        public void ValidarSumasIguales()
        {
            try
            {
                string cadena = "Se encontraron items contables sin valor.";
                // SaldosIniciales documents skip the per-area balance check but still go through
                // the total-type and empty-line checks.
                if (TipDoc.clasedoc != ClasesComprobante.SaldosIniciales.Codigo)
                {
                    var listItcontabsConDifAD = (from itc in Itcontabs
                                                 where itc.areadatosID != Documento.areadatosID || this.TipDoc.clasedoc == ClasesComprobante.NotaDeContabilidad.Codigo
                                                 group itc by itc.areadatosID into g
                                                 select new
                                                 {
                                                     g,
                                                     areadatosID = g.Key
                                                 } into a
                                                 select new
                                                 {
                                                     a,
                                                     valor = a.g.Sum(itc => (itc.debito - itc.credito))
                                                 } into t
                                                 select new
                                                 {
                                                     t.a.areadatosID,
                                                     t.valor
                                                 }).ToList().Where(s => s.valor != 0);

                    if (listItcontabsConDifAD.Any())
                    {
                        var areadatosIds = listItcontabsConDifAD
                            .Select(t => t.areadatosID)
                            .ToList();

                        // Area codes and names are read from the database only to build the error
                        // message.
                        var txtArea = OC.areadatos
                            .Where(ad => areadatosIds.Contains(ad.id))
                            .Select(ad => ad.codigo.ToString() + "-" + ad.nombre)
                            .ToArray();

                        string areasDescripcion = string.Join(",", txtArea);
                        throw new ERP.Core.Exceptions.TipoTotalContabException(
                                string.Format("No hay sumas iguales por [area de datos]. La diferencia está en las areas: {0}",
                                areasDescripcion));
                    }
                }

                // DiferenciaContab is read as last stored and is not recalculated here, so a
                // vertical calculation must run before this check.
                switch (TipoTotalContab)
                {
                    case TipoTotalContable.Igual:
                        if (DiferenciaContab != 0)
                        {
                            throw new ERP.Core.Exceptions.TipoTotalContabException(
                                string.Format("No hay sumas iguales. La diferencia corresponde a {0}",
                                DiferenciaContab.ToString(VariablesGlobales.FormatoNumerico2D)));
                        }
                        break;

                    case TipoTotalContable.Debito:
                        if (DiferenciaContab <= 0)
                        {
                            throw new ERP.Core.Exceptions.TipoTotalContabException("El total debe ser débito.");
                        }
                        break;

                    // IgualDebito accepts a zero or positive difference and rejects only a credit
                    // result. IgualCredito below is the mirror case.
                    case TipoTotalContable.IgualDebito:
                        if (DiferenciaContab != 0 && DiferenciaContab <= 0)
                        {
                            throw new ERP.Core.Exceptions.TipoTotalContabException("El total debe ser débito.");
                        }
                        break;

                    case TipoTotalContable.Credito:
                        if (DiferenciaContab >= 0)
                        {
                            throw new ERP.Core.Exceptions.TipoTotalContabException("El total debe ser crédito.");
                        }
                        break;

                    case TipoTotalContable.IgualCredito:
                        if (DiferenciaContab != 0 && DiferenciaContab >= 0)
                        {
                            throw new ERP.Core.Exceptions.TipoTotalContabException("El total debe ser crédito.");
                        }
                        break;
                }

                //Valida que los items tengan valores
                List<itcontab> listitsincontab = (from it in Itcontabs
                                                  where it.credito == 0 &&
                                                  it.debito == 0 && it.@base == 0
                                                  && (it.valorex ?? 0) == 0
                                                  select it).ToList();

                foreach (var it in listitsincontab.Take(4))
                {
                    cadena += " " + string.Format("cuenta:{0}, posicion: {1}", it.cuentaID, it.orden);
                }

                if (listitsincontab.Any())
                {
                    throw new ERP.Core.Exceptions.TipoTotalContabException(cadena);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #endregion

        #region Estructuras para la coleccion ittran

        /// <summary>
        /// Metodo para añadir un adicionar un ittran a ittrans
        /// Cuando se adiciona un itran, el documento cambia su valor total, por ende se calcula automaticamente
        /// las diferencias
        /// </summary>
        /// <param name="itt"></param>
        public void AddItTrans(ittran itt, bool totalizar = true)
        {
            if (ItTrans.Contains(itt))
            {

                return;
            }
            if (itt.orden == 0)
            {
                int newOrden = ItTrans.Any() ? ItTrans.Max(its => its.orden) : 0;
                itt.orden = newOrden + 1;
            }
            // The line's document is set before it is added, so it stays attached to this document
            // and can be removed later.
            itt.documento = Documento;
            // se debe asegurar que item quede atado la documento para poderlo despues borrar

            Documento.ittrans.Add(itt);

            OnDetailChanged(DetailChangeTypeOld.Added, itt);

            //Calcula total para los items nuevos si es necesario
            if (totalizar)
            {
                this.CalculoVerticalItTrans();
            }
        }


        /// <summary>
        /// Metodo que elimina un ittran dado su itran
        /// Cuando se elimina un ittrasn, el documento cambia su valor total, por ende se calcula automaticamente
        /// las diferencias
        /// </summary>
        /// <param name="it"></param>
        public void RemoveItTrans(ittran it)
        {
            if (it == null) { return; }

            // explicito para que automaticamente no elimine todo el documento asociado
            UoWEF.ItTranRepo.Remove(it);
            Documento.ittrans.Remove(it);

            OnDetailChanged(DetailChangeTypeOld.Removed, it);
            //Calcula total para los items nuevos si es necesario
            this.CalculoVerticalItTrans();
        }

        /// <summary>
        /// Metodo que crea una instancia de ittran y por defecto pone el atributo areadatos del ittran al areadatos del documento, 
        /// mas no enlaza ordenadamente el item
        /// </summary>
        /// <param name="totalizar"></param>
        /// <returns></returns>
        public ittran CreateItTrans(bool totalizar = true)
        {
            // The line only gets the document's area and tipomovcontable. It is not added to the
            // document, so AddItTrans must follow.
            ittran item = new ittran()
            {
                areadatosID = Documento.areadatosID.GetValueOrDefault(),
                tipomovcontable = true,
            };
            return item;
        }

        public List<AreaDatosResult> AreasDatosList
        {
            get
            {
                // The area list is read once and cached for the builder's lifetime, so areas
                // created later are not seen.
                if (_AreasDatosList == null)
                    _AreasDatosList = UoWEF.AreaDatosRepo.GetAreadatosResults();
                return _AreasDatosList;
            }
        }

        /// <summary>
        /// Calcula los campos de debito, crédito y total del objeto Documento
        /// </summary>
        public void CalculoVerticalItTrans()
        {
            decimal totdebito = 0;
            decimal totcredito = 0;
            this.TotalesDebito.Clear();
            this.TotalesCredito.Clear();
            foreach (ittran itt in ItTrans)
            {
                // The parent of the line's area is looked up, and the line's amounts are also
                // added under the parent's key.
                AreaDatosResult areaitad = this.AreasDatosList.FirstOrDefault(t => t.id == itt.areadatosID);
                AreaDatosResult areaitadParent = (areaitad == null) ? null : this.AreasDatosList.FirstOrDefault(t => areaitad.padreID.Equals(t.id));
                totdebito += itt.vrdebito;
                totcredito += itt.vrcredito;

                // Si la cuenta contrapartida != null, sumar el debito o credito contrario a su imputación normal
                // para que el balance cuadre bien
                if (itt.cuentacontrapID != null)
                {
                    if (itt.vrdebito > 0)
                    {
                        totcredito += itt.vrdebito;
                    }
                    else
                    {
                        totdebito += itt.vrcredito;
                    }
                }
                List<int> areasAcalcular = new List<int>();
                areasAcalcular.Add(itt.areadatosID);
                if (areaitadParent != null)
                {
                    areasAcalcular.Add(areaitadParent.id);
                }
                // Each area in the list gets the same amounts under the keys "debit_{id}" and
                // "credit_{id}". A key is created on first use and added to after that, so no
                // duplicate-key error is raised.
                foreach (int itt_areadatosID in areasAcalcular)
                {
                    //DEBITO
                    //Actualiza o añade el debito total por areadatos del ittran
                    if (!TotalesDebito.ContainsKey(string.Format("debit_{0}", itt_areadatosID)))
                    {
                        TotalesDebito.Add(string.Format("debit_{0}", itt_areadatosID), itt.vrdebito);
                    }
                    else
                    {
                        TotalesDebito[string.Format("debit_{0}", itt_areadatosID)] += itt.vrdebito;
                    }

                    //CREDITO
                    //Actualiza o añade el credito total por areadatos del ittran
                    if (!TotalesCredito.ContainsKey(string.Format("credit_{0}", itt_areadatosID)))
                    {
                        TotalesCredito.Add(string.Format("credit_{0}", itt_areadatosID), itt.vrcredito);
                    }
                    else
                    {
                        TotalesCredito[string.Format("credit_{0}", itt_areadatosID)] += itt.vrcredito;
                    }

                    //CONTRAPARTIDA PARA EL BALANCE
                    //Actualiza o añade el debito y credito total por areadatos de la contrapartida
                    if (itt.cuentacontrapID != null)
                    {
                        if (itt.vrdebito > 0)
                        {
                            if (!TotalesCredito.ContainsKey(string.Format("credit_{0}", itt_areadatosID)))
                            {
                                TotalesCredito.Add(string.Format("credit_{0}", itt_areadatosID), itt.vrdebito);
                            }
                            else
                            {
                                TotalesCredito[string.Format("credit_{0}", itt_areadatosID)] += itt.vrdebito;
                            }
                        }
                        else
                        {
                            if (!TotalesDebito.ContainsKey(string.Format("debit_{0}", itt_areadatosID)))
                            {
                                TotalesDebito.Add(string.Format("debit_{0}", itt_areadatosID), itt.vrcredito);
                            }
                            else
                            {
                                TotalesDebito[string.Format("debit_{0}", itt_areadatosID)] += itt.vrcredito;
                            }
                        }
                    }
                }
            }
            // Documento.vrtotal is the debit side only, contra amounts included. DiferenciaContab
            // writes Documento.vrdifcontabmanual, the same field CalculoVerticalItcontab writes,
            // so whichever ran last sets it.
            TotalDebito = totdebito;
            TotalCredito = totcredito;
            DiferenciaContab = totdebito - totcredito;
            Documento.vrtotal = totdebito;
        }


        

        /// <summary>
        /// Metodo que calcula valores por campos priorizados (Campos base)
        /// Deja calculado un documento
        /// </summary>
        /// <param name="it"> item de transaccion </param>
        /// <param name="campoPriorizado"> capo priorizado</param>
        /// <param name="totalizar"> Sirve para indicar si se totaliza o no</param>
        /// <param name="listparamcalc"> Sirve para pasar listas de datos para hacer cálculos de retenciones</param>
        public void CalculoHorizontalItTrans(ittran it, CamposPriorizadosItTrans campoPriorizado = CamposPriorizadosItTrans.Ninguno, bool totalizar = true, List<object> listparamcalc = null)
        {
            //Control de valores debito y credito no negativos
            if (campoPriorizado == CamposPriorizadosItTrans.VrDebito)
            {
                if (it.vrdebito < 0)
                {
                    it.vrdebito = -it.vrdebito;
                }
                if (it.vrdebito != 0)
                {
                    it.vrcredito = 0;
                }
            }

            if (campoPriorizado == CamposPriorizadosItTrans.VrCredito)
            {
                if (it.vrcredito < 0)
                {
                    it.vrcredito = -it.vrcredito;
                }
                if (it.vrcredito != 0)
                {
                    it.vrdebito = 0;
                }
            }

            //Control de reterefuente
            //retecalctipo
            if (campoPriorizado == CamposPriorizadosItTrans.Tarete || campoPriorizado == CamposPriorizadosItTrans.VrBase)
            {
                //recupera parametros de lista
                var Ftaretesearch = listparamcalc.OfType<ERP.Entities.DTO.Taxes.TaReteSearchDTO>().SingleOrDefault();
                var Ftercerosearch = listparamcalc.OfType<ERP.Entities.DTO.ThirdParty.TerceroSearchDTO>().SingleOrDefault();

                if (Ftaretesearch == null)
                {
                    it.vrdebito = 0;
                    it.vrcredito = 0;
                    it.vrbase = 0;
                    it.porcenimpuesto = 0;

                }
                if (Ftaretesearch != null)
                {
                    bool retetodo = false;
                    retetodo = (Ftercerosearch != null) ? Ftercerosearch.retetodo : false;

                    //validación particular colombiana para retefuente
                    it.vrdebito = 0;
                    it.vrcredito = ERP.Core.Taxes.ImpuestosUtil.GetVrTarete(Ftaretesearch, it.vrbase, retetodo);
                }
            }


            if (campoPriorizado == CamposPriorizadosItTrans.VrBaseParaDbCrImpuestoIncluido)
            {
                // Tax-included split: the tax is the net amount minus the base. Example: debit
                // 1,190 and base 1,000 give tax 190. The next case does the reverse: debit 1,190
                // and tax 190 give base 1,000.
                it.vrimpuesto = it.vrdebito - it.vrcredito - it.vrbase;
            }

            if (campoPriorizado == CamposPriorizadosItTrans.VrImpuestoParaDbCrImpuestoIncluido)
            {
                it.vrbase = it.vrdebito - it.vrcredito - it.vrimpuesto;
            }


            if (totalizar)
                CalculoVerticalItTrans();

        }
        #endregion






        #region Determinar resultados dados campos ittrans

        /// <summary>
        /// Establece el valor en debito en el item del documento, desde el front
        /// </summary> 
        public void ittran_setVrDebito(decimal valor, ittran itt, bool totalizar = true)
        {
            itt.vrdebito = valor;
            // With totalizar false the value is stored as given. The sign is not normalized and
            // the opposite side is not cleared.
            if (totalizar)
                CalculoHorizontalItTrans(itt, CamposPriorizadosItTrans.VrDebito, totalizar, null);
        }
        /// <summary>
        /// Establece el valor en Credito en el item del documento, desde el front
        /// </summary> 
        public void ittran_setVrCredito(decimal valor, ittran itt, bool totalizar = true)
        {
            itt.vrcredito = valor;
            if (totalizar)
                CalculoHorizontalItTrans(itt, CamposPriorizadosItTrans.VrCredito, totalizar, null);
        }
        /// <summary>
        /// Establece la cuenta del item del documento, desde el front
        /// </summary> 
        public void ittran_setCuenta(cuenta cuenta, ittran itt)
        {
            itt.cuenta = cuenta;
            CalculoHorizontalItTrans(itt, CamposPriorizadosItTrans.Ninguno, true);
        }
        public void ittran_setCuenta(string cuentaID, ittran itt)
        {
            itt.cuentaID = cuentaID;
            CalculoHorizontalItTrans(itt, CamposPriorizadosItTrans.Ninguno, true);
        }
        /// <summary>
        /// Establece la cuentacontrap del item del documento, desde el front
        /// </summary> 
        public void ittran_setCuentaContrap(cuenta cuenta, ittran itt)
        {
            itt.cuentacontrap = cuenta;
            CalculoHorizontalItTrans(itt, CamposPriorizadosItTrans.Ninguno, true);
        }
        public void ittran_setCuentaContrap(string cuentaID, ittran itt)
        {
            itt.cuentacontrapID = cuentaID;
            CalculoHorizontalItTrans(itt, CamposPriorizadosItTrans.Ninguno, true);
        }
        /// <summary>
        /// Establece el detalle del item del documento, desde el front
        /// </summary> 
        public void ittran_setDetalle(string detalle, ittran itt)
        {
            itt.detalle = detalle;
        }
        /// <summary>
        /// Establece el tercero del item del documento, desde el front
        /// </summary> 
        public void ittran_setTercero(string terceroID, ittran itt)
        {
            itt.terceroID = terceroID;
            CalculoHorizontalItTrans(itt, CamposPriorizadosItTrans.Ninguno, true);
        }
        /// <summary>
        /// Establece el valor de base del item del documento, desde el front
        /// </summary> 
        public void ittran_setVrBase(decimal valor, ittran itt, ERP.Entities.DTO.Taxes.TaReteSearchDTO taretesearch, ERP.Entities.DTO.ThirdParty.TerceroSearchDTO tercerosearch, bool totalizar = true)
        {
            itt.vrbase = valor;
            var listparamcalc = new List<object>();
            listparamcalc.Add(taretesearch);
            listparamcalc.Add(tercerosearch);
            CalculoHorizontalItTrans(itt, CamposPriorizadosItTrans.VrBase, totalizar, listparamcalc);
        }
        /// <summary>
        /// Establece el valor de base del item del documento para Dbcr, desde el front
        /// </summary> 
        public void ittran_setVrBaseParaDbCrImpuestoIncluido(decimal valor, ittran itt, bool totalizar = true)
        {
            itt.vrbase = valor;
            if (totalizar)
                CalculoHorizontalItTrans(itt, CamposPriorizadosItTrans.VrBaseParaDbCrImpuestoIncluido, totalizar, null);
        }
        public void ittran_setVrImpuestoParaDbCrImpuestoIncluido(decimal valor, ittran itt, bool totalizar = true)
        {
            itt.vrimpuesto = valor;
            if (totalizar)
                CalculoHorizontalItTrans(itt, CamposPriorizadosItTrans.VrImpuestoParaDbCrImpuestoIncluido, totalizar, null);
        }
        /// <summary>
        /// Establece el tarete del item del documento, desde el front
        /// </summary> 
        public void ittran_setTarete(ERP.Entities.DTO.Taxes.TaReteSearchDTO taretesearch, ERP.Entities.DTO.ThirdParty.TerceroSearchDTO tercerosearch, ittran itt)
        {
            itt.tareteID = taretesearch.codigo;
            itt.porcenimpuesto = taretesearch.porcentaje;
            var listparamcalc = new List<object>();
            listparamcalc.Add(taretesearch); listparamcalc.Add(tercerosearch);
            CalculoHorizontalItTrans(itt, CamposPriorizadosItTrans.Tarete, true, listparamcalc);
        }
        #endregion

        #region IDisposable Members

        private bool disposedValue = false;
        /// <summary>
        /// Permite descartar todos los recursos usados por las clases derivadas o implementadas por esta interfaz
        /// que no están relacionadas con la memoria.
        /// </summary>
        /// <param name="disposing">Permite indicar si debe hacer limpieza profunda o no</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Only references are dropped. The unit of work and context passed in are not
                    // disposed here.
                    _OC = null;
                    _documento = null;
                }

            }
            this.disposedValue = true;
        }

        public void Dispose()
        {
            // No cambiar este código. Colocar el código de limpieza en Dispose(bool disposing).
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
