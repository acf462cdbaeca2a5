/*
 * Holds the state of a payments query screen. The constructor takes the EF context from the
 * injected unit of work and builds a PaymentsManager on it. LoadPaymentsResults forwards a set of
 * filters to that manager and publishes the returned list. Two helpers give the first and last day
 * of a date's month. Excel import opens a file, reads it through MetaItemIntegrationManager and
 * returns that manager.
 */
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.MVVM;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO;
using ERP.Entities.Results;
using ERP.Entities.Results.Payments;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ERP.Integration.Core;
using ERP.Core.IntegrationIO;


using System.Threading.Tasks;

namespace ERP.Sales.ViewModels
{
    public class PaymentsManagerViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// PaymentsManag is built on this context, and CleanChangeTrackerERPContext detaches
        /// entries from it.
        /// </summary>
        public readonly ERPContext OC;
        private readonly UnitOfWorkEF UoW;
        private readonly Func<UnitOfWorkEF> createUoW;
        #endregion
        #region MetodosManager
        public PaymentsManager PaymentsManag;
        public PaymentsManagerViewModel PaymentsManagerVM;
        #endregion
        #region Atributos
        /// <summary>
        /// Null until the first LoadPaymentsResults call.
        /// </summary>
        private List<PaymentsResult> _paymentsResults;
        #endregion
        #region Metodos
        public PaymentsManagerViewModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> createUoW)
        {
            this.UoW = UoW;
            this.createUoW = createUoW;
            // PaymentsManag is created right here, so queries can run as soon as the object
            // exists.
            OC = UoW.DC;
            UoW = new UnitOfWorkEF(OC);
            InitializePaymentsManager();
        }

        public void InitializePaymentsManager()
        {
            PaymentsManag = new PaymentsManager(OC);
        }
        #endregion
        #region

        public List<PaymentsResult> paymentsResults
        {
            get => _paymentsResults;
            set
            {
                _paymentsResults = value;
                OnPropertyChanged();
            }
        }


        public bool BusquedaExplicitaPorVendedor { get; set; }

        public PaymentsResult PaymentSeleccionadoResult { get; set; }
        #endregion

        #region Metodos
        public void CleanChangeTrackerERPContext()
        {
            // ToList snapshots the entries because detaching changes the tracker during
            // enumeration. All pending changes in the context are discarded.
            foreach (var entry in OC.ChangeTracker.Entries().ToList()) entry.State = EntityState.Detached;
        }

        /// <summary>
        /// Consulta de pagos con los filtros indicados
        /// </summary>
        /// <returns></returns>
        public async Task LoadPaymentsResults(
            DateTime? Perini
            , DateTime? Perfin
            , string cuentas
            , string terceros
            , string ccostos
            , string ciudades
            , string documentos
            , int? p1
            , int? p2
            , int? p3
            , int? p4
            , int? p5
            , bool? vencidas
            , bool? novencidas
            , bool? vercuota
            , int? dias
            , string tipolike
            , string areadatosID
            , string empresaID
            , bool? vercarterasuc
            , string asunto
            , string mensaje
            , string CuentaEmpresa
            , string ctaCR
            )
        {
            // The filters pass positionally in the same order as GetPaymentsResults' parameters,
            // and assigning the property raises its change notification.
            paymentsResults = await PaymentsManag.GetPaymentsResults(Perini, Perfin, cuentas, terceros, ccostos, ciudades, documentos, p1, p2, p3, p4, p5, vencidas, novencidas, vercuota, dias, tipolike, areadatosID, empresaID, vercarterasuc, asunto, mensaje, CuentaEmpresa, ctaCR);
            OnPropertyChanged(nameof(paymentsResults));
        }

        /// <summary>
        /// Este metodo trae la entidad fecha primer dia del mes
        /// </summary>
        public DateTime FechaPerfinPrimerDia(DateTime Perfin)
        {
            // Any date yields day 1 of its own month and year.
            return new DateTime(Perfin.Year, Perfin.Month, 1);
        }

        /// <summary>
        /// Este metodo trae la entidad fecha Ultimo dia del mes
        /// </summary>
        public DateTime FechaPerfinUltimoDiaMes(DateTime Perfin)
        {
            // DaysInMonth gives 28 to 31, including 29 for a leap-year February.
            return new DateTime(Perfin.Year, Perfin.Month, DateTime.DaysInMonth(Perfin.Year, Perfin.Month));
        }
        #endregion
        #region Excel
        public void ExportpaymentsResultsToExcel(string pathFileName)
        {
            using (FileStream fStream = new FileStream(pathFileName, FileMode.Create))
            {
                MetaItemIntegrationManager metasIntegration = new(UoW, createUoW);
            }
        }
        #endregion
        #region Excel

        public async Task<MetaItemIntegrationManager> ImportFromExcelAspaymentsResults(string pathFileName)
        {
            // FileMode.Open throws if the path does not exist, and the stream is closed when the
            // method returns.
            using (FileStream fStream = new FileStream(pathFileName, FileMode.Open))
            {
                MetaItemIntegrationManager metasIntegration = new(UoW, createUoW);

                var metaLoadedItems = await metasIntegration.ImportAsMetasItemResults(fStream);

                // Returns the integration manager that performed the read.
                return metasIntegration;

            }


        }
        #endregion


    }
}
