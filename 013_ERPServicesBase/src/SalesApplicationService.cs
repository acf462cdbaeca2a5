/*
 * Builds the start-up data the mobile sales app needs for the user's license. The license gives
 * the mobile license record and its device. The device gives the seller tercero, and the seller's
 * empresaID gives the company. Company, seller and, when present, the sales representative are
 * cloned into mobile entity types before being returned. A third method returns the document types
 * allowed on the device, also as mobile clones.
 */
using Fennetix.Common.Data.Core;
using Fennetix.Common.Serialization;
using ERP.Core.Helpers;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Sales;
using ERP.Services.Base.TempEntities;
using ERP.Services.Base.TypesAndValidations;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ERP.Services.Base
{
    public class SalesApplicationService : UserBasedService
    {
        public SalesApplicationService(ERPContext OC, int userLicenseID)
            : base(OC, userLicenseID)
        {
        }

        public SalesApplicationService(int userLicenseID)
            : base(userLicenseID)
        {
        }

        public SalesApplicationService(HttpRequestMessage request)
            : base(request)
        {
        }

        public async Task<AppConfigContainer> GetConfig()
        {
            licenciamovil licenciamovil = LicHelper.GetLicenciaMovil(UserLicenseID);
            // Representative info is always requested here, since GetConfig fills
            // RepresentanteVentas when the seller has a repvend.
            tercero ter = await UOW.TerceroRepo.GetTerceroByPda(licenciamovil.pda, includeRepvendInfo: true);

            int empresaID = ter.empresaID;
            // The company is read straight from the context by id, using the company id stored on
            // the seller tercero.
            empresa emp = await OC.empresa.Where(e => e.id == empresaID).FirstOrDefaultAsync();

            AppConfigContainer result = new AppConfigContainer();

            result.Empresa = emp.CloneTo<ERP.Entities.Mobile.empresa>(excludedProps: null, nestedModelFilters: null, isODataQuery: true);


            result.VendedorInfo.Vendedor = ter.CloneTo<ERP.Entities.Mobile.tercero>(excludedProps: null, nestedModelFilters: null, isODataQuery: true);

            if (ter.repvend != null)
                result.VendedorInfo.RepresentanteVentas = ter.repvend.CloneTo<ERP.Entities.Mobile.tercero>(excludedProps: null, nestedModelFilters: null, isODataQuery: true);

            return result;
        }

        /// <summary>
        /// includeRepvendInfo is passed on to the repository lookup. RepresentanteVentas is set
        /// only when the loaded seller has a repvend, and is otherwise left as the container
        /// created it.
        /// </summary>
        public async Task<VendedorConfigContainer> GetVendedorFromUserLicenseID(bool includeRepvendInfo = false)
        {
            licenciamovil licenciamovil = LicHelper.GetLicenciaMovil(UserLicenseID);
            tercero ter = await UOW.TerceroRepo.GetTerceroByPda(licenciamovil.pda, includeRepvendInfo);

            VendedorConfigContainer result = new VendedorConfigContainer();

            result.Vendedor = ter.CloneTo<ERP.Entities.Mobile.tercero>(excludedProps: null, nestedModelFilters: null, isODataQuery: true);

            if (ter.repvend != null)
                result.RepresentanteVentas = ter.repvend.CloneTo<ERP.Entities.Mobile.tercero>(excludedProps: null, nestedModelFilters: null, isODataQuery: true);

            return result;
        }

        public async Task<List<ERP.Entities.Mobile.tipodoc>> GetValidTipodocs()
        {
            string PdaID = LicHelper.GetPdaID(UserLicenseID);

            // Only the document types linked to the license's device are returned, cloned into
            // mobile tipodoc objects.
            var avaiableTipos = await UOW.pdaRepo.GetTipdocsByPda(PdaID);

            return avaiableTipos.CloneTo<ERP.Entities.Mobile.tipodoc>(excludedProps: null, nestedModelFilters: null, isODataQuery: true).ToList();
        }
    }
}
