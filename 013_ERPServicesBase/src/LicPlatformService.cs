/*
 * Exposes license-platform lookups as a service. Each method passes its arguments to the matching
 * static LicPlatformHelper call and returns that result, so the companies, applications and
 * modules a user can see come from that helper.
 */
using ERP.Lic;

namespace ERP.Services.Base
{
    public class LicPlatformService : ServiceBase
    {
        public List<Enterprise> GetEmpresasYAplicacionesYModulos(string tercerousuario)
        {
            return LicPlatformHelper.GetEmpresasAplicacionesYModulos(tercerousuario);
        }

        public List<Application> GetAplicacionesYModulos(string tercerousuario, int empresaID)
        {
            return LicPlatformHelper.GetAplicacionesYModulos(tercerousuario, empresaID);
        }

        public Application GetAplicacionYModulos(string tercerousuario, int empresaID, int aplicacionID)
        {
            // The application ID is cast to short for the helper, so values outside the short
            // range do not fit that type.
            return LicPlatformHelper.GetAplicacionYModulos(tercerousuario, empresaID, (short)aplicacionID);
        }

        public int GetUsuarioModuloID(string tercerousuario, int empresaID, int moduloID)
        {
            return LicPlatformHelper.GetUsuarioModuloId(tercerousuario, empresaID, moduloID);
        }
    }
}
