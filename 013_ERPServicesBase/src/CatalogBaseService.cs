/*
 * Serves as a shared base for catalog services such as ArticleService, adding nothing to
 * UserBasedService beyond its three constructors.
 */
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.BankReconciliation;
using ERP.Entities.DTO.Location.City;
using ERP.Entities.Shared;
using ERP.Integration.Core.Clients.Alegra.Request;
using ERP.Integration.Core.Clients.Alegra.Response;
using Microsoft.EntityFrameworkCore;
using System.Net.Http.Json;
using System.Net.Http.Headers;
using Azure.Storage.Blobs;
using Microsoft.Data.SqlClient;
using System.Linq.Expressions;
using ERP.Integration.Core.Clients.Alegra;
using ERP.Entities.DTO;
using ERP.Lic;
using ERP.Constants.Others;
using System.Net.Http;

namespace ERP.Services.Base
{
    public class CatalogBaseService : UserBasedService
    {
        /// <summary>
        /// Each constructor passes its arguments unchanged to UserBasedService: an existing context
        /// with a license id, a license id alone, or the HTTP request.
        /// </summary>
        public CatalogBaseService(ERPContext OC, int userLicenseID) : base(OC, userLicenseID)
        {
        }

        public CatalogBaseService(int userLicenseID) : base(userLicenseID)
        {
        }

        public CatalogBaseService(HttpRequestMessage request) : base(request) { }
    }
}
