using Fennetix.Common.Serialization;
using ERP.Constants;
using ERP.Core;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities.Mobile;
using ERP.Sales;
using ERP.Services.Base.TempEntities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ERP.Services.Base
{
    public partial class Mi_SalesDocumentService : Mi_DocumentServiceBase
    {
        /// <summary>
        /// Crea un nuevo itart temporal en el documento y lo guarda en cache.
        /// </summary>
        public async Task<DocumentContainer> CreateNewItart(Guid tempID, string articleID)
        {
            // One article per document: a duplicate returns IsValid = false instead of throwing.
            var docB = GetTempAsSalesDocument(tempID);

            

            var container = new DocumentContainer();

            if (docB.ContainsArt(articleID))
            {
                container.IsValid = false;
                container.Message = "El artículo ya se había agregado, seleccione un artículo distinto.";
                return container;
            }
            else
            {
                container.IsValid = true;
            }
            var itart = await docB.CreateItartX_EXPERIMENTAL_TEMPORAL(articleID);
            // The new item is held as CurrentNewItart and is not in itarts until ConfirmNewItart.
            docB.CurrentNewItart = itart;

            SaveTemp(docB);

            container.CurrentItart = itart.CloneTo<itart>();
            // The article is cloned separately so the container carries it along with the item.
            container.CurrentItart.articulo = itart.articulo.CloneTo<articulo>();

            return container;
        }

        /// <summary>
        /// Confirma el nuevo itart y lo agrega al documento.
        /// </summary>
        public DocumentContainer ConfirmNewItart(Guid tempID)
        {
            var docB = GetTempAsSalesDocument(tempID);

            if (docB.CurrentNewItart == null)
            {
                throw new InvalidOperationException("No hay un item para confirmar. 'CurrentNewItart' es nulo.");
            }

            var itart = docB.CurrentNewItart;
            // The duplicate check is off because CreateNewItart already did it.
            docB.AddItart(itart, validarRepetidos: false);
            // Cleared after adding so a second confirm throws instead of adding the item twice.
            docB.CurrentNewItart = null;

            SaveTemp(docB);

            var container = new DocumentContainer();
            container.Documento = CreateMobileDocument(docB, false, true);
            container.CurrentItart = itart.CloneTo<itart>();
            container.CurrentItart.articulo = itart.articulo.CloneTo<articulo>();

            return container;
        }

        /// <summary>
        /// Cancela la creación del itart.
        /// </summary>
        public void CancelNewItart(Guid tempID)
        {
            var docB = GetTempAsSalesDocument(tempID);
            docB.CurrentNewItart = null;
            SaveTemp(docB);
        }

        /// <summary>
        /// Retorna un itart a partir del index pedido. Si el index es -1 retorna el CurrentNewItart.
        /// </summary>
        public itart GetItart(Guid tempID, int index)
        {
            var docB = GetTempAsSalesDocument(tempID);

            var itart = null as ERP.Entities.itart;

            // -1 selects the pending new item; other indexes read the confirmed list, and one out
            // of range gives null and fails on the clone's articulo.
            if (index == -1)
            {
                itart = docB.CurrentNewItart;
            }
            else
            {
                itart = docB.Documento.itarts.ElementAtOrDefault(index);
            }

            var itartOutput = itart.CloneTo<itart>();
            itartOutput.articulo = itart.articulo.CloneTo<articulo>();

            return itartOutput;
        }

        /// <summary>
        /// Borra un itart a partir del index pedido.
        /// </summary>
        public documento DeleteItart(Guid tempID, int index)
        {
            var docB = GetTempAsSalesDocument(tempID);
            var itart = docB.Documento.itarts.ElementAtOrDefault(index);
            // An out-of-range index passes null to RemoveItart.
            docB.RemoveItart(itart);

            SaveTemp(docB);

            return CreateMobileDocument(docB, false, true);
        }

        /// <summary>
        /// Actualiza un itart existente.
        /// Si el item es new, solo actualiza el temporal.
        /// Si se pasó una cantidad, invoca el SetCantidadPres del documento builder.
        /// </summary>
        public DocumentContainer GetEditItart(Guid tempID, int index, decimal? cantidad = default)
        {
            var docB = GetTempAsSalesDocument(tempID);

            var itart = null as ERP.Entities.itart;
            
            if (index == -1)
            {
                itart = docB.CurrentNewItart;
            }
            else
            {
                itart = docB.Documento.itarts.ElementAtOrDefault(index);
            }

            // With no cantidad the draft is still saved and returned unchanged; on index -1 the
            // pending item is changed.
            if (cantidad.HasValue)
            {
                docB.SetCantidadPres(cantidad.Value, itart);
            }

            SaveTemp(docB);

            var container = new DocumentContainer();
            container.Documento = CreateMobileDocument(docB, false, true);
            container.CurrentItart = itart.CloneTo<itart>();
            container.CurrentItart.articulo = itart.articulo.CloneTo<articulo>();

            return container;
        }

        /// <summary>
        /// Retorna las promociones vigentes para un itart.
        /// </summary>
        public async Task<List<promocion>> GetPromosForArt(Guid tempID, int index)
        {
            var docB = GetTempAsSalesDocument(tempID);

            var it = null as ERP.Entities.itart;
            if (index == -1)
            {
                it = docB.CurrentNewItart;
            }
            else
            {
                it = docB.Documento.itarts.ElementAtOrDefault(index);
            }

            // Current promotions are loaded before the article lookup, which reads from that
            // cache.
            await docB.CargarPromocionesVigentesEnCache();
            var promos = docB.GetPromosForArticulo(it);

            var output = promos.CloneTo<promocion>().ToList();

            return output;
        }



#region Funciones de itfpago

        /// <summary>
        /// Crea un nuevo item fpago temporal.
        /// Por defecto fpago = "contado" y vrfpago = 0, lo que retorna el método CreateItfpago en el documentbuilder.
        /// Si la forma de pago elegida es restringida, solo puede ingresarse el mismo valor que tiene itfpago.vrfpago
        /// Esto quiere decir que idealmente el valor llega aquí con itfpago.vrfpago pre-cargado y se llama a este método
        /// para marcar el itfpago como CurrentNewItfpago.
        /// </summary>
        public DocumentContainer CreateNewItfpago(Guid tempID, string fpagoID = default)
        {
            var docB = GetTempAsSalesDocument(tempID);


            // With no fpagoID the builder picks the default payment form.
            var itfpago = docB.CreateItfpago(fpagoID);
            docB.CurrentNewItfpago = itfpago;

            SaveTemp(docB);

            var container = new DocumentContainer();
            container.IsValid = true; //Siempre se debe retornar true porque el itfpago sigue siendo válido, no se ha agregado a la lista todavía.
            container.CurrentItfpago = itfpago.CloneTo<itfpago>();
            if (itfpago.fpago != null)
            {
                container.CurrentItfpago.fpago = itfpago.fpago.CloneTo<fpago>();
            }
            return container;
        }

        /// <summary>
        /// Confirma el nuevo itfpago.
        /// </summary>
        public DocumentContainer ConfirmNewItfpago(Guid tempID)
        {
            var docB = GetTempAsSalesDocument(tempID);

            var itfpago = docB.CurrentNewItfpago;

            // Validation runs before the pending item is cleared, so an exception leaves the draft
            // unchanged with the pending payment in place.
            docB.ValidarItFpago(itfpago);
            docB.CurrentNewItfpago = null;
            docB.AddItfpago(itfpago);
            
            SaveTemp(docB);

            var container = new DocumentContainer();
            container.Documento = docB.Documento.CloneTo<documento>();
            container.CurrentItfpago = itfpago.CloneTo<itfpago>();
            // No null guard here, unlike CreateNewItfpago; a payment without fpago fails after the
            // draft was already saved.
            container.CurrentItfpago.fpago = itfpago.fpago.CloneTo<fpago>();
            return container;
        }

        /// <summary>
        /// Cancela la creación del itfpago.
        /// </summary>
        public void CancelNewItfpago(Guid tempID)
        {
            var docB = GetTempAsSalesDocument(tempID);
            docB.CurrentNewItfpago = null;
            SaveTemp(docB);
        }

        /// <summary>
        /// Retorna un item a partir del index pedido. Si el index es -1 retorna el CurrentNewItem.
        /// </summary>
        public itfpago GetItfpago(Guid tempID, int index)
        {
            var docB = GetTempAsSalesDocument(tempID);

            var itfpago = null as ERP.Entities.itfpago;

            if (index == -1)
            {
                itfpago = docB.CurrentNewItfpago;
            }
            else
            {
                itfpago = docB.Documento.itfpagos.ElementAtOrDefault(index);
            }

            var itfpagoOutput = itfpago.CloneTo<itfpago>();
            itfpagoOutput.fpago = itfpago.fpago.CloneTo<fpago>();

            return itfpagoOutput;
        }

        /// <summary>
        /// Borra un itfpago a partir del index pedido.
        /// </summary>
        public documento DeleteItfpago(Guid tempID, int index)
        {
            var docB = GetTempAsSalesDocument(tempID);
            var itfpago = docB.Documento.itfpagos.ElementAtOrDefault(index);
            // Returns a plain document clone, not CreateMobileDocument, unlike the item methods.
            docB.RemoveItfpago(itfpago, true);
            SaveTemp(docB);
            return docB.Documento.CloneTo<documento>();
        }

        /// <summary>
        /// Edita un itfpago existente.
        /// Si se pasó el vrfpago, se envía este valor a la función SetVrfpago del documentBuilder, 
        /// que hará la validación correspondiente.
        /// Si se pasa la forma de pago, se hace la validaciones correspondientes y se le asigna itfpago.fpago.
        /// </summary>
        public DocumentContainer EditItfpago(Guid tempID, int index, string fpagoID = default, decimal? vrfpago = default, int? plazo = default, bool confirm = false)
        {
            var docB = GetTempAsSalesDocument(tempID);

            var itfpago = index == -1 ? docB.CurrentNewItfpago : docB.Documento.itfpagos.ElementAtOrDefault(index);

            // Form, then value, then term: the value check in SetVrfpago runs against the form
            // just set.
            if (!string.IsNullOrEmpty(fpagoID))
            {
                docB.SetFpago(fpagoID, itfpago);
            }

            if (vrfpago != null)
            {
                docB.SetVrfpago(vrfpago.Value, itfpago);
            }
            if (plazo != null)
            {
                docB.SetPlazofpago(plazo.Value, itfpago);
            }

            // confirm only matters for the pending payment; existing payments are already in the
            // list.
            if (confirm && index == -1)
            {
                docB.ValidarItFpago(itfpago);
                docB.CurrentNewItfpago = null;
                docB.AddItfpago(itfpago);
            }

            SaveTemp(docB);

            var container = new DocumentContainer();
            container.Documento = docB.Documento.CloneTo<documento>();
            container.CurrentItfpago = itfpago.CloneTo<itfpago>();
            if (itfpago.fpago != null)
            {
                container.CurrentItfpago.fpago = itfpago.fpago.CloneTo<fpago>();
            }

            return container;
        }
            

#endregion        
    }
}
