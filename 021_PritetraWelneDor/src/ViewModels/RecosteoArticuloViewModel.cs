/*
 * Builds a list of articles to recost, runs the costing engine on each selected row, and reports
 * progress to the UI. The list can be filled four ways: one explicit article, the repository's
 * suggestions, every article with inventory movements since a chosen date, or an Excel import.
 * Each of these loaders clears the list, fills it, then calls PrepararArticuloRecosteo to add
 * article names and drop unknown IDs. Recostear and Cancel share the IsBusy and IsCancelPending
 * flags, and the queries and the Costeo engine all use the one ERPContext taken from the
 * UnitOfWork.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.Common.Core;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.WebApi.Client;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Inventory;
using Pritetra.WelneDor.Helpers.ApiSalesHelper;
using Pritetra.WelneDor.SeguridadBD;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor.ViewModels
{
    public class RecosteoArticuloViewModel : BindableUI
    {
        /// <summary>
        /// Set while Recostear runs, so a second call returns at once instead of starting another
        /// pass over the same rows.
        /// </summary>
        public bool IsBusy { get; set; }
        public bool IsCancelPending { get; set; }

        public string ProgressDescription { get; set; }
        public List<ArticuloRecosteoResult> ArticulosARecostearResults { get; set; }
        public ArticuloRecosteoResult ArticuloExplicitoARecostearResult { get; set; }
        public ExcelFileIntegration<ArticuloRecosteoResultExcel> ArticuloRecosteoExcelIntegration { get; set; }
        public DateTime? FechaDesdeRecosteoSeleccionada { get; set; }
        public DateTime? FechaHastaRecosteoSeleccionada { get; set; }

        /// <summary>
        /// Created once in the constructor over the same context as the queries, and reused for
        /// every article.
        /// </summary>
        private Costeo MotorCosteo;

        /// <summary>
        /// Si es true al cliquear "Consultar sugeridos a Recostear" se traen directamente
        /// Tarda bastante porque hace el llamado a la API de ventas. DEjarlo solo si el volumen de sugeridos no es muy alto.
        /// </summary>
        public bool CargaInmediataArticulosSugeridosARecostear { get; set; }

        public ERPContext DC;
        public UnitOfWorkEF UoW;
        public RecosteoArticuloViewModel(UnitOfWorkEF UoW)
        {
            this.UoW = UoW;
            DC = UoW.DC;
            ArticulosARecostearResults = new List<ArticuloRecosteoResult>();
            MotorCosteo = new Costeo(DC);
            // Defaults the end of the recost range to FechaUltimoDia of the date the context
            // returns; rows loaded by GetArticulosTodos take this value.
            FechaHastaRecosteoSeleccionada = DC.GetDateTime().FechaUltimoDia();
        }

        /// <summary>
        /// Recosts rows one at a time, awaiting each before the next; progress receives the
        /// processed count and the percent, and isRowVisible lets the UI's current filter limit
        /// which rows run.
        /// </summary>
        public async Task Recostear(Action<int, int> progress, Func<ArticuloRecosteoResult, bool> isRowVisible)
        {
            if (IsBusy) return;
            IsBusy = true;
            IsCancelPending = false;

            // A member of the role denied for Recosteo gets no recosting at all.
            if (Seguridad.EsMiembroDelRoleDenegado(DC, RolesPermiso.Recosteo, true))
            {
                return;
            }

            //recosteo solo los articulos visibles y que aun no fueron recosteados
            var artsARecostearVisibles = ArticulosARecostearResults
                .Where(t => t.Seleccionado && isRowVisible(t) && !t.RecosteoCompletado)
                .ToList();

            // Used as the divisor for the percent; when it is zero the loop never runs, so no
            // division happens.
            int totalCount = artsARecostearVisibles.Count;
            int itemsProcesados = 0;
            int progressPct = 0;

            //Se resuelve cuáles son las empresas que deben costearse a la par
            //Primero en base a la relación de clusteo
            var clusterEmpresasQuery = from emp in DC.empresa
                                       select new { id = emp.id, empresapadreID = emp.empresapadreID };

            // Loaded once as (empresa id, parent empresa id) pairs and passed unchanged to every
            // Costear call.
            List<Tuple<int, int?>> empresasCluster = clusterEmpresasQuery.ToList().Select(emp => new Tuple<int, int?>(emp.id, emp.empresapadreID)).ToList();

            foreach (ArticuloRecosteoResult artResult in artsARecostearVisibles)
            {
                // Runs before the cancel check, so the row where a cancel is noticed still gets
                // the current enterprise ID but is not recosted.
                artResult.EmpresaID = DC.CurrentTransactionEnterpriseID;

                // Cancellation is only seen between articles, so the article already in Costear
                // always finishes. Rows left behind stay not completed, and the next run picks
                // them up.
                if (IsCancelPending)
                {
                    //Se clickeó el botón cancelar
                    IsCancelPending = false;
                    break;
                }
                itemsProcesados++;
                // The percent shown is the value before this item; for the first of three articles
                // it reads 0% while the article runs.
                ProgressDescription = $"Recosteado el {progressPct.ToString()}%. Recosteando articulo {artResult.ArticuloID} - {artResult.NomArticulo}.. ";
                progress(itemsProcesados, progressPct);

                // Costear is synchronous, so it is moved off the calling thread to keep the UI
                // responsive while it runs.
                await Task.Run(() =>
                {
                    //Task.Run jarcodeado para liberar el hilo de UI
                    //El costeo todavía es:
                    //"no responding" para el programa
                    //"en uso" para la lby databse
                    //generalmente debería ser un proceso async
                    MotorCosteo.Costear(artResult.FechaDesdeRecosteo, artResult.FechaHastaRecosteo, artResult.ArticuloID, empresasCluster, false, null);
                });

                // Example: after 1 of 3 articles, 33.33 is floored to 33; after 3 of 3 it is 100.
                progressPct = Convert.ToInt32(Math.Floor(Convert.ToDecimal(itemsProcesados / (double)totalCount * 100)));
                progress(itemsProcesados, progressPct);
                // Completed rows are filtered out of later Recostear runs, so a rerun after a
                // cancel continues from where it stopped.
                artResult.RecosteoCompletado = true;
                OnPropertyChanged("ArticulosARecostearResults");
            }

            // Reached both after a full pass and after a cancel.
            ProgressDescription = "Recosteo completado";
            progress(itemsProcesados, progressPct);
            IsBusy = false;
        }

        /// <summary>
        /// Loads code and description for every listed ID in one query, removes rows whose ID has
        /// no articulo record, and fills NomArticulo for the rest.
        /// </summary>
        private async Task PrepararArticuloRecosteo()
        {
            var artIds = ArticulosARecostearResults.Select(a => a.ArticuloID).ToList();

            //joineo con articulos del dc porque el join con las quer results del consumo 
            //da problemas.
            var articulos = await DC.articulo
                .Where(a => artIds.Contains(a.codigo))
                .Select(a => new { a.codigo, a.detalle })
                .ToListAsync();

            // Iterates over a copy so that Remove on the real list does not break the enumeration.
            foreach (var a in ArticulosARecostearResults.ToList())
            {
                //Remuevo los q quedaron como inexistentes
                if (!articulos.Select(t => t.codigo).Contains(a.ArticuloID))
                {
                    ArticulosARecostearResults.Remove(a);
                    continue;
                }

                // The Contains check above guarantees at least one match; Single also requires
                // that the code is not duplicated.
                var art = articulos.Single(t => t.codigo == a.ArticuloID);
                a.NomArticulo = art.detalle;
            }
            OnPropertyChanged("ArticulosARecostearResults");
        }


        public void Cancel()
        {
            IsCancelPending = true;
        }

        /// <summary>
        /// With no explicit article selected, the list ends up empty.
        /// </summary>
        public async Task ProcesarArticuloExplicitoARecostear()
        {
            ArticulosARecostearResults.Clear();
            if (ArticuloExplicitoARecostearResult != null)
            {
                ArticulosARecostearResults.Add(ArticuloExplicitoARecostearResult);
            }
            await PrepararArticuloRecosteo();
        }

        public async Task GetArticulosSugeridosARecostear()
        {
            ArticulosARecostearResults.Clear();

            // The repository returns fully built results, so their dates and selection come from
            // it.
            var artsSugerencia = await UoW.DocumentoRepo.GetConteoArticulosConOrigenReajusteCosto();
            ArticulosARecostearResults.AddRange(artsSugerencia);

            await PrepararArticuloRecosteo();
        }

        /// <summary>
        /// Trae para recostear los artículos con movimientos de inventario desde la fecha seleccionada.
        /// </summary>
        public async Task GetArticulosTodos(List<ArticuloRecosteoResult> articuloARecostearResults = null)
        {
            ArticulosARecostearResults.Clear();

            // Produces one row per article with any itinvent movement on or after the start date.
            // Every row is preselected and gets the selected start and end dates, so both dates
            // must have values.
            var articulosQuery = DC.itinvent
                .Where(t => t.fecha >= FechaDesdeRecosteoSeleccionada)
                .GroupBy(t => t.articuloID)
                .Select(Group => new ArticuloRecosteoResult()
                {
                    ArticuloID = Group.Key,
                    FechaDesdeRecosteo = (DateTime)FechaDesdeRecosteoSeleccionada,
                    FechaHastaRecosteo = (DateTime)FechaHastaRecosteoSeleccionada,
                    Seleccionado = true
                });

            List<ArticuloRecosteoResult> articulos = await articulosQuery.ToListAsync();

            //agrega de DAL Context
            ArticulosARecostearResults.AddRange(articulos);

            await PrepararArticuloRecosteo();
        }

        public void ExportarPlantillaExcel(string pathFile)
        {
            // Each export or import creates a new integration bound to the given path.
            ArticuloRecosteoExcelIntegration = new ExcelFileIntegration<ArticuloRecosteoResultExcel>(pathFile, null);

            // The template holds one sample row with a placeholder article code and today's date,
            // to show the expected columns.
            var exportData = new List<ArticuloRecosteoResultExcel>() { new ArticuloRecosteoResultExcel()
            {
                articuloID = "ejemplo",
                fechadesdeRecosteo = DateTime.Now.Date,
            }};

            ArticuloRecosteoExcelIntegration.Export(exportData);
        }

        public async Task ImportarArticulosDesdeExcel(string pathFile)
        {
            ArticulosARecostearResults.Clear();
            ArticuloRecosteoExcelIntegration = new ExcelFileIntegration<ArticuloRecosteoResultExcel>(pathFile, null);
            // If the import fails the list stays empty, and PrepararArticuloRecosteo still runs on
            // the empty list.
            if (await ArticuloRecosteoExcelIntegration.Import())
            {
                // Every imported row gets this same end date; only the start date comes from the
                // file.
                DateTime FechaHoy = DC.GetDateTime().FechaUltimoDia();
                foreach (var row in ArticuloRecosteoExcelIntegration.DataImport)
                {
                    var ArtResult = new ArticuloRecosteoResult()
                    {
                        Seleccionado = true,
                        ArticuloID = row.articuloID,
                        FechaDesdeRecosteo = row.fechadesdeRecosteo,
                        FechaHastaRecosteo = FechaHoy
                    };

                    ArticulosARecostearResults.Add(ArtResult);
                }
            }

            await PrepararArticuloRecosteo();
        }


        /// <summary>
        /// When chequear is null it acts as a toggle: it selects all rows if none are selected,
        /// otherwise it clears them. Rows hidden by the filter are always deselected, and when
        /// filterChanged is true the visible rows keep their current state.
        /// </summary>
        public void SelectAllVisibleOrders(Func<int, bool> IsNotFilterRow, bool? chequear = null, bool filterChanged = false)
        {
            chequear = chequear ?? ArticulosARecostearResults.All(it => !it.Seleccionado);

            foreach (var row in ArticulosARecostearResults.AsEnumerable())
            {
                if (IsNotFilterRow(ArticulosARecostearResults.IndexOf(row)))
                {
                    if (!filterChanged)
                        row.Seleccionado = (bool)chequear;
                }
                else
                    row.Seleccionado = false;
            }
        }
    }
}
