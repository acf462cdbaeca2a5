/*
 * Resolves user-module assignments (licusuariomodulo) kept in the licenses database. Lookups by
 * tercerousuario group the assigned modules by company resource (licrecursoempresa) and pass the
 * module codes to Platform.GetGroupedSpecificModules to build application lists. Lookups by
 * user-module id, taken from the UsuarioModuloID header or passed in, follow licmoduloempresa to
 * its company resource and return that company's stored connection string, a
 * SqlConnectionStringBuilder over it, or a new ERPContext on it. Each method opens and disposes
 * its own licenses context.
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
using Microsoft.EntityFrameworkCore;

namespace ERP.Services.Base
{
    public class LicPlatformHelper
    {
        public const string UsuarioModuloIDHeaderName = "UsuarioModuloID";

        public static List<licusuariomodulo> GetUsuariosModulo(string tercerousuario)
        {
            using (var oc = LicHelper.GetLicensesOC())
            {
                // Include loads the module-company and company-resource navigations, so callers
                // can walk them after the context is disposed. AsNoTracking leaves the returned
                // entities untracked.
                return oc.licusuariomodulo.Include(t => t.licmoduloempresa.licrecursoempresa).Where(m => m.tercerousuario == tercerousuario).AsNoTracking().ToList();
            }
        }

        public static licusuariomodulo GetUsuarioModulo(int usuarioModuloID)
        {
            using (var oc = LicHelper.GetLicensesOC())
            {
                // Loads the same navigations as GetUsuariosModulo, and throws with the id in the
                // message when no row matches.
                licusuariomodulo licUsuMod = oc.licusuariomodulo.Include(t => t.licmoduloempresa.licrecursoempresa).FirstOrDefault(m => m.id == usuarioModuloID);

                if (licUsuMod == null)
                    throw new Exception("No se encuentra la entidad 'licusuariomodulo' con el id " + usuarioModuloID.ToString());

                return licUsuMod;
            }
        }

        public static List<Enterprise> GetEmpresasAplicacionesYModulos(string tercerousuario)
        {
            List<licusuariomodulo> usuariomodulos = GetUsuariosModulo(tercerousuario);

            // Builds one Enterprise per distinct company resource among the user's modules,
            // carrying only id and description. The loop below fills in Applications.
            List<Enterprise> licEmpresas = usuariomodulos.Select(um => um.licmoduloempresa.licrecursoempresa).Distinct().Select(emp =>
                    new Enterprise()
                    {
                        Id = emp.id,
                        Description = emp.descripcion
                    }).ToList();

            foreach (Enterprise empresa in licEmpresas)
            {
                // Collects the module codes assigned under this company. For example, modules 3
                // and 7 under company 12 give licModulos [3, 7] for the Enterprise whose Id is 12.
                List<short> licModulos = usuariomodulos.Where(um => um.licmoduloempresa.recursoempresaID == empresa.Id).Select(um => um.licmoduloempresa.modulo).ToList();
 
                empresa.Applications = Platform.GetGroupedSpecificModules(licModulos);
            }

            return licEmpresas;
        }

        public static List<Application> GetAplicacionesYModulos(string tercerousuario, int recursoempresaID)
        {
            List<licusuariomodulo> usuarioRecelogModulos = GetUsuariosModulo(tercerousuario);

            // Keeps one company's modules only. An unknown recursoempresaID gives an empty list to
            // the grouping call.
            List<short> licModulos = usuarioRecelogModulos.Where(um => um.licmoduloempresa.recursoempresaID == recursoempresaID).Select(um => um.licmoduloempresa.modulo).ToList();

            return Platform.GetGroupedSpecificModules(licModulos);
        }

        public static Application GetAplicacionYModulos(string tercerousuario, int recursoempresaID, short aplicacionID)
        {
            // Returns null when the application is not among the grouped results.
            return GetAplicacionesYModulos(tercerousuario, recursoempresaID).Where(a => a.Id == aplicacionID).FirstOrDefault();          
        }

        public static int GetUsuarioModuloId(string tercerousuario, int empresaId, int moduloId)
        {
            using (var oc = LicHelper.GetLicensesOC())
            {
                // Exactly one match is required: zero rows or several rows raise an exception
                // naming the tercerousuario, company and module.
                List<int> results = oc.licusuariomodulo.Where(m => m.tercerousuario == tercerousuario && m.licmoduloempresa.recursoempresaID == empresaId && m.licmoduloempresa.modulo == moduloId).Select(m => m.id).ToList();

                string errorText = $"asociado a un tercero:'{tercerousuario}', empresa:'{empresaId}', moduloId:'{moduloId}'";

                if (results.Count == 0)
                    throw new Exception("No se encuentra un objeto 'Usuario-Modulo-Id' " + errorText);

                else if (results.Count > 1)
                    throw new Exception("Hay más de un objeto 'Usuario-Modulo-Id' " + errorText);

                return Convert.ToInt32(results.First());
            }
        }

        /// <summary>
        /// Retorna el OC modulo
        /// </summary>
        public static ERPContext GetUsuarioModuloOC(HttpRequestMessage request)
        {
            return GetUsuarioModuloOC(GetUsuarioModuloId(request));
        }

        /// <summary>
        /// Retorna el OC modulo
        /// </summary>
        public static ERPContext GetUsuarioModuloOC(int usuariomoduloID)
        {
            // Returns a new context on the company's connection string; the caller owns it.
            return DCUtil.CrearOC(GetUsuarioModuloOCConnectionString(usuariomoduloID));
        }

        public static string GetUsuarioModuloOCConnectionString(HttpRequestMessage request)
        {
            return GetUsuarioModuloOCConnectionString(GetUsuarioModuloId(request));
        }

        public static string GetUsuarioModuloOCConnectionString(int usuariomoduloID)
        {
            using (var oc = LicHelper.GetLicensesOC())
            {
                //Busca el Usuario Modulo
                licusuariomodulo licUsuarioModulo = oc.licusuariomodulo.Where(m => m.id == usuariomoduloID).Include("licmoduloempresa").FirstOrDefault();

                if (licUsuarioModulo == null)
                    throw new Exception($"No se encuentra el elemento '{nameof(licusuariomodulo)}' con id '{usuariomoduloID.ToString()}'");

                //Busca cadena de conexión asociado
                return oc.licrecursoempresa.Where(e => e.id == licUsuarioModulo.licmoduloempresa.recursoempresaID).Single().cadenaconexiondb;
            }
        }

        public static SqlConnectionStringBuilder GetUsuarioModuloOCConnectionStringBuilder(HttpRequestMessage request)
        {
            // Reads the id from the header and parses the stored connection string into a builder.
            return new SqlConnectionStringBuilder(GetUsuarioModuloOCConnectionString(GetUsuarioModuloId(request)));
        }

        public static SqlConnectionStringBuilder GetUsuarioModuloOCConnectionStringBuilder(int usuariomoduloID)
        {
            return new SqlConnectionStringBuilder(GetUsuarioModuloOCConnectionString(usuariomoduloID));
        }

        public static void GetUserLicenseOrUsuarioModuloID(HttpRequestMessage request, ref int? userLicense, ref int? usuarioModulo)
        {
            try
            {
                string UsuarioIDValue = String.Empty;
                string UsuarioModuloIDValue = String.Empty;

                UsuarioIDValue = request.Headers.GetValues(LicHelper.UsuarioIDHeaderName).FirstOrDefault();
                UsuarioModuloIDValue = request.Headers.GetValues(UsuarioModuloIDHeaderName).FirstOrDefault();

                // The checks below allow exactly one of the two headers to carry a value: both
                // empty, or both present, throws.
                if (String.IsNullOrEmpty(UsuarioIDValue) && String.IsNullOrEmpty(UsuarioModuloIDValue))
                    throw new Exception($"Los header '{LicHelper.UsuarioIDHeaderName}' o '{UsuarioModuloIDHeaderName}'  no se encuentran en la petición o tiene un valor nulo.");

                if (!String.IsNullOrEmpty(UsuarioIDValue) && !String.IsNullOrEmpty(UsuarioModuloIDValue))
                    throw new Exception($"Los header '{LicHelper.UsuarioIDHeaderName}' y '{UsuarioModuloIDHeaderName}' no se pueden incluir en la misma petición. Solo uno de los dos.");

                // userLicense is assigned only when the UsuarioID header has a value.
                if (!String.IsNullOrEmpty(UsuarioIDValue))
                    userLicense = Convert.ToInt32(UsuarioIDValue);
            }
            catch (Exception ex)
            {
                throw new Exception($"No se pudo recuperar el valor del header '{UsuarioModuloIDHeaderName}'", ex);
            }
        }

        public static int GetUsuarioModuloId(HttpRequestMessage request)
        {
            try
            {
                string UsuarioModuloIDValue = String.Empty;

                // GetValues throws when the header is absent; the catch wraps that error like the
                // explicit empty check.
                UsuarioModuloIDValue = request.Headers.GetValues(UsuarioModuloIDHeaderName).FirstOrDefault();

                if (String.IsNullOrEmpty(UsuarioModuloIDValue))
                    throw new Exception($"El header '{UsuarioModuloIDHeaderName}' no se encuentra en la petición o tiene un valor nulo.");

                // A non-numeric value raises FormatException, which the catch wraps; "15" yields
                // 15.
                return Convert.ToInt32(UsuarioModuloIDValue);
            }
            catch (Exception ex)
            {
                throw new Exception($"No se pudo recuperar el valor del header '{UsuarioModuloIDHeaderName}'", ex);
            }
        }
    }
}
