/*
 * Builds a suggested purchase order or inventory transfer request from sales, rotation and
 * stock-balance data, and adds it to the current order header pediProv. The method reads the UI
 * filters (warehouses, brands, supplier, date ranges, min/max-by-rotation settings) and first
 * resolves the matching article ids. It then runs one of two repository queries off the calling
 * thread and loads inventory balances. The rows are normalized to whole quantities and grouped per
 * article. Each group becomes one pediprovdet line with a per-warehouse quantity breakdown stored
 * as JSON, plus a PediprovdetResult row for display.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Data.Core.Interfaces;
using Fennetix.Common.Data.Core.Mappers;
using BasesG.Utilidades;
using BasesG.Utilidades.Enums;
using ERP.Constants;
using ERP.Core.Categorization;
using ERP.Core.DatosExtra;
using ERP.Core.Dto;
using ERP.Core.Model;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Core.Repositories;
using ERP.Entities;
using ERP.Finance;
using ERP.Inventory;
using ERP.Mailings;
using ERP.Mailings.Model;
using ERP.Purchase;
using ERP.Sales;
using ERP.Transport;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using SendGrid;
using SendGrid.Helpers.Mail;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ERP.Entities.Dto.Accounting;
using ERP.Entities.Results;
using ERP.Entities.Results.Inventory;
using ERP.Entities.Results.Purchase;
using ERP.EB.Purchase;
using Fennetix.Common.Serialization;
using Fennetix.EDocuments.Constants;
using Fennetix.EDocuments.Entities.Client;
using Fennetix.Common.WebApi.Client.Entities.Result;
using Fennetix.Common.WebApi.Client.Entities.RequestForDocuments;

namespace Pritetra.WelneDor.Purchase
{
    public partial class SupplierPuchasingManager : BindableBase
    {
        private async Task BtnSugerirPedido()
        {
            string areadatosID = null;

            // By default the balances and the rotation are both taken from the same filtered
            // warehouse id list; only a transfer request narrows the rotation list below.
            var bodegasSaldosIds = BodegasSaldosFiltradasIds;
            var bodegasRotacionIds = BodegasSaldosFiltradasIds;
            // A transfer request takes its rotation from the selected destination warehouses only.
            if (pediProv.tipo == TipoPedidoProveedor.SolicitudTrasladoDeInventario.Codigo)
            {
                // Yields a comma-joined list of distinct selected warehouse codes, for example
                // "B01,B03"; if nothing is selected the string is empty.
                bodegasRotacionIds = string.Join(",", FiltroBodegasRotacion
                    .Where(d => d.Seleccionado)
                    .Select(d => d.BodegaFiltro.Codigo)
                    .Distinct().ToArray());
            }
            // This flag is passed as true or null, never false, so leaving the option off sends no
            // value at all to the query.
            bool? restaSaldoPedSugerido = RestarSaldoInventarioAlPedidoSugerido ? true : (bool?)null;
            // The minimum and maximum day counts are sent only when min/max is computed from
            // rotation; otherwise both are null.
            int? diasMinimoCalculado = SaldosMinMaxPorRotacion ? DiasMinimoPorRotacion : (int?)null;
            int? diasMaximoCalculado = SaldosMinMaxPorRotacion ? DiasMaximoPorRotacion : (int?)null;

            HashSet<string> articuloIds = new HashSet<string>();

            string articuloIdsSeparatedQuote = null;
            List<string> departamentoIds = null;
            // The supplier becomes a department filter only when no brand is selected; once a
            // brand is selected, the brand ids alone decide the article set.
            if (ProveedorArticulo != null && !MarcaFiltroIds.Any())
            {
                departamentoIds = new List<string>();
                departamentoIds.Add(ProveedorArticulo.id);
            }
            articuloIds = await UoW.ArticuloRepo.GetArticuloIdsByDimensions(departamentoIds, MarcaFiltroIds);

            if (articuloIds.Any())
            {
                // The ids are joined with commas; when no article matched, this stays null.
                articuloIdsSeparatedQuote = String.Join(",", articuloIds.ToArray());
            }

            List<PedProv_Result> lstPedidoProveedor_Result = null;

            // Task.Run runs the synchronous repository query on a thread-pool thread. The awaiting
            // method resumes once the result list is assigned.
            await Task.Run(() => {
                            // PedidoPreferenciasDetalle picks the category-based query; both calls
                            // get identical arguments, and the first argument is true only for a
                            // supplier order.
                            lstPedidoProveedor_Result = 
                            (PedidoPreferenciasDetalle ? 
                                UoW.PedidoProveedorRepo.GetPedidoProveedorCategoria(
                                    (pediProv.tipo == TipoPedidoProveedor.PedidoAProveedor.Codigo)
                                    , ProveedorArticulo != null ? ProveedorArticulo.id : null
                                    , permuestradesde: FiltroFechaVentaDesde
                                    , permuestrahasta: FiltroFechaVentaHasta
                                    , sumarMeses: 0
                                    , fecSaldoCantidadHasta: FiltroFechaSaldoInventarioHasta
                                    , bodegaids: bodegasSaldosIds
                                    , bodegasRotacionids: bodegasRotacionIds
                                    , restarSaldoPedSugerido: restaSaldoPedSugerido
                                    , diasMinimoCalculado: diasMinimoCalculado
                                    , diasMaximoCalculado: diasMaximoCalculado
                                    , articuloIdsSeparatedQuote: articuloIdsSeparatedQuote
                                ) : 
                                UoW.PedidoProveedorRepo.GetPedidoProveedor(
                                    (pediProv.tipo == TipoPedidoProveedor.PedidoAProveedor.Codigo)
                                    , ProveedorArticulo != null ? ProveedorArticulo.id : null
                                    , permuestradesde: FiltroFechaVentaDesde
                                    , permuestrahasta: FiltroFechaVentaHasta
                                    , sumarMeses: 0
                                    , fecSaldoCantidadHasta: FiltroFechaSaldoInventarioHasta
                                    , bodegaids: bodegasSaldosIds
                                    , bodegasRotacionids: bodegasRotacionIds
                                    , restarSaldoPedSugerido: restaSaldoPedSugerido
                                    , diasMinimoCalculado: diasMinimoCalculado
                                    , diasMaximoCalculado: diasMaximoCalculado
                                    , articuloIdsSeparatedQuote: articuloIdsSeparatedQuote
                                )
                            );

                        }


                    ); 

            // Awaited before the loop below, which reads lstSaldosInventario_Results.
            await CargarSaldosInventario();

            
            //Ajusto cantidadpressugerida a enteros
            foreach (var r in lstPedidoProveedor_Result)
            {
                // A null or negative suggestion becomes 0. decimal.Round then uses banker's
                // rounding: 7.5 becomes 8, 6.5 becomes 6, and -3.2 was already set to 0.
                r.cantidadpressugerida = (r.cantidadpressugerida ?? 0m) > 0 ? r.cantidadpressugerida : 0m;
                r.cantidadpressugerida = decimal.Round(r.cantidadpressugerida ?? 0m, 0);
                // The editable quantity starts equal to the rounded suggestion.
                r.cantidadpres = r.cantidadpressugerida;

                /// Asigno el saldo de existencias general a las líneas
                /// que no tienen asignada una bodega específica de rotación.
                if (string.IsNullOrEmpty(r.bodegarotacionID))
                {
                    // A row with no rotation warehouse gets the article's balance summed across
                    // every loaded balance row; for example, rows of 5 and 12 give 17.
                    r.SaldoCant = lstSaldosInventario_Results.Where(tsald => tsald.articuloID == r.articuloID)
                        .Sum(tsald => tsald.saldocantidad);
                }
            }

            // Rows are grouped by article together with its name, last cost, packaging and
            // category names. Rows of one article that differ in any of these fields therefore
            // fall into separate groups. Each group carries the sums of the numeric columns across
            // its rows.
            var grupoPorArticulo = lstPedidoProveedor_Result
                .GroupBy(r => new
                {
                    r.articuloID,
                    r.nomarticulo,
                    r.ultcostocompra,
                    r.factorembalaje,
                    r.nombrepresembalaje,
                    r.nommarca,
                    r.nomlinea,
                    r.nomgrupo
                })
                .Select(Group => new
                {
                    Group.Key.articuloID,
                    Group.Key.nomarticulo,
                    Group.Key.ultcostocompra,
                    Group.Key.factorembalaje,
                    Group.Key.nombrepresembalaje,
                    Group.Key.nommarca,
                    Group.Key.nomlinea,
                    Group.Key.nomgrupo,
                    Group,
                    sumcantidadpressugerida = Group.Sum(r => r.cantidadpressugerida),
                    sumcantventaneta = Group.Sum(r => r.cantventaneta),
                    sumcantpromvta = Group.Sum(r => r.cantpromvta),
                    sumsaldocant = Group.Sum(r => r.SaldoCant),
                    summinimo = Group.Sum(r => r.Minimo),
                    summaximo = Group.Sum(r => r.Maximo)
                })
                .ToList();
                
            
           
            // The netting loop below lowers saldocantidad on entries of this list as it assigns
            // quantities to warehouses.
            var saldosinventarioresultsclone =  CloneHelper
                .CloneTo<InventSaldosInventario_Result>(lstSaldosInventario_Results, null, null, true).ToList();

            // First() requires at least one selected rotation warehouse; with none selected it
            // throws InvalidOperationException before any line is built.
            var bodegadestinoID = FiltroBodegasRotacion
                .Where(d => d.Seleccionado)
                .Select(d => d.BodegaFiltro.Codigo)
                .First();


            // Looks up the third party linked to the first selected warehouse code. First() throws
            // if no warehouse with that code exists.
            var bodega_de_destino = OC.bodega.Include(t => t.tercero)
                .Where(b => b.codigo==bodegadestinoID)
                .Select(b => b.tercero)
                .First();
                
            

            foreach (var aggregate in grupoPorArticulo)
            {
                // Each group becomes one detail line with presentation factor 1 and no
                // presentation. Null sums are stored as 0.
                var pediprovdet = new pediprovdet()
                {   
                    articuloID = aggregate.articuloID, 
                    factorpres = 1, 
                    presentacion = null, 
                    pediprovID = pediProv.id, 
                    cantventaneta = aggregate.sumcantventaneta ?? 0,
                    cantpromvta = aggregate.sumcantpromvta ?? 0,
                    saldocant = aggregate.sumsaldocant ?? 0,
                    minimo = aggregate.summinimo ?? 0,
                    maximo = aggregate.summaximo ?? 0,                     
                };

                if (pediProv.tipo == TipoPedidoProveedor.PedidoAProveedor.Codigo)
                {
                    // A supplier order receives goods in the receiving warehouse of the first
                    // selected filter; a transfer request uses the destination code found above.
                    pediprovdet.bodegaID =  FiltroBodegasRotacion
                        .Where(d => d.Seleccionado)
                        .Select(d => d.BodegaRecepcionID)
                        .First();
                }
                else if (pediProv.tipo == TipoPedidoProveedor.SolicitudTrasladoDeInventario.Codigo)
                {
                    pediprovdet.bodegaID = bodegadestinoID;
                }

                // With no packaging factor the packaging balance is 0; otherwise the balance is
                // divided by the factor. For example, 25 units with factor 12 gives 2.083, which
                // rounds to 2.
                pediprovdet.saldocantembalaje = aggregate.factorembalaje == null ? 0 :  pediprovdet.saldocant / aggregate.factorembalaje ?? 1;
                pediprovdet.saldocantembalaje = decimal.Round(pediprovdet.saldocantembalaje, 0);
                pediprovdet.despachodirecto = false;


                if (pediProv.tipo == TipoPedidoProveedor.PedidoAProveedor.Codigo)
                {
                    if (ProveedorArticulo !=  null)
                    {
                        // When no supplier is chosen, proveedorID is left unassigned on a supplier
                        // order.
                        pediprovdet.proveedorID = ProveedorArticulo.id;
                    }
                }
                else if (pediProv.tipo == TipoPedidoProveedor.SolicitudTrasladoDeInventario.Codigo)
                {
                    
                        // For a transfer, the party in the supplier slot is the third party of the
                        // destination warehouse.
                        pediprovdet.proveedorID = bodega_de_destino.id;
                }

                pediprovdet.vrcostounit = aggregate.ultcostocompra ?? 0;
                // The group sum is clamped at 0 and rounded again. Its parts were already whole
                // numbers, so this only covers null or negative sums.
                pediprovdet.cantidadpressugerida = ((aggregate.sumcantidadpressugerida ?? 0) > 0 ? 
                    (aggregate.sumcantidadpressugerida ?? 0) : 0);
                pediprovdet.cantidadpressugerida = decimal.Round(pediprovdet.cantidadpressugerida, 0);
                pediprovdet.cantidadpres = pediprovdet.cantidadpressugerida;

                // Define aca los datos que quieras guardar en la clase de datos extra
                var itartCompraDatosExtra = new ItartCompraDatosExtra();
                // Spreads the line's quantity over the warehouses of its rows. The same
                // ItartCompraDatosExtra collects one entry per receiving warehouse.
                foreach (var r in aggregate.Group)
                {
                    if (!string.IsNullOrEmpty(r.bodegarotacionID))
                    {
                        // SingleOrDefault throws if two filters share a code; rows whose code
                        // matches no filter are skipped.
                        var fitroBodegaRotacion = FiltroBodegasRotacion.Where(t => t.BodegaFiltro.Codigo == r.bodegarotacionID).SingleOrDefault();
                        if (fitroBodegaRotacion != null)
                        {
                            // Actualiza el saldo local, para descontarlo del on hand que muestre 
                            // en subsecuentes líneas dentro de este pedido sugerido, 
                            // que manejen la misma combinación articulo + bodega, 
                            // para que no saque otro pedido sugerido.
                            var saldoInventarioModificar = saldosinventarioresultsclone.Where(t => t.articuloID == r.articuloID 
                            && t.bodegaID == fitroBodegaRotacion.BodegaRecepcionID).SingleOrDefault();
                            if (saldoInventarioModificar != null && saldoInventarioModificar.saldocantidad < 0)
                            {
                                // A negative balance is treated as 0 so that it can never raise
                                // the suggested quantity.
                                saldoInventarioModificar.saldocantidad = 0;
                            }
                            
                            // Finds an entry already created for this receiving warehouse by an
                            // earlier row of the same group.
                            var cantidadadModificar = itartCompraDatosExtra.PediprovdetCantidadesBodegasOrdenCompraResult.Where(t => t.BodegaID == fitroBodegaRotacion.BodegaRecepcionID).SingleOrDefault();
                            // Netting happens only when balance subtraction is on and the balance
                            // found for the receiving warehouse is not the rotation warehouse's
                            // own balance.
                            if (restaSaldoPedSugerido==true
                                && saldoInventarioModificar != null
                                && saldoInventarioModificar.bodegaID != r.bodegarotacionID
                            ) 
                            {
                                if (r.cantidadpressugerida < 0){
                                    r.cantidadpressugerida = 0;
                                }
                                // Trace with balance 10 and row 4: the balance drops to 6, the
                                // line drops by 4 and the row becomes 0. With balance 3 and row 8,
                                // the row becomes 5, the line drops by 3 and the balance becomes
                                // 0. Equal values take the second branch, and both end at 0.
                                if (saldoInventarioModificar.saldocantidad 
                                    > (r.cantidadpressugerida ?? 0)
                                ){
                                    saldoInventarioModificar.saldocantidad -= r.cantidadpressugerida ?? 0;
                                    pediprovdet.cantidadpressugerida = pediprovdet.cantidadpressugerida 
                                    - (r.cantidadpressugerida ?? 0);
                                    r.cantidadpressugerida = 0;
                                }
                                else {
                                    r.cantidadpressugerida = r.cantidadpressugerida 
                                        - saldoInventarioModificar.saldocantidad;
                                    pediprovdet.cantidadpressugerida = pediprovdet.cantidadpressugerida 
                                        - (saldoInventarioModificar.saldocantidad ?? 0);
                                    saldoInventarioModificar.saldocantidad = 0;
                                }
                                // The editable quantity is kept equal to the netted suggestion.
                                pediprovdet.cantidadpres = pediprovdet.cantidadpressugerida;
                            }

                            // The first row for a warehouse creates its entry with the row's
                            // remaining quantity; later rows for that warehouse add to it.
                            if (cantidadadModificar == null)
                            {
                                var newPediprovdetCantidadBodegaOrdenCompraResult = new PediprovdetCantidadBodegaOrdenCompraResult()
                                {
                                    BodegaID = fitroBodegaRotacion.BodegaRecepcionID,
                                    CantidadPres = r.cantidadpressugerida ?? 0,
                                    Presentacion = pediprovdet.presentacion,
                                    FactorPres = 1
                                };
                                if (pediProv.tipo == TipoPedidoProveedor.SolicitudTrasladoDeInventario.Codigo)
                                {
                                    // In a transfer the receiving warehouse is the origin, and the
                                    // rotation warehouse code becomes the destination.
                                    newPediprovdetCantidadBodegaOrdenCompraResult.BodegaOrigenID = fitroBodegaRotacion.BodegaRecepcionID;
                                    newPediprovdetCantidadBodegaOrdenCompraResult.BodegaID = fitroBodegaRotacion.BodegaFiltro.Codigo;
                                }
                                itartCompraDatosExtra.PediprovdetCantidadesBodegasOrdenCompraResult.Add(newPediprovdetCantidadBodegaOrdenCompraResult);
                            }
                            else
                            {
                                cantidadadModificar.CantidadPres += r.cantidadpressugerida ?? 0;
                            }
                        }
                    }
                }

                // No tocar para que cargue los datos
                var datosextra = new List<object>();

                datosextra.Add(itartCompraDatosExtra);
                // The extra data is stored as a JSON array whose single element is the
                // ItartCompraDatosExtra object.
                pediprovdet.datosextra = Newtonsoft.Json.JsonConvert.SerializeObject(datosextra);

                // The line is attached to the header before the display row is built, so both
                // point to the same pediprovdet.
                pediProv.pediprovdets.Add(pediprovdet);
                // The per-warehouse entries are placed in a BindingList, the collection type the
                // display row's PediprovdetCantidadesBodegasOrdenCompraResult is given.
                var bindingListPediprovdetCantidadBodegaOrdenCompraResult = new BindingList<PediprovdetCantidadBodegaOrdenCompraResult>();
                foreach (var item in itartCompraDatosExtra.PediprovdetCantidadesBodegasOrdenCompraResult)
                {
                    bindingListPediprovdetCantidadBodegaOrdenCompraResult.Add(item);
                }

                // The display row starts selected and mirrors the line's values. It also adds the
                // group's descriptive names, and packaging factor 1 when the group has none.
                var res = new PediprovdetResult()
                {
                    sel = true,
                    pediprovdet = pediprovdet,
                    id = pediprovdet.id,
                    articuloID = pediprovdet.articuloID,
                    nomarticulo = aggregate.nomarticulo,
                    articulobasevarianteID = 0,
                    nomarticulobasevariante = null,
                    nombrepres = null,
                    FactorPres = pediprovdet.factorpres,
                    proveedorID = pediprovdet.proveedorID,
                    costocompra = pediprovdet.vrcostounit,
                    cantidadpressugerida = pediprovdet.cantidadpressugerida,
                    cantidadpres = pediprovdet.cantidadpres,
                    saldocant = pediprovdet.saldocant,
                    factorembalaje = aggregate.factorembalaje ?? 1,
                    presentaembalajeID = pediprovdet.presentaembalajeID,
                    nombrepresembalaje = aggregate.nombrepresembalaje,
                    despachodirecto = pediprovdet.despachodirecto,
                    datosextra = pediprovdet.datosextra,
                    cantventaneta = pediprovdet.cantventaneta,
                    cantpromvta = pediprovdet.cantpromvta,
                    maximo = pediprovdet.maximo,
                    minimo = pediprovdet.minimo,
                    saldocantembalaje = pediprovdet.saldocantembalaje,
                    nommarca = aggregate.nommarca,
                    nomlinea = aggregate.nomlinea,
                    nomgrupo = aggregate.nomgrupo,
                    PediprovdetCantidadesBodegasOrdenCompraResult = bindingListPediprovdetCantidadBodegaOrdenCompraResult
                };

                if (pediProv.tipo == TipoPedidoProveedor.PedidoAProveedor.Codigo)
                {
                    // The null-conditional leaves the supplier name null when no supplier is
                    // chosen.
                    res.nomproveedor = ProveedorArticulo?.nombrecompleto;
                }
                else if (pediProv.tipo == TipoPedidoProveedor.SolicitudTrasladoDeInventario.Codigo)
                {
                    res.nomproveedor = bodega_de_destino.nombrecompleto;
                }
                // Rows are appended; nothing in this method clears earlier results.
                _pediProvDetResults.Add(res);
            }
            
            // The sales sample range and balance cutoff are saved on the header, recording which
            // filters produced the suggestion.
            pediProv.permuestradesde = FiltroFechaVentaDesde;
            pediProv.permuestrahasta = FiltroFechaVentaHasta;
            pediProv.fsaldocanthasta = FiltroFechaSaldoInventarioHasta;
            // Raises the change notification under the name "_pediProvDetResults" after every line
            // has been added.
            OnPropertyChanged("_pediProvDetResults");
        }
    }
}
