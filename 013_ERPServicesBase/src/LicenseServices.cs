/*
 * Answers license queries: version rows for an application, the resources tied to a user account,
 * the newest version a serial can get, and the client company and database a serial is authorized
 * for. Reads go through a unit of work built on the injected context. The client lookup also
 * queries that context directly, so both read from the same data.
 */
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Lic;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;

namespace ERP.Services.Base
{
    public class LicenseServices
    {
        /// <summary>
        /// The unit of work below is created from this same context, so both share one set of
        /// tracked entities.
        /// </summary>
        private ERPContext OC;
        private UnitOfWorkEF UoW;

        public LicenseServices(ERPContext OC)
        {
            this.OC = OC;
            UoW = new UnitOfWorkEF(OC);
        }

        public List<versionapp_Result> GetVersionappResults(int aplicacion, int vmayor, int vmenor, int vcompilacion, int vrevision)
        {
            return UoW.LicVersionAplicacionRepo.GetVersionappResult(aplicacion, vmayor, vmenor, vcompilacion, vrevision);
        }

        public List<LicRecursoVersionAplicacionResult> GetLicRecursoVersionAplicacionResults(int cuentausuarioID)
        {
            return UoW.LicVersionAplicacionRepo.GetLicRecursosVersionAplicacionByCuentaUsuario(cuentausuarioID);
        }

        public LicRecursoVersionAplicacionResult GetLicRecursoUltimaVersionAplicacionPorSerialLicencia(string serialLicencia, ERP.Lic.Applications aplicacion)
        {
            return UoW.LicVersionAplicacionRepo.GetLicRecursosVersionAplicacionBySerial(serialLicencia, (int)aplicacion)
                .OrderByDescending(r => r.vmayor)
                .ThenByDescending(r => r.vmenor)
                .ThenByDescending(r => r.vcompilacion)
                .ThenByDescending(r => r.vrevision)
                .FirstOrDefault();
        }

        public SerialActivationEnterprise GetSerialActivationEnterprise(string serialLicencia)
        {
            SerialActivationEnterprise enterpriseSAG = null;

            // SingleOrDefault throws if more than one company resource has this serial. The
            // include brings in the owning account, so the client ID is at hand without another
            // query.
            var licrecursoempresa = UoW.LicRecursoEmpresa.GetQuery()
                .Include(t => t.licrecurso.liccuentausuario)
                .Where(t => t.seriallicencia == serialLicencia)
                .SingleOrDefault();
            if (licrecursoempresa != null)
            {
                var terID = licrecursoempresa.licrecurso.liccuentausuario.terceroID; // Aqui llega el cliente
                var third = OC.tercero.SingleOrDefault(t => t.id == terID);

                if (third != null)
                {
                    // A license that is found but has no connection string is an error, not a null
                    // result.
                    if (string.IsNullOrEmpty(licrecursoempresa.cadenaconexiondb))
                    {
                        throw new ApplicationException("No hay una base de datos o cadena de conexión establecida para la licencia suministrada");
                    }

                    // Only the catalog name of the stored connection string is exposed, as the
                    // authorized database.
                    var connectionString = new SqlConnectionStringBuilder(licrecursoempresa.cadenaconexiondb); //Aqui llega el catalogo  
                    enterpriseSAG = new SerialActivationEnterprise()
                    {
                        LicResourceID = licrecursoempresa.id,
                        Serial = licrecursoempresa.seriallicencia,
                        ThirdName = third.nombrecompleto, //Nombre de la empresa cliente
                        ThirdPartyID = third.id, //Tercer id de la empresa
                        AuthorizedDatabase = connectionString.InitialCatalog
                    };
                }
                else
                {
                    throw new ApplicationException("La licencia se encontró pero el cliente asociado no existe en la base de datos de licencias. ClienteID: " + terID);
                }
            }
            // This is null only when no company resource has the serial. A serial whose client is
            // missing throws instead.
            return enterpriseSAG;
        }
    }
}
