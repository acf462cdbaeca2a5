/*
 * Keeps unsaved document drafts in a cache scoped to each user license and turns drafts into
 * mobile entities. Drafts are stored as serialized strings keyed by license and temp id. They are
 * read back as builder elements for listing, as sales documents, or as receipt documents.
 * CreateMobileDocument clones a builder's header, lines and payments into mobile types, together
 * with each line's article and each payment's method.
 */
using Fennetix.Common.Data.Core;
using Fennetix.Common.Serialization;
using ERP.Core;
using ERP.DAL.Core;
using ERP.Entities.Mobile;
using ERP.Sales;
using ERP.Services.Base.TempEntities;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace ERP.Services.Base
{
    public class DocumentServiceBase : UserBasedService
    {
        public DocumentServiceBase(ERPContext OC, int userLicenseID)
            : base(OC, userLicenseID)
        {
        }

        public DocumentServiceBase(int userLicenseID)
            : base(userLicenseID)
        {
        }

        public DocumentServiceBase(HttpRequestMessage request)
            : base(request)
        {
        }

        /// <summary>
        /// Stamps the draft with the current local time on every save, so DocumentTempDate records
        /// the last save. With asignTempID false the builder's existing id is the cache key, so a
        /// draft saved again goes under the same key as before.
        /// </summary>
        public static void SaveTemp(int userLicenseID, DocumentBuilderBase doc, bool asignTempID = false)
        {
            if (asignTempID)
            {
                doc.DocumentTempID = Guid.NewGuid();
            }

            doc.DocumentTempDate = DateTime.Now;

            DocumentsCacheHelper.CacheVentapp
                .SaveString(userLicenseID, doc.DocumentTempID.ToString(), doc.Serialize());
        }

        /// <summary>
        /// Instance shortcut that supplies this service's own license, so a draft is always cached
        /// under the caller's license.
        /// </summary>
        protected void SaveTemp(DocumentBuilderBase doc, bool asignTempID = false)
        {
            SaveTemp(UserLicenseID, doc, asignTempID);
        }

        /// <summary>
        /// Deserializes every cached string for the license into builder elements, and ToList does
        /// this at once rather than on each enumeration.
        /// </summary>
        protected IEnumerable<DocumentBuilderElements> GetTempsAsElements()
        {
            var strDocs = DocumentsCacheHelper.CacheVentapp
                .GetAllStrings(UserLicenseID)
                .Select(strD =>
                    DocumentBuilderSerialization.DeSerializeDocumentBuilder(strD))
                .ToList();

            return strDocs;
        }

        /// <summary>
        /// Hands the raw serialized string to the SalesDocument constructor together with the unit
        /// of work, which does the rebuilding.
        /// </summary>
        protected SalesDocument GetTempAsSalesDocument(Guid tempID)
        {
            var strDoc = DocumentsCacheHelper.CacheVentapp
                .GetString(UserLicenseID, tempID.ToString());

            var res = new SalesDocument(UOW, strDoc);

            return res;
        }

        protected ReceiptDocument GetTempAsReceiptDocument(Guid tempID)
        {
            var strDoc = DocumentsCacheHelper.CacheVentapp
                .GetString(UserLicenseID, tempID.ToString());

            // The cached string is a serialized draft, as for sales documents; the receipt is
            // rebuilt from the draft's document and keeps the draft's temp id.
            var elements = DocumentBuilderSerialization.DeSerializeDocumentBuilder(strDoc);
            var res = new ReceiptDocument(UOW, elements.Documento, null);
            res.DocumentTempID = elements.DocumentTempID;

            return res;
        }

        /// <summary>
        /// Projects each cached draft into a summary row. DocumentTempID and DocumentTempDate are
        /// read with .Value, so every cached draft must carry a temp id and a date, which SaveTemp
        /// sets. A draft without a client gets a null ClienteName.
        /// </summary>
        public IEnumerable<DocumentoTempDTO> GetTemps()
        {
            var res = GetTempsAsElements()
                .Select(dbe => new DocumentoTempDTO()
                {
                    DocumentTempID = dbe.DocumentTempID.Value,
                    ClienteName = dbe.Cliente?.nombrecompleto,
                    Tipo = dbe.Tipodoc.codigo,
                    TempDate = dbe.DocumentTempDate.Value,
                    Clasedoc = dbe.Tipodoc.clasedoc
                })
                .ToList();

            return res;
        }

        /// <summary>
        /// Clears only the drafts under this service's license; other licenses' drafts stay.
        /// </summary>
        public void DeleteAllTemps()
        {
            DocumentsCacheHelper.CacheVentapp.RemoveAllStrings(UserLicenseID);
        }

        public void DeleteTemp(Guid tempID)
        {
            DocumentsCacheHelper.CacheVentapp.RemoveString(UserLicenseID, tempID.ToString());
        }

        /// <summary>
        /// The flags let a caller leave out lines or payments; when one is false, that collection
        /// on the result is left as the header clone returned it.
        /// </summary>
        protected documento CreateMobileDocument(DocumentBuilderBase doc
            , bool includeItarts = true
            , bool includeItfpagos = true)
        {
            documento res = doc.Documento
                .CloneTo<documento>(excludedProps: null, nestedModelFilters: null, isODataQuery: true);

            if (includeItarts)
            {
                var mobilItarts = doc.Itarts
                    .CloneTo<itart>(excludedProps: null, nestedModelFilters: null, isODataQuery: true)
                    .ToList();

                // Each cloned line gets its article from the line at the same position in
                // doc.Documento.itarts. Both collections must therefore hold the same lines in the
                // same order, and the entity collection needs at least as many items as
                // doc.Itarts.
                for (int i = 0; i < mobilItarts.Count(); i++)
                {
                    var itart = doc.Documento.itarts.ElementAtOrDefault(i);
                    var mobilItart = mobilItarts[i];

                    mobilItart.articulo = itart.articulo.CloneTo<articulo>(excludedProps: null, nestedModelFilters: null, isODataQuery: true);

                    res.itarts.Add(mobilItart);
                }
            }

            if (includeItfpagos)
            {
                var mobilItfpagos = doc.Itfpagos
                    .CloneTo<itfpago>(excludedProps: null, nestedModelFilters: null, isODataQuery: true)
                    .ToList();

                // Payments are paired by position in the same way: each cloned payment takes its
                // payment method from doc.Documento.itfpagos at index i.
                for (int i = 0; i < mobilItfpagos.Count(); i++)
                {
                    var itfpago = doc.Documento.itfpagos.ElementAtOrDefault(i);
                    var mobilItfpago = mobilItfpagos[i];

                    mobilItfpago.fpago = itfpago.fpago.CloneTo<fpago>(excludedProps: null, nestedModelFilters: null, isODataQuery: true);

                    res.itfpagos.Add(mobilItfpago);
                }
            }

            return res;
        }
    }
}
