/*
 * Service for objectives that only passes its three constructor forms (an existing ERPContext with
 * a license ID, a license ID alone, or an HTTP request) to CatalogBaseService, and adds no read or
 * write methods of its own.
 */
using ERP.Constants.Others;
using ERP.DAL.Core;
using ERP.Entities.Integration;
using System.Net.Http;
using ERP.Core.ObjectivesBonus;

namespace ERP.Services.Base
{
    public class ObjectiveService : CatalogBaseService
    {

        #region Constructor(es)

        public ObjectiveService(ERPContext OC, int userLicenseID) : base(OC, userLicenseID) { }

        public ObjectiveService(int userLicenseID) : base(userLicenseID) { }

        public ObjectiveService(HttpRequestMessage request) : base(request) { }

        #endregion

        #region Read methods



        #endregion

        #region Write methods

        #endregion
    }
}
