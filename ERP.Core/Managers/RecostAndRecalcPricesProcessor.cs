using System.Diagnostics;
using ERP.Constants;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Document;
using Microsoft.EntityFrameworkCore;

namespace ERP.Core
{
    /// <summary>
    /// Recosts sales-order items and recalculates the prices of their orders. Recosting gives each item the
    /// average cost of its article for the company in the period of the order's date (artcostoarticulo), as
    /// the costing of documents does: unit cost, total cost (unit cost x quantity, to cents) and, on orders,
    /// the estimated cost (vrvalor1); the new costs are saved. The orders whose items changed cost are then recalculated with prices
    /// through the sales document the sales layer registers (<see cref="SalesDocumentCreatorAndCalc"/>) and
    /// saved, each in its own transaction. The progress is told through the notification properties, and at
    /// the end the finished notification goes to the callback given with
    /// <see cref="ModifyProgressNotificationPropertiesFinished"/> (its message says "ejecutada correctamente"
    /// when everything was saved).
    /// </summary>
    public class RecostAndRecalcPricesProcessor
    {
        /// <summary>Text of the finished notification when the run ended without error.</summary>
        public const string MensajeEjecutadaCorrectamente = "Recosteo y recálculo de precios: operación ejecutada correctamente";

        private Action<ProgressNotificationProperties> finished;

        public RecostAndRecalcPricesProcessor(UnitOfWorkEF uow, int currentUserID, ProgressNotificationProperties progressRecosteo,
            ProgressNotificationProperties progressRecalc, ProgressNotificationProperties progressStart)
        {
            UoW = uow ?? throw new ArgumentNullException(nameof(uow));
            CurrentUserID = currentUserID;
            ProgressRecosteo = progressRecosteo;
            ProgressRecalc = progressRecalc;
            ProgressStart = progressStart;
        }

        public UnitOfWorkEF UoW { get; }
        public int CurrentUserID { get; }

        /// <summary>Creates the unit of work the changes are saved through (the given one when not set).</summary>
        public Func<UnitOfWorkEF> DelegateCreateUoW { get; set; }

        public ProgressNotificationProperties ProgressRecosteo { get; }
        public ProgressNotificationProperties ProgressRecalc { get; }
        public ProgressNotificationProperties ProgressStart { get; }

        /// <summary>Raised with each progress notification (start, each item recosted, each order recalculated).</summary>
        public event Action<ProgressNotificationProperties> ProgressChanged;

        /// <summary>Ids of the items whose cost changed (recosted) in the last run.</summary>
        public List<int> ItartIDsPorCostear { get; } = new List<int>();

        /// <summary>Articles of the recosted items whose orders had their prices recalculated in the last run.</summary>
        public List<string> ProductIDsRecalculated { get; } = new List<string>();

        /// <summary>Errors of the last run (one per order that could not be saved).</summary>
        public List<string> Errors { get; } = new List<string>();

        /// <summary>The callback receives the finished notification at the end of each run.</summary>
        public void ModifyProgressNotificationPropertiesFinished(Action<ProgressNotificationProperties> modify) => finished = modify;

        private void Notify(ProgressNotificationProperties props, string message)
        {
            if (props == null) return;
            props.Message = message;
            ProgressChanged?.Invoke(props);
        }

        private static string Progress(ProgressNotificationProperties props, Stopwatch watch, string que, int hechos, int total)
        {
            var elapsed = (int)watch.Elapsed.TotalSeconds;
            var remaining = hechos == 0 ? 0 : (int)(watch.Elapsed.TotalSeconds / hechos * (total - hechos));
            return props?.Format(elapsed, que, remaining, hechos, total);
        }

        /// <summary>Recosts the items of the results (their item ids) and recalculates the prices of their orders.</summary>
        public async Task RecostAndRecalcPrices(IEnumerable<ItartPedidoVentaResult> items)
        {
            ItartIDsPorCostear.Clear();
            ProductIDsRecalculated.Clear();
            Errors.Clear();
            var ids = (items ?? Enumerable.Empty<ItartPedidoVentaResult>()).Select(r => r.itemID != 0 ? r.itemID : r.id).Where(i => i != 0).Distinct().ToList();
            var watch = Stopwatch.StartNew();
            Notify(ProgressStart, ProgressStart?.MessageFormat);

            var own = DelegateCreateUoW != null;
            var uow = own ? DelegateCreateUoW() : UoW;
            try
            {
                var dc = uow.DC;
                var itarts = await dc.Set<itart>().Include(i => i.documento).ThenInclude(d => d.tipodoc)
                    .Where(i => ids.Contains(i.id)).ToListAsync();
                var artIds = itarts.Where(i => !string.IsNullOrEmpty(i.articuloID)).Select(i => i.articuloID).Distinct().ToList();
                var empresaID = dc.CurrentTransactionEnterpriseID;
                var costos = await dc.Set<artcostoarticulo>().AsNoTracking()
                    .Where(c => artIds.Contains(c.articuloID) && c.empresaID == empresaID).ToListAsync();

                // Recost: the average cost of the article in the period of the order's date.
                int n = 0;
                foreach (var it in itarts)
                {
                    n++;
                    var fecha = it.documento?.fecha ?? DateTime.Today;
                    var costo = costos.Where(c => c.articuloID == it.articuloID && fecha >= c.fechadesde && fecha <= c.fechahasta)
                        .OrderByDescending(c => c.fupdate).FirstOrDefault()?.vrcostopromedio;
                    if (costo == null) continue;
                    var total = decimal.Round(costo.Value * (it.cantidad ?? 0m), 2);
                    if (it.vrcosto != costo.Value || it.vrcostototal != total)
                    {
                        it.vrcosto = costo.Value;
                        it.vrcostototal = total;
                        if (it.documento?.tipodoc?.clasedoc == ClasesComprobante.Pedido.Codigo) it.vrvalor1 = total;
                        ItartIDsPorCostear.Add(it.id);
                    }
                    Notify(ProgressRecosteo, Progress(ProgressRecosteo, watch, it.articuloID, n, itarts.Count));
                }

                // The new costs are saved first: an order whose prices cannot be recalculated keeps them.
                if (ItartIDsPorCostear.Any())
                {
                    using var txCostos = dc.Database.BeginTransaction();
                    await dc.SaveChangesAsync();
                    txCostos.Commit();
                }

                // Recalculation of the prices of the orders whose items changed cost.
                var recosteados = itarts.Where(i => ItartIDsPorCostear.Contains(i.id)).ToList();
                var pedidos = recosteados.Select(i => i.documento).Where(d => d != null).Distinct().ToList();
                n = 0;
                foreach (var pedido in pedidos)
                {
                    n++;
                    try
                    {
                        using (var tx = dc.Database.BeginTransaction())
                        {
                            SalesDocumentCreatorAndCalc.Calculate(pedido, dc, true, false, true, true);
                            await dc.SaveChangesAsync();
                            tx.Commit();
                        }
                        ProductIDsRecalculated.AddRange(recosteados.Where(i => i.documento == pedido).Select(i => i.articuloID).Where(a => !ProductIDsRecalculated.Contains(a)).Distinct());
                    }
                    catch (Exception ex)
                    {
                        Errors.Add($"{pedido.tipo}-{pedido.numero}: {ex.Message}");
                    }
                    Notify(ProgressRecalc, Progress(ProgressRecalc, watch, $"{pedido.tipo}-{pedido.numero}", n, pedidos.Count));
                }
            }
            catch (Exception ex)
            {
                Errors.Add(ex.Message);
            }
            finally
            {
                if (own) uow.Dispose();
            }

            var fin = (ProgressStart ?? new ProgressNotificationProperties(null)).Clone();
            fin.Finished = true;
            fin.Title = ProgressStart?.MessageFormat;
            fin.Message = Errors.Any()
                ? "Recosteo y recálculo de precios terminado con errores: " + string.Join("; ", Errors)
                : MensajeEjecutadaCorrectamente;
            finished?.Invoke(fin);
        }
    }
}
