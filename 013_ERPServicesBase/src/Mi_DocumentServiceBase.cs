/*
 * Keeps the user module's draft documents as serialized strings in
 * `DocumentsCacheHelper.CacheMiVentapp`, each keyed by the user module id and the draft's temp
 * GUID. `SaveTemp` stamps the draft and writes it; the readers deserialize entries back into
 * builder elements, a `SalesDocument` or a `ReceiptDocument`. `GetTemps` turns every entry into a
 * summary row, and the delete methods remove one entry or all of them. `CreateMobileDocument`
 * copies a builder's document and lines into the mobile entity types.
 */
using Fennetix.Common.Data.Core;
using Fennetix.Common.Serialization;
using Fennetix.EDocuments.Constants;
using ERP.Core;
using ERP.Core.Lib.Services;
using ERP.Core.Mobile;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Mobile;
using ERP.Entities.Results;
using ERP.Lic;
using ERP.Sales.DocTransf;
using ERP.Services.Base.TempEntities;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using static ERP.Core.DocumentBuilderSerialization;
using documento = ERP.Entities.Mobile.documento;
using itart = ERP.Entities.Mobile.itart;
using articulo = ERP.Entities.Mobile.articulo;
using itfpago = ERP.Entities.Mobile.itfpago;
using fpago = ERP.Entities.Mobile.fpago;

namespace ERP.Services.Base;

public class Mi_DocumentServiceBase : UserModuleBasedService
{
    public Mi_DocumentServiceBase(ERPContext OC, int userModuelID) : base(OC, userModuelID)
    {
    }
    public Mi_DocumentServiceBase(int userModuelID) : base(userModuelID)
    {
    }
    public Mi_DocumentServiceBase(HttpRequestMessage request) : base(request)
    {
    }
    /// <summary>
    /// Static so other services, such as the document explorer's copy action, can save drafts for a
    /// given user module without an instance of this class.
    /// </summary>
    public static void SaveTemp(int userModuleID, DocumentBuilderBase doc, bool asignTempID = false)
    {
        if (asignTempID)
        {
            doc.DocumentTempID = Guid.NewGuid();
        }
        // The date is refreshed on every save, so `GetTemps` reports the time of the last save,
        // not of creation. Without `asignTempID` the draft is written under the `DocumentTempID`
        // it already has.
        doc.DocumentTempDate = DateTime.Now;
        DocumentsCacheHelper.CacheMiVentapp.SaveString(userModuleID, doc.DocumentTempID.ToString(), doc.Serialize());
    }
    protected void SaveTemp(DocumentBuilderBase doc, bool asignTempID = false)
    {
        SaveTemp(UserModuleID, doc, asignTempID);
    }
    protected IEnumerable<DocumentBuilderElements> GetTempsAsElements()
    {
        var strDocuments = DocumentsCacheHelper.CacheMiVentapp.GetAllStrings(UserModuleID);
        // `ToList` deserializes every cached draft right away, so one entry that fails to
        // deserialize makes the whole listing fail.
        var documents = strDocuments.Select(strD => DeSerializeDocumentBuilder(strD)).ToList();
        return documents;
    }
    protected ERP.Sales.SalesDocument GetTempAsSalesDocument(Guid tempID)
    {
        var strDocument = DocumentsCacheHelper.CacheMiVentapp.GetString(UserModuleID, tempID.ToString());
        // `SalesDocument` is built straight from the serialized string, while receipts below are
        // rebuilt from the deserialized elements.
        var doc = new ERP.Sales.SalesDocument(UOW, strDocument);        
        return doc;
    }
    protected ERP.Sales.ReceiptDocument GetTempAsReceiptDocument(Guid tempID)
    {
        var strDocument = DocumentsCacheHelper.CacheMiVentapp.GetString(UserModuleID, tempID.ToString());
        // This cache entry is a serialized draft, the same as sales documents; the receipt is
        // rebuilt from the draft's document and keeps the draft's temp id.
        var elements = DeSerializeDocumentBuilder(strDocument);
        var doc = new ERP.Sales.ReceiptDocument(UOW, elements.Documento, null);
        doc.DocumentTempID = elements.DocumentTempID;
        return doc;
    }
    public IEnumerable<DocumentoTempDTO> GetTemps()
    {
        var docs = GetTempsAsElements();
        // `DocumentTempID` and `DocumentTempDate` are read with `.Value`, so every cached draft is
        // expected to have been saved through `SaveTemp`. A draft without a client gives a null
        // `ClienteName`.
        var tempDtos = docs.Select(dbe => new DocumentoTempDTO
        {
            DocumentTempID = dbe.DocumentTempID.Value,
            ClienteName = dbe.Cliente?.nombrecompleto,
            Tipo = dbe.Tipodoc.codigo,
            TempDate = dbe.DocumentTempDate.Value,
            Clasedoc = dbe.Tipodoc.clasedoc,
        }).ToList();
        return tempDtos;
    }
    public void DeleteAllTemps()
    {
        DocumentsCacheHelper.CacheMiVentapp.RemoveAllStrings(UserModuleID);
    }
    public void DeleteTemp(Guid tempID)
    {
        DocumentsCacheHelper.CacheMiVentapp.RemoveString(UserModuleID, tempID.ToString());
    }
    /// <summary>
    /// Each cloned line takes its `articulo` (or `fpago`) from the original line at the same index.
    /// For example, the third cloned `itart` gets the article of `doc.Documento.itarts[2]`. This
    /// relies on `doc.Itarts` and `doc.Documento.itarts` (and likewise the payment lines) being in
    /// the same order.
    /// </summary>
    protected documento CreateMobileDocument(DocumentBuilderBase doc, bool includeItarts = true, bool includeItfpagos = true)
    {
        var docM = doc.Documento.CloneTo<documento>();
        if (includeItarts)
        {
            var itarts = doc.Itarts.CloneTo<itart>().ToList();
            for (int i = 0; i < itarts.Count; i++)
            {
                var itOriginal = doc.Documento.itarts.ElementAtOrDefault(i);
                var it = itarts[i];
                it.articulo = itOriginal.articulo.CloneTo<articulo>();
                docM.itarts.Add(it);
            }
        }
        if (includeItfpagos)
        {
            var itfpagos = doc.Itfpagos.CloneTo<itfpago>().ToList();
            for (int i = 0; i < itfpagos.Count; i++)
            {
                var itFpOriginal = doc.Documento.itfpagos.ElementAtOrDefault(i);
                var it = itfpagos[i];
                it.fpago = itFpOriginal.fpago.CloneTo<fpago>();
                docM.itfpagos.Add(it);
            }
        }
        return docM;
    }
}
