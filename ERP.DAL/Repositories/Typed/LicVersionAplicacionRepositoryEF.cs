/*
 * Reads the application version rows of licence resources without tracking, by account, by licence
 * serial, or as the versions newer than a given one. The first two filter through correlated Any
 * subqueries on licrecurso and licrecursoempresa and share the private Resultados projection. The
 * third compares the four version parts itself and returns distinct versions.
 */
using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

using ERP.Entities.Results;

namespace ERP.DAL
{
    /// <summary>Versions of the applications licensed to an account or a licence serial (table licrecursoversionaplicacion).</summary>
    public partial class LicVersionAplicacionRepositoryEF : QueryRepositoryEF
    {
        public LicVersionAplicacionRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>The application versions of the account's licence resources.</summary>
        public List<LicRecursoVersionAplicacionResult> GetLicRecursosVersionAplicacionByCuentaUsuario(int cuentausuarioID)
        {
            // A version row counts when some licrecurso row with its recursoID belongs to the
            // account; because Any is a subquery and not a join, each version row appears once
            // even when several resources match.
            return Resultados(DC.licrecursoversionaplicacion.Where(v => DC.licrecurso.Any(r => r.id == v.recursoID && r.cuentausuarioID == cuentausuarioID)));
        }

        /// <summary>The versions of the application for the licence resource whose company holds the serial.</summary>
        public List<LicRecursoVersionAplicacionResult> GetLicRecursosVersionAplicacionBySerial(string serialLicencia, int aplicacion)
        {
            return Resultados(DC.licrecursoversionaplicacion.Where(v => v.aplicacion == aplicacion
                && DC.licrecursoempresa.Any(e => e.recursoID == v.recursoID && e.seriallicencia == serialLicencia)));
        }

        /// <summary>The versions of the application newer than the given one, oldest first.</summary>
        public List<versionapp_Result> GetVersionappResult(int aplicacion, int vmayor, int vmenor, int vcompilacion, int vrevision)
        {
            return DC.licrecursoversionaplicacion.AsNoTracking()
                .Where(v => v.aplicacion == aplicacion && (v.vmayor > vmayor || v.vmayor == vmayor && (v.vmenor > vmenor || v.vmenor == vmenor
                    && (v.vcompilacion > vcompilacion || v.vcompilacion == vcompilacion && v.vrevision > vrevision))))
                .Select(v => new versionapp_Result { aplicacion = v.aplicacion, vmayor = v.vmayor, vmenor = v.vmenor, vcompilacion = v.vcompilacion, vrevision = v.vrevision })
                .Distinct()
                .OrderBy(v => v.vmayor).ThenBy(v => v.vmenor).ThenBy(v => v.vcompilacion).ThenBy(v => v.vrevision)
                .ToList();
        }

        /// <summary>
        /// Shared tail of the first two queries: untracked, ordered by id so repeated calls list
        /// rows in the same order, and projected to the result type inside SQL.
        /// </summary>
        List<LicRecursoVersionAplicacionResult> Resultados(IQueryable<licrecursoversionaplicacion> versiones)
        {
            return versiones.AsNoTracking().OrderBy(v => v.id)
                .Select(v => new LicRecursoVersionAplicacionResult { recursoID = v.recursoID, aplicacion = v.aplicacion, vmayor = v.vmayor, vmenor = v.vmenor, vcompilacion = v.vcompilacion, vrevision = v.vrevision })
                .ToList();
        }
    }
}
