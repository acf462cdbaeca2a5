/*
 * Exposes operations on a temporary sales document identified by a Guid. Each call loads a
 * SalesDocument builder through GetTempAsSalesDocument, changes it, and writes it back with
 * SaveTemp. It then returns a projection from CreateMobileDocument, often wrapped in a
 * DocumentContainer. CreateNew and CreateExistent start the cycle and hand out DocumentTempID,
 * which later calls take as tempID. GetEdit and GetValidFpagos load without saving back, and
 * SaveDocument ends the cycle by awaiting SaveAsync and then calling DeleteTemp.
 */
using ERP.Core;
using ERP.Services.Base.TempEntities;
using System.Net.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ERP.Constants;
using ERP.DAL.Core;
using Fennetix.Common.Data.Core.Entities;
using ERP.Sales;
using Fennetix.Common.Serialization;
using ERP.DAL.Repositories;
using ERP.Entities.Mobile;

namespace ERP.Services.Base
{
    public partial class Mi_SalesDocumentService : Mi_DocumentServiceBase
    {
        public Mi_SalesDocumentService(ERPContext OC, int userModuleID) : base(OC, userModuleID)
        {
        }

        public Mi_SalesDocumentService(int userModuleID) : base(userModuleID)
        { 
        }
        
        public Mi_SalesDocumentService(HttpRequestMessage request) : base(request)
        {
        }

        /// <summary>
        /// Crea un nuevo documento temporal y lo guarda en cache.
        /// </summary>
        public DocumentContainer CreateNew(string tipodocID, string clienteID = null)
        {
            var tipoDoc = UOW.TipoDocRepo.GetById(tipodocID);
            if (tipoDoc == null)
            {
                throw new ArgumentException($"El tipodoc '{tipodocID}' no se recuperó de la BD");
            }

            // Only the Pedido, FacturaDeVenta, FacturaPOS and NotaDebitoVenta classes pass; any
            // other clasedoc throws a plain Exception, unlike the ArgumentException above for an
            // unknown id.
            if (!new[] { ClasesComprobante.Pedido.Codigo, ClasesComprobante.FacturaDeVenta.Codigo, ClasesComprobante.FacturaPOS.Codigo, ClasesComprobante.NotaDebitoVenta.Codigo }.Contains(tipoDoc.clasedoc))
            {
                throw new Exception("El tipodoc elegido no es 'pedido' o 'factura'.");
            }
            
            var docB = new SalesDocument(UOW, tipoDoc.codigo, OSUtil.GetComputerName());

            
            // A null or empty clienteID leaves the client unset, so a document can start without
            // one and get it later through SetCliente(Guid, string).
            if (!string.IsNullOrEmpty(clienteID))
            {
                docB.SetCliente(clienteID);
            }

            // The builder is saved before the projection is built; the container carries
            // DocumentTempID, which every later call uses as tempID.
            SaveTemp(docB, true);
            var doc = CreateMobileDocument(docB, true, true);

            // Cliente and Vendedor are left null here even when clienteID was applied;
            // CreateExistent and GetEdit fill them.
            var container = new DocumentContainer()
            {
                Documento = doc,
                DocumentTempID = docB.DocumentTempID,
                ListPrecioID = docB.Documento.listprecioID
            };

            return container;

        }

        /// <summary>
        /// Recupera un documento existente y lo guarda como documento temporal en cache.
        /// </summary>
        public DocumentContainer CreateExistent(int documentID)
        {
            // Loads an existing document by its ID and, unlike CreateNew, performs no check on its
            // document class.
            var docB = new SalesDocument(UOW, documentID);
            SaveTemp(docB, true);
            var doc = CreateMobileDocument(docB, true, true);

            var container = new DocumentContainer();
            container.Documento = doc;
            // Client and seller are copied only when present, so the container fields stay null
            // for a document without them.
            if (docB.Cliente != null)
            {
                container.Cliente = docB.Cliente.CloneTo<tercero>();
            }
            if (docB.Vendedor != null)
            {
                container.Vendedor = docB.Vendedor.CloneTo<tercero>();
            }
            container.ListPrecioID = docB.Documento.listprecioID;
            container.DocumentTempID = docB.DocumentTempID;

            return container;
        }

        /// <summary>
        /// Recupera un documento temporal y un container que contiene la info mínima necesaria para empezar a ver y editar el documento.
        /// </summary>
        public DocumentContainer GetEdit(Guid tempID)
        {

            var docB = GetTempAsSalesDocument(tempID);

            var doc = CreateMobileDocument(docB, true, true);
            // DocumentTempID is not set here, since the caller already holds tempID.
            var container = new DocumentContainer();
            container.Documento = doc;
            if (docB.Cliente != null)
            {
                container.Cliente = docB.Cliente.CloneTo<tercero>();
            }
            if (docB.Vendedor != null)
            {
                container.Vendedor = docB.Vendedor.CloneTo<tercero>();
            }
            container.ListPrecioID = docB.Documento.listprecioID;

            return container;
        }

        /// <summary>
        /// Asigna el cliente actual del documento temporal.
        /// </summary>
        public DocumentContainer SetCliente(Guid tempID, string clienteID)
        {
            var docB = GetTempAsSalesDocument(tempID);

            docB.SetCliente(clienteID);

            SaveTemp(docB);

            var doc = CreateMobileDocument(docB, true, true);
            // docB.Cliente is cloned without a null check, so this path expects docB.SetCliente to
            // leave a client assigned.
            var container = new DocumentContainer()
            {
                Documento = doc,
                Cliente = docB.Cliente.CloneTo<tercero>(),
                ListPrecioID = docB.Documento.listprecioID
            };

            return container;
        }

        /// <summary>
        /// Asigna el vendedor actual del documento temporal.
        /// </summary>
        public documento SetVendedor(Guid tempID, string vendedorID)
        {
            var docB = GetTempAsSalesDocument(tempID);

            docB.SetVendedor(vendedorID);

            SaveTemp(docB);

            var doc = CreateMobileDocument(docB, false, false);

            return doc;
        }

        /// <summary>
        /// Aplica las promociones al documento temporal.
        /// </summary>
        public async Task<documento> ApplyPromos(Guid tempID)
        {
            var docB = GetTempAsSalesDocument(tempID);

            // The promotion pass is awaited before SaveTemp, so the saved builder already carries
            // its results.
            await docB.AplicarPromosyPuntosAsync(null);

            SaveTemp(docB);

            var doc = CreateMobileDocument(docB, true, true);
            return doc;
        }


        /// <summary>
        /// Guarda el documento en la BD.
        /// </summary>
        public async Task SaveDocument(Guid tempID)
        {
            var docB = GetTempAsSalesDocument(tempID);

            // DeleteTemp runs only after SaveAsync completes; if SaveAsync throws, the temporary
            // document stays under tempID for another attempt.
            await docB.SaveAsync(false, false);

            DeleteTemp(tempID);
        }

        /// <summary>
        /// Establece la fecha, consecutivo, y observaciones del documento actual temporal.
        /// </summary>
        public void SetDocumentProperties(Guid tempID, DateTime? fecha = default, int? consec = default, string observacion = default, string observacion2 = default)
        {
            var docB = GetTempAsSalesDocument(tempID);

            // A null argument, or a null or empty string, leaves that property unchanged, so this
            // method cannot clear an observation to empty; SaveTemp runs even when nothing was
            // set.
            if (fecha.HasValue)
            {
                docB.SetFecha(fecha.Value);
            }

            if (consec.HasValue)
            {
                docB.SetConsec(consec.Value);
            }

            if (!string.IsNullOrEmpty(observacion))
            {
                docB.SetObservacion(observacion);
            }

            if (!string.IsNullOrEmpty(observacion2))
            {
                docB.SetObservacion2(observacion2);
            }

            SaveTemp(docB);
        }

        /// <summary>
        /// Retorna los fpagos válidos para este documento.
        /// </summary>
        public IEnumerable<fpago> GetValidFpagos(Guid tempID)
        {
            var docB = GetTempAsSalesDocument(tempID);

            // Read-only: the builder is not saved back, and the valid forms of payment are
            // returned as cloned fpago objects.
            var validFpagos = docB.GetValidFpagos().CloneTo<fpago>();

            return validFpagos;
        }

    }
}
