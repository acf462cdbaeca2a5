/*
 * Backs a sales-route screen. It loads routes, their detail rows and the schedule for one calendar
 * month. It generates, removes, duplicates, imports and exports details through SalesRouteManager
 * and SalesRouteIntegrationManager. Every operation works on the single UoWEF passed in, and each
 * write operation ends with BulkSaveChangesAsync. Most methods read the selected route
 * (RutaVenResSeleccionada) and the month start (FechaMesPrimerDia). LoadRutaVenResults, which
 * selects the first route, therefore has to run before detail or schedule loading. The month
 * navigation methods only move the date, so callers reload afterwards.
 */
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.MVVM;
using Microsoft.EntityFrameworkCore;
using System;
using System.IO;
using System.Linq;

namespace Pritetra.WelneDor.ViewModels
{
    public class SalesRouteManagerViewModel : ViewModelBase
    {
        public readonly UnitOfWorkEF UoWEF;
        public Func<UnitOfWorkEF> CreateUoW;

        /// <summary>
        /// Route whose details and schedule are loaded. An id of 0 makes the parameterless
        /// GenerateProgramacion cover every route.
        /// </summary>
        public ERP.Entities.Results.Sales.Route.RutaVenResult RutaVenResSeleccionada { get; set; }

        /// <summary>
        /// First day of the displayed month; it is the lower bound of the schedule query and the
        /// start of generation.
        /// </summary>
        public DateTime FechaMesPrimerDia { get; set; }
        public DateTime FechaInicialCalendario { get; set; }
        /// <summary>
        /// Upper bound for the schedule query in LoadProgramacionResults and for route-level
        /// generation.
        /// </summary>
        public DateTime FechaFinalCalendario
        {
            get
            {
                return FechaMesPrimerDia.FechaUltimoDia();
            }
        }

        public string NomMesAno
        {
            get
            {
                // With no format provider the month abbreviation follows the current culture.
                return FechaMesPrimerDia.ToString("MMM-yyyy");
            }
        }

        public DateTime? FechaIniGrid;

        public SalesRouteManagerViewModel(UnitOfWorkEF UoWEF, Func<UnitOfWorkEF> createUoW)
        {
            this.UoWEF = UoWEF;
            this.CreateUoW = createUoW;

            RutaVenResults = new System.Collections.ObjectModel.ObservableCollection<ERP.Entities.Results.Sales.Route.RutaVenResult>();
            RutaVenDetResults = new System.Collections.ObjectModel.ObservableCollection<ERP.Entities.Results.Sales.Route.RutaVenDetResult>();
            RutaVenProgramacionResults = new System.Collections.ObjectModel.ObservableCollection<ERP.Entities.Results.Sales.Route.RutaVenProgramaResult>();

            // Starts on day 1 of the current month by the local clock.
            FechaMesPrimerDia = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            MessageValidationsRoutes = new System.Collections.Generic.List<ERP.Core.Exceptions.ValidationException>();
        }

        public void FechaMoverMesAnterior()
        {
            // Steps back one month; .Date drops any time part before the day is normalised.
            FechaMesPrimerDia = FechaMesPrimerDia.AddMonths(-1).Date.FechaConPrimerDia();
        }

        public void FechaMoverMesSiguiente()
        {
            FechaMesPrimerDia = FechaMesPrimerDia.AddMonths(1).Date.FechaConPrimerDia();
        }



        public System.Collections.ObjectModel.ObservableCollection<ERP.Entities.Results.Sales.Route.RutaVenDetResult> RutaVenDetResults
        {
            get;
            set;
        }

        public System.Collections.ObjectModel.ObservableCollection<ERP.Entities.Results.Sales.Route.RutaVenProgramaResult> RutaVenProgramacionResults
        {
            get;
            set;
        }

        public System.Collections.ObjectModel.ObservableCollection<ERP.Entities.Results.Sales.Route.RutaVenResult> RutaVenResults
        {
            get;
            set;
        }

        public System.Collections.Generic.List<ERP.Core.Exceptions.ValidationException> MessageValidationsRoutes
        {
            get; set;
        }

        public void LoadRutaVenResults()
        {
            // The same collection instance is cleared and refilled, so bindings to it stay valid.
            // The selection resets to the first route, or null when none come back.
            RutaVenResults.Clear();
            foreach (var rutavenResult in UoWEF.RutaVenRepo.GetRutasVentaResults())
            {
                RutaVenResults.Add(rutavenResult);
            }

            RutaVenResSeleccionada = null;
            if (RutaVenResults.Any())
            {
                RutaVenResSeleccionada = RutaVenResults.First();
            }

            OnPropertyChanged(nameof(this.RutaVenResults));
        }

        public async System.Threading.Tasks.Task LoadRutaVenDetResults()
        {
            // Cleared before the null check, so with no selected route the detail grid ends up
            // empty.
            RutaVenDetResults.Clear();

            if (RutaVenResSeleccionada == null)
            {
                return;
            }

            // Sorted by route, then by the month of the start date, then by orden within that
            // month.
            foreach (var rutavenDetResult in (await UoWEF.RutaVenRepo.GetRutavenDetResults(RutaVenResSeleccionada.id))
                .OrderBy(t => t.rutavenID).ThenBy(t => t.fechainicio.Date.FechaConPrimerDia()).ThenBy(t => t.orden))
            {
                RutaVenDetResults.Add(rutavenDetResult);
            }

            OnPropertyChanged(nameof(this.RutaVenDetResults));
        }

        public async System.Threading.Tasks.Task LoadProgramacionResults()
        {
            RutaVenProgramacionResults.Clear();

            if (RutaVenResSeleccionada == null)
            {
                return;
            }

            // Requests only schedule entries for the selected route between FechaMesPrimerDia and
            // FechaFinalCalendario.
            var programacionResults = await UoWEF.RutaVenProgramacionRepo.GetRutaVenProgramacionByRutaVenIDResults(RutaVenResSeleccionada.id, FechaMesPrimerDia, FechaFinalCalendario);

            foreach (var programacionResult in programacionResults)
            {
                RutaVenProgramacionResults.Add(programacionResult);
            }

            OnPropertyChanged(nameof(this.RutaVenProgramacionResults));
        }

        public async System.Threading.Tasks.Task GenerateProgramacion()
        {
            this.UoWEF.RutaVenRepo.DetachEntries();

            var salesRoutMgr = new ERP.Core.SalesRouteManager(UoWEF);

            var rutavenList = new System.Collections.Generic.List<rutaven>();
            // RutaVenResSeleccionada must be set here, because its id is read without a null
            // check. An id of 0 means every route.
            if (RutaVenResSeleccionada.id == 0)
            {
                rutavenList = await this.UoWEF.RutaVenRepo.GetQuery().ToListAsync();
            }
            else
            {
                rutavenList = await UoWEF.RutaVenRepo.GetQuery(t => t.id == RutaVenResSeleccionada.id).ToListAsync();
            }

            // Generates for the whole displayed month, and all results are saved in one bulk call.
            await salesRoutMgr.GenerateProgramacionByRutaVen(rutavenList, FechaMesPrimerDia, FechaMesPrimerDia.FechaUltimoDia());

            await UoWEF.BulkSaveChangesAsync();
        }

        /// <summary>
        /// ImportFromExcelAsRutaVenDet passes false after it adds the imported details to the same
        /// context. This skips the repository detach here and hands false on to the manager.
        /// </summary>
        public async System.Threading.Tasks.Task GenerateProgramacion(System.Collections.Generic.List<ERP.Entities.rutavendet> rutaVenDets, bool detachEntries = true)
        {
            if (detachEntries)
            {
                this.UoWEF.RutaVenDetRepo.DetachEntries();
            }

            var salesRoutMgr = new ERP.Core.SalesRouteManager(UoWEF);

            // Only FechaMesPrimerDia is passed as the start; unlike the route-level overload, no
            // end date is given.
            await salesRoutMgr.GenerateProgramacionByRutaVenDet(rutaVenDets, FechaMesPrimerDia, detachEntries);

            await UoWEF.BulkSaveChangesAsync();
        }

        public async System.Threading.Tasks.Task RemoveRutaVenDetWithProgramacion(ERP.Entities.Results.Sales.Route.RutaVenDetResult rutaVenDetResultToDelete)
        {
            var salesRoutMgr = new ERP.Core.SalesRouteManager(UoWEF);

            await salesRoutMgr.RemoveRutaVenDetWithProgramacion(rutaVenDetResultToDelete);

            await UoWEF.BulkSaveChangesAsync();
        }

        public async System.Threading.Tasks.Task RemoveAllRutaVenDetWithProgramacion(System.Collections.Generic.List<ERP.Entities.Results.Sales.Route.RutaVenDetResult> rutasVenDetResultToDelete)
        {
            var salesRoutMgr = new ERP.Core.SalesRouteManager(UoWEF);

            // The manager returns route-tracking records that are still linked to the schedule of
            // the removed details. Each one becomes a validation message, and the save below is
            // skipped.
            var listSeguimientoRuta = await salesRoutMgr.RemoveAllRutaVenDetWithProgramacion(rutasVenDetResultToDelete);
            MessageValidationsRoutes.Clear();

            if (listSeguimientoRuta != null && listSeguimientoRuta.Count > 0)
            {
                var integrationMgr = new ERP.Core.IntegrationIO.SalesRouteIntegrationManager(UoWEF, CreateUoW);

                foreach (var seguimientoruta in listSeguimientoRuta)
                {
                    // The message walks navigation properties from the tracking record through its
                    // schedule entry, detail and customer, so the manager must return them loaded.
                    var message = $"La definición de ruta (rutavendet) {seguimientoruta.rutavenprogramacion.id} {seguimientoruta.rutavenprogramacion.rutavendet.tercero.nombrecompleto} tiene relación en seguimiento de ruta ID {seguimientoruta.id} {seguimientoruta.fechahora}";

                    ERP.Core.Exceptions.ValidationException validationException = new ERP.Core.Exceptions.ValidationException(message);

                    MessageValidationsRoutes.Add(validationException);
                }

                // Inside this branch the count is always above zero, so any linked tracking record
                // blocks the save and the removals stay unsaved in UoWEF.
                if (MessageValidationsRoutes.Count > 0)
                {
                    return;
                }
            }

            // Reached only when no linked tracking records came back.
            await UoWEF.BulkSaveChangesAsync();
        }

        public void ExportRutaVenDetToExcel(string pathFileName)
        {
            // FileMode.Create overwrites an existing file. The export writes the rows currently in
            // RutaVenDetResults rather than running a fresh query.
            using (FileStream fileStream = new FileStream(pathFileName, FileMode.Create))
            {
                var intMngr = new ERP.Core.IntegrationIO.SalesRouteIntegrationManager(UoWEF, CreateUoW);

                intMngr.ExportFromRutaVenDetResults(fileStream, RutaVenDetResults.ToList());
            }
        }

        public void ExportRutaVenDetTemplateToExcel(string pathFileName, bool WithCustomers)
        {
            // The template is built from the selected route, so it cannot be created without one.
            if (RutaVenResSeleccionada == null)
            {
                throw new ERP.Core.Exceptions.ValidationException("Primero debe seleccionar una ruta válida");
            }

            using (FileStream fileStream = new FileStream(pathFileName, FileMode.Create))
            {
                var intMngr = new ERP.Core.IntegrationIO.SalesRouteIntegrationManager(UoWEF, CreateUoW);

                intMngr.ExportFromRutaVenDetResultsAsTemplate(fileStream, RutaVenResSeleccionada, WithCustomers);
            }
        }

        public async System.Threading.Tasks.Task<ERP.Core.IntegrationIO.SalesRouteIntegrationManager> ImportFromExcelAsRutaVenDet(string pathFileName)
        {
            // The stream stays open through the whole async import and save. The manager is
            // returned so the caller can read ErrorValidations.
            using (FileStream fileStream = new FileStream(pathFileName, FileMode.Open))
            {
                var intMngr = new ERP.Core.IntegrationIO.SalesRouteIntegrationManager(this.UoWEF, this.CreateUoW);

                var rutaVenDets = await intMngr.ImportAsRutaVenDet(fileStream);

                // If the import reports any validation error, nothing is added or saved.
                if (!intMngr.ErrorValidations.Any())
                {
                    var clienteIds = rutaVenDets.Select(t => t.clienteID).ToList();
                    // Fetches the existing customer–seller links for all imported customers in one
                    // query instead of one query per row.
                    var clienteVendedores = await UoWEF.DC.tervend
                                                        .Where(t => clienteIds.Contains(t.clienteID))
                                                        .Select(t => new { clienteID = t.clienteID, vendedorID = t.vendedorID })
                                                        .ToListAsync();

                    var rutaVens = UoWEF.RutaVenRepo.GetQuery().ToList();

                    foreach (var r in rutaVenDets)
                    {
                        // A detail whose route is not found is still added, but no seller link is
                        // created for it.
                        var rutavenDetRutaVen = rutaVens.SingleOrDefault(t => t.id == r.rutavenID);

                        if (rutavenDetRutaVen != null)
                        {
                            // A link is created when the customer is not yet tied to the route's
                            // seller. It is also added to the in-memory list so repeated rows
                            // create it only once. Example: two rows for customer C on routes of
                            // seller V with no stored link; the first adds C–V, and the second
                            // finds it in the list.
                            if (clienteVendedores.Any(t => t.clienteID == r.clienteID && t.vendedorID == rutavenDetRutaVen.vendedorID) == false)
                            {
                                var tervends = new tervend()
                                {
                                    vendedorID = rutavenDetRutaVen.vendedorID,
                                    clienteID = r.clienteID
                                };

                                this.UoWEF.TerVendRepo.Add(tervends);
                                clienteVendedores.Add(new { clienteID = tervends.clienteID, vendedorID = tervends.vendedorID });
                            }
                        }

                        UoWEF.RutaVenDetRepo.Add(r);

                    }

                    // Passing false keeps the new details attached while the schedule is generated
                    // from FechaMesPrimerDia.
                    await GenerateProgramacion(rutaVenDets, false);

                    await UoWEF.BulkSaveChangesAsync();
                }

                return intMngr;
            }
        }

        /// <summary>
        /// Copies the scheduling fields of a result row into a new detail entity. The id is not
        /// copied, and the entity is not added to any repository here.
        /// </summary>
        public rutavendet NewAsRutaVenDet(ERP.Entities.Results.Sales.Route.RutaVenDetResult rutaVenDetResult)
        {
            var rutaVenDet = new rutavendet()
            {
                cada = rutaVenDetResult.cada,
                clienteID = rutaVenDetResult.clienteID,
                diames = rutaVenDetResult.diames,
                diasemana = rutaVenDetResult.diasemana,
                lun = rutaVenDetResult.lun,
                mar = rutaVenDetResult.mar,
                mie = rutaVenDetResult.mie,
                jue = rutaVenDetResult.jue,
                vie = rutaVenDetResult.vie,
                sab = rutaVenDetResult.sab,
                dom = rutaVenDetResult.dom,
                fechainicio = rutaVenDetResult.fechainicio,
                fechafin = rutaVenDetResult.fechafin,
                rutavenID = rutaVenDetResult.rutavenID,
                tipoprogramacion = rutaVenDetResult.tipoprogramacion,
                orden = rutaVenDetResult.orden,
                frecuencia = rutaVenDetResult.frecuencia
            };

            return rutaVenDet;
        }

        public async System.Threading.Tasks.Task DuplicateAsRutaVenDet(System.Collections.Generic.List<ERP.Entities.rutavendet> ListRutaVenDet)
        {
            System.Collections.Generic.List<ERP.Entities.rutavendet> waitForGenProg = new System.Collections.Generic.List<ERP.Entities.rutavendet>();
            // Latest end date across all input rows, shared by every recurring row. If every row
            // is one-time, it is never dereferenced.
            DateTime? maxFechaFin = ListRutaVenDet.Max(t => t.fechafin);

            foreach (var rutavendet in ListRutaVenDet)
            {
                // One-time visit: moved one month later and ending the same day. Example: a start
                // on the 10th becomes the 10th of the next month, with the end equal to it.
                if (rutavendet.tipoprogramacion == ERP.Constants.TipoProgramacionVisita.UnaVez.Codigo)
                {
                    rutavendet.fechainicio = rutavendet.fechainicio.Date.AddMonths(1);
                    rutavendet.fechafin = rutavendet.fechainicio;
                }
                else
                {
                    // Recurring rows start the day after the latest end date and run open-ended to
                    // DateToMaximum. For example, a latest end on the 31st gives a start on the
                    // 1st of the next month.
                    rutavendet.fechainicio = maxFechaFin.Value.AddDays(1);
                    rutavendet.fechafin = Fennetix.Common.Core.FormatStrings.DateTimeFormats.DateToMaximum;
                }

                this.UoWEF.RutaVenDetRepo.Add(rutavendet);

                waitForGenProg.Add(rutavendet);
            }

            // waitForGenProg holds every input row, so the save runs only when the input list had
            // rows.
            if (waitForGenProg.Count > 0)
            {
                await UoWEF.BulkSaveChangesAsync();
            }
        }
    }
}
