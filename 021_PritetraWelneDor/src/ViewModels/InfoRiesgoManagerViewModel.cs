/*
 * Loads one selected risk-information record into an observable list, builds a credit-bureau
 * report for it, creates or removes monthly route schedules, and writes two in-memory report lists
 * to files. Every operation works through the one injected unit of work and its repositories. Most
 * of them create a manager over that unit of work, let it make its changes, and then persist them
 * with BulkSaveChangesAsync. The caller must set InfoRiesgoSeleccionado before loading or
 * generating, and FechaMesPrimerDia before scheduling. RegistrosInformeDataCredito and
 * RegistrosInformeCifin must be filled before their export methods run.
 */
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.MVVM;
using ERP.Core;
using ERP.Core.Exceptions;
using ERP.Core.IntegrationIO;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Entities.Results.Sales.Route;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.ViewModels
{
    public class InfoRiesgoManagerViewModel : ViewModelBase
    {
        #region Propiedades       
        public inforiesgo InfoRiesgoSeleccionado { get; set; }
        public DateTime FechaMesPrimerDia { get; set; }
        public DateTime FechaInicialCalendario { get; set; }
        /// <summary>
        /// Computed on every read from FechaMesPrimerDia, so it follows any change to the month.
        /// </summary>
        public DateTime FechaFinalCalendario => FechaMesPrimerDia.FechaUltimoDia();
        /// <summary>
        /// Gives the abbreviated month name, a hyphen and the four-digit year, formatted with the
        /// current culture.
        /// </summary>
        public string NomMesAno => FechaMesPrimerDia.ToString("MMM-yyyy");
        public DateTime? FechaIniGrid;
        #endregion Propiedades

        public readonly UnitOfWorkEF UoWEF;
        public ObservableCollection<inforiesgo> InfoRiesgoResults { get; set; }
        /// <summary>
        /// Passed to the integration managers along with the shared unit of work.
        /// </summary>
        public Func<UnitOfWorkEF> CreateUoW;
        public List<DataCredito_Result> RegistrosInformeDataCredito;
        public List<InfRiesgoDet_Result> RegistrosInformeCifin;
        /// <summary>
        /// Holds the messages from the last RemoveAllRutaVenDetWithProgramacion call and is cleared
        /// at the start of each such call.
        /// </summary>
        public List<ValidationException> MessageValidationsRoutes { get; set; }

        public InfoRiesgoManagerViewModel(UnitOfWorkEF UoWEF, Func<UnitOfWorkEF> createUoW)
        {
            this.UoWEF = UoWEF;
            this.CreateUoW = createUoW;
            InfoRiesgoResults = new ObservableCollection<inforiesgo>();
            RegistrosInformeDataCredito = new List<DataCredito_Result>();
            RegistrosInformeCifin = new List<InfRiesgoDet_Result>();
            // Defaults to day 1 of the current local month, whatever today's day is.
            FechaMesPrimerDia = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            MessageValidationsRoutes = new List<ValidationException>();

        }


        public async Task LoadInfoRiesgoResults()
        {
            // The list is cleared before the null check, so with no selection it is left empty
            // rather than stale.
            InfoRiesgoResults.Clear();
            // With no selection the method returns after clearing the list, and no repository
            // query is made.
            if (InfoRiesgoSeleccionado == null) return;
            var _inforiesgo = await UoWEF.InfoRiesgoRepo.GetInfoRiesgoByID(InfoRiesgoSeleccionado.id);
            InfoRiesgoResults.Add(_inforiesgo);
            OnPropertyChanged(nameof(InfoRiesgoResults));
        }


        public async Task GenerateInfoRiesgo_DataCredito()
        {           
            UoWEF.RutaVenRepo.DetachEntries(null);
            var CentralesDeRiesgoMgr = new CentralesDeRiesgoManager(UoWEF);
            inforiesgo _inforiesgo = new inforiesgo();
            // Reads InfoRiesgoSeleccionado.id directly, so a selection is required before this
            // call.
            _inforiesgo = await UoWEF.InfoRiesgoRepo.GetInfoRiesgoByID(this.InfoRiesgoSeleccionado.id);
            await CentralesDeRiesgoMgr.GenerateDataCredito(_inforiesgo, true);            
            // Persists whatever the manager changed through the shared unit of work.
            await UoWEF.BulkSaveChangesAsync();         
        }

        public async Task GenerateProgramacion(List<rutavendet> rutaVenDets, bool detachEntries = true)
        {
            // The same flag both decides this detach and is passed on to the manager.
            if (detachEntries) UoWEF.RutaVenDetRepo.DetachEntries(null);
            var salesRouteManager = new SalesRouteManager(UoWEF);
            // FechaMesPrimerDia supplies the month for which schedules are generated.
            await salesRouteManager.GenerateProgramacionByRutaVenDet(rutaVenDets, FechaMesPrimerDia, detachEntries);
            await UoWEF.BulkSaveChangesAsync();
        }

        public async Task RemoveRutaVenDetWithProgramacion(RutaVenDetResult rutaVenDetResultToDelete)
        {
            var salesRouteManager = new SalesRouteManager(UoWEF);
            await salesRouteManager.RemoveRutaVenDetWithProgramacion(rutaVenDetResultToDelete);
            await UoWEF.BulkSaveChangesAsync();
        }

        /// <summary>
        /// Elimina la RutaVenDet y su programación relacionada de todos los registros de un Query.
        /// No debe tener relación con seguimientoruta.
        /// </summary>
        public async Task RemoveAllRutaVenDetWithProgramacion(List<RutaVenDetResult> rutasVenDetResultToDelete)
        {
            var salesRouteManager = new SalesRouteManager(UoWEF);
            List<seguimientoruta> error_seguimientoruta = await salesRouteManager.RemoveAllRutaVenDetWithProgramacion(rutasVenDetResultToDelete);
            // Messages are cleared only after the manager call returns, so they describe this run
            // alone.
            MessageValidationsRoutes.Clear();

            // Each returned seguimientoruta means a route definition is still linked to route
            // tracking. Each one becomes a validation message, and the method returns without
            // saving, so the caller must check MessageValidationsRoutes.
            if (error_seguimientoruta != null && error_seguimientoruta.Count > 0)
            {
                var salesRouteIntegrationManager = new SalesRouteIntegrationManager(UoWEF, CreateUoW);
                foreach (seguimientoruta _SegRut in error_seguimientoruta)
                {
                    var mensajeValidacion = new ValidationException($"La definición de ruta (rutavendet) {_SegRut.rutavenprogramacion.id} {_SegRut.rutavenprogramacion.rutavendet.tercero.nombrecompleto} tiene relación en seguimiento de ruta ID {_SegRut.id} {_SegRut.fechahora}");
                    MessageValidationsRoutes.Add(mensajeValidacion);
                }

                if (MessageValidationsRoutes.Count > 0)
                    return;
            }

            // Reached only when the manager returned null or an empty list.
            await UoWEF.BulkSaveChangesAsync();
        }

        public void ExportDataCreditoToExcel(string pathFileName)
        {
            // FileMode.Create replaces an existing file. The using block closes the stream even
            // when the export throws.
            using (FileStream Stream = new FileStream(pathFileName, FileMode.Create))
            {
                var infoRiesgoIntegrationManager = new InfoRiesgoIntegrationManager(UoWEF, CreateUoW);
                infoRiesgoIntegrationManager.ExportFromDataCreditoResults(Stream, RegistrosInformeDataCredito);
            }
        }

        /// <summary>
        /// Does the same as the DataCredito export but writes RegistrosInformeCifin through
        /// ExportFromCifinResults.
        /// </summary>
        public void ExportCifinToExcel(string pathFileName)
        {
            using (FileStream Stream = new FileStream(pathFileName, FileMode.Create))
            {
                var infoRiesgoIntegrationManager = new InfoRiesgoIntegrationManager(UoWEF, CreateUoW);
                infoRiesgoIntegrationManager.ExportFromCifinResults(Stream, RegistrosInformeCifin);
            }
        }

    }
}
