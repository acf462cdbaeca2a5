using Fennetix.Common.Core;
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.Data.Core.UnitOfWork;
using Fennetix.Common.Serialization;
using ERP.Constants.Exceptions;
using ERP.Constants.JSONSettings;
using ERP.Constants.Mensajeria;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.Extensions;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Integration.Pellarel.Export;
using ERP.Helpers;
using ERP.Entities.results;
using ERP.Integration.Helpers;
using ERP.Integration.Model.ExternalERPs.Pellarel;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Transactions;
using ERP.Constants;
using GalnoLio;
using ERP.Constants.Productos;
using ERP.Integration.Services.Pellarel;

namespace ERP.Services.Base
{
    /// <summary>
    /// Servicio que se encarga de exportarle a pellarel los pedidos tipo Remisión o Nuevas ventas
    /// </summary>
    public partial class PedidoPellarelService : UserBasedService
    {
        #region Constructor (ctor)

        public PedidoPellarelService(ERPContext OC, int userLicenseID) : base(OC, userLicenseID) { }

        public PedidoPellarelService(int userLicenseID) : base(userLicenseID) { }

        public PedidoPellarelService(HttpRequestMessage request) : base(request) { }

        #endregion

        #region Properties

        private List<documento> RemisionesDespachoPedidos;
        private List<documento> OrdenesComprasPedidos;
        private List<documento> RemisionesRecepcionOrdenCompraPedidos;
        private List<documento> ComprasPedidos;

        List<provart> ProvArts = new List<provart>();

        #endregion

        #region Métodos públicos

        /// <summary>
        /// Retorña la lista de pedidosPellarel que serán exportados a partir de filtros establecidos en los parámetros
        /// </summary>
        /// <param name="fecha">Fecha desde</param>
        /// <param name="fecha2">fecha hasta</param>
        /// <param name="estado">Estado del pedido</param>
        /// <returns>Lista de PedidosPellarel listos para serializar e integrar a Pellarel</returns>
        public IEnumerable<PedidoPellarel> GetPedidosPellarel(DateTime fecha, DateTime fecha2, EstadoDocumento? estado = null)
        {
            return GetPedidosPellarelFinal(fecha, fecha2, null, null, null, null, estado);
        }

        /// <summary>
        /// Retorña la lista de pedidosPellarel que serán exportados a partir de filtros establecidos en los parámetros
        /// </summary>
        /// <param name="tipo">Tipo del pedido de venta</param>
        /// <param name="numero">Número del pedido de venta</param>
        /// <returns>Lista de PedidosPellarel listos para serializar e integrar a Pellarel</returns>
        public IEnumerable<PedidoPellarel> GetPedidosPellarel(string tipo, string numero)
        {
            string tipoPedidoPellarelID = tipo;
            string numero2 = numero;

            return GetPedidosPellarelFinal(null, null, tipoPedidoPellarelID, numero2, null, null);
        }

        /// <summary>
        /// Retorña la lista de pedidosPellarel que serán exportados a partir de filtros establecidos en los parámetros
        /// </summary>
        /// <param name="id">Identificador del pedido de venta</param>
        /// <returns>Lista de PedidosPellarel listos para serializar e integrar a Pellarel</returns>
        public IEnumerable<PedidoPellarel> GetPedidosPellarel(int id)
        {
            long id2 = id;

            return GetPedidosPellarelFinal(null, null, null, null, id2, null);
        }

        /// <summary>
        /// Retorña la lista de pedidosPellarel que serán exportados a partir de filtros establecidos en los parámetros
        /// </summary>
        /// <param name="numexterno">Número externo del pedido de venta</param>
        /// <returns>Lista de PedidosPellarel listos para serializar e integrar a Pellarel</returns>
        public IEnumerable<PedidoPellarel> GetPedidosPellarel(string numexterno)
        {
            string numexterno2 = numexterno;

            return GetPedidosPellarelFinal(null, null, null, null, null, numexterno2);
        }


        /// <summary>
        /// Retorña la lista de pedidosPellarel que serán exportados a partir de filtros establecidos en los parámetros
        /// </summary>
        /// <returns>Lista de PedidosPellarel listos para serializar e integrar a Pellarel</returns>
        public IEnumerable<PedidoPellarel> GetPedidosPellarel(string clienteID, string tipo = null, string numero = null, string numexterno = null)
        {
            // tipo, numero and numexterno are passed as filters; no date range is applied.
            // clienteID is not applied as a filter here.
            return GetPedidosPellarelFinal(null, null, tipo, numero, null, numexterno);
        }

        public List<PedidoPellarel> GetPellarelSalesOrderWithProblems()
        {
            PellarelSettings pellarelSettings = new PellarelSettings(UOW);

            PellarelPriteLorSalesOrderDataSource datosPedidosEndpoint = new PellarelPriteLorSalesOrderDataSource();

            // When the setting is null or empty, the default data source built above is used. Its
            // Data must then be a non-null collection, or the query below throws.
            if (!string.IsNullOrEmpty(pellarelSettings.DatosPedidosRedencionAIntegrar.Value))
            {
                datosPedidosEndpoint = pellarelSettings.DatosPedidosRedencionAIntegrar.Value.Deserialize<PellarelPriteLorSalesOrderDataSource>();
            }
            //Agrupa los detalles por pedido e id del item problema

            List<PedidoPellarel> ListaPedidosFinal = new List<PedidoPellarel>();

            // Each line flattens to one record per problem detail, and those records are grouped
            // by (PedidoId, ItemId). Two details for order 100, item 2 and one for order 100, item
            // 5 give two groups, holding two messages and one message. Orders with no problem
            // details drop out at the Where.
            var grouped = datosPedidosEndpoint.Data
                .Where(t => t.ProblemDetails.Any())
                .ToList()
                .SelectMany(p => p.ProblemDetails,
                    (p, pm) => new { p, pm })
                .GroupBy(a => new { a.pm.PedidoId, a.pm.ItemId }, a => a.pm)
                .Select(gProblems => gProblems)
                .ToList(); 
            
            foreach (var problemasPedido in grouped)
            {
                PedidoPellarel pedidoPellarel = new PedidoPellarel();
                pedidoPellarel.NumeroPedido = problemasPedido.Key.PedidoId.ToString();
                // A detail with no ItemId is reported as Orden 0, so its messages are grouped with
                // those of any other null-item detail of the same order.
                pedidoPellarel.Orden = problemasPedido.Key.ItemId ?? 0;

                pedidoPellarel.ErroresValidacion = new List<string>();

                foreach(var problemaPedido in problemasPedido)
                {
                    pedidoPellarel.ErroresValidacion.Add(problemaPedido.Message);
                }

                ListaPedidosFinal.Add(pedidoPellarel);
            }

            return ListaPedidosFinal;
        }

        #endregion

        #region Métodos privados

        /// <summary>
        /// Asigna a la lista de pedidos pellarel que va ser exportada a pellarel los datos correspondiente sobre el documento tipo Remision despacho y el artículo depchado para el cliente en específico
        /// de la siguiente lista:
        /// 3 Facturas
        /// 4 Notas Credito Proveedor
        /// 8 Remision Despacho
        /// 22 Nota Debito Proveedor
        /// 30 Devolución Remisión despacho
        /// 35 Devolución Facturas
        /// Estos serán asignados para aquellos pedidos que tengan el estado en despacho
        /// </summary>
        /// <param name="pedidoValfiel">Pedido Pellarel en el que se le asignará la información correspondiente</param>
        /// <param name="it">Artículo cargado de la remisión Despacho para el artículo correspondiente en el pedido</param>
        private void AsignarRemisionDespachoPedido(PedidoPellarelBase pedidoValfiel, itart it)
        {
            var itpedreladoccediSngl = UOW.ItPedRelaDocCediRepo
                .GetItPedRelaDocCedi(it.id);

            if (itpedreladoccediSngl != null)
            {
                //Si el item de pedido relacionado a Doc.PedidoVenta_Cedi tiene un ItRemisionDespacho
                if (itpedreladoccediSngl.itremidespID.HasValue)
                {
                    //Se obtiene el ItRemisionDespacho con el id del cargado en el itpedreladoccedi
                    itart ItRemiD = null;

                    // SingleOrDefault throws InvalidOperationException if the same item id appears
                    // more than once across the preloaded documents. RemisionesDespachoPedidos
                    // must be filled before this runs, or SelectMany throws on null.
                    ItRemiD = RemisionesDespachoPedidos.SelectMany(d => d.itarts, (d, itremi) => new { d, itremi })
                        .Where(a =>
                            a.itremi.id == itpedreladoccediSngl.itremidespID)
                        .Select(a => a.itremi)
                        .SingleOrDefault();

                    //Se obtiene el documento según el itremi
                    var doc = ItRemiD?.documento;

                    //Si el documento no es nulo, se
                    if (doc != null && ItRemiD != null)
                    {
                        //se le asigna el tipo de documento RemisionDespacho al pedidoValfiel actual
                        pedidoValfiel.TipoDocto = "RemisionDespacho";
                        //El numero de factura será el tipo y el numero del documento actual
                        pedidoValfiel.NroFactura = $"{doc?.tipo}-{doc?.numero}";
                        //La fecha de factura será la fecha de remision
                        pedidoValfiel.FechaFacturaORemision = doc.fecha;
                        //Valor del item actual
                        pedidoValfiel.Valor = ItRemiD.vrcostototal;
                        //impuesto del item actual
                        pedidoValfiel.ValorImpuesto = Math.Round(pedidoValfiel.Valor * (it.piva / 100), 0);
                        //Cantidad
                        pedidoValfiel.Cantidad = ItRemiD.cantidad.Value;
                        //Si la FechaDespacho es nula, se le coloca la fecha de remision despacho
                        if (!pedidoValfiel.FechaDespacho.HasValue)
                            pedidoValfiel.FechaDespacho = doc.fecha;
                    }
                }
            }
        }

        /// <summary>
        /// Asigna a la lista de pedidos pellarel que va ser exportada a pellarel los datos correspondiente sobre el documento tipo orden de compra y el artículo comprado para el cliente en específico
        /// de la siguiente lista:
        /// 31 Orden de Compra 
        /// 32 Orden de Compra Fletes
        /// Estos serán asignados para aquellos pedidos que tengan el estado en despacho, recepcion o compra
        /// </summary>
        /// <param name="pedidoValfiel">Pedido Pellarel en el que se le asignará la información correspondiente</param>
        /// <param name="itped">Artículo del pedido cuya orden de compra se busca</param>
        private documento AsignarOrdenCompra(PedidoPellarelBase pedidoValfiel, itart itped)
        {
            documento docOrden = null;

            var itpedreladoccediSngl = UOW.ItPedRelaDocCediRepo
                .GetItPedRelaDocCedi(itped.id);
            itart it = null;


            if (itpedreladoccediSngl != null)
            {
                //Si el item de pedido relacionado a Doc.PedidoVenta_Cedi tiene una orden de compra
                if (itpedreladoccediSngl.itordcompraID.HasValue)
                {
                    // The lookup only searches OrdenesComprasPedidos, which must be loaded
                    // beforehand. A purchase-order item id listed in two loaded documents makes
                    // SingleOrDefault throw.
                    it = OrdenesComprasPedidos.SelectMany(d => d.itarts, (d, it) => new { d, it })
                        .Where(a =>
                            a.it.id == itpedreladoccediSngl.itordcompraID)
                        .Select(a => a.it)
                        .SingleOrDefault();

                    //obtiene en documento según el item
                    docOrden = it?.documento;
                }
            }
            //Si el documento no es nulo, se
            if (docOrden != null)
            {
                //El numero de orden de compra será el tipo y el numero del documento actual
                pedidoValfiel.NroOrdenCompra = $"{docOrden?.tipo}-{docOrden?.numero}";
                pedidoValfiel.NITProveedor = docOrden.terceroID1;
                // docOrden.tercero must be loaded with the document, or this dereference throws
                // NullReferenceException.
                pedidoValfiel.NombreProveedor = docOrden.tercero.nombrecompleto;
                //Si es de despacho directo
                if (itped.despachodirecto.GetValueOrDefault() && it != null)
                {
                    //Valor del item actual
                    pedidoValfiel.Valor = it.vrunit * itped.cantidad.Value;
                    //impuesto del item actual
                    pedidoValfiel.ValorImpuesto = Math.Round(pedidoValfiel.Valor * (it.piva / 100), 0);
                    //Cantidad
                    pedidoValfiel.Cantidad = itped.cantidad.Value;
                }
            }

            // The document is returned even when the line is not direct dispatch, so the caller
            // can tell whether a purchase order exists.
            return docOrden;
        }

        /// <summary>
        /// Asigna a la lista de pedidos pellarel que va ser exportada a pellarel los datos correspondiente sobre el documento tipo compra y el artículo comprado para el cliente en específico
        /// de la siguiente lista:
        /// 5 Facturas
        /// 6 Notas Credito Proveedor
        /// 13 Remision Despacho
        /// 24 Nota Debito Proveedor
        /// 27 Remisión Recepción Compra
        /// 34 Devolución Remisión despacho
        /// 37 Devolución Facturas
        /// Estos serán asignados para aquellos pedidos que tengan el estado en despacho, recepcion o compra
        /// </summary>
        /// <param name="pedidoValfiel">Pedido Pellarel en el que se le asignará la información correspondiente</param>
        /// <param name="it">Artículo cargado de la remisión recepción compra o Factura para el artículo correspondiente en el pedido</param>
        /// <returns>Documento asignado</returns>
        private documento AsignarCompra(PedidoPellarelBase pedidoValfiel, itart it)
        {
            var itpedreladoccediSngl = UOW.ItPedRelaDocCediRepo
                .GetItPedRelaDocCedi(it.id);

            if (itpedreladoccediSngl != null)
            {
                //Si el item de pedido relacionado a Doc.PedidoVenta_Cedi tiene una compra factura
                if (itpedreladoccediSngl.itcompraID.HasValue)
                {
                    //obtiene en documento según el item
                    documento docFactura = null;
                    itart itFac = null;

                    // Invoices are looked up only in the preloaded ComprasPedidos list. A
                    // duplicated item id makes SingleOrDefault throw.
                    itFac = ComprasPedidos.SelectMany(d => d.itarts, (d, itcomp) => new { d, itcomp })
                        .Where(a =>
                            a.itcomp.id == itpedreladoccediSngl.itcompraID)
                        .Select(a => a.itcomp).SingleOrDefault();


                    docFactura = itFac?.documento;

                    //Si el documento no es nulo, se
                    if (docFactura != null)
                    {
                        // The invoice overwrites TipoDocto, NroFactura and the supplier fields set
                        // by any earlier step, so the order of Asignar calls decides which
                        // document wins.
                        pedidoValfiel.INumeroIDFactura = docFactura.id;
                        //se le asigna el tipo de documento Factura al pedidoValfiel actual
                        pedidoValfiel.TipoDocto = "Factura";
                        //El numero de factura será el número externo del documento actual
                        pedidoValfiel.NroFactura = docFactura.numexterno ?? "";
                        //La fecha de factura será la fecha del documento
                        pedidoValfiel.FechaFacturaORemision = docFactura.fecha;
                        //La fecha de recepción de compra será la fecha de recibido del documento
                        pedidoValfiel.FechaRecepcionCompra = docFactura.fecharecibe;
                        //El NIT del proveedor será el ternero del documento
                        pedidoValfiel.NITProveedor = docFactura.terceroID1;
                        //El Nombre del proveedor será el del tercero del documento
                        pedidoValfiel.NombreProveedor = docFactura.tercero.nombrecompleto;
                        //Si el itFactura no es nulo, se
                        if (itFac != null)
                        {
                            //Valor del item actual
                            pedidoValfiel.Valor = itFac.vrunit * it.cantidad.Value;
                            //impuesto del item actual
                            pedidoValfiel.ValorImpuesto = Math.Round(pedidoValfiel.Valor * (itFac.piva / 100), 0);
                            //Cantidad
                            pedidoValfiel.Cantidad = it.cantidad.Value;
                        }
                    }

                    // Null is returned when the link exists but the invoice is not among the
                    // loaded purchases, just as when there is no link at all.
                    return docFactura;
                }
            }

            return null;
        }

        /// <summary>
        /// Asigna a la lista de pedidos pellarel que va ser exportada a pellarel los datos correspondiente sobre el documento tipo compra y el artículo comprado para el cliente en específico
        /// de la siguiente lista:
        /// 10 Remision Despacho Para Orden de Compra
        /// 27 Remisión Recepción Compra
        /// Estos serán asignados para aquellos pedidos que tengan el estado en despacho, recepcion o compra
        /// </summary>
        /// <param name="pedidoValfiel">Pedido Pellarel en el que se le asignará la información correspondiente</param>
        /// <param name="it">Artículo del pedido cuya remisión de recepción de compra se busca</param>
        private void AsignarRemisionRecepcionCompra(PedidoPellarelBase pedidoValfiel, itart it)
        {
            var itpedreladoccediSngl = UOW.ItPedRelaDocCediRepo
                .GetItPedRelaDocCedi(it.id);

            if (itpedreladoccediSngl != null)
            {
                //Si el item de pedido relacionado a Doc.PedidoVenta_Cedi tiene una Remision Recepcion de compra
                if (itpedreladoccediSngl.itremicompraID.HasValue)
                {
                    documento doc = null;
                    itart itremi = null;
                    // The remission is searched only in RemisionesRecepcionOrdenCompraPedidos,
                    // which must be loaded first.
                    itremi = RemisionesRecepcionOrdenCompraPedidos.SelectMany(d => d.itarts, (d, itcomp) => new { d, itcomp })
                        .Where(a =>
                            a.itcomp.id == itpedreladoccediSngl.itremicompraID)
                        .Select(a => a.itcomp).SingleOrDefault();


                    doc = itremi?.documento;

                    //Si el documento no es nulo, se
                    if (doc != null && itremi != null)
                    {
                        //se le asigna el tipo de documento Remision al pedidoValfiel actual
                        pedidoValfiel.TipoDocto = "Remision";
                        //El numero de remisión será el tipo y el numero del documento actual
                        pedidoValfiel.NroRemision = $"{doc?.tipo}-{doc?.numero}";
                        //No hay numero de factura
                        pedidoValfiel.NroFactura = null;
                        //La fecha de factura será la fecha de remision
                        pedidoValfiel.FechaFacturaORemision = doc.fecha;
                        //La fecha de recepción de compra será la fecha de recibido de la remision
                        pedidoValfiel.FechaRecepcionCompra = doc.fecharecibe;
                        //Valor del item actual
                        pedidoValfiel.Valor = itremi.vrunit * it.cantidad.Value;
                        //impuesto del item actual
                        pedidoValfiel.ValorImpuesto = Math.Round(pedidoValfiel.Valor * (itremi.piva / 100), 0);
                        //Cantidad
                        pedidoValfiel.Cantidad = it.cantidad.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Asigna a la lista de pedidos pellarel que va ser exportada a pellarel los datos correspondiente sobre el documento tipo Devolucion remision despacho y el artículo despachado para el cliente en específico
        /// de la siguiente lista:
        /// 30 Devolución Remisión despacho
        /// De estos se extraen:
        ///  * Fecha devolución
        /// </summary>
        /// <param name="pedidoValfiel">Pedido Pellarel en el que se le asignará la información correspondiente</param>
        /// <param name="estadoc">El estado del envio del pedido pellarel</param>
        /// <param name="pedido">El pedido proveniente del ERP</param>
        /// <param name="it">El itart de la devolucion remision despacho</param>
        private void AsignarDevolucionRemisionDespacho(PedidoPellarel pedidoValfiel, Entities.Integration.EstadoDocumento estadoc, documento pedido, itart it)
        {
            //Obtiene el id del item de la devolucion en doc.PedidoVenta_Cedi
            var itpedreladoccediSngl = UOW.ItPedRelaDocCediRepo
                .GetItPedRelaDocCedi(it.id);

            if (itpedreladoccediSngl != null)
            {
                //Si el item de pedido relacionado a Doc.PedidoVenta_Cedi tiene un ItDevolRemisionDespacho
                if (itpedreladoccediSngl.itdevolremidespID.HasValue)
                {
                    //Obtiene el documento tipo devolucion remision despacho
                    documento doc = null;

                    // Unlike the other steps, this queries the database directly instead of a
                    // preloaded list. The includes load the return document and the causes that
                    // the callers read.
                    var itComp = OC.itart
                        .Include(t => t.documento)
                        .ThenInclude(t2 => t2.devolcausal).Include(t => t.devolcausal)
                        .Where(itdev => itdev.id == itpedreladoccediSngl.itdevolremidespID)
                        .SingleOrDefault();

                    doc = itComp?.documento;

                    //Si el documento no es nulo, se
                    if (doc != null)
                    {
                        //Cantidad y fecha de devolucion a la bodega
                        pedidoValfiel.CantidadDevolucion = itComp?.cantidad ?? 0;
                        pedidoValfiel.FechaDevolBodega = doc.fecha;
                        // The state and causes come from the sales-order line it, not from the
                        // return line itComp. So the return cause is it.devolcausal, and the state
                        // of the return document is not used here.
                        SetEstadoDetalle(it.estado, pedido, pedidoValfiel, it.devolcausal?.codigo, it.causalcancelacion, estadoc);
                    }
                }
            }
        }

        #endregion

        #region Métodos Utiles

        /// <summary>
        /// Asigna el estado respectivo a exportar, el detalle de exportacion, el evento a realizar (modificar, despacho, etc) y la causal de nuevo evento a realizar
        /// </summary>
        /// <param name="estado">Estado del pedido</param>
        /// <param name="doc">Información del Documento (Pedido) proveniente del ERP</param>
        /// <param name="PedidoPellarelNew">Información respectiva a exportar a PELLAREL</param>
        /// <param name="CodCausalEstado">Devolución causal o Cancelación causal (Pritelor)</param>
        /// <param name="CodigoAccionProductoReversado">Tema de reversion del producto (Orden PRITELOR)</param>
        /// <param name="estadoc">El estado del documento actual</param>
        private void SetEstadoDetalle(short estado, documento doc, PedidoPellarel PedidoPellarelNew, string CodCausalEstado, short? CodigoAccionProductoReversado, Entities.Integration.EstadoDocumento estadoc)
        {
            // This only forwards to SetEstadox; estadoc is passed along but is not read there.
            SetEstadox(estado, doc, PedidoPellarelNew, CodCausalEstado, CodigoAccionProductoReversado, estadoc);
        }

        /// <summary>
        /// This maps the ERP line state to the platform event, new state and detail text. An
        /// unlisted state, or any of the four credit-note and return states at the end, leaves
        /// every field as it was.
        /// </summary>
        private void SetEstadox(short estado, documento doc, PedidoPellarel PedidoPellarelNew, string CodCausalEstado, short? CodigoAccionProductoReversado, Entities.Integration.EstadoDocumento estadoc)
        {
            switch (estado)
            {                
                case (short)EstadoDocumento.SaleOrderCreated:
                    {
                        PedidoPellarelNew.Evento = "ACTESTADO";
                        PedidoPellarelNew.CausalNvoEstado = "NA";
                        PedidoPellarelNew.CodAccionProductoReversado = "NA";
                        PedidoPellarelNew.Detalle = "Recibido de ERP Externo";
                        PedidoPellarelNew.NuevoEstado = "OCREQUERIDA";
                    }
                    break;
                case (short)EstadoDocumento.PurchaseOrderInProcess:
                    {
                        PedidoPellarelNew.Evento = "ACTESTADO";
                        PedidoPellarelNew.CausalNvoEstado = "NA";
                        PedidoPellarelNew.CodAccionProductoReversado = "NA";
                        PedidoPellarelNew.Detalle = "Activo con orden de compra en proceso";
                        PedidoPellarelNew.NuevoEstado = "OCENPROCESO";
                    }
                    break;
                case (short)EstadoDocumento.PurchaseOrderConfirmed:
                    {
                        PedidoPellarelNew.Evento = "ACTESTADO";
                        PedidoPellarelNew.CausalNvoEstado = "NA";
                        PedidoPellarelNew.CodAccionProductoReversado = "NA";
                        PedidoPellarelNew.Detalle = "Orden de compra confirmada";
                        PedidoPellarelNew.NuevoEstado = "CONFIRMADO";
                    }
                    break;
                case (short)EstadoDocumento.ReceptionStarted:
                    {
                        PedidoPellarelNew.Evento = "ACTESTADO";
                        PedidoPellarelNew.CausalNvoEstado = "NA";
                        PedidoPellarelNew.CodAccionProductoReversado = "NA";
                        PedidoPellarelNew.Detalle = "Recepcion de articulos iniciada";
                        // Reception started, reception completed and purchase order confirmed all
                        // report CONFIRMADO; only the Detalle text tells them apart.
                        PedidoPellarelNew.NuevoEstado = "CONFIRMADO";
                    }
                    break;
                case (short)EstadoDocumento.ReceptionCompleted:
                    {
                        PedidoPellarelNew.Evento = "ACTESTADO";
                        PedidoPellarelNew.CausalNvoEstado = "NA";
                        PedidoPellarelNew.CodAccionProductoReversado = "NA";
                        PedidoPellarelNew.Detalle = "Recepcion de articulos completada";
                        PedidoPellarelNew.NuevoEstado = "CONFIRMADO";
                    }
                    break;
                case (short)EstadoDocumento.InProcess:
                    {
                        PedidoPellarelNew.Evento = "ACTESTADO";
                        PedidoPellarelNew.CausalNvoEstado = "NA";
                        PedidoPellarelNew.CodAccionProductoReversado = "NA";
                        PedidoPellarelNew.Detalle = "Recibido de ERP Externo";
                        PedidoPellarelNew.NuevoEstado = "RECIBIDO-ERP";
                    }
                    break;
                case (short)EstadoDocumento.PendingApproval: //En Aprobación
                    {
                        PedidoPellarelNew.Evento = "ACTESTADO";
                        PedidoPellarelNew.CausalNvoEstado = "NA";
                        PedidoPellarelNew.CodAccionProductoReversado = "NA";
                        PedidoPellarelNew.Detalle = "Recibido de ERP Externo";
                        PedidoPellarelNew.NuevoEstado = "RECIBIDO-ERP";
                    }
                    break;
                case (short)EstadoDocumento.Approved: //Abrobado
                    {
                        PedidoPellarelNew.Evento = "ACTESTADO";
                        PedidoPellarelNew.CausalNvoEstado = "NA";
                        PedidoPellarelNew.CodAccionProductoReversado = "NA";
                        PedidoPellarelNew.Detalle = "Recibido de ERP Externo";
                        PedidoPellarelNew.NuevoEstado = "RECIBIDO-ERP";
                    }
                    break;
                case (short)EstadoDocumento.Cancelled: //Anulado
                    {
                        PedidoPellarelNew.Evento = "ACTESTADO";
                        // For cancellations the cause is passed through unchanged, and it may be
                        // null.
                        PedidoPellarelNew.CausalNvoEstado = CodCausalEstado;
                        // With no cancellation code, CodAccionProductoReversado keeps its earlier
                        // value instead of being set to "NA".
                        if (CodigoAccionProductoReversado != null)
                        {
                            PedidoPellarelNew.CodAccionProductoReversado = this.GetCausalCancelacionx(PedidoPellarelNew, (short)CodigoAccionProductoReversado);
                        }
                        PedidoPellarelNew.Detalle = "Cancelado";
                        PedidoPellarelNew.NuevoEstado = "CANCELADO";
                    }
                    break;
                case (short)EstadoDocumento.Closed:
                    {
                        PedidoPellarelNew.Evento = "ACTESTADO";
                        PedidoPellarelNew.CausalNvoEstado = "NA";
                        PedidoPellarelNew.CodAccionProductoReversado = "NA";
                        PedidoPellarelNew.Detalle = "INVENTARIO RESERVADO(SEPARADO)";
                        PedidoPellarelNew.NuevoEstado = "REMITIDOTRANSP";
                    }
                    break;
                case (short)EstadoDocumento.SaleIssued: //Delivery
                    //Este evento específico es el Confirmado, el evento de Sale Delivery Confirmado de PriteLor
                    {
                        // Here the event itself is CONFIRMADO and NuevoEstado is "NA". The
                        // authorisation date is the sales order's date, so doc must not be null.
                        PedidoPellarelNew.Evento = "CONFIRMADO";
                        PedidoPellarelNew.CausalNvoEstado = "NA";
                        PedidoPellarelNew.CodAccionProductoReversado = "NA";
                        PedidoPellarelNew.Detalle = "Confirmado";
                        PedidoPellarelNew.NuevoEstado = "NA";
                        PedidoPellarelNew.FechaAutorizadoDespachar = doc.fecha;
                    }
                    break;
                case (short)EstadoDocumento.CloseDelivery:
                    {
                        PedidoPellarelNew.Evento = "ACTESTADO";
                        PedidoPellarelNew.CausalNvoEstado = "NA";
                        PedidoPellarelNew.CodAccionProductoReversado = "NA";
                        PedidoPellarelNew.Detalle = "Enviado a centro de despacho";
                        PedidoPellarelNew.NuevoEstado = "PROCDESPACHO";
                    }
                    break;
                case (short)EstadoDocumento.InDelivery:
                    {
                        PedidoPellarelNew.Evento = "ACTESTADO";
                        PedidoPellarelNew.CausalNvoEstado = "NA";
                        PedidoPellarelNew.CodAccionProductoReversado = "NA";
                        PedidoPellarelNew.Detalle = "Despacho en proceso";
                        PedidoPellarelNew.NuevoEstado = "PROCDESPACHO";
                    }
                    break;
                case (short)EstadoDocumento.Invoiced:
                    {
                        // Invoiced and Delivered send DESPACHO and ENTREGA events rather than
                        // ACTESTADO, with no new state.
                        PedidoPellarelNew.Evento = "DESPACHO";
                        PedidoPellarelNew.CausalNvoEstado = "NA";
                        PedidoPellarelNew.CodAccionProductoReversado = "NA";
                        PedidoPellarelNew.Detalle = "Despachado";
                        PedidoPellarelNew.NuevoEstado = "NA";
                    }
                    break;
                case (short)EstadoDocumento.Delivered: // Entregado
                {
                        PedidoPellarelNew.Evento = "ENTREGA";
                        PedidoPellarelNew.CausalNvoEstado = "NA";
                        PedidoPellarelNew.CodAccionProductoReversado = "NA";
                        PedidoPellarelNew.Detalle = "Entregado";
                        PedidoPellarelNew.NuevoEstado = "NA";
                }
                    break;
                case (short)EstadoDocumento.ReturnedAccept:
                    {
                        PedidoPellarelNew.Evento = "ACTESTADO";
                        // The return-to-warehouse state carries the return cause code given by the
                        // caller.
                        PedidoPellarelNew.CausalNvoEstado = CodCausalEstado;
                        PedidoPellarelNew.CodAccionProductoReversado = "NA";
                        PedidoPellarelNew.Detalle = "Devolución a bodega";
                        PedidoPellarelNew.NuevoEstado = "DEVUELTOBODEGA";
                    }
                    break;
                // These states fall through to a shared break, so the record keeps whatever an
                // earlier call set.
                case (short)EstadoDocumento.CreditNoteIssued: //Documento en aprobacion de Nota credito
                case (short)EstadoDocumento.CreditNoteIssued2: //Documento reversado
                case (short)EstadoDocumento.ReturnedIssued: //Documento con deventa en aprobación
                case (short)EstadoDocumento.ReturnedReverse: //Documento con devolucion reversada
                    break;
            }
        }

        /// <summary>
        /// This maps a cancellation cause to the platform code. An unlisted value returns null. The
        /// PedidoPellarelNew parameter is not used.
        /// </summary>
        private string GetCausalCancelacionx(PedidoPellarel PedidoPellarelNew, short causalcancelacion)
        {
            string cc = null;

            switch (causalcancelacion)
            {
                case (short)CausalCancelacion.ESTANDAR:
                    cc = "ESTANDAR";
                    break;
                case (short)CausalCancelacion.GARANTIA:
                    cc = "GARANTIA";
                    break;
                case (short)CausalCancelacion.SOBRECOSTO:
                    cc = "SOBRECOSTO";
                    break;
                case (short)CausalCancelacion.NEGESPECIAL:
                    cc = "NEGESPECIAL";
                    break;
                case (short)CausalCancelacion.PERDIDA:
                    cc = "PERDIDA";
                    break;
                case (short)CausalCancelacion.REINTEGRO:
                    cc = "REINTEGRO";
                    break;
                case (short)CausalCancelacion.OBSEQUIO:
                    cc = "OBSEQUIO";
                    break;
                case (short)CausalCancelacion.VENTAINTERNA:
                    cc = "VENTAINTERNA";
                    break;
                case (short)CausalCancelacion.AJUSTE:
                    cc = "AJUSTE";
                    break;
                case (short)CausalCancelacion.CONSUMOINTERNO:
                    cc = "CONSUMOINTERNO";
                    break;
                case (short)CausalCancelacion.VENTAEXTERNA:
                    cc = "VENTAEXTERNA";
                    break;
            }
            return cc;
        }

        /// <summary>
        /// Asigna el Nit del Proveedor consultado en Provart (El que es distribuidor del articulo), se coloca directo
        /// </summary>
        /// <param name="pedidoValfiel">El PedidoPellarel</param>
        /// <param name="articuloID">El artículo ID que se buscará</param>
        private void SetNitProveedorConProvartCuandoVacio(PedidoPellarelBase pedidoValfiel, string articuloID)
        {
            //Si el proveedor es vacio se consulta en la provart el primero del articulo
            if (string.IsNullOrEmpty(pedidoValfiel.NITProveedor))
            {
                // ProvArts must be filled beforehand. When an article has several suppliers, the
                // first in list order is used.
                var provart = ProvArts.FirstOrDefault(t => t.articuloID == articuloID);
                // tercero must be loaded on provart, or this throws when a match is found.
                pedidoValfiel.NITProveedor = provart?.tercero.id;
                pedidoValfiel.NombreProveedor = provart?.tercero.nombrecompleto;

                // A fixed placeholder is written when no supplier can be found, so the NIT is
                // never left empty after this method.
                if (string.IsNullOrEmpty(pedidoValfiel.NITProveedor))
                {
                    pedidoValfiel.NITProveedor = "Fennetix";
                    pedidoValfiel.NombreProveedor = "Fennetix";
                }
            }
        }

        #endregion
    }
}
