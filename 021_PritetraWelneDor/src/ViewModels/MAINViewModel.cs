/*
 * Holds the application's unit of work and a factory for new ones, and builds the document view
 * model for whichever document or document type is selected for editing. GetDocbaseViewModel reads
 * DocumentIDEdit and TipodocIDEdit. With no document ID it creates a new document of the selected
 * type; otherwise it loads the stored document with its details. Either way the result is kept in
 * BaseDocVM. LimpiarDocumento disposes that view model's data context and resets the selection, so
 * the next call starts afresh.
 */
using ERP;
using ERP.Constants;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Core;
using System;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.ViewModels
{
    public class MainViewModel : BindableUI
    {
        #region Campos y Propiedades

        /// <summary>
        /// Factory handed on to every view model and document built here, so each can create its
        /// own units of work.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW = null;
        public MainViewModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            UOW = UoW;
            DelegateCreateUoW = delegateCreateUoW;
        }

        public UnitOfWorkEF UOW { get; set; }

        public string VersionApp
        {
            get { return "1." + ERPGlobal.ERPVER; }
        }

        /// <summary>
        /// DocumentID seleccionado
        /// </summary>
        public int? DocumentIDEdit { get; set; }
        public string TipodocIDEdit { get; set; }
        public tipodoc TipodocEdit { get; set; }

         /// <summary>
        /// Limpia los cache del baseDoc Actual
        /// </summary>
        public void LimpiarDocumento()
        {
            if (BaseDocVM == null)
            {
                return;
            }
            // Disposes the data context of the document's own unit of work before the reference is
            // dropped; TipodocEdit is left as it is.
            BaseDocVM.UOW.DC.Dispose();
            BaseDocVM = null;
            DocumentIDEdit = null;
            TipodocIDEdit=null;
        }

        private DocumentBaseViewModel _BaseDocVM;
        /// <summary>
        /// Viewmodel base de una factura
        /// </summary>
        public DocumentBaseViewModel BaseDocVM
        {
            get { return _BaseDocVM; }
            set { _BaseDocVM = value; }
        }

        /// <summary>
        /// Obtiene el ViewModel de Document Base
        /// </summary>
        public async Task<DocumentBaseViewModel> GetDocbaseViewModel(string tipodocID = null)
        {
            // A null or empty argument keeps the previous TipodocIDEdit; the lookup below
            // uses TipodocIDEdit.
            if (!string.IsNullOrEmpty(tipodocID))
            {
                TipodocIDEdit = tipodocID;
            }
            DocumentBaseViewModel vmodel = null;
            if (DocumentIDEdit == null)
            {
                // New-document path: tipodoc.codigo is read directly, so TipodocIDEdit must
                // resolve to an existing type record.
                tipodoc tipodoc = UOW.TipoDocRepo.GetById(TipodocIDEdit);
                vmodel = new DocumentBaseViewModel(AssetDocumentFactory.Create(UOW, tipodoc.codigo, OSUtil.GetComputerName(), DelegateCreateUoW), DelegateCreateUoW);
            }
            else
            {
                var doc = await UOW.DocumentoRepo.GetAtfDocumentoConDetalles(DocumentIDEdit.Value);
                vmodel = new DocumentBaseViewModel(AssetDocumentFactory.Create(UOW, doc, DelegateCreateUoW), DelegateCreateUoW);
            }
            // Replaces BaseDocVM without disposing the previous one; LimpiarDocumento releases it.
            BaseDocVM = vmodel;
            return vmodel;
        }


        #endregion


        public DepreciationProcessViewModel GetDepreciationProcessViewModel()
        {
            DepreciationProcessViewModel depreciationProcessViewModel = new DepreciationProcessViewModel(this.UOW, DelegateCreateUoW);
        
                 return depreciationProcessViewModel;
        }  
    }
}
