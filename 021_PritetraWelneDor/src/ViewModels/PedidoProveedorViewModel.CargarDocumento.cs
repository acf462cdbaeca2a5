/*
 * Builds the suggested lines of a supplier order or of an inventory transfer request from sales,
 * rotation and stock data. The view model's filters decide the warehouses, the set of articles and
 * the min/max day settings. The repository then returns suggestion rows, which are grouped into
 * one pediprovdet per article. While a line is built, stock in each reception warehouse can be
 * subtracted from the suggestion, and the per-warehouse split is stored as JSON in datosextra.
 * Each line goes into pediProv.pediprovdets and, wrapped in a PediprovdetResult, into
 * _pediProvDetResults; the header then keeps the filter dates.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Serialization;
using ERP.Constants;
using ERP.Core.Converters;
using ERP.Core.DatosExtra;
using ERP.Core.Services;
using ERP.Core.Taxes;
using ERP.DAL;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Entities.Results.Inventory;
using ERP.Entities.Results.Purchase;
using ERP.Reporteria.Entities;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.ViewModels
{
    public partial class PedidoProveedorViewModel : BindableUI
    {
        /// <summary>
        /// Awaits CargarSaldosInventario before touching the rows, because the stock lookups below
        /// read lstSaldosInventario_Results. Throws when no rotation filter is selected or when the
        /// selected code matches no warehouse. For a transfer request with at least one line, it
        /// also throws when the destination warehouse has no third party.
        /// </summary>
        public async Task CargarDocumentoPedidoProveedor()
        {
            var articuloIds = new HashSet<string>();
            string areadatosID = null;
            string articuloIdsSeparatedQuote = null;

            // Both lists start as the filtered stock warehouses. Only a transfer request measures
            // rotation in the destination warehouses instead.
            var bodegasSaldosIds = this.BodegasSaldosFiltradasIds;
            var bodegasRotacionIds = this.BodegasSaldosFiltradasIds;
            if (this.Tipo == TipoPedidoProveedor.SolicitudTrasladoDeInventario.Codigo)
            {
                bodegasRotacionIds = this.RotacionBodegaDestinoIds;
            }
            // Sent as true or null, never false, so the repository gets no value when subtraction
            // is off. The same flag later decides whether stock is subtracted per reception
            // warehouse.
            bool? restaSaldoPedSugerido = this.RestarSaldoInventarioAlPedidoSugerido ? true : null;
            // The min/max day counts reach the repository only when min/max by rotation is on;
            // otherwise both are null.
            int? diasMinimoCalculado = this.SaldosMinMaxPorRotacion ? this.DiasMinimoPorRotacion : null;
            int? diasMaximoCalculado = this.SaldosMinMaxPorRotacion ? this.DiasMaximoPorRotacion : null;
            // A single article filter takes precedence over the supplier, brand, group and line
            // filters.
            if (!String.IsNullOrEmpty(this.FiltroArticuloId))
            {
                articuloIds.Add(this.FiltroArticuloId);
            }
            else
            {
                List<string> proveedorIdsFiltros = null;
                // The supplier narrows the article search only when no brand is filtered. With a
                // brand filter, the supplier list is passed as null.
                if (ProveedorArticulo != null && !this.FiltroMarcaIds.Any())
                {
                    proveedorIdsFiltros = new List<string>();
                    proveedorIdsFiltros.Add(this.ProveedorArticulo.id);
                }
                articuloIds = await this.UoW.ArticuloRepo.GetArticuloIdsByDimensions(proveedorIdsFiltros, this.FiltroMarcaIds, this.FiltroGrupoIds,
                    this.FiltroLineaIds);
            }
            // With no article ids the joined string stays null rather than empty.
            if (articuloIds.Any())
            {
                articuloIdsSeparatedQuote = String.Join(",", articuloIds.ToArray());
            }
            List<PedProv_Result> lstPedidoProveedor_Result = null;
            // Loads the suggestion rows for the filters worked out above (run on a worker thread below).
            void LoadDataPedidoXArticulos() => lstPedidoProveedor_Result = this.UoW.PedidoProveedorRepo.GetPedidoProveedor(
                this.Tipo == TipoPedidoProveedor.PedidoAProveedor.Codigo, ProveedorArticulo != null ? ProveedorArticulo.id : null,
                permuestradesde: this.FiltroFechaVentaDesde, permuestrahasta: this.FiltroFechaVentaHasta, sumarMeses: 0,
                fecSaldoCantidadHasta: this.FiltroFechaSaldoInventarioHasta, bodegaids: bodegasSaldosIds, bodegasRotacionids: bodegasRotacionIds,
                restarSaldoPedSugerido: restaSaldoPedSugerido, diasMinimoCalculado: diasMinimoCalculado, diasMaximoCalculado: diasMaximoCalculado,
                articuloIdsSeparatedQuote: articuloIdsSeparatedQuote);
            // The query runs on a worker thread so the UI thread is not blocked. The local
            // function assigns the captured list, which is set once this await returns.
            await Task.Run(() => LoadDataPedidoXArticulos());
            await this.CargarSaldosInventario();
            foreach (var r in lstPedidoProveedor_Result)
            {
                // A null or negative suggestion becomes 0, since a null compared with > 0 is
                // false. Math.Round with no mode rounds halves to even, so 2.5 gives 2 and 3.5
                // gives 4.
                r.cantidadpressugerida = r.cantidadpressugerida > 0 ? r.cantidadpressugerida : 0;
                r.cantidadpressugerida = Math.Round(r.cantidadpressugerida ?? 0);
                r.cantidadpres = r.cantidadpressugerida;
                // Rows without a rotation warehouse take the article's stock summed over every
                // loaded balance row. Rows with one keep the SaldoCant the repository returned.
                if (String.IsNullOrEmpty(r.bodegarotacionID))
                {
                    r.SaldoCant = lstSaldosInventario_Results.Where(tsald => tsald.articuloID == r.articuloID).Sum(tsald => (tsald.saldocantidad));
                }
            }

            //Agrupar por artículo Y LOS DATOS ANTERIORES
            var query = (from r in lstPedidoProveedor_Result
                         group r by new
                         {
                             // The descriptive fields are part of the key so they carry into the
                             // output. Rows of one article that differ in cost or packaging form
                             // separate groups and so separate lines.
                             r.articuloID,
                             r.nomarticulo,
                             r.ultcostocompra,
                             r.factorembalaje,
                             r.nombrepresembalaje,
                             r.nommarca,
                             r.nomlinea,
                             r.nomgrupo
                         } into Group
                         let articuloID = Group.Key.articuloID
                         let nomarticulo = Group.Key.nomarticulo
                         let ultcostocompra = Group.Key.ultcostocompra
                         let factorembalaje = Group.Key.factorembalaje
                         let nombrepresembalaje = Group.Key.nombrepresembalaje
                         let nommarca = Group.Key.nommarca
                         let nomlinea = Group.Key.nomlinea
                         let nomgrupo = Group.Key.nomgrupo
                         let sumcantidadpressugerida = Group.Sum(r => r.cantidadpressugerida)
                         let sumcantventaneta = Group.Sum(r => r.cantventaneta)
                         let sumcantpromvta = Group.Sum(r => r.cantpromvta)
                         let sumsaldocant = Group.Sum(r => r.SaldoCant)
                         let summinimo = Group.Sum(r => r.Minimo)
                         let summaximo = Group.Sum(r => r.Maximo)
                         select new
                         {
                             articuloID,
                             nomarticulo,
                             ultcostocompra,
                             factorembalaje,
                             nombrepresembalaje,
                             nommarca,
                             nomlinea,
                             nomgrupo,
                             Group,
                             sumcantidadpressugerida,
                             sumcantventaneta,
                             sumcantpromvta,
                             sumsaldocant,
                             summinimo,
                             summaximo
                         }).ToList();

            // These stock rows are changed below: negatives are set to 0 and balances are
            // consumed. A balance used by one row of an article is therefore smaller for that
            // article's later rows in the same warehouse.
            var saldosInventario = this.lstSaldosInventario_Results.CloneTo<InventSaldosInventario_Result>(null, null, true).ToList();

            // First throws when no rotation filter is selected, so at least one must be selected
            // for either document type.
            string bodegadestinoID = this.FiltroBodegasRotacion.Where(d => d.Seleccionado).Select(d => d.BodegaFiltro.Codigo).First();
            // First throws when the code matches no warehouse. A null third party only matters for
            // transfer requests, checked inside the loop.
            var _bodega = this.OC.bodega.Include(t => t.tercero).Where(b => b.codigo == bodegadestinoID).Select(b => b.tercero).First();

            foreach (var ad in query)
            {
                var pediprovdetNew = new pediprovdet()
                {
                    articuloID = ad.articuloID,
                    cantventaneta = ad.sumcantventaneta ?? 0,
                    cantpromvta = ad.sumcantpromvta ?? 0,
                    saldocant = ad.sumsaldocant ?? 0,
                    minimo = ad.summinimo ?? 0,
                    maximo = ad.summaximo ?? 0,
                    factorpres = 1,
                    presentacion = null,
                    pediprovID = this.pediProv.id
                };
                // Supplier orders receive into the reception warehouse of the first selected
                // filter, while transfer requests use the destination code itself.
                if (this.Tipo == TipoPedidoProveedor.PedidoAProveedor.Codigo)
                {
                    pediprovdetNew.bodegaID = this.FiltroBodegasRotacion.Where(d => d.Seleccionado).Select(d => d.BodegaRecepcionID).First();
                }
                else if (Tipo == TipoPedidoProveedor.SolicitudTrasladoDeInventario.Codigo)
                {
                    pediprovdetNew.bodegaID = bodegadestinoID;
                }
                // Stock in packages, for example saldocant 25 with factor 12 gives 2.083, rounded
                // to 2. Without a factor the value is 0.
                pediprovdetNew.saldocantembalaje = ad.factorembalaje == null ? 0 : (pediprovdetNew.saldocant / (ad.factorembalaje ?? 1));
                pediprovdetNew.saldocantembalaje = Math.Round(pediprovdetNew.saldocantembalaje, 0);
                pediprovdetNew.despachodirecto = false;
                if (this.Tipo == TipoPedidoProveedor.PedidoAProveedor.Codigo)
                {
                    if (ProveedorArticulo != null)
                    {
                        pediprovdetNew.proveedorID = ProveedorArticulo.id;
                    }
                }
                else if (Tipo == TipoPedidoProveedor.SolicitudTrasladoDeInventario.Codigo)
                {
                    if (_bodega == null)
                    {
                        throw new Exception("La bodega destino no tiene tercero responsable");
                    }
                    pediprovdetNew.proveedorID = _bodega.id;
                }
                pediprovdetNew.vrcostounit = ad.ultcostocompra ?? 0;
                // The group sum gets the same clamp and rounding as each row. The subtraction
                // below can lower it further.
                pediprovdetNew.cantidadpressugerida = ad.sumcantidadpressugerida > 0 ? ad.sumcantidadpressugerida ?? 0 : 0;
                pediprovdetNew.cantidadpressugerida = Math.Round(pediprovdetNew.cantidadpressugerida, 0);
                pediprovdetNew.cantidadpres = pediprovdetNew.cantidadpressugerida;

                //Insertar Datos Extra
                ItartCompraDatosExtra _datosextra = new ItartCompraDatosExtra();
                // Walks the article's repository rows. Only rows whose rotation warehouse matches
                // a filter contribute to the per-warehouse split.
                foreach (var r in ad.Group)
                {
                    //Restar o no el saldo del inventario al pedido sugerido
                    FiltroBodegaSaldoRotacionResult fitroBodegaRotacion = null;
                    if (!String.IsNullOrEmpty(r.bodegarotacionID))
                    {
                        // SingleOrDefault throws if two filters share this code.
                        fitroBodegaRotacion = this.FiltroBodegasRotacion.Where(t => t.BodegaFiltro.Codigo == r.bodegarotacionID).SingleOrDefault();
                        if (fitroBodegaRotacion != null)
                        {
                            // Balance of this article in the filter's reception warehouse.
                            // SingleOrDefault throws if more than one stock row matches.
                            var saldoArticuloRotacion = saldosInventario.Where(t => t.articuloID == r.articuloID && t.bodegaID == fitroBodegaRotacion.BodegaRecepcionID).SingleOrDefault();
                            if (saldoArticuloRotacion != null)
                            {
                                if (saldoArticuloRotacion.saldocantidad < 0)
                                {
                                    saldoArticuloRotacion.saldocantidad = 0;
                                }
                            }
                            // Looked up before the subtraction, so an entry created below gets the
                            // row's quantity after stock was taken off.
                            var cantidadBodega = _datosextra.PediprovdetCantidadesBodegasOrdenCompraResult.SingleOrDefault(t => t.BodegaID == fitroBodegaRotacion.BodegaRecepcionID);
                            //RESTAR SALDOS
                            if (restaSaldoPedSugerido.GetValueOrDefault(false) && saldoArticuloRotacion != null && saldoArticuloRotacion.bodegaID != r.bodegarotacionID)
                            {
                                if (r.cantidadpressugerida < 0)
                                {
                                    r.cantidadpressugerida = 0;
                                }
                                if (saldoArticuloRotacion.saldocantidad > (r.cantidadpressugerida ?? 0))
                                {
                                    saldoArticuloRotacion.saldocantidad = saldoArticuloRotacion.saldocantidad - (r.cantidadpressugerida ?? 0);
                                    pediprovdetNew.cantidadpressugerida -= r.cantidadpressugerida ?? 0;
                                    r.cantidadpressugerida = 0;
                                }
                                else
                                {
                                    r.cantidadpressugerida = r.cantidadpressugerida - saldoArticuloRotacion.saldocantidad;
                                    pediprovdetNew.cantidadpressugerida -= saldoArticuloRotacion.saldocantidad ?? 0;
                                    saldoArticuloRotacion.saldocantidad = 0;
                                }
                                // Keeps the ordered quantity equal to the reduced suggestion.
                                pediprovdetNew.cantidadpres = pediprovdetNew.cantidadpressugerida;
                            }
                            if (cantidadBodega == null)
                            {
                                PediprovdetCantidadBodegaOrdenCompraResult newcantidadBodega = new PediprovdetCantidadBodegaOrdenCompraResult();
                                newcantidadBodega.BodegaID = fitroBodegaRotacion.BodegaRecepcionID;
                                newcantidadBodega.CantidadPres = r.cantidadpressugerida ?? 0;
                                newcantidadBodega.Presentacion = pediprovdetNew.presentacion;
                                newcantidadBodega.FactorPres = 1;
                                var _asign = true;
                                // For a transfer request, the reception warehouse becomes the
                                // origin and the rotation warehouse the destination. The entry is
                                // dropped when either id is missing.
                                if (this.Tipo == TipoPedidoProveedor.SolicitudTrasladoDeInventario.Codigo)
                                {
                                    newcantidadBodega.BodegaOrigenID = fitroBodegaRotacion.BodegaRecepcionID;
                                    newcantidadBodega.BodegaID = fitroBodegaRotacion.BodegaFiltro.Codigo;   //<- Bodega donde hay
                                    if (newcantidadBodega.BodegaOrigenID == null || newcantidadBodega.BodegaID == null)
                                    {
                                        _asign = false;
                                    }
                                }
                                if (_asign)
                                {
                                    _datosextra.PediprovdetCantidadesBodegasOrdenCompraResult.Add(newcantidadBodega);
                                }
                            }
                            else
                            {
                                // A later row for the same warehouse adds its quantity to the
                                // existing entry instead of adding a duplicate.
                                cantidadBodega.CantidadPres = cantidadBodega.CantidadPres + (r.cantidadpressugerida ?? 0);
                            }
                        }
                    }
                }
                // Stored as a JSON array holding the single datosextra object.
                pediprovdetNew.datosextra = JsonConvert.SerializeObject(new List<object>() { _datosextra });
                pediProv.pediprovdets.Add(pediprovdetNew);

                // The same entries are put into a BindingList on the result row, so the grid can
                // bind to them.
                var newPediprovCantidadBodegaResult = new BindingList<PediprovdetCantidadBodegaOrdenCompraResult>();
                foreach (var ndp in _datosextra.PediprovdetCantidadesBodegasOrdenCompraResult)
                {
                    newPediprovCantidadBodegaResult.Add(ndp);
                }

                // IVA rate from the article's tax category. It is added to the unit cost to give
                // VrCostoCompraConIVA.
                var ivaArticulo = this.OC.articulo.FirstOrDefault(a => a.codigo == pediprovdetNew.articuloID).tariva.piva;
                var newPedProv = new PediprovdetResult()
                {
                    sel = true,
                    pediprovdet = pediprovdetNew,
                    id = pediprovdetNew.id,
                    articuloID = pediprovdetNew.articuloID,
                    nomarticulo = ad.nomarticulo,
                    articulobasevarianteID = 0,
                    nomarticulobasevariante = null,
                    nombrepres = null,
                    FactorPres = pediprovdetNew.factorpres,
                    proveedorID = pediprovdetNew.proveedorID,
                    costocompra = pediprovdetNew.vrcostounit,
                    VrCostoCompraConIVA = pediprovdetNew.vrcostounit + ImpuestosUtil.CalcularVrIvaCosto(pediprovdetNew.vrcostounit, ivaArticulo, true),
                    cantidadpressugerida = pediprovdetNew.cantidadpressugerida,
                    cantidadpres = pediprovdetNew.cantidadpres,
                    saldocant = pediprovdetNew.saldocant,
                    factorembalaje = ad.factorembalaje == null ? 1 : ad.factorembalaje.Value,
                    presentaembalajeID = pediprovdetNew.presentaembalajeID,
                    nombrepresembalaje = ad.nombrepresembalaje,
                    despachodirecto = pediprovdetNew.despachodirecto,
                    datosextra = pediprovdetNew.datosextra,
                    cantventaneta = pediprovdetNew.cantventaneta,
                    cantpromvta = pediprovdetNew.cantpromvta,
                    maximo = pediprovdetNew.maximo,
                    minimo = pediprovdetNew.minimo,
                    saldocantembalaje = pediprovdetNew.saldocantembalaje,
                    nommarca = ad.nommarca,
                    nomlinea = ad.nomlinea,
                    nomgrupo = ad.nomgrupo,
                    PediprovdetCantidadesBodegasOrdenCompraResult = newPediprovCantidadBodegaResult
                };
                if (this.Tipo == TipoPedidoProveedor.PedidoAProveedor.Codigo)
                {
                    // A supplier order without a chosen supplier gets a null supplier name.
                    newPedProv.nomproveedor = ProveedorArticulo?.nombrecompleto;
                }
                else if (Tipo == TipoPedidoProveedor.SolicitudTrasladoDeInventario.Codigo)
                {
                    // _bodega is not null here, because a transfer line with a null third party
                    // already threw above.
                    newPedProv.nomproveedor = _bodega.nombrecompleto;
                }
                this._pediProvDetResults.Add(newPedProv);
            }
            // Once every line is built, the header records the sales period and stock cutoff date
            // the suggestion used.
            this.pediProv.permuestradesde = this.FiltroFechaVentaDesde;
            this.pediProv.permuestrahasta = this.FiltroFechaVentaHasta;
            this.pediProv.fsaldocanthasta = this.FiltroFechaSaldoInventarioHasta;
            // Raised once, after all lines are added, with the collection's field name.
            this.OnPropertyChanged("_pediProvDetResults");
        }
    }
}
