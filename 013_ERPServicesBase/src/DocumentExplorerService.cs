/*
 * Lists documents for the mobile device tied to the user's license, limited to the document types
 * that device may use. The license is resolved to a device id, the device's allowed type ids are
 * loaded, and the repository returns the document DTOs dated between the two dates for those types
 * only.
 */
using ERP.DAL.Core;
using ERP.Entities.DTO;
using ERP.Entities.Results;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Fennetix.Common.Data.Core;

namespace ERP.Services.Base
{
    public class DocumentExplorerService : UserBasedService
    {
        public DocumentExplorerService(ERPContext OC, int userLicenseID)
            : base(OC, userLicenseID)
        {
        }

        public DocumentExplorerService(int userLicenseID)
            : base(userLicenseID)
        {
        }

        public DocumentExplorerService(HttpRequestMessage request)
            : base(request)
        {
        }

        public async Task<List<documentoDTO>> GetDocuments(DateTime initDate, DateTime endDate)
        {
            string PdaID = LicHelper.GetPdaID(UserLicenseID);

            List<string> tipdocIDs = await UOW.pdaRepo.GetTipdocIDsByPda(PdaID);

            // The type ids go in as an array, so a device with no allowed types passes an empty
            // array.
            var documentos = await UOW.DocumentoRepo.GetDocumentDTOs(initDate, endDate, tipdocIDs.ToArray());

            return documentos;
        }
    }
}
