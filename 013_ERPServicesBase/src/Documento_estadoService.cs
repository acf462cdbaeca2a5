/*
 * Lists every document status in the EstadoDocumento constants as Integration EstadoDocumento
 * objects, using the same dictionary mapping as DocumentoService's list overloads.
 */
using ERP.Constants;
using ERP.DAL.Core;

using System.Net.Http;

using Fennetix.Common.Serialization;

namespace ERP.Services.Base
{
    public class Documento_estadoService : UserBasedService
    {
        public Documento_estadoService(ERPContext OC, int userLicenseID) : base(OC, userLicenseID)
        {
        }

        public Documento_estadoService(int userLicenseID) : base(userLicenseID)
        {
        }

        public Documento_estadoService(HttpRequestMessage request) : base(request)
        {
        }

        public IEnumerable<ERP.Entities.Integration.EstadoDocumento> GetDocumentos_estados()
        {

            // Each dictionary key is cast to short for id and its value becomes nombre. CloneTo
            // then returns copies of these new objects.
            return ConstantsHelper.GetDiccionario<EstadoDocumento>().ToList().Select(r => new ERP.Entities.Integration.EstadoDocumento
            {
                id = (short)r.Key,
                nombre = r.Value
            }).CloneTo<ERP.Entities.Integration.EstadoDocumento>();
        }
    }
}
