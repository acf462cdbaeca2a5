/*
 * Product lookups for the mobile sales app. Barcode lookup queries the barcode repository for a
 * set of article ids and returns detached codbar objects with only six columns filled. Article
 * search and substitute search both call the same repository search in mobile, non-employee,
 * non-POS mode with a price list. The two searches differ only in search text and related article
 * id.
 */
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities.Mobile;
using ERP.Entities.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ERP.Services.Base
{
    public class ProductServices : UserBasedService
    {
        public ProductServices(ERPContext OC, int userLicenseID)
            : base(OC, userLicenseID)
        {
        }

        public ProductServices(int userLicenseID)
            : base(userLicenseID)
        {
        }

        public ProductServices(HttpRequestMessage request)
            : base(request)
        {
        }

        /// <summary>
        /// Wraps the single id in a one-item list so both overloads share one query.
        /// </summary>
        public List<codbar> GetBarcodesByArticleId(string articuloID)
        {
            List<string> articulosID = new List<string>();
            articulosID.Add(articuloID);

            return GetBarcodesByArticleId(articulosID);
        }

        public List<codbar> GetBarcodesByArticleId(List<string> articulosID)
        {
            // Contains becomes an id-list filter in the query. An empty list returns an empty
            // result, and ids with no barcodes add nothing. Building new codbar objects in Select
            // fills only id, article, presentation, barcode, quantity and company, not any other
            // member.
            List<codbar> result = UOW.CodbarRepo
               .GetQuery()
               .Where(c => articulosID.Contains(c.articuloID))
               .Select(c => new codbar()
               {
                   id = c.id,
                   articuloID = c.articuloID,
                   presentacionID = c.presentacionID,
                   codbarra = c.codbarra,
                   cantidad = c.cantidad,
                   empresaID = c.empresaID
               }).ToList();

            return result;
        }

        public async Task<List<FindArticulo_Result>> FindArticles(string searchText, string listprecioID)
        {
            var articulos = await UOW.ArticuloRepo.FindArticulo(searchText, employees: false
                                                                           , isPosSale: false
                                                                           , listpreCatID: listprecioID
                                                                           , isMobile: true);
            return articulos;
        }

        public async Task<List<FindArticulo_Result>> GetSubstituteArticles(string relatedArtID, string listprecioID)
        {
            // An empty search text together with relatedArtID asks the same search for the
            // articles related to the given one, priced with the given price list.
            var articulos = await UOW.ArticuloRepo.FindArticulo(searchText: string.Empty
                                                                , employees: false
                                                                , isPosSale: false
                                                                , listpreCatID: listprecioID
                                                                , isMobile: true
                                                                , relatedArtID: relatedArtID);

            return articulos;
        }
    }
}
