/*
 * Reserves warehouse stock and enforces promotional quantity limits for the items of one sales
 * document. When a limit or the free balance cannot cover an item, its quantity is cut. Each
 * per-item step runs in a save-and-retry loop: after an optimistic concurrency conflict it reloads
 * the touched entities and recomputes. Two lists of (item, status, entity) tuples are shared by
 * every method, so an item handled by one pass is skipped by later passes on the same instance,
 * which makes call order matter. Cut quantities and refused items are reported through
 * LogProblems.
 */
using ERP.Constants;
using ERP.Core;
using ERP.Core.My;
using ERP.Core.WMS;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Data.WMS.Parameter;
using ERP.Entities.Docs.Sales;
using ERP.Entities.Results.Sales.Promotions;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace ERP.Sales.WMS
{
    public class SalesOrderPicking : CommonPicking
    {
        /// <summary>
        /// Supplies the document entity and its items, the document type, the inventory settings,
        /// and the helpers that recompute quantities, boxes, weight, promotions and totals after
        /// each change.
        /// </summary>
        private SalesDocument SalesDoc;
        /// <summary>
        /// Read for SepararSoloCantidadCompletaEnItartPedido and
        /// RequerirCompraParaPedidosSinDisponibilidadDeInventario in the reservation step.
        /// </summary>
        private LogisticsDistributionCenterSettings CEDICompanySett;

        /// <summary>
        /// Used here for the consumption-tax department check and for per-item status history.
        /// </summary>
        public SpecialCompanySettings SpecialSett;
        /// <summary>
        /// Items already reserved on this instance, with status Separado when their estado is 0 and
        /// SeparadoReprocesado otherwise, plus the separado row used. That row is null when the
        /// entry comes from ReajustarSeparadosYLimitesDeVenta. Listed items are skipped by
        /// ValidarExistenciaYSepararPedidoVenta and ReajustarSeparadosYLimitesDeVenta.
        /// </summary>
        private List<Tuple<itart, string, separado>> ItartsSeparadoTracks = new List<Tuple<itart, string, separado>>();
        /// <summary>
        /// Items whose promotional limit was already handled on this instance, with LimiteProcesado
        /// or LimiteReprocesado chosen the same way by estado. ProcesarLimitePromoPedVenta and
        /// ReajustarSeparadosYLimitesDeVenta skip listed items.
        /// </summary>
        private List<Tuple<itart, string, limitepromo>> ItartsLimitePromTracks = new List<Tuple<itart, string, limitepromo>>();
        /// <summary>
        /// Keys combine the article detalle and the item orden. The consumption-tax message uses a
        /// prefixed key, so it can sit beside the quantity message for the same item.
        /// </summary>
        public Dictionary<string, string> LogProblems { get; set; } = new();


        /// <summary>
        /// Binds one SalesDocument for the life of the instance and passes its documento and the
        /// stock cut-off date to the base constructor.
        /// </summary>
        public SalesOrderPicking(UnitOfWorkEF UoW, SalesDocument salesDoc, DateTime dateUntilStock, string createByUser)
           : base(UoW, dateUntilStock, salesDoc.Documento, createByUser)
        {
            this.SalesDoc = salesDoc;
            this.CEDICompanySett = new LogisticsDistributionCenterSettings(UoW);
            this.SpecialSett = new SpecialCompanySettings(UoW);
        }

        #region PROCESAR LIMITE PROMOCIONES EN PEDIDO DE VENTA



        /// <summary>
        /// Applies limits to each given item not yet tracked as processed. The same limitesPromo is
        /// handed to every item, so with a supplied list, items matching one limit see each other's
        /// consumption through the shared tracked entities. With null, each item queries the limits
        /// itself.
        /// </summary>
        private void ProcesarLimitePromoPedVenta(List<itart> itarts, List<Tuple<itart, string, limitepromo>> itartEstados, List<limitepromo> limitesPromo = null)
        {
            var NuevoDocumento = SalesDoc.Documento;
            var itsProcessed = itarts;

            foreach (itart it in itsProcessed)
            {
                //en caso que no se haya procesado el item de la venta anteriormente
                if (!itartEstados.Any(t => t.Item1 == it && (t.Item2 == "LimiteProcesado" || t.Item2 == "LimiteReprocesado")))
                {
                    ProcesarLimitePromoPedVentaItem(it, itartEstados, limitesPromo);
                }
            }
        }



        /// <summary>
        /// Consumes the matching promotional limit for one item, caps the item to the remaining
        /// room and saves; returns true when the quantity was capped. The limit is picked by
        /// applied promotions when the item is special (a null especial counts as special here) and
        /// has promosaplicadas. Otherwise the article-and-variant limit without a promotion is
        /// used.
        /// </summary>
        private bool ProcesarLimitePromoPedVentaItem(itart it, List<Tuple<itart, string, limitepromo>> itartEstados, List<limitepromo> limitesPromo = null)
        {
            var NuevoDocumento = SalesDoc.Documento;
            var TipoDoc = SalesDoc.TipDoc;

            decimal? cantidadNueva = null;  // cantidadNueva= la cantidad original para limitarla al limite promocionado
            var vendedorID = NuevoDocumento.vendedorID;


            // Only active limits for this document's seller, or for no seller, are loaded.
            if (limitesPromo == null)
            {
                Fennetix.Common.Core.LoggingElapsedTime.StartTrace(nameof(ProcesarLimitePromoPedVentaItem) + "." + "ConsultaLimites");

                limitesPromo = DC.limitepromo.Where(lim => lim.activo && (lim.vendedorID == vendedorID || lim.vendedorID == null)).ToList();

            }

            Fennetix.Common.Core.LoggingElapsedTime.StartTrace(nameof(ProcesarLimitePromoPedVentaItem) + "." + "ProcesandoLimites");


            bool realizadoCorrectamente = false;
            int loopQty = 0;

            // Loops until SaveChanges succeeds; the whole calculation reruns on reloaded values
            // after each conflict.
            while (!realizadoCorrectamente)
            {
                // Reset each attempt so a cap from a failed save does not carry into the retry.
                cantidadNueva = null;
                decimal cantPendientePorIncremento = 0;
                limitepromo limite = null;

                if ((it.especial ?? true) && !string.IsNullOrEmpty(it.promosaplicadas))
                {
                    List<PromoAplicada> promosaplicadas = new List<PromoAplicada>();
                    try
                    {
                        // Tried as a JSON list first; a comma-separated list of integer ids such
                        // as "12,15" is the fallback. If neither parses, the JSON error is wrapped
                        // and rethrown.
                        promosaplicadas = JsonSerializer.Deserialize<List<PromoAplicada>>(it.promosaplicadas) ?? new List<PromoAplicada>();
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            var ss = it.promosaplicadas.Split(',');
                            if (ss != null && ss.Any()) promosaplicadas = ss.Select(pa => new PromoAplicada { PromoId = Convert.ToInt32(pa) }).ToList();
                        }
                        catch (Exception ex2)
                        {
                            throw new ApplicationException($"Error deserializando promociones aplicadas para el artículo {it.articuloID}.", ex);
                        }
                    }


                    List<int> promosaplicadasInt = new List<int>();
                    foreach (var item in promosaplicadas)
                    {
                        promosaplicadasInt.Add(Convert.ToInt32(item.PromoId));
                    }

                    try
                    {
                        // Candidates must match article, variant and one of the applied promotion
                        // ids; a limit for this seller wins over a seller-less one.
                        // SingleOrDefault throws when two candidates remain, for instance two
                        // applied promotions each with a limit for the article, and this surfaces
                        // as the wrapped error below.
                        var limitesFiltradosPorPromo = limitesPromo.Where(T => T.promocionID != null).Where(lim => lim.articuloID == it.articuloID
                                                             && lim.articulobasevarianteID == it.articulobasevarianteID
                                                             && promosaplicadasInt.Contains(lim.promocionID.Value));

                        if (limitesFiltradosPorPromo.Any(t => t.vendedorID == vendedorID))
                        {
                            limite = limitesFiltradosPorPromo.Where(t => t.vendedorID == vendedorID).SingleOrDefault();
                        }
                        else
                        {
                            limite = limitesFiltradosPorPromo.Where(t => t.vendedorID == null).SingleOrDefault();
                        }
                    }
                    catch (Exception ex1)
                    {
                        throw new ApplicationException($"Error filtrando el limite promocional para el articulo {it.articuloID}, promocionesID: {it.promosaplicadas}. El problema se debe a que aplicaron promociones acumulables sobre este registro. Informe al proveedor del sistema.", ex1);
                    }
                }
                else
                {
                    // Without applied promotions, only the article-and-variant limit with no
                    // promocionID counts; two such limits make SingleOrDefault throw without
                    // wrapping.
                    limite = limitesPromo.Where(lim => lim.articuloID == it.articuloID
                                                        && lim.articulobasevarianteID == it.articulobasevarianteID
                                                        && !lim.promocionID.HasValue).SingleOrDefault();
                }


                if (limite != null)
                {
                    //a partir de la cantidad requerida SE LIBERAN las cantidades aún no cumplidas, es decir, se restan.. ya que si el estado es procesado o se canceló el item
                    //el documento que estaba tomando esta cantidad fue invalidado

                    if (it.estadoproceso == 2) limite.cantidadcumplida -= it.cantidadoriginal ?? 0;


                    // Room is clamped at zero, so an overdrawn limit caps the item to 0. Example:
                    // limit 100, consumed 80, item cantidad 30 gives room 20, cantidadNueva 20,
                    // and consumption ends at 100. With estadoproceso 2 and cantidadoriginal 10,
                    // consumption first drops to 70, room is 30 and the item keeps 30.
                    cantPendientePorIncremento = limite.cantidad - limite.cantidadcumplida;
                    cantPendientePorIncremento = cantPendientePorIncremento > 0 ? cantPendientePorIncremento : 0;

                    if (it.cantidad > cantPendientePorIncremento)
                    {
                        // The uncapped presentation quantity is saved only once, so later cuts
                        // leave the first requested amount in cantidadsugerida.
                        if (it.cantidadsugerida == null)
                        {
                            it.cantidadsugerida = it.cantidadpres;
                        }

                        cantidadNueva = cantPendientePorIncremento;

                        Trace.TraceInformation($"Limite id:{limite.id} aplicado al artículo {it.articuloID}, cantidadoriginal: {it.cantidad}, cantidad nueva a aplicar: {cantidadNueva}. El limite es {limite.cantidad}, consumido: {limite.cantidadcumplida}, solo quedaban {cantPendientePorIncremento} disponibles.");
                    }

                    // Consumption grows by the capped amount when a cap applied, otherwise by the
                    // full item quantity.
                    limite.cantidadcumplida = limite.cantidadcumplida + (cantidadNueva ?? it.cantidad.Value);

                    // The link lets RevertirCantidadConsumoLimitePromocionConItartSeparados and
                    // ReajustarSeparadosYLimitesDeVenta return this consumption later.
                    it.limiteidaplicado = limite.id;

                    if (cantidadNueva != null) SalesDoc.SetCantidadPres((decimal)cantidadNueva, it);



                }

                try
                {
                    Fennetix.Common.Core.LoggingElapsedTime.StartTrace(nameof(ProcesarLimitePromoPedVentaItem) + "." + "SaveChanges");
                    // Saves only when something changed, so an item with no matching limit is
                    // still tracked without a database round trip.
                    if (DC.ChangeTracker.HasChanges()) DC.SaveChanges();
                    Fennetix.Common.Core.LoggingElapsedTime.StartTrace("");

                    realizadoCorrectamente = true;
                    // Tracked only after a successful save, so a failed attempt is retried rather
                    // than skipped; the stored limit may be null.
                    itartEstados.Add(new Tuple<itart, string, limitepromo>(it, it.estado == 0 ? "LimiteProcesado" : "LimiteReprocesado", limite));
                }
                catch (DbUpdateConcurrencyException ex)
                {
                    // Reloading overwrites in-memory values, undoing this attempt's release and
                    // consumption so the retry does not count them twice. The limit, item and
                    // document entries that were not part of the conflict are reloaded too, since
                    // their unsaved changes belong to the failed attempt.
                    foreach (var entry in ex.Entries)
                    {
                        entry.Reload();
                    }
                    foreach (var entry in DC.ChangeTracker.Entries<limitepromo>().Where(t => t.State == EntityState.Modified).ToList())
                    {
                        //tiene que volver a aparecer por que con el reload entiéndase se borra
                        if (!ex.Entries.Contains(entry) && entry.Entity == limite) entry.Reload();
                    }
                    foreach (var entry in DC.ChangeTracker.Entries<itart>().Where(t => t.State == EntityState.Modified).ToList())
                    {
                        if (!ex.Entries.Contains(entry) && entry.Entity == it) entry.Reload();
                    }
                    foreach (var entry in DC.ChangeTracker.Entries<documento>().Where(t => t.State == EntityState.Modified).ToList())
                    {
                        if (!ex.Entries.Contains(entry) && entry.Entity == SalesDoc.Documento) entry.Reload();
                    }

                    loopQty++;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            // True only when the successful attempt capped the quantity.
            return cantidadNueva.HasValue;

        }

        #endregion

        #region SEPARADO CONFORME A DISPONIBLE
        /// <summary>
        /// Runs limits and reservation over the document's pending items, then saves. Non-special
        /// items (especial false or null) go first. Promotions and points are then reapplied, and
        /// only after that are items marked special selected and handled. In each pass, limits run
        /// before reservation, so stock is reserved for the capped quantity.
        /// </summary>
        public async Task ValidarExistenciaSepararActualizarCantidadV2()
        {
            var NuevoDocumento = SalesDoc.Documento;

            // Pending stock items are type 0, not yet reserved, with estadoproceso 0 or 2 or
            // estado 1, 5 or 6; condicLimi is the same test without the item type.
            Func<itart, bool> condic = itm => itm.tipoit == 0 && !(itm.separado ?? false) &&
                                        (itm.estadoproceso == 0 || itm.estadoproceso == 2 || itm.estado == 1 || itm.estado == 6 || itm.estado == 5);

            Func<itart, bool> condicLimi = itm => !(itm.separado ?? false) &&
                                        (itm.estadoproceso == 0 || itm.estadoproceso == 2 || itm.estado == 1 || itm.estado == 6 || itm.estado == 5);

            var vendedorID = NuevoDocumento.vendedorID;
            // Loaded once and shared by both passes, so consumption accumulates in memory across
            // items.
            var limitesPromo = await DC.limitepromo.Where(lim => lim.activo && (lim.vendedorID == vendedorID || lim.vendedorID == null)).ToListAsync();

            List<string> separadosArtRelaIds = NuevoDocumento.itarts.Select(t => t.articuloID).Distinct().ToList();
            // Prefetched for every article in the document regardless of warehouse; the item
            // method queries the database for any pair missing here and adds it to this list.
            List<separado> separados = await DC.separado.Where(s => separadosArtRelaIds.Contains(s.articuloID)).ToListAsync();

            ProcesarLimitePromoPedVenta(NuevoDocumento.itarts.Where(condicLimi).Where(itm => !(itm.especial ?? false)).ToList(), ItartsLimitePromTracks, limitesPromo);
            await ValidarExistenciaYSepararPedidoVenta(NuevoDocumento.itarts.Where(condic).Where(itm => !(itm.especial ?? false)).ToList(), separados, ItartsSeparadoTracks);

            try
            {
                await SalesDoc.AplicarPromosyPuntosAsync();
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error aplicando de nuevo las promociones", ex);
            }

            // Items from the first pass are already tracked and are skipped here even if the
            // promotion run marked them special.
            ProcesarLimitePromoPedVenta(NuevoDocumento.itarts.Where(condicLimi).Where(itm => itm.especial ?? false).ToList(), ItartsLimitePromTracks, limitesPromo);
            await ValidarExistenciaYSepararPedidoVenta(NuevoDocumento.itarts.Where(condic).Where(itm => itm.especial ?? false).ToList(), separados, ItartsSeparadoTracks);

            try
            {
                // Vertical totals are recomputed after every quantity change and saved once more.
                SalesDoc.CalculoVerticalItart();
                DC.SaveChanges();
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }


        /// <summary>
        /// Reserves stock for each given item whose article type is Articulo and that is not yet
        /// tracked as reserved. Document boxes and weight are recomputed once at the end, and
        /// failures are wrapped with what was being totalled.
        /// </summary>
        public async Task ValidarExistenciaYSepararPedidoVenta(List<itart> itarts, List<separado> separados, List<Tuple<itart, string, separado>> itartEstados, int factorSumResta = 1)
        {

            var NuevoDocumento = SalesDoc.Documento;

            var itsToProcess = itarts.Where(it => it.articulo.tipo == TiposArticulo.Articulo.Codigo).ToList();


            foreach (itart it in itsToProcess)
            {
                if (!(itartEstados.Any(t => t.Item1 == it && (t.Item2 == "Separado" || t.Item2 == "SeparadoReprocesado"))))
                {
                    await ValidarExistenciaYSepararPedidoVentaItem(it, separados, itartEstados, factorSumResta);
                }
            }

            try
            {
                SalesDoc.TotalizarCajas();
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error totalizando CAJAS", ex);
            }

            try
            {
                SalesDoc.TotalizarPeso();
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error totalizando PESO", ex);
            }
        }

        /// <summary>
        /// Reserves free stock for one item against the separado row for its article and warehouse.
        /// The item is cut when the balance, the packaging rule or the consumption-tax department
        /// check requires it. Saves with the same reload-and-retry loop as the limit step and
        /// returns true when the item's quantity was changed.
        /// </summary>
        public async Task<bool> ValidarExistenciaYSepararPedidoVentaItem(itart it, List<separado> separados, List<Tuple<itart, string, separado>> itartEstados, int factorSumResta = 1)
        {
            var tipDoc = SalesDoc.TipDoc;

            decimal? CantidadCambiadaPorNoDisponibilidadInventario = null;

            var RealizarSeparado = true;
            // Both inventory settings are read through .Value, so they must be set before this
            // runs.
            var InventorySettBodegaPrincipalID = SalesDoc.InventoryCompanySett.BodegaPrincipalID.Value;

            var SeparaEvaluExistPorCaja = SalesDoc.InventoryCompanySett.SeparaEvaluExistPorCaja.Value;
            bool LograGrabarYSeparar = false;

            while (!LograGrabarYSeparar)
            {
                CantidadCambiadaPorNoDisponibilidadInventario = null;
                decimal saldo = 0;

                var bodegaID = it.bodegaID;
                var articuloID = it.articuloID;
                var art = it.articulo;

                // Read again each attempt, so a retry sees the current balance.
                var saldoInventario = InventoryUtility.GetSaldoCant(DC, articuloID, bodegaID, DC.GetDateTimeWithElapsedTime(-1));


                // The shared list is searched first and a database hit is added to it, so later
                // items for the same pair reuse one tracked row.
                var Separa = separados.SingleOrDefault(ct => ct.articuloID == articuloID && ct.bodegaID == bodegaID);

                if (Separa == null)
                {
                    Separa = DC.separado.SingleOrDefault(ct => ct.articuloID == articuloID && ct.bodegaID == bodegaID);
                    if (Separa != null) separados.Add(Separa);
                }

                if (Separa != null)
                {
                    //a partir de la cantidad requerida SE LIBERAN las cantidades aún no cumplidas, es decir, se restan.. ya que si el estado es procesado o se canceló el item
                    //el documento que estaba tomando esta cantidad fue invalidado
                    if (it.estadoproceso == 2) Separa.cantidad -= it.cantidadoriginal ?? 0;
                    // Free stock is the balance minus what is already reserved, clamped at zero; a
                    // non-positive balance leaves it 0. Example: balance 50, reserved 40 gives 10;
                    // balance 30, reserved 40 gives 0.
                    if (saldoInventario > 0)
                    {
                        saldo = saldoInventario - Separa.cantidad;
                        saldo = saldo > 0 ? saldo : 0;
                    }

                }
                else
                {
                    // The first reservation for a pair creates a row, registered in both the
                    // context and the shared list, and the whole positive balance is free.
                    Separa = new separado { articuloID = articuloID, bodegaID = it.bodegaID };
                    DC.separado.Add(Separa);
                    separados.Add(Separa);

                    if (saldoInventario > 0)
                    {
                        saldo = saldoInventario;
                    }
                }


                //validaciones por embalaje
                var cantEmbItart = art.GetCantEmbalaje(it.cantidad.Value);
                // Requested and free quantities both go through the article's GetCantEmbalaje; a
                // zero GetFactorEmbalaje turns the packaging rule off.
                var qtyPedEmba = art.GetCantEmbalaje(saldo);
                var facEmbalaje = art.GetFactorEmbalaje();
                var tieneFactorEmbalaje = (facEmbalaje != 0);

                //realizar la separación a partir del numero exacto no inferior de embalaje
                if (SeparaEvaluExistPorCaja && tieneFactorEmbalaje
                     && (cantEmbItart > qtyPedEmba))
                {

                    if (it.cantidadsugerida == null)
                    {
                        it.cantidadsugerida = it.cantidadpres;
                    }

                    // Only the listed database names allow a partial packaging delivery; any other
                    // database sets the item to 0 when the request exceeds the free packaging.
                    // Example with factor 12: cantEmbItart 5 and qtyPedEmba 3.5 keep
                    // Math.Floor(3.5)*12 = 36. cantEmbItart 12 with qtyPedEmba 1.5 gives 0, and
                    // cantEmbItart 0.5 keeps saldo.
                    if (new string[] { "brirotix", "renreto", "pruebaM", "pruebabrirotix" }.Contains(DC.Database.GetDbConnection().Database))
                    {
                        //1.solo se permiten pedir cantidades de embalaje que no hayan depasado la cantidad original como maximo, y solo se entrega la existencia de embalaje más cercana menos que el solicitado

                        if (cantEmbItart >= 10 && qtyPedEmba < 2)
                        {
                            CantidadCambiadaPorNoDisponibilidadInventario = 0;
                        }
                        else if (cantEmbItart >= 1)
                        {
                            CantidadCambiadaPorNoDisponibilidadInventario = Math.Floor(qtyPedEmba) * facEmbalaje;//cantidad precisamente en cajas next.. por numero entero
                        }
                        else
                        {
                            //si vende lo que hay, no problem la otra máquina lo balanceará
                            CantidadCambiadaPorNoDisponibilidadInventario = saldo;
                        }
                    }
                    else
                    {
                        CantidadCambiadaPorNoDisponibilidadInventario = 0;
                    }

                }
                else if (it.cantidad > saldo)
                {
                    // With the full-quantity-only setting, the item is not reserved and keeps its
                    // quantity; otherwise it is cut to the free balance.
                    if (CEDICompanySett.SepararSoloCantidadCompletaEnItartPedido.Value)
                    {
                        RealizarSeparado = false;
                    }
                    else
                    {
                        if (it.cantidadsugerida == null)
                        {
                            it.cantidadsugerida = it.cantidadpres;
                        }

                        CantidadCambiadaPorNoDisponibilidadInventario = saldo;
                    }
                }

                var bodeMontoMayorAlValorParaCumplimientoImpuConsumo = false;
                // Applies only to items with a nonzero vrico. The main warehouse's department is
                // compared when the document type uses per-item warehouses and the item sits
                // elsewhere; otherwise the item's own warehouse is used. When the setting is on
                // and it differs from the client's department, quantity 0 overrides any earlier
                // cut.
                if (it.vrico != 0)
                {
                    string dptoBodega = null;
                    var bodePromo = tipDoc.bodegaitem && it.bodegaID != InventorySettBodegaPrincipalID ? InventorySettBodegaPrincipalID : it.bodegaID;
                    dptoBodega = DC.bodega.Where(bod => bod.codigo == bodePromo).Select(bod => bod.dptoID).SingleOrDefault();

                    if (SpecialSett.AlAplicarImpoconValidarDptoBodegaYCliente.Value && SalesDoc.Dptocliente != dptoBodega)
                    {
                        bodeMontoMayorAlValorParaCumplimientoImpuConsumo = true;
                    }

                    if (bodeMontoMayorAlValorParaCumplimientoImpuConsumo)
                    {
                        if (it.cantidadsugerida == null)
                        {
                            it.cantidadsugerida = it.cantidadpres;
                        }
                        CantidadCambiadaPorNoDisponibilidadInventario = 0;
                        // A repeated key keeps the latest message.
                        LogProblems[$"Impuesto consumo: {art.detalle}-{it.orden}"] = "Producto: " + it.articuloID + ", No se puede separar porque el departamento de la bodega, es diferente al departamento del cliente y el artículo tiene impuesto al consumo";
                    }
                }

                if (RealizarSeparado)
                {
                    // Adds the cut quantity, or the full quantity when uncut; a cut to 0 adds
                    // nothing.
                    Separa.cantidad = Separa.cantidad + (CantidadCambiadaPorNoDisponibilidadInventario ?? it.cantidad).Value;
                }

                if (CantidadCambiadaPorNoDisponibilidadInventario != null)
                {
                    // The cut quantity is divided by factorpres to give the presentation quantity;
                    // for example, 36 with factorpres 12 sets 3.
                    var cantPresFinal = (decimal)CantidadCambiadaPorNoDisponibilidadInventario / it.factorpres;
                    SalesDoc.SetCantidadPres(cantPresFinal, it);

                    LogProblems[$"{art.detalle}-{it.orden}"] = $"Producto: {it.articuloID}, se han separado {cantPresFinal} cantidades de las {it.cantidadsugerida} solicitadas";
                }
                else
                {
                    // Uncut items still get boxes and weight recomputed.
                    SalesDoc.CalcularCajas(it);
                    SalesDoc.CalcularPeso(it);
                }


                if (RealizarSeparado)
                {
                    // Status history is written only when detail-level tracking is on.
                    if (SpecialSett.SeguimientoEstadosDocumentosNivelDetalle.Value)
                    {
                        await
                         ERP.Core.WorkFlowHelper.ChangeStatusItart(DC, SalesDoc.Documento, it, EstadoDocumento.Separado, CreateByUser, null, DC.GetDateTimeWithElapsedTime(-1), true);
                    }
                    it.separado = true;
                }
                else
                {
                    // An unreserved item moves to EnCompraParaAtender only when both the
                    // purchase-required and the detail-tracking settings are on.
                    if (CEDICompanySett.RequerirCompraParaPedidosSinDisponibilidadDeInventario.Value && SpecialSett.SeguimientoEstadosDocumentosNivelDetalle.Value)
                    {
                        await
                         ERP.Core.WorkFlowHelper.ChangeStatusItart(DC, SalesDoc.Documento, it, EstadoDocumento.EnCompraParaAtender, CreateByUser, null, DC.GetDateTimeWithElapsedTime(-1), true);
                    }
                }

                // Overrides the flag set above: an item cut to 0 presentation units, or not
                // reserved, ends unmarked even though it is tracked here.
                if (it.cantidadpres == 0 || !RealizarSeparado)
                {
                    it.separado = false;
                }

                try
                {
                    DC.SaveChanges();

                    LograGrabarYSeparar = true;
                    // Tracked only after a successful save, so a conflict retries the item instead
                    // of skipping it.
                    itartEstados.Add(new Tuple<itart, string, separado>(it, it.estado == 0 ? "Separado" : "SeparadoReprocesado", Separa));

                }
                catch (DbUpdateConcurrencyException ex)
                {
                    // Reloads the conflicting entries, plus this row, item and document, so the
                    // retry recomputes from database values.
                    foreach (var entry in ex.Entries)
                    {
                        entry.Reload();
                    }
                    foreach (var entry in DC.ChangeTracker.Entries<separado>().Where(t => t.State == EntityState.Modified).ToList())
                    {
                        //tiene que volver a aparecer por que con el reload entiéndase se borra
                        if (!ex.Entries.Contains(entry) && entry.Entity == Separa) entry.Reload();
                    }
                    foreach (var entry in DC.ChangeTracker.Entries<itart>().Where(t => t.State == EntityState.Modified).ToList())
                    {
                        if (!ex.Entries.Contains(entry) && entry.Entity == it) entry.Reload();
                    }
                    foreach (var entry in DC.ChangeTracker.Entries<documento>().Where(t => t.State == EntityState.Modified).ToList())
                    {
                        if (!ex.Entries.Contains(entry) && entry.Entity == SalesDoc.Documento) entry.Reload();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            // True only when the successful attempt changed the item's quantity.
            return CantidadCambiadaPorNoDisponibilidadInventario != null;
        }



        #endregion SEPARADO CONFORME A DISPONIBLE


        #region REVERTIR SEPARADO
        #region sobrecarga de métodos revertir con itart
        /// <summary>
        /// Gives back the changed item's quantity through RevertirSeparado, passing the itemscambio
        /// itself; returns true whenever it completes.
        /// </summary>
        public bool RevertirSeparadoEnVenta(itemscambio itemcambiado)
        {
            RevertirSeparado(itemcambiado.cantidad, itemcambiado.articuloID, itemcambiado.bodegaID, itemcambiado);

            return true;
        }

        /// <summary>
        /// Returns each linked item's full cantidad to its limit and unlinks it; items without
        /// limiteidaplicado are untouched. Saves once after the loop and returns true whenever it
        /// completes.
        /// </summary>
        public bool RevertirCantidadConsumoLimitePromocionConItartSeparados()
        {
            //1r. REVERTIR LIMITES CONCUMIDOS

            foreach (var itart in SalesDoc.Itarts)
            {
                if (itart.limiteidaplicado != null)
                {
                    RevertirCantidadConsumidaLimite(itart.cantidad.Value, itart.articuloID, itart.bodegaID, itart.limiteidaplicado.Value);

                    //se elimina la relaciÓn con el limite.. por que solo las promos acumulables se tienen en cuenta.

                    itart.limiteidaplicado = null;
                }
            }

            DC.SaveChanges();

            return true;
        }


        #endregion sobrecarga de métodos revertir con itart

        /// <summary>
        /// For pending items not yet handled on this instance, releases the part of the original
        /// quantity no longer requested, first from limits and then from reservations, and saves
        /// once at the end. Each handled item is tracked with a null entity, so neither this method
        /// nor the reservation passes touch it again on this instance.
        /// </summary>
        public void ReajustarSeparadosYLimitesDeVenta()
        {
            var NuevoDocumento = SalesDoc.Documento;
            var TipoDoc = SalesDoc.TipDoc;

            // Narrower than the filters in ValidarExistenciaSepararActualizarCantidadV2: only
            // estadoproceso 0 or 2 qualifies, with no estado alternatives.
            Func<itart, bool> condic = itm => itm.tipoit == 0 && !(itm.separado ?? false) &&
                                                (itm.estadoproceso == 0 || itm.estadoproceso == 2);

            Func<itart, bool> condicLimi = itm => !(itm.separado ?? false) &&
                                                      (itm.estadoproceso == 0 || itm.estadoproceso == 2);


            foreach (var it in NuevoDocumento.itarts.Where(condicLimi).AsEnumerable())
            {
                if (!ItartsLimitePromTracks.Any(t => t.Item1 == it && (t.Item2 == "LimiteProcesado" || t.Item2 == "LimiteReprocesado")))
                {
                    if (it.limiteidaplicado != null)
                    {
                        // Released amount: cantidadoriginal minus cantidad when the original is at
                        // least the current quantity, else the whole original. Example: original
                        // 10, current 6 releases 4; original 5, current 8 releases 5; a null
                        // original releases 0.
                        decimal cantidadPendiente = it.cantidadoriginal ?? 0;

                        if (it.cantidadoriginal >= it.cantidad) cantidadPendiente = (it.cantidadoriginal ?? 0) - it.cantidad.Value;

                        RevertirCantidadConsumidaLimite(cantidadPendiente, it.articuloID, it.bodegaID, it.limiteidaplicado.Value);
                    }

                    ItartsLimitePromTracks.Add(new Tuple<itart, string, limitepromo>(it, it.estado == 0 ? "LimiteProcesado" : "LimiteReprocesado", null));
                }
            }


            foreach (var it in NuevoDocumento.itarts.Where(condic).AsEnumerable())
            {
                if (!ItartsSeparadoTracks.Any(t => t.Item1 == it && (t.Item2 == "Separado" || t.Item2 == "SeparadoReprocesado")))
                {
                    var seprealizado = false;

                    // Same released amount as for limits, computed independently for the
                    // reservation.
                    decimal cantidadPendiente = it.cantidadoriginal ?? 0;

                    if (it.cantidadoriginal >= it.cantidad)
                    {
                        cantidadPendiente = (it.cantidadoriginal ?? 0) - it.cantidad.Value;
                        seprealizado = true;
                    }

                    RevertirSeparado(cantidadPendiente, it.articuloID, it.bodegaID);

                    // The item counts as reserved only when its quantity did not grow past the
                    // original; a grown item is left unmarked, though tracking keeps this instance
                    // from reserving it again.
                    it.separado = seprealizado;

                    ItartsSeparadoTracks.Add(new Tuple<itart, string, separado>(it, it.estado == 0 ? "Separado" : "SeparadoReprocesado", null));
                }
            }

            try
            {
                // One save covers every limit and reservation release made above.
                DC.SaveChanges();
            }
            catch (Exception e)
            {

                throw e;
            }
        }
        #endregion REVERTIR SEPARADO
    }

}
