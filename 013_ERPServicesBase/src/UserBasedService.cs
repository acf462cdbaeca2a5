/*
 * Service base tied to a mobile license user. The license id, read from a request header or passed
 * in, is resolved through LicHelper.GetUserOC into the ERPContext for that user's database, which
 * EFBasedService then owns. RequestResponses collects RequestResponse items added while the
 * service is in use.
 */
using Fennetix.Common.Serialization;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities.Integration;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace ERP.Services.Base
{
    /// <summary>
    /// Servicios que son basados en la utilización de licencias del sistema, donde se consultan los datos de Licencia, PDA, Licmoviles, etc, para setear un OC que acceda a la BD esperada por la licencia
    /// </summary>
    public class UserBasedService : EFBasedService
    {
        protected int UserLicenseID { get; }

        public List<RequestResponse> RequestResponses = new List<RequestResponse>();

        public UserBasedService(ERPContext OC, int userLicenseID) : base(OC)
        {
            this.UserLicenseID = userLicenseID;
        }

        public UserBasedService(int userLicenseID) : this(LicHelper.GetUserOC(userLicenseID), userLicenseID)
        {}

        public UserBasedService(HttpRequestMessage request) : this(LicHelper.GetUserLicenseID(request))
        { }

        protected ERPContext InjectERPContext()
        {
            return LicHelper.GetUserOC(this.UserLicenseID);
        }

        public void AddRequestResponse(RequestResponse requestResponse)
        {
            this.RequestResponses.Add(requestResponse);
        }

        /// <summary>
        /// Each read of this property returns a new delegate. Each call of that delegate resolves a
        /// fresh context for the same license through LicHelper and wraps it in a new unit of work.
        /// </summary>
        public Func<UnitOfWorkEF> UoWCreator => () =>
        {
            var OC = InjectERPContext();
            var uow = UnitOfWorkEFFactory.Create(OC);
            return uow;
        };
    }
}
