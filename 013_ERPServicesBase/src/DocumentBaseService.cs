/*
 * Checks a DocumentoBase against the database before it is accepted. Each rule queries the
 * ERPContext (OC) for the referenced document type, related document, data area and third parties,
 * and for PedidoVenta and OrdenCompra it also walks the detail lines. Checks never stop early, so
 * one call collects every problem. Each failure becomes an Error RequestResponse keyed by
 * "tipo-numero" and passed to AddRequestResponse. The three constructors only forward to
 * UserBasedService.
 */
using ERP.Constants;
using ERP.Constants.Others;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Integration;

using System.Net.Http;

using Microsoft.EntityFrameworkCore;

namespace ERP.Services.Base
{
    public class DocumentBaseService : UserBasedService
    {
        /// <summary>
        /// Created once per instance and not cleared by Validate, which returns this same list
        /// object on every call.
        /// </summary>
        public List<RequestResponse> objrespList = new List<RequestResponse>();

        public DocumentBaseService(ERPContext OC, int userLicenseID) : base(OC, userLicenseID)
        {
        }

        public DocumentBaseService(int userLicenseID) : base(userLicenseID)
        {
        }

        public DocumentBaseService(HttpRequestMessage request) : base(request)
        {
        }

        /// <summary>
        /// Runs all checks in sequence and returns objrespList. A failed rule adds a message but
        /// raises no exception and saves nothing, although Convert.ToDateTime can throw on a fecha
        /// it cannot parse.
        /// </summary>
        protected List<RequestResponse> Validate(DocumentoBase documentoBase)
        {
            // The duplicate check only applies to types whose tipodoc row has consecman set.
            // Stored numbers are ten characters left-padded with zeros, so numero "123" is looked
            // up as "0000000123"; PadLeft leaves a numero of ten or more characters unchanged.
            if (OC.tipodoc.Any(t => t.codigo == documentoBase.tipo && t.consecman))
                if (OC.documento.Any(t => t.tipo == documentoBase.tipo && t.numero == documentoBase.numero.PadLeft(10, '0')))
                    AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"El documento con tipo: {documentoBase.tipo} - número: {documentoBase.numero} ya existe en el sistema"));


            // Evaluated independently of the duplicate check: an unknown tipo matches no tipodoc
            // row there, so only this message is added for it.
            if (!OC.tipodoc.Where(t => t.codigo == documentoBase.tipo).Any())
                AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"El tipo de documento: {documentoBase.tipo} asociado al documento, no existe en los tipos de documento del sistema"));

            // A null or empty fecha skips the age check. Otherwise the string is parsed with
            // Convert.ToDateTime under the current culture. Any date on or before the day exactly
            // twenty years before the context's current date is reported; because the comparison
            // is <=, that boundary day itself fails.
            if (documentoBase.fecha != null && !string.IsNullOrEmpty(documentoBase.fecha))

                if (Convert.ToDateTime(documentoBase.fecha) <= OC.GetDateTime().Date.AddYears(-20))
                    AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"la fecha en el documento: {documentoBase.fecha} no puede ser menor a la fecha mínima posible: {DateTime.MinValue}"));

            // A non-null, non-zero related document id is reported when no stored document has it.
            if (documentoBase.docrelaID != null && documentoBase.docrelaID != 0 && !OC.documento.Any(t => t.id == documentoBase.docrelaID))
                AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"El documento relacionado: {documentoBase.docrelaID} no existe en el sistema"));

            // areadatosID and terceroID1 are required, so a value with no matching row is always
            // reported.
            if (!OC.areadatos.Where(t => t.id == documentoBase.areadatosID).Any())
                AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"El área de datos : {documentoBase.areadatosID} no existe en el sistema"));

            if (!OC.tercero.Where(t => t.id == documentoBase.terceroID1).Any())
                AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"El tercero cliente o proveedor : {documentoBase.terceroID1} no existe en el sistema"));

            // terceroID2 is optional: the query result is only used when terceroID2 is not null,
            // so a null value never produces a message.
            bool respuesta;
            respuesta = OC.tercero.Where(t => t.id == documentoBase.terceroID2).Any();
            if (documentoBase.terceroID2 != null && !respuesta)
                AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"El tercero2  : {documentoBase.terceroID2} no existe en el sistema"));

            // GetType() == typeof compares the exact runtime type, so an instance of a class
            // derived from PedidoVenta skips these line checks.
            if (documentoBase.GetType() == typeof(PedidoVenta))
            {
                bool resultado = false;

                // Each detail line is checked on its own and can add several messages. Article,
                // warehouse, line data area and VAT rate must exist, while price list,
                // points-liability third party and catalog ID are checked only when not null.
                // Every message carries the header's "tipo-numero" key, not a line identifier.
                foreach (ItartPedidoVenta it in ((PedidoVenta)documentoBase).DetallesPedido)
                {
                    resultado = OC.articulo.Where(t => t.codigo == it.articuloID).Any();
                    if (!resultado)
                        AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"El artículo código: {it.articuloID} de la órden de venta no existe en el sistema"));

                    resultado = OC.bodega.Where(t => t.codigo == it.bodegaID).Any();
                    if (!resultado)
                        AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"La bodega: {it.bodegaID} de la órden de venta no existe en el sistema"));

                    resultado = OC.areadatos.Where(t => t.id == it.areadatosID).Any();
                    if (!resultado)
                        AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"El área de datos: {it.areadatosID} en el detalle de la órden de venta no existe en el sistema"));

                    resultado = OC.tariva.Where(t => t.codigo == it.tarivaID).Any();
                    if (!resultado)
                        AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"La tarifa de IVA: {it.tarivaID} en el detalle de la órden de venta no existe en el sistema"));

                    resultado = OC.listprecio.Where(t => t.codigo == it.listprecioID).Any();
                    if (it.listprecioID != null && !resultado)
                        AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"La lista de precios: {it.listprecioID} en el detalle de la órden de venta no existe en el sistema"));

                    resultado = OC.tercero.Where(t => t.id == it.Nit_TerceroPasivoPtos).Any();
                    if (it.Nit_TerceroPasivoPtos != null && !resultado)
                        AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"El Nit del tercero para pasivo de puntos : {it.Nit_TerceroPasivoPtos} en el detalle de la órden de venta no existe en el sistema"));

                    resultado = (OC.artcatalogo.Where(t => t.id == it.catalogoID).Any());
                    if (it.catalogoID != null && !resultado)
                        AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"El ID de catálogo: {it.catalogoID} en el detalle de la órden de venta no existe en el sistema"));
                }
            }

            // Purchase order lines only get the article and warehouse checks, and both are
            // required.
            if (documentoBase.GetType() == typeof(OrdenCompra))
            {
                bool resultado = false;

                foreach (ItartOrdenCompra it in ((OrdenCompra)documentoBase).DetallesOrden)
                {
                    resultado = OC.articulo.Where(t => t.codigo == it.articuloID).Any();
                    if (!resultado)
                        AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"El artículo código: {it.articuloID} de la órden de compra no existe en el sistema"));

                    resultado = OC.bodega.Where(t => t.codigo == it.bodegaID).Any();
                    if (!resultado)
                        AddRequestResponse(new RequestResponse($"{documentoBase.tipo}-{documentoBase.numero}", ResponseTypeMessage.Error, $"La bodega: {it.bodegaID} de la órden de venta no existe en el sistema"));
                }
            }
            return objrespList;
        }
    }
}
