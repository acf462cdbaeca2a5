/*
 * Finds the database a mobile license user should reach and returns an ERPContext for it.
 * GetUserLicenseID reads the user id from a request header. GetUserOC looks that id up in the
 * licenses database (licenciamovil with its licencia and pda code), builds a SQL Server connection
 * string from the license, and reads the enterprise id from the pda table of that target database.
 * It then caches the connection string and enterprise id as JSON in LicCacheHelper, so later calls
 * skip the license lookup. The other Get methods each open and dispose their own licenses context
 * to return one license record.
 */
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Lic;
using ERP.Lic.GastronomySelfCheckout;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using Fennetix.Common.Serialization;
using ERP.Constants;
using System.Configuration;
using ConfigurationManager = System.Configuration.ConfigurationManager;

namespace ERP.Services.Base
{
    /// <summary>
    /// Process-wide cache keyed by license id. Every member takes the same static lock before
    /// touching the shared dictionary.
    /// </summary>
    public class LicCacheHelper
    {
        private static object lockObj = new object(); // Objeto para bloqueo
        /// <summary>
        /// Values are JSON strings of LicenceConnectionInfo written by GetUserOC. ClearCache is the
        /// only way entries are removed.
        /// </summary>
        private static Dictionary<int, string> LicCache = new Dictionary<int, string>();

        public static int GetCacheCount()
        {
            lock (lockObj)
            {
                return LicCache.Count;
            }
        }

        public static void ClearCache()
        {
            lock (lockObj)
            {
                LicCache.Clear();
            }
        }

        /// <summary>
        /// Builds a copy while holding the lock, so callers can enumerate the result while other
        /// threads change the cache.
        /// </summary>
        public static Dictionary<int, string> GetCache()
        {
            lock (lockObj)
            {
                Dictionary<int, string> Return = new Dictionary<int, string>();
                foreach (KeyValuePair<int, string> item in LicCache)
                {
                    Return.Add(item.Key, item.Value);
                }
                return Return;
            }
        }

        public static bool ContainsKey(int key)
        {
            lock (lockObj)
            {
                return LicCache.ContainsKey(key);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException when the key is absent.
        /// </summary>
        public static string GetString(int key)
        {
            lock (lockObj)
            {
                return LicCache[key];
            }
        }

        /// <summary>
        /// TryGetValue resets its out argument, so the caller's value becomes null when the key is
        /// missing.
        /// </summary>
        public static bool TryGetString(int key, ref string value)
        {
            lock (lockObj)
            {
                return LicCache.TryGetValue(key, out value);
            }
        }

        /// <summary>
        /// Inserts or replaces: writing the same license id twice keeps the later value.
        /// </summary>
        public static void SetString(int key, string value)
        {
            lock (lockObj)
            {
                if (LicCache.ContainsKey(key))
                {
                    LicCache[key] = value;
                }
                else
                {
                    LicCache.Add(key, value);
                }
            }
        }
    }


    public class LicHelper
    {

        /// <summary>
        /// Cache payload: the built connection string and the enterprise id found for the license's
        /// pda.
        /// </summary>
        public class LicenceConnectionInfo
        {
            public string ConnString { get; set; }
            public int EnterpriseId { get; set; }
        }

        public const string UsuarioIDHeaderName = "UsuarioID";

        /// <summary>
        /// Configuraciones del Appsettings de la aplicación
        /// </summary>
        public static IConfiguration AppSettingsConfiguration;

        /// <summary>
        /// Retorna el OC de de Licencias Global pdeistente en cualquier metodo
        /// </summary>
        /// <returns></returns>
        public static ERPContext GetLicensesOC()
        {
            string connectionString;
            // The LicenciaConex connection string comes from AppSettingsConfiguration once that
            // has been assigned; otherwise it comes from the application's config file through
            // ConfigurationManager.
            if (AppSettingsConfiguration != null)
            {
                connectionString = AppSettingsConfiguration.GetConnectionString("LicenciaConex");
            }
            else
            {
                connectionString = ConfigurationManager.ConnectionStrings["LicenciaConex"].ConnectionString;
            }

            // Each call opens a new context, which the caller owns; the methods below wrap it in
            // using.
            return (DCUtil.CrearOC(connectionString));
        }

        public static int GetUserLicenseID(HttpRequestMessage request)
        {
            try
            {
                string UsuarioUID = String.Empty;
                // GetValues throws when the header is absent, and Convert.ToInt32 throws
                // FormatException on non-numeric text. A header value of "42" yields 42.
                UsuarioUID = request.Headers.GetValues(UsuarioIDHeaderName).FirstOrDefault();

                if (String.IsNullOrEmpty(UsuarioUID))
                    throw new Exception($"El header '{UsuarioIDHeaderName}' no se encuentra en la petición o tiene un valor nulo.");

                int UsuarioID = Convert.ToInt32(UsuarioUID);
                return UsuarioID;
            }
            catch (Exception ex)
            {
                // This also wraps the empty-header exception thrown inside the try, so callers
                // always get this message with the cause as InnerException.
                throw new Exception($"No se pudo recuperar el valor del header '{UsuarioIDHeaderName}'", ex);
            }
        }

        public static ERPContext GetUserOC(HttpRequestMessage request)
        {
            return GetUserOC(GetUserLicenseID(request));
        }

        /// <summary>
        /// Retorna el OC modulo
        /// </summary>
        public static ERPContext GetUserOC(int userLicenseID)
        {
            //Se mira si la info de conexion está en el cahce
            string jsonlicenceConnectionInfo = null;
            // On a cache hit the licenses database is not queried: the JSON is deserialized and a
            // new context is opened on the stored connection string.
            if (LicCacheHelper.TryGetString(userLicenseID, ref jsonlicenceConnectionInfo))
            {
                LicenceConnectionInfo licenceConnectionInfo = JsonSerialization.Deserialize<LicenceConnectionInfo>(jsonlicenceConnectionInfo);
                var ociOneTmp = DCUtil.CrearOC(licenceConnectionInfo.ConnString);
                ConfigureERPContext(ociOneTmp, licenceConnectionInfo.ConnString, licenceConnectionInfo.EnterpriseId);
                return ociOneTmp;
            }
            else
            {
                using (var oc = AppSettingsConfiguration == null ? LicHelper.GetLicensesOC() : LicHelper.GetLicensesOC())
                {
                    /* Lic-Licencia */
                    licencia Licencia = null;
                    string codPda = null;

                    try
                    {
                        // Projects only the license and the pda code. FirstOrDefault yields null
                        // when no licenciamovil row has this id, leaving both locals null so the
                        // checks below throw.
                        var r = oc.licenciamovil.Where(licm => licm.id == userLicenseID).Select(licm => new { licencia = licm.licencia, pda = licm.pda }).FirstOrDefault();
                        if (r != null)
                        {
                            Licencia = r.licencia;
                            codPda = r.pda;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Query failures surface with this message and the original error as
                        // InnerException.
                        throw new Exception("Error consultando bd de licencias", ex);
                    }

                    if (Licencia == null)
                        throw new Exception("La licencia no existe");

                    if (codPda == null)
                        throw new Exception("El PDA asociado a la licencia no existe");

                    var builder = new SqlConnectionStringBuilder();
                    // servidorlocalbd wins when it is non-empty. For example, an empty
                    // servidorlocalbd with servidorbd "srv1" gives DataSource "srv1".
                    builder.DataSource = !String.IsNullOrEmpty(Licencia.servidorlocalbd) ? Licencia.servidorlocalbd : Licencia.servidorbd;
                    builder.InitialCatalog = Licencia.bdmovil;
                    builder.UserID = Licencia.usumovil;
                    builder.Password = Licencia.pwdmovil;
                    builder.TrustServerCertificate = true;
                    var ociMoviltmp = DCUtil.CrearOC(builder.ToString());
                    //Se lee el id de empresa en base al codigo de pda de este usuario
                    var enterpriseId = ociMoviltmp.pda.Where(p => p.codigo == codPda).Select(p => p.empresaID).SingleOrDefault();
                    if (!enterpriseId.HasValue) throw new Exception($"No fue posible establecer el id de empresa al que pertenece el codigo de pda: {codPda}, licenciamovilID: {userLicenseID}");
                    var licenceConnectionInfo = new LicenceConnectionInfo() { ConnString = builder.ToString(), EnterpriseId = enterpriseId.Value };
                    //Se guarda la informacion de conexión en cache
                    LicCacheHelper.SetString(userLicenseID, JsonSerialization.Serialize(licenceConnectionInfo));
                    // The using block disposes only the licenses context; the target-database
                    // context is returned to the caller.
                    return ConfigureERPContext(ociMoviltmp, licenceConnectionInfo.ConnString, licenceConnectionInfo.EnterpriseId);
                }
            }
        }

        public static ERPContext ConfigureERPContext(ERPContext OC, string connString, int enterpriseId)
        {
            // Configures a context only once: one that already has AppDataAccessInfo comes back
            // unchanged, keeping its earlier enterprise and user. CurrentUser is the User ID
            // parsed from the connection string.
            if (OC.AppDataAccessInfo == null)
            {
                OC.SetConfigAppDataAccess(new ConfigAppDataAccess());
                OC.AppDataAccessInfo.CurrentTransactionEnterpriseID = enterpriseId;
                var builder = new SqlConnectionStringBuilder(connString);
                OC.AppDataAccessInfo.CurrentUser = builder.UserID;
            }
            return OC;
        }

        /// <summary>
        /// Reads the license id from the request header, then delegates.
        /// </summary>
        public static licenciamovil GetLicenciaMovil(HttpRequestMessage request)
        {
            return GetLicenciaMovil(GetUserLicenseID(request));
        }

        /// <summary>
        /// Retorna el OC del modulo
        /// </summary>
        public static licenciamovil GetLicenciaMovil(int userLicenseID)
        {
            using (var oc = AppSettingsConfiguration == null ? LicHelper.GetLicensesOC() : LicHelper.GetLicensesOC())
            {
                licenciamovil Response = null;
                try
                {
                    // Returns the whole licenciamovil row; a missing id throws instead of
                    // returning null.
                    Response = oc.licenciamovil.Where(lic => lic.id == userLicenseID).FirstOrDefault();
                }
                catch (Exception ex)
                {
                    throw new Exception("Error consultando bd de licencias", ex);
                }

                if (Response == null)
                    throw new Exception("La licencia no existe");

                return Response;
            }
        }

        /// <summary>
        /// Reads the license id from the request header, then delegates.
        /// </summary>
        public static licencia GetLicencia(HttpRequestMessage request)
        {
            return GetLicencia(GetUserLicenseID(request));
        }

        public static licencia GetLicencia(int userLicenseID)
        {
            using (var oc = AppSettingsConfiguration == null ? LicHelper.GetLicensesOC() : LicHelper.GetLicensesOC())
            {
                licencia Response = null;
                try
                {
                    // Yields null both when the row is missing and when it has no related
                    // licencia; either case throws below.
                    Response = oc.licenciamovil.Where(lic => lic.id == userLicenseID).Select(lic => lic.licencia).FirstOrDefault();
                }
                catch (Exception ex)
                {
                    throw new Exception("Error consultando bd de licencias", ex);
                }

                if (Response == null)
                    throw new Exception("La licencia no existe");

                return Response;
            }
        }

        public static string GetPdaID(int userLicenseID)
        {
            using (var oc = AppSettingsConfiguration == null ? LicHelper.GetLicensesOC() : LicHelper.GetLicensesOC())
            {
                string Response = null;
                try
                {
                    Response = oc.licenciamovil.Where(lic => lic.id == userLicenseID).Select(lic => lic.pda).FirstOrDefault();
                }
                catch (Exception ex)
                {
                    throw new Exception("Error consultando bd de licencias", ex);
                }

                // An empty pda code is treated the same as a missing one.
                if (String.IsNullOrEmpty(Response))
                    throw new Exception("El código de pda no existe");

                return Response;
            }
        }
    }
}
