/*
 * Drives cost generation for a list of articles: either per-article average costs or purchase
 * history, chosen once by the constructor's generation type. The working list is filled either
 * from an inventory repository query or from an imported spreadsheet, and both paths then call
 * PrepararArticuloGeneracion. That step drops entries whose ID is not found in the article table
 * and fills in the names of the rest. Generar then processes selected, not yet completed entries
 * one at a time through the cost engine. It reports progress through a callback and stops early
 * when Cancel has set a pending flag.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Core.FormatStrings;
using Fennetix.Common.Core.Interfaces;
using Fennetix.Common.Core.MessageBox;
using ERP.Constants;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Compras.Estructura;
using ERP.Entities.Helpers;
using ERP.Entities.Integration.Imports;
using ERP.Entities.Results.Controlling;
using ERP.Entities.Results.Inventory;
using ERP.Entities.Results.Stores;
using ERP.Entities.Sales.Estructura;
using Pritetra.WelneDor.SeguridadBD;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.ViewModels
{
    public class GeneraArtCostoArticuloArticuloViewModel : BindableUI
    {
        /// <summary>
        /// Built from the same context as DC, so generation runs against the context the unit of
        /// work supplies.
        /// </summary>
        private Costeo MotorCosteo;
        public ERP.DAL.Core.ERPContext DC;
        public UnitOfWorkEF UoW;
        public bool IsBusy { get; set; }
        public bool IsCancelPending { get; set; }
        public string ProgressDescription { get; set; }
        public DateTime? FechaDesdeGeneraSeleccionada { get; set; }
        public List<ArticuloRecosteoResult> ArticulosAProcesarResults { get; set; }
        public ExcelFileIntegration<ArticuloRecosteoResultExcel> ArticuloGeneraPromedioExcelIntegration { get; set; }
        public TipoGeneracionCosto TipoGenera { get; set; }

        public enum TipoGeneracionCosto
        {
            ArtCostoArticulo,
            HistorialCompras
        }

        /// <summary>
        /// Status bar text that matches the generation type; any value other than ArtCostoArticulo
        /// gets the history wording.
        /// </summary>
        public string DefaultMessageStatusBar
        {
            get
            {
                if (TipoGenera == TipoGeneracionCosto.ArtCostoArticulo)
                    return "Generando costos promedios de articulos seleccionados..";
                return "Generando historial de articulos seleccionados..";
            }
        }


        public GeneraArtCostoArticuloArticuloViewModel(UnitOfWorkEF UoW, TipoGeneracionCosto tipoGenera)
        {
            this.UoW = UoW;
            this.DC = UoW.DC;
            ArticulosAProcesarResults = new List<ArticuloRecosteoResult>();
            MotorCosteo = new Costeo(this.DC);
            TipoGenera = tipoGenera;
        }


        /// <summary>
        /// The callback receives the 1-based row number and the whole percent completed so far.
        /// </summary>
        public async Task Generar(Action<int, int> progress)
        {
            // A second call while a run is in progress returns at once without doing anything.
            if (IsBusy)
                return;

            IsBusy = true;
            IsCancelPending = false;

            // If the role check returns true, the run is abandoned and the busy flag is cleared so
            // a later call is not blocked.
            if (Seguridad.EsMiembroDelRoleDenegado(DC, RolesPermiso.GenerarCostosPromedioArtCostoArticulo, true) == true)
            {
                IsBusy = false;
                return;
            }

            DateTime fechaDesdeMin = DC.GetDateTime().FechaUltimoDia();

            // Entries completed in an earlier run are skipped, so calling Generar again resumes
            // with only the remaining selected entries.
            List<ArticuloRecosteoResult> artACosteoCollection = ArticulosAProcesarResults
                .Where(t => t.Seleccionado == true && t.RecosteoCompletado == false).ToList();

            // With zero entries the loop never runs, so the percent division below is never
            // reached with a zero total.
            int total = artACosteoCollection.Count;
            int rowNumber = 0;
            int percent = 0;

            foreach (var artResult in artACosteoCollection)
            {
                artResult.EmpresaID = DC.CurrentTransactionEnterpriseID;
                // Cancellation is checked only between articles, so the article being generated
                // always finishes. The flag is reset so the next run starts clean.
                if (IsCancelPending)
                {
                    IsCancelPending = false;
                    break;
                }

                rowNumber++;
                // This message uses the percent from the previous article; the first article shows
                // 0%.
                ProgressDescription = $"Generado el {percent.ToString()}%. Generando costo en articulo {artResult.ArticuloID} - {artResult.NomArticulo}.. ";
                progress(rowNumber, percent);
           
                try
                {
                    if (TipoGenera== TipoGeneracionCosto.ArtCostoArticulo)
                        await MotorCosteo.GenerarArtCostoArticuloAsync(artResult);
                    else if (TipoGenera == TipoGeneracionCosto.HistorialCompras)
                      await MotorCosteo.GenerarArtHistoCompraAsync(artResult);
                }
                catch
                {
                    IsBusy = false;
                    throw;
                }

                // Worked example: with 3 entries, after the first one 1/3*100 = 33.33 floors to
                // 33, and after the last one 3/3*100 gives 100.
                percent = Convert.ToInt32(Math.Floor(Convert.ToDecimal(rowNumber * 1.0 / total * 1.0 * 100)));
                progress(rowNumber, percent);
                // Marking an article done after its generation finishes keeps it out of later
                // runs. If the await throws, it stays pending and IsBusy is reset before the error
                // is passed on.
                artResult.RecosteoCompletado = true;
                // Raised after each article so a bound grid can refresh the completed marks.
                OnPropertyChanged(nameof(ArticulosAProcesarResults));
            }
            // This closing message and report also run when the loop ended through cancellation.
            ProgressDescription = "Generacion de costos completada";
            progress(rowNumber, percent);

            IsBusy = false;
        }

        public void Cancel()
        {
            IsCancelPending = true;
        }

        /// <summary>
        /// Looks up all listed IDs in a single query instead of one query per entry.
        /// </summary>
        private async Task PrepararArticuloGeneracion()
        {
            var artIds = ArticulosAProcesarResults.Select(a => a.ArticuloID).ToList();
            var articulos = await DC.articulo
                .Where(a => artIds.Contains(a.codigo))
                .Select(a => new { a.codigo, a.detalle })
                .ToListAsync();

            // Iterates over a copy so that entries can be removed from the real list during the
            // loop.
            foreach (var artResult in ArticulosAProcesarResults.ToList())
            {
                if (!articulos.Select(t => t.codigo).Contains(artResult.ArticuloID))
                {
                    ArticulosAProcesarResults.Remove(artResult);
                    continue;
                }

                // Single throws if the article query returned more than one row with the same
                // code.
                var art = articulos.Single(t => t.codigo == artResult.ArticuloID);
                artResult.NomArticulo = art.detalle;
            }

            OnPropertyChanged(nameof(ArticulosAProcesarResults));
        }
        /// <summary>
        /// Replaces the whole list with articles returned by the repository for the minimum start
        /// date, then validates them and fills in their names.
        /// </summary>
        public async Task GetArticulosTodos(List<ArticuloRecosteoResult> articuloARecostearResults = null)
        {
            ArticulosAProcesarResults.Clear();
            var articulos = await UoW.ItInventRepo.GetArticulosConItInventFechaDesde(DateTimeFormats.DateFromMinimum);
            ArticulosAProcesarResults.AddRange(articulos);

            await PrepararArticuloGeneracion();
        }

        /// <summary>
        /// Writes a template containing one sample row, with a placeholder ID and today's date, so
        /// users see the expected columns.
        /// </summary>
        public void ExportarPlantillaExcel(string pathFile)
        {
            ArticuloGeneraPromedioExcelIntegration = new ExcelFileIntegration<ArticuloRecosteoResultExcel>(pathFile, null);
            var dataInicial = new List<ArticuloRecosteoResultExcel>
            {
               new ArticuloRecosteoResultExcel()
               {
                   articuloID = "ejemplo",
                   fechadesdeRecosteo = DateTime.Now.Date
               }
            };
            ArticuloGeneraPromedioExcelIntegration.Export(dataInicial);
        }

        public async Task ImportarArticulosDesdeExcel(string pathFile)
        {
            // The list is cleared before importing, so a failed import leaves it empty rather than
            // keeping the previous entries.
            ArticulosAProcesarResults.Clear();
            ArticuloGeneraPromedioExcelIntegration = new ExcelFileIntegration<ArticuloRecosteoResultExcel>(pathFile, null);

            if (await ArticuloGeneraPromedioExcelIntegration.Import())
            {
                foreach (var articuloRecosteo in ArticuloGeneraPromedioExcelIntegration.DataImport)
                {
                    // Imported rows start selected and carry their own recost start date from the
                    // file.
                    var artResult = new ArticuloRecosteoResult()
                    {
                        Seleccionado= true,
                        ArticuloID = articuloRecosteo.articuloID,
                        FechaDesdeRecosteo = articuloRecosteo.fechadesdeRecosteo
                    };
                    ArticulosAProcesarResults.Add(artResult);
                }
            }
            await PrepararArticuloGeneracion();
        }

        /// <summary>
        /// With no explicit value, chequear becomes true only when no entry is selected, so
        /// repeated calls toggle between selecting all and clearing all. Rows for which
        /// IsNotFilterRow returns false are always unselected. When filterChanged is set, visible
        /// rows keep their current state.
        /// </summary>
        public void SelectAllVisibleOrders(Func<int, bool> IsNotFilterRow, bool? chequear = null, bool filterChanged = false)
        {
            chequear = chequear ?? ArticulosAProcesarResults.All(it => it.Seleccionado == false);

            foreach (var it in ArticulosAProcesarResults.AsEnumerable())
            {
                // IndexOf gives the position of the first matching entry, and that position is
                // what the filter delegate tests.
                if (IsNotFilterRow(ArticulosAProcesarResults.IndexOf(it)))
                {
                    if (!filterChanged)
                        it.Seleccionado = chequear.Value;
                }
                else
                {
                    it.Seleccionado = false;
                }
            }
        }
    }
}
