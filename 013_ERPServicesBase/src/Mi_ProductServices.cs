/*
 * Provides article data for the mobile app. Barcodes for one or several article ids are projected
 * into the mobile `codbar` type. Article search and substitute lookup both go to
 * `ArticuloRepo.FindArticulo` with a price list, `isArticulo: false` and the barcode option
 * enabled.
 */
using Fennetix.Common.Serialization;
using Fennetix.EDocuments.Entities.Client;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.DTO;
using ERP.Entities.Mobile;
using ERP.Entities.Results;
using ERP.Lic;
using ERP.Services.Base;
using ERP.Services.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using codbar = ERP.Entities.Mobile.codbar;

namespace ERP.Services.Base;

public class Mi_ProductServices : UserModuleBasedService
{
    public Mi_ProductServices(ERPContext OC, int userModuleID) : base(OC, userModuleID)
    {
    }
    public Mi_ProductServices(int userModuleID) : base(userModuleID)
    {
    }
    public Mi_ProductServices(HttpRequestMessage request) : base(request)
    {
    }
    public List<codbar> GetBarcodesByArticleId(string articuloID)
    {
        // The single id is wrapped in a list so both overloads share one query.
        var ids = new List<string>();
        ids.Add(articuloID);
        return GetBarcodesByArticleId(ids);
    }
    public List<codbar> GetBarcodesByArticleId(List<string> articulosID)
    {
        // `Contains` on the list is translated into an SQL `IN` filter, and only the listed
        // columns are selected. An empty list yields an empty result.
        var codigoBarrasMobile = UOW.CodbarRepo.GetQuery()
            .Where(c => articulosID.Contains(c.articuloID))
            .Select(c => new codbar
            {
                id = c.id,
                articuloID = c.articuloID,
                presentacionID = c.presentacionID,
                codbarra = c.codbarra,
                cantidad = c.cantidad,
                empresaID = c.empresaID
            }).ToList();
        return codigoBarrasMobile;
    }
    public async Task<List<FindArticulo_Result>> FindArticles(string searchText, string listprecioID)
    {

        var itms = await UOW.ArticuloRepo.FindArticulo(
            searchText: searchText, isArticulo: false, listprecioID: listprecioID, aplicarCodigoBarrasExc: true);
        return itms;
    }
    public async Task<List<FindArticulo_Result>> GetSubstituteArticles(string relatedArtID, string listprecioID)
    {

        // Substitutes use the same search with empty text, narrowed instead by `relatedArtID`, so
        // the price list and barcode options match `FindArticles`.
        var itms = await UOW.ArticuloRepo.FindArticulo(
            searchText: string.Empty, isArticulo: false, listprecioID: listprecioID, aplicarCodigoBarrasExc: true, relatedArtID: relatedArtID);
        return itms;
    }

}
