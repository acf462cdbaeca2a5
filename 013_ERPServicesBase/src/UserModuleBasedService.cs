/*
 * Service base tied to a user-module assignment. Its id, read from the UsuarioModuloID header or
 * passed in, selects the company connection string through LicPlatformHelper, and the resulting
 * ERPContext is handed to EFBasedService.
 */
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using System.Net.Http;

namespace ERP.Services.Base
{
    /// <summary>
    /// Servicios que son basados en la utilización de módulos de usuario del sistema, donde se consulta la empresa asociada al módulo para setear un OC que acceda a la BD esperada
    /// </summary>
    public class UserModuleBasedService : EFBasedService
    {
        protected int UserModuleID { get; }

        public UserModuleBasedService(ERPContext OC, int userModuleID) : base(OC)
        {
            this.UserModuleID = userModuleID;
        }

        public UserModuleBasedService(int userModuleID) : this(LicPlatformHelper.GetUsuarioModuloOC(userModuleID), userModuleID)
        { }

        /// <summary>
        /// Header parsing runs first, then the id constructor opens the context.
        /// </summary>
        public UserModuleBasedService(HttpRequestMessage request) : this(LicPlatformHelper.GetUsuarioModuloId(request))
        { }
    }
}
