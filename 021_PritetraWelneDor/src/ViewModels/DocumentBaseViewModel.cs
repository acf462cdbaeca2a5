/*
 * Backs an editing screen for an asset document. It wraps the AssetDocument taken from the builder
 * it is given, mirrors each ittran line as an IttranViewModel, and preloads lookup lists that the
 * line view models read when their properties change. Adding and removing lines goes through this
 * class so that IttransVM and the document stay in step. When the document itself drops a line,
 * the DetailChanged handler removes the matching view model. Saving hands the document to a
 * DocSaveManager on the shared unit of work, then reloads task schedulers through a unit-of-work
 * factory.
 */
using Fennetix.Common.Core;
using ERP;
using ERP.Constants;
using ERP.Constants.Legacy;
using ERP.Core;
using ERP.DAL;
using ERP.Entities;
using ERP.Entities.DTO.Accounting;
using ERP.Entities.DTO.FixedAssets;
using ERP.Entities.DTO.ThirdParty;
using ERP.Entities.Results;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.ViewModels
{
    public class DocumentBaseViewModel : BindableUI
    {
        #region Atributos

        #region Objeto de datos

        /// <summary>
        /// Taken from the builder in the constructor; every repository lookup in this class goes
        /// through it.
        /// </summary>
        private ERP.DAL.Repositories.UnitOfWorkEF _UOW;
        public ERP.DAL.Repositories.UnitOfWorkEF UOW { get { return _UOW; } }

        #endregion

        #region DocBuilderBase

        /// <summary>
        /// Factory handed to ProcessTaskManager in SaveAsync, so scheduler loading gets its own
        /// units of work instead of reusing UOW.
        /// </summary>
        Func<ERP.DAL.Repositories.UnitOfWorkEF> DelegateCreateUoW;

        /// <summary>
        /// Held as AssetDocument: the constructor casts the builder, so any other
        /// DocumentBuilderBase subclass throws InvalidCastException there.
        /// </summary>
        private AssetDocument _DocBuilderBase;
        #endregion

        public List<AtfAssetSearchDTO> atfAssetSearchDTOs { get; set; }
        public List<KeyValuePair<int, string>> atfTiposTransaccion { get; set; }
        public List<CuentaSearchDTO> cuentasSearchDTOs { get; set; }
        /// <summary>
        /// Filled in the constructor as a separate list holding the same entries as
        /// cuentasSearchDTOs.
        /// </summary>
        public List<CuentaSearchDTO> cuentascontrapSearchDTOs { get; set; }
        public List<TerceroSearchDTO> tercerosSearchDTO { get; set; }
        public List<ERP.Entities.DTO.Taxes.TaReteSearchDTO> taretesSearchDTO { get; set; }

        private bool _grabandoDocumento = false;

        private int _areadatosID;
        public int AreaDatosID
        {
            get { return _areadatosID; }
            set
            {
                // The hook runs only on a real change; its own assignment back to AreaDatosID then
                // finds the value equal, so it does not loop.
                if (_areadatosID != value)
                {
                    _areadatosID = value;
                    OnAreaDatosChanged(value);
                }
            }
        }
        public int? revelacionID { get; set; }
        public List<AreaDatosResult> areasdatosList { get; set; } = new List<AreaDatosResult>();
        public revelacion revelacion { get; set; }
        public string TipoNumero
        {
            // The document's tipo and numero, joined by a single space.
            get { return Documento.tipo + " " + Documento.numero; }
        }

        public string FechaStr
        {
            // The month is abbreviated by the current culture, so the text depends on the UI
            // language.
            get { return Documento.fecha.ToString("dd MMM yyyy"); }
        }

		public bool ConsecManual
		{
			get { return AssetDoc.TipDoc.consecman; }
		}

		public bool GrabandoDocumento
        {
            get { return _grabandoDocumento; }
            set
            {
                _grabandoDocumento = value;
                this.OnPropertyChanged("GrabandoDocumento");
            }
        }

        #endregion

        #region Constructor

        public DocumentBaseViewModel(DocumentBuilderBase docBuilderBase, Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW)
        {
            // The unit of work is taken before anything else because each lookup below reads UOW.
            _UOW = (ERP.DAL.Repositories.UnitOfWorkEF)docBuilderBase.UOW;
                DelegateCreateUoW = delegateCreateUoW;
                _DocBuilderBase = (AssetDocument)docBuilderBase;
                // Mirrors the lines that already exist before the DetailChanged subscription at
                // the end, so these are not reported as additions.
                foreach (var imp in AssetDoc.ItTrans)
                {
                    IttransVM.Add(new IttranViewModel(AssetDoc, imp) {  DocBaseVM = this } );
                }

            atfAssetSearchDTOs = UOW.AtfActivoRepo.GetAtfAssetSearchDTOs();
            // Union removes duplicates: lines with accounts A and B and contra-account B ask for
            // {A, B} only.
            var cuentasIds = AssetDoc.ItTrans.Select(it => it.cuentaID).Union(AssetDoc.ItTrans.Select(it => it.cuentacontrapID)).ToList();
                cuentasSearchDTOs = UOW.CuentaRepo.GetCuentaSearchDTOs(cuentasIds);
                cuentascontrapSearchDTOs = cuentasSearchDTOs.ToList();
                var terceroIDs = AssetDoc.ItTrans.Select(it => it.terceroID).ToList();
                // Third parties are limited to the three class codes listed and to the ids found
                // on the lines.
                tercerosSearchDTO = UOW.TerceroRepo.GetTerceroSearchDTOs(null, new string[] { ClasesTerceroXAntiguoBorreme.Cliente.Codigo, ClasesTerceroXAntiguoBorreme.Vendedor.Codigo, ClasesTerceroXAntiguoBorreme.RepresentanteVendedor.Codigo },terceroIDs);
                foreach (var vm in IttransVM)
                {
                    if (!String.IsNullOrEmpty(vm.terceroID))
                    {
                        // SingleOrDefault throws if two entries share an id.
                        var tercero = tercerosSearchDTO.SingleOrDefault(t => t.id == vm.terceroID);
                        if (tercero != null)
                        {
                            // Display text is name, dash, id: name N with id 900 gives "N-900".
                            vm.NomTercero = tercero.nombrecompleto + "-" + tercero.id;
                        }
                    }
                }
                var tareteIDs = AssetDoc.ItTrans.Select(it => it.tareteID).ToList();
                taretesSearchDTO = UOW.TaReteRepo.GetTareteSearchDTOs(tareteIDs);
                // Pairs are sorted by display text, and each enum key is stored as its int value.
                atfTiposTransaccion = ConstantsHelper.GetDiccionario<atfTipoTransaccion>().OrderBy(kvx => kvx.Value).Select(kv => new KeyValuePair<int, string>((int)kv.Key, kv.Value)).ToList();
                areasdatosList = UOW.AreaDatosRepo.GetAreadatosResults();
                if(ERPApplication.Current.DataAreaDefaultForCurrentSession != null)
                {
                // Item1 is read with .Value, so a session default with no id raises
                // InvalidOperationException; setting it runs OnAreaDatosChanged.
                AreaDatosID = ERPApplication.Current.DataAreaDefaultForCurrentSession.Item1!.Value;
                }
            AssetDoc.DetailChanged += Document_DetailChanged;
        }
        #endregion

        #region Funciones
        public async Task SaveAsync()
        {
            DocSaveManager docSvrManager = new DocSaveManager(this.UOW, AssetDoc.Documento);

            // The document is saved before schedulers are reloaded, so the schedulers see the
            // saved state.
            await AssetDoc.SaveDocumentAsync(docSvrManager);

            ProcessTaskManager processManager = new ProcessTaskManager(DelegateCreateUoW, null);
            await processManager.LoadTasksSchedulers();
        }

		public void CancelDoc()
		{

		}

        public void SetNumeroDoc(int num)
        {
            // The number is stored in the form DocumentBuilderBase.FormatConsec gives it, not as
            // the raw integer.
            Documento.numero = DocumentBuilderBase.FormatConsec(num);
        }

        #endregion

        #region Métodos para entidades comunes

        public AssetDocument AssetDoc
        {
            get { return _DocBuilderBase; }
        }

        public documento Documento
        {
            get { return AssetDoc.Documento; }
        }

        #region IttranViewModel
        private ObservableCollection<IttranViewModel> _IttransViewModel;

        public ObservableCollection<IttranViewModel> IttransVM
        {
            get
            {
                // Created lazily on first read; the constructor's first Add is the read that
                // creates it.
                if (_IttransViewModel == null)
                {
                    _IttransViewModel = new ObservableCollection<IttranViewModel>();
                }
                return _IttransViewModel;
            }
        }
        #endregion

        #region ItcontabViewModel

        private ObservableCollection<ItcontabViewModel> _ItContabViewModel;

        public ObservableCollection<ItcontabViewModel> ItContabsViewModel
        {
            get
            {
                if (_ItContabViewModel == null)
                {
                    _ItContabViewModel = new ObservableCollection<ItcontabViewModel>();
                }
                return _ItContabViewModel;
            }
        }

        #endregion

        protected virtual void Document_DetailChanged(object sender, ERP.Core.DetailChangedEventArgs e)
        {
            // Changes to itfpago lines are ignored here.
            if (e.EntityType.Name == typeof(itfpago).Name) return;

            if (e.EntityType.Name == typeof(ittran).Name)
            {
                if (e.ChangeType == DetailChangeType.Added)
                {
                    var it = (ittran)e.Entity;
                    GetItTranVM(it);
                }
                // Lines the document removes on its own lose their view model here; if none
                // matches, nothing happens.
                if (e.ChangeType == DetailChangeType.Removed)
                {
                    var it = (ittran)e.Entity;
                    var itvm = GetItTranVM(it);
                    if (itvm != null)
                    {
                        IttransVM.Remove(itvm);
                    }
                }
            }
        }

        public IttranViewModel GetItTranVM(ittran it)
        {
            // Matches on the wrapped ittran object itself, and returns null when no view model
            // wraps it.
            return IttransVM.Where(ivm => ivm.Itemx == it).FirstOrDefault();
        }

        public void AdicionarItTran(IttranViewModel ittVM)
        {
			// The view collection is updated first and the document second; QuitarItTran keeps the
			// same order.
			IttransVM.Add(ittVM);
			AssetDoc.AddItTrans(ittVM.Itemx);
        }

		public void QuitarItTran(IttranViewModel ittvm)
		{
			IttransVM.Remove(ittvm);
			AssetDoc.RemoveItTrans(ittvm.Itemx);
		}

		public void QuitarTodoIttran()
		{
			// Iterates over a snapshot, because removing items from an ObservableCollection while
			// enumerating it throws.
			foreach (IttranViewModel ivm in IttransVM.ToList())
			{
				IttransVM.Remove(ivm);
				AssetDoc.RemoveItTrans(ivm.Itemx);
			}
		}

        public IttranViewModel CrearNuevoItTranVM()
		{
			// The new view model is not put in IttransVM; ConfirmarItTranVM or AdicionarItTran
			// must be called for that.
			ittran newittran = AssetDoc.CreateItTrans(true);
			var ittranvm = new IttranViewModel(AssetDoc, newittran) { DocBaseVM = this };
			// When the document has a third party, the new line starts with that party and the
			// same "name-id" display text.
			if (Documento.tercero != null)
			{
				ittranvm.terceroID = Documento.tercero.id;
				ittranvm.NomTercero = Documento.tercero.nombrecompleto + "-" + Documento.tercero.id;
			}
			return ittranvm;
		}

		public IttranViewModel CrearNuevoItTranActivoVM(long? activoID = null)
		{
			// Creates a line of type Adicion, optionally tied to an asset, and does not add its
			// view model to IttransVM.
			ittran newittran = AssetDoc.CreateItTransActivo(activoID, atfTipoTransaccion.Adicion);
			return new IttranViewModel(AssetDoc, newittran) { DocBaseVM = this };
		}

		public IttranViewModel CrearNuevoItTranActivoVM(ittran itt)
		{
			// Wraps an existing line without creating a new one in the document.
			return new IttranViewModel(AssetDoc, itt) { DocBaseVM = this };
		}

        public void ConfirmarItTranVM(IttranViewModel ittranVM)
        {
            // The Contains check keeps a confirmed line from being added to the collection and the
            // document twice.
            if (!IttransVM.Contains(ittranVM))
            {
                AdicionarItTran(ittranVM);
            }
        }

        protected virtual void OnAreaDatosChanged(int areadatosID)
        {
            // When reached from the AreaDatosID setter, the field already holds this value, so the
            // assignment is a no-op; overrides add behaviour.
            this.AreaDatosID = areadatosID;
        }
		public revelacion SetRevelacionDocumento(int revelacionID) 
		{
			// Only the first id given is kept: calling with 5 and then 7 loads revelacion 5 both
			// times.
			if (!this.revelacionID.HasValue) 
			{
				this.revelacionID = revelacionID;
			}
			revelacion = UOW.RevelacionRepo.GetById(this.revelacionID);
			// The loaded revelacion is linked to this document before it is returned.
			revelacion.documento = Documento; 

            return revelacion;
		}
        #endregion

    }
}
