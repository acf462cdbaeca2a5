/*
 * Creates builders for new documents or reopens stored ones, covering sales, receipts, warehouse
 * transfers and sales returns. Every factory method funnels into GetDocBuilder. It takes either a
 * type code for a new unnumbered document or an ID for a stored one, resolves the tipodoc, and
 * picks the builder class from the type's clasedoc. Lookups of the stored document and its type go
 * through the unit of work given to the constructor. The returned builder is bound to the docUOW
 * passed to each call.
 */
using System;
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.Settings;
using ERP.Constants;
using ERP.DAL.Repositories;
using ERP.Entities;

namespace ERP.Sales
{
    /// <summary>
    /// DocumentManager permite la creación o actualización de documentos desde los repositorios
    /// </summary>
    public class DocumentManager
    {
        IUnitOfWork UOW;
        IDocumentoRepository DocRepo;
        IRepository<tipodoc> TipodocRepo;
        IDeviceInfoService deviceInfo;

        public DocumentManager(IUnitOfWork UOW, IDeviceInfoService deviceInfo)
        {
            this.UOW = UOW;
            this.deviceInfo = deviceInfo;
            DocRepo = UOW.GetRepository<documento>() as IDocumentoRepository;
            TipodocRepo = UOW.GetRepository<tipodoc>();
        }

        /// <summary>
        /// Crea un documento sin número, sólo con el tipo
        /// </summary>
        public SalesDocument CreateNewSalesDocument(IUnitOfWork docUOW, string tipodocID)
        {
            // The builder is cast with as, so a type whose class maps to another builder yields
            // null instead of an exception; for example, a ReciboDeCaja type passed here returns
            // null.
            return GetDocBuilder(docUOW, tipodocID) as SalesDocument;
        }

        /// <summary>
        /// Crea un documento desde BD por el ID
        /// </summary>
        public SalesDocument CreateSalesDocument(IUnitOfWork docUOW, int documentID)
        {
            // The type comes from the stored document, so this returns null when that document is
            // not of a sales-side class.
            return GetDocBuilder(docUOW, null, documentID) as SalesDocument;
        }

        public ReceiptDocument CreateNewReceiptDocument(IUnitOfWork docUOW, string tipodocID)
        {
            return GetDocBuilder(docUOW, tipodocID) as ReceiptDocument;
        }

        public ReceiptDocument CreateReceiptDocument(IUnitOfWork docUOW, int documentID)
        {
            return GetDocBuilder(docUOW, null, documentID) as ReceiptDocument;
        }

        internal Core.InventoryNoteDocument CreateNewTransferDocument(IUnitOfWork docUOW, string tipodocID)
        {
            // Only transfer classes produce this builder; any other type code makes the as cast
            // return null.
            return GetDocBuilder(docUOW, tipodocID) as Core.InventoryNoteDocument;
        }

        public Core.InventoryNoteDocument CreateTransferDocument(IUnitOfWork docUOW, int documentID)
        {
            return GetDocBuilder(docUOW, null, documentID) as Core.InventoryNoteDocument;
        }

        /// <summary>
        /// Crea un documento sin número, sólo con el tipo
        /// </summary>
        public SalesDocument CreateNewSalesReturnDocument(IUnitOfWork docUOW, string tipodocID)
        {
            // Behaves exactly like CreateNewSalesDocument, because the DevolucionesEnVenta class
            // also builds a SalesDocument.
            return GetDocBuilder(docUOW, tipodocID) as SalesDocument;
        }

        /// <summary>
        /// Crea el DocBuilder del documento, de acuerdo a su clase de documento
        /// </summary>
        private ERP.Core.DocumentBuilderBase GetDocBuilder(IUnitOfWork docUOW, string tipodocID = null, int? documentID = null)
        {

            // At least one argument is required, and an empty type code counts as missing.
            if (String.IsNullOrEmpty(tipodocID) && documentID == null)
            {
                throw new ArgumentNullException("Los parámetros 'tipodocID' y 'documentID' no pueden ser nulos al mismo tiempo");
            }
            else if (documentID != null && String.IsNullOrEmpty(tipodocID))
            {
                // The stored document is read only when no type code is given. If both are given,
                // the code is trusted as-is, while the builder still opens documentID.
                var documento = DocRepo.GetById(documentID);
                tipodocID = documento.tipo;
            }

            // Resolved through the constructor's unit of work, not docUOW.
            var TipoDoc = TipodocRepo.GetById(tipodocID);

            if (TipoDoc == null)
            {
                throw new Exception("No se encontró el tipo de documento '" + tipodocID + "'");
            }

            // All six sales-side classes, quotations and debit notes included, share the
            // SalesDocument builder.
            if (TipoDoc.clasedoc == ClasesComprobante.Pedido.Codigo ||
               TipoDoc.clasedoc == ClasesComprobante.Remision.Codigo ||
               TipoDoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo ||
               TipoDoc.clasedoc == ClasesComprobante.FacturaPOS.Codigo ||
               TipoDoc.clasedoc == ClasesComprobante.NotaDebitoVenta.Codigo || TipoDoc.clasedoc == ClasesComprobante.Cotizacion.Codigo)
            {
                SalesDocument NewSalesDocument = null;
                // With no ID the builder starts an unnumbered document of tipodocID stamped with
                // deviceInfo.DeviceName. With an ID it loads that document instead, and the same
                // split repeats in each branch below.
                if (documentID == null)
                {
                    NewSalesDocument = new SalesDocument(docUOW, tipodocID, deviceInfo.DeviceName);
                }
                else
                {
                    NewSalesDocument = new SalesDocument(docUOW, documentID.Value);
                }

                return NewSalesDocument;
            }
            else if (TipoDoc.clasedoc == ClasesComprobante.ReciboDeCaja.Codigo)
            {
                ReceiptDocument NewReceiptDocument = null;
                if (documentID == null)
                {
                    NewReceiptDocument = new ReceiptDocument(docUOW, tipodocID, deviceInfo.DeviceName);
                }
                else
                {
                    NewReceiptDocument = new ReceiptDocument(docUOW, documentID.Value);
                }

                return NewReceiptDocument;
            }
            else if (TipoDoc.clasedoc == ClasesComprobante.TrasladoEntreBodegas.Codigo)
            {
                Core.InventoryNoteDocument NewTransferDocument = null;
                if (documentID == null)
                {
                    NewTransferDocument = new Core.InventoryNoteDocument(docUOW, tipodocID, deviceInfo.DeviceName);
                }
                else
                {
                    NewTransferDocument = new Core.InventoryNoteDocument(docUOW, documentID.Value);
                }

                return NewTransferDocument;
            }
            else if (TipoDoc.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo)
            {
                // Sales returns reuse SalesDocument with the same two constructors as the sales
                // branch.
                SalesDocument NewSalesReturnDocument = null;
                if (documentID == null)
                {
                    NewSalesReturnDocument = new SalesDocument(docUOW, tipodocID, deviceInfo.DeviceName);
                }
                else
                {
                    NewSalesReturnDocument = new SalesDocument(docUOW, documentID.Value);
                }

                return NewSalesReturnDocument;
            }
            else
            {
                // Any clasedoc not matched above is rejected, so a new document class needs its
                // own branch here.
                throw new Exception("Clase de documento no soportado");
            }
        }
    }
}
