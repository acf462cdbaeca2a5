using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

using ERP.Entities.Results;

namespace ERP.DAL
{
    /// <summary>Versions of the applications licensed to an account or a licence serial (licensing database procedures).</summary>
    public partial class LicVersionAplicacionRepositoryEF : QueryRepositoryEF
    {
        public LicVersionAplicacionRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        public List<LicRecursoVersionAplicacionResult> GetLicRecursosVersionAplicacionByCuentaUsuario(int cuentausuarioID)
        {
            return DC.ExecuteProcedure<LicRecursoVersionAplicacionResult>("GetLicRecursosVersionAplicacionByCuentaUsuario", ("cuentausuarioID", cuentausuarioID));
        }

        public List<LicRecursoVersionAplicacionResult> GetLicRecursosVersionAplicacionBySerial(string serialLicencia, int aplicacion)
        {
            return DC.ExecuteProcedure<LicRecursoVersionAplicacionResult>("GetLicRecursosVersionAplicacionBySerial", ("serialLicencia", serialLicencia),
                ("aplicacion", aplicacion));
        }

        public List<versionapp_Result> GetVersionappResult(int aplicacion, int vmayor, int vmenor, int vcompilacion, int vrevision)
        {
            return DC.ExecuteProcedure<versionapp_Result>("GetVersionappResult", ("aplicacion", aplicacion), ("vmayor", vmayor), ("vmenor", vmenor),
                ("vcompilacion", vcompilacion), ("vrevision", vrevision));
        }
    }
}
