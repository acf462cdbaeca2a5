using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Taxes;
using ERP.Entities.DTO.ThirdParty;
using Fennetix.Common.Core;
using Fennetix.Common.Data.Core.Repositories;
using Microsoft.EntityFrameworkCore;

namespace ERP.Core
{
    /// <summary>
    /// Base of the document builders: holds one document (documento) with its detail collections
    /// (items, payments, transactions, accounting lines), the company settings it works with, and
    /// the operations that keep the document's totals in step with its detail. Subclasses
    /// (sales, receipts, inventory notes, payroll, assets...) add the rules of their document class.
    /// A new document gets its type, date, data area and next number; a loaded one is read with its
    /// detail. The builder saves through the unit of work it was given (or a save manager).
    /// </summary>
    public abstract class DocumentBuilderBase : INotifyPropertyChanged, IDisposable
    {
        private documento documento;
        private Func<IUnitOfWork> delegateCreateUoW;

        #region Constructors

        /// <summary>New document of the given type.</summary>
        protected DocumentBuilderBase(IUnitOfWork uow, string tipodocID, string machineName, Func<IUnitOfWork> delegateCreateUoW = null)
        {
            Init(uow, delegateCreateUoW);
            MachineName = machineName;
            if (string.IsNullOrWhiteSpace(tipodocID)) throw new ArgumentNullException(nameof(tipodocID));
            var tp = LoadTipodoc(tipodocID) ?? throw new Exceptions.ValidationException($"No existe el tipo de documento '{tipodocID}'.");
            IsNewDocument = true;
            InitializeRepositories();
            InitializeDocumentBuilder();
            SetDocumento(NewDocumento(tp));
            DefaultValuesForNewDocument();
            // The new document belongs to the unit of work from the start: saving the unit of work
            // (or a save manager over it) inserts it with its detail.
            if (OC != null && OC.Entry(Documento).State == EntityState.Detached) OC.Set<documento>().Add(Documento);
        }

        /// <summary>Existing document read by id with its detail.</summary>
        protected DocumentBuilderBase(IUnitOfWork uow, int documentoID, Func<IUnitOfWork> delegateCreateUoW = null)
        {
            Init(uow, delegateCreateUoW);
            var doc = LoadDocumento(documentoID) ?? throw new Exceptions.ValidationException($"No existe el documento con id {documentoID}.");
            IsNewDocument = false;
            InitializeRepositories();
            InitializeDocumentBuilder();
            SetDocumento(doc);
        }

        /// <summary>Builder over a document the caller already has (new when its id is 0).</summary>
        protected DocumentBuilderBase(IUnitOfWork uow, documento doc, Func<IUnitOfWork> delegateCreateUoW)
        {
            Init(uow, delegateCreateUoW);
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            IsNewDocument = doc.id == 0;
            if (doc.tipodoc == null && !string.IsNullOrEmpty(doc.tipo)) doc.tipodoc = LoadTipodoc(doc.tipo);
            doc.terceroID1 ??= doc.tercero?.id;
            InitializeRepositories();
            InitializeDocumentBuilder();
            SetDocumento(doc);
        }

        /// <summary>Builder rebuilt from its elements (draft).</summary>
        protected DocumentBuilderBase(IUnitOfWork uow, DocumentBuilderElements elements)
        {
            Init(uow, null);
            if (elements == null) throw new ArgumentNullException(nameof(elements));
            Elements = elements;
            IsNewDocument = elements.IsNewDocument;
            MachineName = elements.MachineName;
            DocumentTempID = elements.DocumentTempID;
            DocumentTempDate = elements.DocumentTempDate;
            InitializeRepositories();
            InitializeDocumentBuilder();
            var doc = elements.Documento ?? NewDocumento(elements.Tipodoc ?? LoadTipodoc(elements.TipodocID));
            if (doc.tipodoc == null) doc.tipodoc = elements.Tipodoc ?? LoadTipodoc(elements.TipodocID ?? doc.tipo);
            doc.itarts = new List<itart>(elements.Itarts ?? doc.itarts?.ToList() ?? new List<itart>());
            doc.itfpagos = new List<itfpago>(elements.Itfpagos ?? doc.itfpagos?.ToList() ?? new List<itfpago>());
            SetDocumento(doc);
            // A new draft from the cache joins the unit of work as a new document does, before anything it refers to
            // is read again: the rows it refers to (key set) as they are, the document and its new rows to be inserted.
            if (OC != null && IsNewDocument && DocumentTempID != null) OC.Attach(doc);
            CurrentNewItfpago = elements.CurrentNewItfpago;
            LoadFromDocumentBuilderElements(elements);
        }

        /// <summary>Builder rebuilt from its serialized elements (see <see cref="Serialize"/>).</summary>
        protected DocumentBuilderBase(IUnitOfWork uow, string serializedDocument)
            : this(uow, DocumentBuilderSerialization.DeSerializeDocumentBuilder(serializedDocument))
        {
        }

        private void Init(IUnitOfWork uow, Func<IUnitOfWork> createUoW)
        {
            UOW = uow ?? throw new ArgumentNullException(nameof(uow));
            delegateCreateUoW = createUoW;
            EsCajaIndependiente = Pritetra.WelneDor.ERPApplication.IsStarted && Pritetra.WelneDor.ERPApplication.Current.EsCajaIndependiente;
        }

        /// <summary>Elements the builder was rebuilt from, or null.</summary>
        protected DocumentBuilderElements Elements { get; private set; }

        #endregion

        #region Unit of work, document and type

        /// <summary>Unit of work the builder reads and saves through.</summary>
        public IUnitOfWork UOW { get; private set; }

        /// <summary>The same unit of work as the ERP one (null when it is not).</summary>
        public UnitOfWorkEF UoWEF => UOW as UnitOfWorkEF;

        /// <summary>The ERP context of the unit of work.</summary>
        public ERPContext OC => UoWEF?.DC;

        /// <summary>
        /// Creates independent units of work (work that must commit apart). Without a delegate it
        /// is the unit of work's own creator, or else a new context with the same options (and the
        /// same user/enterprise settings) as the builder's; callers dispose what it returns, so it
        /// never hands back the builder's own unit of work.
        /// </summary>
        public Func<UnitOfWorkEF> DelegateCreateUoW
        {
            get
            {
                if (delegateCreateUoW == null) return UoWEF?.UnitOfWorkCreator ?? (OC == null ? null : CreateUoWOnSameOptions);
                if (delegateCreateUoW is Func<UnitOfWorkEF> f) return f;
                var d = delegateCreateUoW;
                return () => (UnitOfWorkEF)d();
            }
        }

        private UnitOfWorkEF CreateUoWOnSameOptions()
        {
            var options = (DbContextOptions)((Microsoft.EntityFrameworkCore.Infrastructure.IInfrastructure<IServiceProvider>)OC).Instance
                .GetService(typeof(Microsoft.EntityFrameworkCore.Infrastructure.IDbContextOptions));
            var context = new ERPContext(options);
            if (OC.AppDataAccessInfo != null) context.SetConfigAppDataAccess(OC.AppDataAccessInfo);
            return new UnitOfWorkEF(context);
        }

        public string MachineName { get; protected set; }

        public documento Documento => documento;

        public tipodoc TipDoc => documento?.tipodoc;

        /// <summary>Class of the document type (ClasesComprobante).</summary>
        protected ClaseComprobante InfoClaseDoc
        {
            get
            {
                if (TipDoc == null) throw new ApplicationException("No se puede obtener la clase de documento.");
                return ClasesComprobante.Coleccion.FirstOrDefault(c => c.Codigo == TipDoc.clasedoc)
                       ?? throw new ApplicationException($"Clase de documento desconocida: {TipDoc.clasedoc}");
            }
        }

        private empresa empresaCache;

        /// <summary>The company of the document.</summary>
        public empresa Empresa
        {
            get
            {
                if (empresaCache == null)
                {
                    var repo = UOW.Repo<empresa>();
                    int? id = documento?.empresaID;
                    empresaCache = (id.HasValue && id.Value != 0 ? repo.Get(e => e.id == id.Value) : null) ?? repo.GetQuery().FirstOrDefault();
                }
                return empresaCache;
            }
        }

        /// <summary>Payment line being entered by the user, not yet added to the document (the counterpart of CurrentNewItart).</summary>
        public itfpago CurrentNewItfpago { get; set; }

        /// <summary>True while the document has not been saved.</summary>
        public bool IsNewDocument { get; set; }

        /// <summary>Key of the draft copy of the builder (mobile sales app).</summary>
        public Guid? DocumentTempID { get; set; }

        public DateTime? DocumentTempDate { get; set; }

        /// <summary>The register works apart from the central database.</summary>
        public bool EsCajaIndependiente { get; set; }

        protected virtual tipodoc LoadTipodoc(string tipodocID)
        {
            if (string.IsNullOrEmpty(tipodocID)) return null;
            return UOW.Repo<tipodoc>().Get(t => t.codigo == tipodocID);
        }

        protected virtual documento LoadDocumento(int documentoID)
        {
            if (OC != null)
            {
                return OC.Set<documento>()
                    .Include(d => d.tipodoc)
                    .Include(d => d.itarts).ThenInclude(i => i.articulo).ThenInclude(a => a.grupoctas)
                    .Include(d => d.itfpagos)
                    .Include(d => d.ittrans)
                    .Include(d => d.itcontabs)
                    .FirstOrDefault(d => d.id == documentoID);
            }
            var doc = UOW.Repo<documento>().Get(d => d.id == documentoID);
            if (doc != null && doc.tipodoc == null) doc.tipodoc = LoadTipodoc(doc.tipo);
            return doc;
        }

        /// <summary>A new document of the type: type, class, data area, company, date and next number.</summary>
        protected virtual documento NewDocumento(tipodoc tp)
        {
            if (tp == null) throw new ArgumentNullException(nameof(tp));
            var now = DateTime.Now;
            var doc = new documento
            {
                tipodoc = tp,
                tipo = tp.codigo,
                tipodocID = tp.codigo,
                areadatosID = tp.areadatosID,
                empresaID = tp.empresaID,
                fecha = now.Date,
                fecsist = now,
                numero = FormatConsec(NextConsec(tp)),
                bodegaID = tp.bodegaID,
                ccostoID = tp.ccostoID,
                fpagoID = tp.fpagoID,
                listprecioID = tp.listprecioID,
                preconiva = tp.preconiva,
                logpcname = MachineName,
                logfecreo = now,
                logusucreo = UoWEF?.CurrentUser ?? Environment.UserName,
                EsNuevoDoc = true,
                itarts = new List<itart>(),
                itfpagos = new List<itfpago>(),
                ittrans = new List<ittran>(),
                itcontabs = new List<itcontab>(),
            };
            return doc;
        }

        /// <summary>Next number of the type: its consec, or one more than the highest number saved.</summary>
        protected virtual int NextConsec(tipodoc tp)
        {
            int consec = 0;
            var consecText = Convert.ToString(EntityMapper.Get(tp, "consec"), System.Globalization.CultureInfo.InvariantCulture);
            if (!string.IsNullOrWhiteSpace(consecText) && decimal.TryParse(consecText.Trim(), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var c)) consec = (int)c;
            var numeros = UOW.Repo<documento>().GetQuery(d => d.tipo == tp.codigo).Select(d => d.numero).ToList();
            int max = numeros.Select(n => int.TryParse(n, out var v) ? v : 0).DefaultIfEmpty(0).Max();
            return Math.Max(consec, max + 1);
        }

        /// <summary>Number of a document as text: ten digits, zero padded (longer numbers whole).</summary>
        public static string FormatConsec(int num) => num.ToString().PadLeft(10, '0');

        private void SetDocumento(documento doc)
        {
            documento = doc;
            doc.itarts ??= new List<itart>();
            doc.itfpagos ??= new List<itfpago>();
            doc.ittrans ??= new List<ittran>();
            doc.itcontabs ??= new List<itcontab>();
            if (Itarts != null) Itarts.CollectionChanged -= OnItartsCollectionChanged;
            Itarts = new ObservableCollection<itart>(doc.itarts.OrderBy(i => i.orden));
            Itarts.CollectionChanged += OnItartsCollectionChanged;
            doc.itarts = Itarts;
            Itfpagos = new ObservableCollection<itfpago>(doc.itfpagos.OrderBy(i => i.orden));
            doc.itfpagos = Itfpagos;
            ItTrans = new ObservableCollection<ittran>(doc.ittrans.OrderBy(i => i.orden));
            Itcontabs = new ObservableCollection<itcontab>(doc.itcontabs.OrderBy(i => i.orden));
            doc.itcontabs = Itcontabs;
            OnPropertyChanged(nameof(Documento));
        }

        /// <summary>Replaces the document the builder works on.</summary>
        public virtual void ReAsignarDocumento(documento doc)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            SetDocumento(doc);
        }

        #endregion

        #region Settings and repositories

        public SpecialCompanySettings ParametrosEspeciales { get; protected set; }
        public FiscalSettings ParametrosFiscales { get; protected set; }
        public AccountingCompanySettings ParametrosContables { get; protected set; }
        public PayRollSettings ParametrosNomina { get; protected set; }
        public POSCompanySettings ParametrosPOS { get; protected set; }
        public SalesCompanySettings SalesCompanySett { get; protected set; }
        public InventoryCompanySettings InventoryCompanySett { get; protected set; }

        public IRepository<documento> DocumentoRep { get; protected set; }
        public IRepository<cheque> ChequeRep { get; protected set; }

        /// <summary>Repositories of the builder; subclasses add theirs.</summary>
        public virtual void InitializeRepositories()
        {
            DocumentoRep = UOW.Repo<documento>();
            ChequeRep = UOW.Repo<cheque>();
        }

        /// <summary>
        /// Settings of the builder, read lazily from paramconfig through the unit of work. Called from
        /// the constructors before the document is set.
        /// </summary>
        public virtual void InitializeDocumentBuilder()
        {
            ParametrosEspeciales = new SpecialCompanySettings(UOW, null, false, false);
            ParametrosFiscales = new FiscalSettings(UOW, null, false, false);
            ParametrosContables = new AccountingCompanySettings(UOW, null, false, false);
            ParametrosNomina = new PayRollSettings(UOW, null, false, false);
            ParametrosPOS = new POSCompanySettings(UOW, null, false, false);
            SalesCompanySett = new SalesCompanySettings(UOW, null, false, false);
            InventoryCompanySett = new InventoryCompanySettings(UOW, null, false, false);
        }

        /// <summary>Values a new document takes from its type and the settings.</summary>
        public virtual void DefaultValuesForNewDocument()
        {
            if (Documento == null) return;
            if (string.IsNullOrEmpty(Documento.bodegaID) && InventoryCompanySett != null)
                Documento.bodegaID = TipDoc?.bodegaID ?? InventoryCompanySett.BodegaPrincipalID.Value;
        }

        #endregion

        #region Detail collections and events

        /// <summary>Items of the document (kept in step with Documento.itarts).</summary>
        public ObservableCollection<itart> Itarts { get; private set; }

        public ObservableCollection<itfpago> Itfpagos { get; private set; }

        public ObservableCollection<ittran> ItTrans { get; private set; }

        public ObservableCollection<itcontab> Itcontabs { get; private set; }

        private void OnItartsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Itarts_Changed(sender, e);

        /// <summary>Called when items are added to or removed from <see cref="Itarts"/>.</summary>
        protected virtual void Itarts_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Itarts));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>Raised when a detail row is added, removed or about to be.</summary>
        public event EventHandler<DetailChangedEventArgs> DetailChanged;

        public void OnDetailChanged(DetailChangeType type, object entity) => DetailChanged?.Invoke(this, new DetailChangedEventArgs(type, entity));

        /// <summary>Raised when the document total is recalculated.</summary>
        public event EventHandler TotalDocChanged;

        protected virtual void OnTotalDocChanged() => TotalDocChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>Raised when a payment value changes (value given).</summary>
        public event EventHandler<decimal> ValorFpagoCambia;

        protected virtual void OnValorFpagoCambia(decimal valor)
        {
            ValorFpagoCambia?.Invoke(this, valor);
            CalcularDiferenciaVrfpago();
        }

        #endregion

        #region Header fields

        public void SetCcosto(string ccostoID = null)
        {
            Documento.ccostoID = string.IsNullOrWhiteSpace(ccostoID) ? TipDoc?.ccostoID : ccostoID;
            OnPropertyChanged(nameof(Documento.ccostoID));
        }

        public virtual void SetBodegaDocumento(string? bodegaID = null)
        {
            Documento.bodegaID = string.IsNullOrWhiteSpace(bodegaID) ? (TipDoc?.bodegaID ?? Documento.bodegaID) : bodegaID;
            OnPropertyChanged(nameof(Documento.bodegaID));
        }

        public virtual void SetBodega2Documento(string bodegaID = null)
        {
            Documento.bodega2ID = bodegaID;
            OnPropertyChanged(nameof(Documento.bodega2ID));
        }

        public virtual void SetFecha(DateTime fecha)
        {
            Documento.fecha = fecha.Date;
            RecalcularFechasVencimiento();
            OnPropertyChanged(nameof(Documento.fecha));
        }

        public void SetFechaEntrega(DateTime? fecha)
        {
            Documento.fechaentrega = fecha;
            OnPropertyChanged(nameof(Documento.fechaentrega));
        }

        public void SetNumexterno(string numexterno) => Documento.numexterno = numexterno;

        public void SetObservacion(string observacion) => Documento.observac = observacion;

        public void SetObservacion2(string observacion) => Documento.observac2 = observacion;

        /// <summary>Number of the document (consecutive given by hand).</summary>
        public void SetConsec(int consec)
        {
            if (consec <= 0) throw new Exceptions.ValidationException("El número del documento debe ser mayor que cero.");
            Documento.numero = FormatConsec(consec);
        }

        #endregion

        #region Payments (itfpago)

        /// <summary>Document total minus the sum of its payments.</summary>
        public decimal DiferenciaVrfpago { get; protected set; }

        /// <summary>True: the payment difference is not recalculated (bulk changes).</summary>
        public bool NoCalcularDiferenciaFpago { get; set; }

        public decimal CalcularDiferenciaVrfpago()
        {
            if (NoCalcularDiferenciaFpago) return DiferenciaVrfpago;
            DiferenciaVrfpago = Documento.vrtotal - Itfpagos.Sum(f => f.vrfpago);
            OnPropertyChanged(nameof(DiferenciaVrfpago));
            return DiferenciaVrfpago;
        }

        /// <summary>Payment methods the document type admits (the sales ones for sales documents).</summary>
        public virtual List<fpago> GetValidFpagos()
        {
            var q = UOW.Repo<fpago>().GetQuery();
            return q.ToList();
        }

        /// <summary>New payment row (not yet added) with the given method.</summary>
        public itfpago CreateItfpago(string fpagoID = null)
        {
            var itf = new itfpago
            {
                documento = Documento,
                documentID = Documento.id,
                orden = Itfpagos.Any() ? Itfpagos.Max(f => f.orden) + 1 : 1,
                terceroID = Documento.terceroID1,
                ccostoID = Documento.ccostoID,
                areadatosID = Documento.areadatosID,
            };
            EntityMapper.Set(itf, "fechaven", Documento.fecha);
            if (!string.IsNullOrEmpty(fpagoID)) SetFpago(fpagoID, itf);
            return itf;
        }

        /// <summary>Adds a payment row to the document.</summary>
        public void AddItfpago(itfpago itf)
        {
            if (itf == null) throw new ArgumentNullException(nameof(itf));
            if (Itfpagos.Contains(itf)) return;
            itf.documento = Documento;
            if (itf.orden == 0) itf.orden = Itfpagos.Any() ? Itfpagos.Max(f => f.orden) + 1 : 1;
            Itfpagos.Add(itf);
            OnDetailChanged(DetailChangeType.Added, itf);
            CalcularDiferenciaVrfpago();
        }

        /// <summary>Adds a payment with the method and value (0: the pending difference).</summary>
        public itfpago AddItfpago(fpago fp, decimal valor = 0m)
        {
            var itf = CreateItfpago();
            if (fp != null)
            {
                itf.fpago = fp;
                itf.fpagoID = fp.codigo;
            }
            itf.vrfpago = valor != 0m ? valor : Documento.vrtotal - Itfpagos.Sum(f => f.vrfpago);
            AddItfpago(itf);
            return itf;
        }

        public void RemoveItfpago(itfpago itf, bool totalizar = true)
        {
            if (itf == null) return;
            OnDetailChanged(DetailChangeType.Deleting, itf);
            Itfpagos.Remove(itf);
            Documento.itfpagos.Remove(itf);
            if (itf.id != 0) UOW.Repo<itfpago>().Remove(itf);
            OnDetailChanged(DetailChangeType.Removed, itf);
            if (totalizar) CalcularDiferenciaVrfpago();
        }

        public void SetFpago(string fpagoID, itfpago itf)
        {
            var fp = string.IsNullOrEmpty(fpagoID) ? null : UOW.Repo<fpago>().Get(f => f.codigo == fpagoID)
                     ?? throw new Exceptions.ValidationException($"No existe la forma de pago '{fpagoID}'.");
            itf.fpago = fp;
            itf.fpagoID = fp?.codigo;
        }

        /// <summary>The payment method the caller already holds.</summary>
        public void SetFpago(fpago fp, itfpago itf)
        {
            itf.fpago = fp;
            itf.fpagoID = fp?.codigo;
        }

        /// <summary>
        /// Payment of a payment condition: the condition's method (read by fpagoID in this unit of work, else its fpago), the
        /// condition and its term (due date = document date + term); the value as in <see cref="AddItfpago(fpago, decimal)"/>.
        /// </summary>
        public itfpago AddItfpago(condipago cp, decimal valor = 0m)
        {
            if (cp == null) throw new ArgumentNullException(nameof(cp));
            var fp = string.IsNullOrEmpty(cp.fpagoID) ? cp.fpago : UOW.Repo<fpago>().Get(f => f.codigo == cp.fpagoID);
            var itf = AddItfpago(fp, valor);
            itf.condipagoID = cp.codigo;
            SetPlazofpago(cp.plazo, itf);
            return itf;
        }

        public void SetVrfpago(decimal valor, itfpago itf, bool totalizar = true)
        {
            itf.vrfpago = valor;
            if (totalizar) OnValorFpagoCambia(valor);
        }

        /// <summary>Term in days of the payment; its due date is the document date plus the term.</summary>
        public void SetPlazofpago(int plazo, itfpago itf)
        {
            if (plazo < 0) throw new Exceptions.ValidationException("El plazo no puede ser negativo.");
            itf.plazo = plazo;
            EntityMapper.Set(itf, "fechaven", Documento.fecha.AddDays(plazo));
        }

        protected void RecalcularFechasVencimiento()
        {
            foreach (var itf in Itfpagos) EntityMapper.Set(itf, "fechaven", Documento.fecha.AddDays(itf.plazo));
        }

        /// <summary>Checks one payment row: method given, value not negative.</summary>
        public virtual void ValidarItFpago(itfpago itf)
        {
            if (string.IsNullOrEmpty(itf.fpagoID)) throw new Exceptions.ValidationException("Falta la forma de pago.");
            if (itf.vrfpago < 0) throw new Exceptions.ValidationException("El valor de la forma de pago no puede ser negativo.");
        }

        /// <summary>The payment term of the customer: one payment for the pending value with the customer's term.</summary>
        public virtual void SetCondicionPagoCliente(tercero cliente, bool reemplazarFormasPago = true)
        {
            if (cliente == null) return;
            Documento.terceroID1 = cliente.id;
            if (!reemplazarFormasPago) return;
            condipago cp = string.IsNullOrEmpty(cliente.condipagoID) ? null : UOW.Repo<condipago>().Get(c => c.codigo == cliente.condipagoID);
            if (cp == null) return;
            foreach (var itf in Itfpagos.ToList()) RemoveItfpago(itf, false);
            var nuevo = AddItfpago(string.IsNullOrEmpty(cp.fpagoID) ? null : UOW.Repo<fpago>().Get(f => f.codigo == cp.fpagoID));
            SetPlazofpago(cp.plazo, nuevo);
        }

        /// <summary>Payment of the document type's default method for the whole total, when the document has none.</summary>
        public virtual void SetFormadePagoPredeterminada()
        {
            if (Itfpagos.Any() || string.IsNullOrEmpty(TipDoc?.fpagoID)) return;
            AddItfpago(UOW.Repo<fpago>().Get(f => f.codigo == TipDoc.fpagoID));
        }

        /// <summary>Financial discount of the payment terms (condipago.dtofin) over the document subtotal.</summary>
        public virtual void RecalcDtoFinanciero()
        {
            foreach (var itf in Itfpagos.Where(f => !string.IsNullOrEmpty(f.condipagoID)))
            {
                var cp = UOW.Repo<condipago>().Get(c => c.codigo == itf.condipagoID);
                if (cp == null) continue;
                itf.pdtocond = cp.dtofin;
                itf.vrdtocond = Math.Round(Documento.vrsubtotal * cp.dtofin / 100m, 2);
            }
        }

        #endregion

        #region Transactions (ittran)

        public ittran CreateItTrans(bool totalizar = true)
        {
            var itt = new ittran
            {
                documento = Documento,
                documentID = Documento.id,
                areadatosID = Documento.areadatosID ?? 0,
                terceroID = Documento.terceroID1,
                orden = ItTrans.Any() ? ItTrans.Max(t => t.orden) + 1 : 1,
            };
            AddItTrans(itt, totalizar);
            return itt;
        }

        public void AddItTrans(ittran itt, bool totalizar = true)
        {
            if (itt == null) throw new ArgumentNullException(nameof(itt));
            if (!ItTrans.Contains(itt))
            {
                itt.documento = Documento;
                ItTrans.Add(itt);
                Documento.ittrans.Add(itt);
                OnDetailChanged(DetailChangeType.Added, itt);
            }
            if (totalizar) CalculoVerticalItTrans();
        }

        public void RemoveItTrans(ittran itt)
        {
            if (itt == null) return;
            ItTrans.Remove(itt);
            Documento.ittrans.Remove(itt);
            if (itt.id != 0) UOW.Repo<ittran>().Remove(itt);
            OnDetailChanged(DetailChangeType.Removed, itt);
            CalculoVerticalItTrans();
        }

        /// <summary>Totals of the document: here those of its transactions; item documents total their items.</summary>
        public virtual void CalculoVertical() => CalculoVerticalItTrans();

        /// <summary>Totals of the transactions: the document total is the sum of debits (credits when larger).</summary>
        public virtual void CalculoVerticalItTrans()
        {
            decimal debito = ItTrans.Sum(t => t.vrdebito), credito = ItTrans.Sum(t => t.vrcredito);
            Documento.vrsubtotal = ItTrans.Sum(t => t.vrbase);
            Documento.vrtotal = Math.Max(debito, credito);
            OnTotalDocChanged();
        }

        public void SetItTranAreaDatos(int areadatosID, ittran itt) => itt.areadatosID = areadatosID;

        public void ittran_setVrDebito(decimal valor, ittran itt, bool totalizar = true)
        {
            itt.vrdebito = valor;
            if (valor != 0) itt.vrcredito = 0;
            if (totalizar) CalculoVerticalItTrans();
        }

        public void ittran_setVrCredito(decimal valor, ittran itt, bool totalizar = true)
        {
            itt.vrcredito = valor;
            if (valor != 0) itt.vrdebito = 0;
            if (totalizar) CalculoVerticalItTrans();
        }

        public void ittran_setCuenta(cuenta cuenta, ittran itt)
        {
            itt.cuenta = cuenta;
            itt.cuentaID = cuenta?.codigo;
        }

        public void ittran_setCuenta(string cuentaID, ittran itt) => itt.cuentaID = cuentaID;

        public void ittran_setCuentaContrap(cuenta cuenta, ittran itt) => EntityMapper.Set(itt, "cuentacontrapID", cuenta?.codigo);

        public void ittran_setCuentaContrap(string cuentaID, ittran itt) => EntityMapper.Set(itt, "cuentacontrapID", cuentaID);

        public void ittran_setDetalle(string detalle, ittran itt) => itt.detalle = detalle;

        public void ittran_setTercero(string terceroID, ittran itt) => itt.terceroID = terceroID;

        /// <summary>Withholding of the row: rate of the withholding, amount over the base when it reaches the minimum.</summary>
        public void ittran_setTarete(TaReteSearchDTO tarete, TerceroSearchDTO tercero, ittran itt)
        {
            itt.tareteID = tarete?.codigo;
            itt.porcenimpuesto = tarete?.porcentaje ?? 0m;
            if (tercero != null) itt.terceroID = tercero.id;
            itt.vrimpuesto = Math.Round(itt.vrbase * itt.porcenimpuesto / 100m, 2);
        }

        public void ittran_setVrBase(decimal valor, ittran itt, TaReteSearchDTO tarete, TerceroSearchDTO tercero, bool totalizar = true)
        {
            itt.vrbase = valor;
            ittran_setTarete(tarete, tercero, itt);
            if (totalizar) CalculoVerticalItTrans();
        }

        /// <summary>Debit or credit value that includes the tax: splits it into base and tax with the row's rate.</summary>
        public void ittran_setVrBaseParaDbCrImpuestoIncluido(decimal valor, ittran itt, bool totalizar = true)
        {
            itt.vrbase = Math.Round(valor / (1 + itt.porcenimpuesto / 100m), 2);
            itt.vrimpuesto = valor - itt.vrbase;
            if (totalizar) CalculoVerticalItTrans();
        }

        /// <summary>Tax value of a row whose debit/credit includes the tax: the base is what remains.</summary>
        public void ittran_setVrImpuestoParaDbCrImpuestoIncluido(decimal valor, ittran itt, bool totalizar = true)
        {
            decimal total = itt.vrbase + itt.vrimpuesto;
            itt.vrimpuesto = valor;
            itt.vrbase = total - valor;
            if (totalizar) CalculoVerticalItTrans();
        }

        #endregion

        /// <summary>True when the payroll line hangs from the other one (itnomipadreID).</summary>
        public bool EsItemAsociado(itnomi padre, itnomi item) => padre != null && item != null && !ReferenceEquals(padre, item) && item.itnomipadreID == padre.id && padre.id != 0;

        #region Validation, save, serialization

        /// <summary>Checks the document before saving; subclasses add their rules.</summary>
        public virtual Task Validate(bool isCopied = false)
        {
            if (Documento == null) throw new Exceptions.ValidationException("No hay documento.");
            if (TipDoc == null) throw new Exceptions.ValidationException("El documento no tiene tipo.");
            if (string.IsNullOrWhiteSpace(Documento.numero)) throw new Exceptions.ValidationException("El documento no tiene número.");
            if (Documento.fecha == default) throw new Exceptions.ValidationException("El documento no tiene fecha.");
            if (validarItFpagos)
                foreach (var itf in Itfpagos) ValidarItFpago(itf);
            return Task.CompletedTask;
        }

        private bool validarItFpagos = true;

        /// <summary>Validates and saves the document through the save manager (numbering, processes, log).</summary>
        public virtual async Task<bool> SaveDocumentAsync(IDocSaveManager saveManager)
        {
            if (saveManager == null) throw new ArgumentNullException(nameof(saveManager));
            await Validate();
            PrepararParaGuardar();
            bool ok = await saveManager.SaveDocumentAsync(IsNewDocument);
            if (ok) IsNewDocument = false;
            return ok;
        }

        /// <summary>
        /// Validates and saves the document through the save manager, passing the processes to run
        /// after the save, the SQL command to execute with it and the numbering (consecType). With
        /// getConsecutiveFromVirtualNum the number the document already shows (its virtual number) is
        /// kept as given (ConsecFueManual) instead.
        /// </summary>
        public virtual async Task<bool> SaveDocumentAsync(IDocSaveManager manager, List<proceso> procesos, DatosExtra.ConfiguracionComandoSQL configuracion,
            bool getConsecutiveFromVirtualNum = false, TipoConsecNuevoDoc consecType = TipoConsecNuevoDoc.ConsecAutomatico)
        {
            if (manager == null) throw new ArgumentNullException(nameof(manager));
            await Validate();
            PrepararParaGuardar();
            var tipoConsec = getConsecutiveFromVirtualNum && !string.IsNullOrWhiteSpace(Documento.numero) ? TipoConsecNuevoDoc.ConsecFueManual : consecType;
            bool ok = await manager.SaveDocumentAsync(IsNewDocument, tipoConsec, true, false, procesos, configuracion);
            if (ok) IsNewDocument = false;
            return ok;
        }

        /// <summary>
        /// Validates (the payment lines too, unless told; their difference with the total always) and saves the
        /// document through the unit of work.
        /// crearEnTransaccionSql: the save runs inside a database transaction.
        /// </summary>
        public virtual async Task<bool> SaveAsync(bool validateItFpago = true, bool crearEnTransaccionSql = true)
        {
            // the payment lines are not checked
            if (!validateItFpago) validarItFpagos = false;
            try { await Validate(); }
            finally { validarItFpagos = true; }
            PrepararParaGuardar();
            Fennetix.Common.Data.Core.Repositories.IDbTransaction tx = crearEnTransaccionSql ? UOW.BeginTransaction() : null;
            try
            {
                await UOW.SaveAsync();
                tx?.Commit();
            }
            catch
            {
                tx?.RollBack();
                throw;
            }
            finally
            {
                tx?.Dispose();
            }
            IsNewDocument = false;
            Documento.EsNuevoDoc = false;
            return true;
        }

        /// <summary>Order of the detail rows, audit fields and, for a new document, its place in the unit of work before saving.</summary>
        protected virtual void PrepararParaGuardar()
        {
            int orden = 1;
            foreach (var it in Itarts) { it.orden = orden++; it.documento = Documento; }
            orden = 1;
            foreach (var itf in Itfpagos) { itf.orden = orden++; itf.documento = Documento; }
            Documento.logfemodi = DateTime.Now;
            Documento.logpcnamemodi = MachineName;
            if (IsNewDocument)
            {
                Documento.logfecreo ??= DateTime.Now;
                Documento.logpcname ??= MachineName;
                if (DocumentoRep.GetRepositoryEntityState(Documento) != RepositoryEntityState.Added) DocumentoRep.Add(Documento);
            }
        }

        /// <summary>The elements that rebuild this builder (draft).</summary>
        public virtual DocumentBuilderElements CreateDocumentBuilderElements()
        {
            return new DocumentBuilderElements
            {
                DocumentTempID = DocumentTempID,
                DocumentTempDate = DocumentTempDate,
                TipodocID = TipDoc?.codigo ?? Documento?.tipo,
                Tipodoc = TipDoc,
                Documento = Documento,
                Itarts = Itarts.ToList(),
                Itfpagos = Itfpagos.ToList(),
                IsNewDocument = IsNewDocument,
                MachineName = MachineName,
                CurrentNewItfpago = CurrentNewItfpago,
            };
        }

        /// <summary>Takes back what the subclass keeps in the elements.</summary>
        protected virtual void LoadFromDocumentBuilderElements(DocumentBuilderElements elements)
        {
        }

        /// <summary>The builder as text (see <see cref="DocumentBuilderSerialization"/>).</summary>
        public string Serialize() => DocumentBuilderSerialization.SerializeDocumentBuilder(CreateDocumentBuilderElements());

        #endregion

        public virtual void Dispose()
        {
            if (Itarts != null) Itarts.CollectionChanged -= OnItartsCollectionChanged;
        }
    }

    /// <summary>Data of <see cref="DocumentBuilderBase.DetailChanged"/>.</summary>
    public class DetailChangedEventArgs : EventArgs
    {
        public DetailChangedEventArgs(DetailChangeType type, object entity)
        {
            ChangeType = type;
            Entity = entity;
        }

        public DetailChangeType ChangeType { get; }

        /// <summary>Type of the changed entity (itart, itfpago, ittran...).</summary>
        public Type EntityType => Entity?.GetType();
        public object Entity { get; }
    }

    /// <summary>Saves a document with its numbering, processes and log (implemented by the business layer).</summary>
    public interface IDocSaveManager
    {
        Task<bool> SaveDocumentAsync(
            bool EsNuevoDoc,
            TipoConsecNuevoDoc TipoConsec = TipoConsecNuevoDoc.ConsecAutomatico,
            bool ValidarExistLock = true,
            bool NoVerificarCaja = false,
            List<proceso> procesos = null,
            DatosExtra.ConfiguracionComandoSQL taskCommandParameter = null,
            bool creadoDesdeCajaPosIndependiente = false,
            logtransac logtranAdded = null,
            bool eliminarContratosNomina = false);
    }
}
