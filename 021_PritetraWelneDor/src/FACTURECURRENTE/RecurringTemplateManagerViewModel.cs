/*
 * Screen-side state for browsing recurring billing templates, with work delegated to a
 * RecurringTemplateManager built from a unit of work. The view registers callbacks for progress,
 * completion and closing, and the view model fires them around each load. Initialize must run
 * before the filter properties or any load method are used, because it creates both the manager
 * and the bound list. Loading fills TemplateResults, which is a BindingList, so a grid bound to it
 * refreshes as rows are added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Fennetix.Common.Data.Core;
using Fennetix.Common.MVVM;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Helpers;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.RecurringBilling;
using ERP.Localization;
using Pritetra.WelneDor.DatosLinea;
using static ERP.Constants.EnumsERP;
using ERP.Sales;
using ERP.Sales.EnumsUI;
using ERPPagosPSE=ERP.WSGateways.ERPPagosPSE;
using Pritetra.WelneDor.Utilidades;

namespace Pritetra.WelneDor.FACTURECURRENTE
{
    public class RecurringTemplateManagerViewModel : ViewModelBase
    {
        #region public properties
        /// <summary>
        /// Set from the unit of work's DC in the constructor, so it shares that context.
        /// </summary>
        public ERPContext OC;
        #endregion

        #region private properties
        private UnitOfWorkEF UoW;
        /// <summary>
        /// Passed on to the manager, which can use it to create further units of work.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW;
        #endregion

        #region Actions
        public Action<PointsRedemptionBillingStatusView> ChangeViewCommand;
        public Action LoadTemplateCompleted;
        public Action LoadTemplateDetailsCompleted;
        /// <summary>
        /// The defaults let callers pass only the show flag and still get the stock caption and
        /// description.
        /// </summary>
        public delegate void ShowOperationProgressDeleg(bool show, string caption = "Por favor espere",
                    string description = "Realizando operación");
        public ShowOperationProgressDeleg ShowOperationProgress;
        public Action HideOperationProgress;
        public Action CloseForm;

        private bool _ColSelVisible;
        #endregion

        #region DataSource
        public PointsRedemptionBillingStatusView RedemptionBillingStatusView { get; set; }
        public RecurringTemplateManager RecurringTemplateManager { get; set; }

        public FavRecurrPlantillaResult CurrentTemplate { get; set; }
        public FavRecurrPlantillaDetalleResult CurrentTemplateDetail { get; set; }

        #region Filtros
        public DateTime? FiltroFechaEstadoDesde
        {
            get => RecurringTemplateManager.FiltroFechaEstadoDesde;
            set => RecurringTemplateManager.FiltroFechaEstadoDesde = value;
        }

        public DateTime? FiltroFechaEstadoHasta
        {
            get => RecurringTemplateManager.FiltroFechaEstadoHasta;
            set => RecurringTemplateManager.FiltroFechaEstadoHasta = value;
        }
        #endregion

        public bool ColSelVisible
        {
            get { return _ColSelVisible; }
            set
            {
                _ColSelVisible = value;
                OnPropertyChanged("ColSelVisible");
            }
        }

        public BindingList<FavRecurrPlantillaResult> TemplateResults { get; set; }
        #endregion

        public RecurringTemplateManagerViewModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> DelegateCreateUoW)
        {
            this.UoW = UoW;
            this.OC = UoW.DC;
            this.DelegateCreateUoW = DelegateCreateUoW;
        }

        /// <summary>
        /// Until this runs, RecurringTemplateManager and TemplateResults are null, so the date
        /// filters or LoadAllTemplateResults would throw.
        /// </summary>
        public void Initialize()
        {
            RecurringTemplateManager = new RecurringTemplateManager(UoW,DelegateCreateUoW);
            TemplateResults = new BindingList<FavRecurrPlantillaResult>();
        }

        public async Task LoadAllTemplateResults()
        {
            IsLoading = true;
            // The list is cleared before the fetch, so a failed load leaves it empty rather than
            // showing stale rows.
            TemplateResults.Clear();

            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Cargando datos");
                ColSelVisible = true;

                var templateResults =
                     await RecurringTemplateManager.GetTemplatesResults(RedemptionBillingStatusView);

                foreach (var item in templateResults)
                {
                    TemplateResults.Add(item);
                }

                IsLoading = false;
                // This callback is invoked without a null check, so the view must assign it before
                // loading.
                LoadTemplateCompleted();

            }
            catch (Exception ex)
            {
                // On failure the error is shown and the form closed; the finally block then hides
                // the progress indicator a second time.
                Messaging.ShowMsgException(ex, "Error cargando datos");
                HideOperationProgress();
                CloseForm();
            }
            finally
            {
                HideOperationProgress();
            }

        }

        public async Task LoadTemplateDetails(List<FavRecurrPlantillaResult> templateResults)
        {
            // Tracks whether this call raised IsLoading, so a flag already set by another caller
            // is left for that caller to clear.
            bool ownerIsLoading = false;
            if (!IsLoading)
            {
                IsLoading = true;
                ownerIsLoading = true;
            }

            await RecurringTemplateManager.GetTemplateDetailResults(templateResults);

            if (ownerIsLoading)
            { 
                IsLoading = false;
            }

            LoadTemplateDetailsCompleted();

        }

        /// <summary>
        /// Unlike LoadTemplateDetails, this sets and clears IsLoading unconditionally and fires no
        /// completion callback.
        /// </summary>
        public async Task ComandoCargarItemsPedido(List<FavRecurrPlantillaResult> templateResults)
        {
            IsLoading = true;
            await RecurringTemplateManager.GetTemplateDetailResults(templateResults);
            IsLoading = false;


        }
    }
}
