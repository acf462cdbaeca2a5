/*
 * Answers role and permission questions for the current database user and lists roles and users
 * for security screens. The role checks pass an enum member's name to CurrentUserIsMember or its
 * async form and wrap any failure in an exception with a fixed message, keeping the original as
 * inner exception. The role lists load every database role through a fresh unit of work and keep
 * only those named in RolesBD or RolesPermiso, the latter labelled by DescripcionRole.
 * TienePermisoDatos and OperacionTienePermisoAcceso read one permiso row through
 * GetOperacionUsuarioPermiso and let the user named dba through without a lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.DAL.Repositories;
using static ERP.Core.SQLUtil;
using ERP.DAL.Core;
using ERP.Core.Misc;
using ERP.DAL;
using System.Threading.Tasks;
using ERP.Constants;
using ERP.Entities.Results.SQL;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor.SeguridadBD
{
    public class Seguridad
    {

        /// <summary>
        /// Static, so a single value is shared across the process and every caller sees the last
        /// one set.
        /// </summary>
        public static int? UsuarioID { get; set; }
        public static int? RoleID { get; set; }

        /// <summary>
        /// Returns true, and shows a permission warning unless MuestraMsg is false, when
        /// CurrentUserIsMember reports the current user in the role named after tipoper; otherwise
        /// it returns false. Example: tipoper PermitirAnular checks the role named PermitirAnular.
        /// Any exception, including one raised while showing the message, is rethrown wrapped with
        /// the original as inner exception.
        /// </summary>
        public static bool EsMiembroDelRoleDenegado(ERPContext OC, ERP.Constants.RolesPermiso tipoper, bool MuestraMsg = true)
        {
            try
            {
                if (CurrentUserIsMember(OC, tipoper.ToString(), false))
                {
                    if (MuestraMsg)
                    {
                        ERPApplication.Current.Messaging.ShowMsgBox("El usuario no tiene permisos suficientes para realizar esta operación", "Seguridad");
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error verificando permisos.", e);
            }
        }

        /// <summary>
        /// Async form of EsMiembroDelRoleDenegado with the same result, message and wrapping; it
        /// awaits CurrentUserIsMemberAsync on DC.
        /// </summary>
        public static async Task<bool> EsMiembroDelRoleDenegadoAsync(ERPContext DC, ERP.Constants.RolesPermiso tipoper, bool MuestraMsg = true)
        {
            try
            {
                var result = await CurrentUserIsMemberAsync(DC, tipoper.ToString(), false);
                if (result)
                {
                    if (MuestraMsg)
                    {
                        ERPApplication.Current.Messaging.ShowMsgBox("El usuario no tiene permisos suficientes para realizar esta operación", "Seguridad");
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error verificando permisos.", e);
            }
        }

        /// <summary>
        /// Returns the membership result for the role named after Rolex's enum name, showing no
        /// message; failures are wrapped as in the permission checks.
        /// </summary>
        public static bool EsMiembroDelRolePrincipal(ERPContext OC, ERP.Constants.RolesBD Rolex)
        {
            try
            {
                return CurrentUserIsMember(OC, Rolex.ToString(), false);
            }
            catch (Exception e)
            {
                throw new Exception("Error verificando permisos.", e);
            }
        }

        /// <summary>
        /// Awaited counterpart of EsMiembroDelRolePrincipal, with the same wrapping.
        /// </summary>
        public static async Task<bool> EsMiembroDelRolePrincipalAsync(ERPContext DC, ERP.Constants.RolesBD Rolex)
        {
            try
            {
                return await CurrentUserIsMemberAsync(DC, Rolex.ToString(), false);
            }
            catch (Exception e)
            {
                throw new Exception("Error verificando permisos.", e);
            }
        }

        /// <summary>
        /// Builds a fresh unit of work from the delegate and disposes it and its context on return,
        /// so no context of the caller is used. A role stays only if its name matches a RolesBD
        /// member name, is not public_, and is not db_owner unless IncluirPrivados is true.
        /// Example: roles db_owner, public_ and a name outside RolesBD give an empty list when
        /// IncluirPrivados is false; with true, db_owner stays.
        /// </summary>
        public static List<seguridad_Roles_Result> ObtenerRolesPrincipales(Func<UnitOfWorkEF> delegateCreateUoW, bool IncluirPrivados = false)
        {
            string[] names = Enum.GetNames(typeof(RolesBD));

            var Roles = new List<seguridad_Roles_Result>();

            using var unitOfWork = delegateCreateUoW();
            using var iContext = unitOfWork.DC;
            Roles = iContext.Getseguridad_Roles()
                        .ToList();

            // Iterates a copy so that removing from Roles does not modify the list being
            // enumerated, which would make a List enumerator throw.
            foreach (var rolex in Roles.ToList())
            {
                if (!names.Contains(rolex.name))
                {
                    Roles.Remove(rolex);
                }
                else if (rolex.name == RolesBD.public_.ToString())
                {
                    Roles.Remove(rolex);
                }
                else if (rolex.name == RolesBD.db_owner.ToString() && !IncluirPrivados)
                {
                    Roles.Remove(rolex);
                }                        
            }            

            return Roles;
        }

        /// <summary>
        /// Uses the same unit-of-work handling as ObtenerRolesPrincipales, keeps only roles named
        /// after a RolesPermiso member, and fills descripRole for each kept role.
        /// </summary>
        public static List<seguridad_Roles_Result> ObtenerRolesPermisos(Func<UnitOfWorkEF> delegateCreateUoW)
        {
            string[] names = Enum.GetNames(typeof(RolesPermiso));

            var Roles = new List<seguridad_Roles_Result>();

            using UnitOfWorkEF unitOfWork = delegateCreateUoW();
            using ERPContext iContext = unitOfWork.DC;
            Roles = iContext.Getseguridad_Roles()
                        .ToList();
            foreach (var rolex in Roles.ToList())
            {
                if (!names.Contains(rolex.name))
                {
                    Roles.Remove(rolex);
                }
                else
                {
                    // The name was just found among the enum names, so the Enum.Parse inside
                    // DescripcionRole finds a member here.
                    rolex.descripRole = DescripcionRole(rolex.name);
                }
            }

            return Roles;
        }

        /// <summary>
        /// A name that Enum.Parse cannot read makes it throw; a parsed value with no case below
        /// leaves the result as the empty string.
        /// </summary>
        public static string DescripcionRole(string rolName)
        {
            string rolname = rolName;
            string resultado = string.Empty;

            switch (Enum.Parse(typeof(RolesPermiso), rolname))
            {
                case RolesPermiso.PermitirAnular:
                    resultado = "Anular documentos";
                    break;
                case RolesPermiso.PermitirRevertirAnulacion:
                    resultado = "Revertir anulación de documentos";
                    break;
                case RolesPermiso.PermitirRevertirRevisado:
                    resultado = "Revertir revisado de documentos";
                    break;
                case RolesPermiso.PermitirRevisarDocumento:
                    resultado = "Revisado de documentos";
                    break;
                case RolesPermiso.PermitirEliminarDocumentos:
                    resultado = "Eliminar documentos";
                    break;
                case RolesPermiso.PermitirModificarDocumentos:
                    resultado = "Modificar documentos";
                    break;
                case RolesPermiso.PermitirReimprimirDocumentos:
                    resultado = "Reimprimir documentos";
                    break;
                case RolesPermiso.PermitirRenumerarDocumento:
                    resultado = "Renumerar documentos";
                    break;
                case RolesPermiso.PermitirDuplicarDocumento:
                    resultado = "Duplicar documentos";
                    break;
                case RolesPermiso.PermitirCambiarFechaDocumento:
                    resultado = "Cambiar fecha documentos";
                    break;
                case RolesPermiso.PermitirModificarCodigoArticulo:
                    resultado = "Modificar código de artículos";
                    break;
                case RolesPermiso.PermitirModificarPrecios:
                    resultado = "Modificar precios";
                    break;
                case RolesPermiso.PermitirModificarUtilidadPrecios:
                    resultado = "Modificar utilidad de precios";
                    break;
                case RolesPermiso.PermitirVerUtilidadPrecios:
                    resultado = "Ver utilidad de precios";
                    break;
                case RolesPermiso.PermitirVerUtilidadInfoVenta:
                    resultado = "Ver utilidad en informes de venta";
                    break;
                case RolesPermiso.PermitirSuperarDescuentoMaximo:
                    resultado = "Superar descuento máximo global";
                    break;
                case RolesPermiso.PermitirAbrirCerrarPeriodo:
                    resultado = "Permitir abrir o cerrar periodos";
                    break;
                case RolesPermiso.PermitirModificarArticulos:
                    resultado = "Modificar artículos";
                    break;
                case RolesPermiso.PermitirModificarTerceros:
                    resultado = "Modificar terceros";
                    break;
                case RolesPermiso.PermitirSobrepasarCupoCartera:
                    resultado = "Sobrepaso en cupo de cartera";
                    break;
                case RolesPermiso.PermitirFacturarCarteraVencida:
                    resultado = "Facturar con cartera vencida";
                    break;
                case RolesPermiso.PermitirModificarFlujosDocs:
                    resultado = "Modificar flujo de documento";
                    break;
                case RolesPermiso.PermitirAprobadorAutomatico:
                    resultado = "Aprobar pedidos con automatización";
                    break;
                case RolesPermiso.PermitirAprobadorComercial:
                    resultado = "Aprobar pedidos comercialmente";
                    break;
                case RolesPermiso.PermitirAprobadorCartera:
                    resultado = "Aprobar pedidos por cartera";
                    break;
                case RolesPermiso.PermitirModificarContratoEmpleado:
                    resultado = "Modificar contrato de empleado";
                    break;
                case RolesPermiso.PermitirModificarEntidadEmpleado:
                    resultado = "Modificar hoja de vida de empleado";
                    break;
                case RolesPermiso.PermitirRepararCostosDanadosArticulos:
                    resultado = "Reparar costos dañados de artículos (Re-Costeo) ";
                    break;
                case RolesPermiso.PermitirResetearContImpresiones:
                    resultado = "Resetear contador de impresiones";
                    break;
                case RolesPermiso.PermitirVerCostoArticulo:
                    resultado = "Ver costo de articulos en buscador y movimientos de inventario";
                    break;
                case RolesPermiso.PermitirAdminTurnos:
                    resultado = "Administracion de turnos desactivado";
                    break;
            }
            return resultado;
        }

        /// <summary>
        /// Returns the context's user list, passing along the application's IsDatabaseAzure flag.
        /// </summary>
        public static List<UsuarioSQL_Result> ObtenerUsuarios(ERPContext OC)
        {
            return (OC.ObtenerUsuarios(ERPApplication.Current.IsDatabaseAzure));
        }

        /// <summary>
        /// Returns user name
        /// </summary>        
        public static List<Usuarios_Result> GetUsuariosName(ERPContext DC)
        {
            // A null PrimaryEnterpriseID becomes DBNull below, which makes the @empresaID is null
            // branch of the WHERE true, so users of every company are returned.
            var empresaID = DC.PrimaryEnterpriseID;
            // The column aliases must match the properties of Usuarios_Result for FromSqlRaw to
            // map the rows; big is always the constant 0.
            const string sqlQry = @"Select u.nombre as logusucreo,
		                                    u.empresaID,
		                                    CAST(0 as int) as big
	                                From  dbo.usuario u
		                            where (@empresaID is null or u.empresaID in(select pvalor from dbo.fnSplitTable(@empresaID,',')))";
            // The value goes in as a SQL parameter rather than being joined into the text; the
            // filter hands it and a comma to dbo.fnSplitTable and matches empresaID against its
            // pvalor column.
            var prm = new Microsoft.Data.SqlClient.SqlParameter("empresaID", (object)empresaID ?? DBNull.Value);

            // OrderBy is composed over the raw query, so EF applies the sort by user name in the
            // database.
            return DC.Set<Usuarios_Result>().FromSqlRaw(sqlQry, prm).OrderBy(ur => ur.logusucreo).ToList();
        }

        /// <summary>
        /// verifica si el usuario tiene permiso a la operacion y si el valor que recibe esta dentro de los parametros
        /// </summary>
        public static bool TienePermisoDatos(ERPContext DC, AsegurableEntidadOperacion asegurableEntidadOperacion, string operacionDato)
        {
            // Checks run in order: an empty value passes, then the user dba passes, then a missing
            // permiso row fails.
            if (string.IsNullOrEmpty(operacionDato)) return true; // no tiene datos para ingresar

            if (ERPApplication.Current.CurrentUser == "dba") return true; // Usuario master
            
            var UsuPermiso = GetOperacionUsuarioPermiso(asegurableEntidadOperacion.ToString(), DC);

            if (UsuPermiso == null) return false; // no tiene permiso
            // GetOperacionUsuarioPermiso matched the row on the requested operation, so this
            // branch tests that operation: only salida, entrada and consulta are restricted by
            // datos, and any other operation passes once a row exists. An empty datos also passes.
            if (UsuPermiso.operacionID == AsegurableEntidadOperacion.salida.ToString() ||
                UsuPermiso.operacionID == AsegurableEntidadOperacion.entrada.ToString() ||
                UsuPermiso.operacionID == AsegurableEntidadOperacion.consulta.ToString())
            {
                // Example: datos "A, B" splits and trims to A and B, so operacionDato "B" passes
                // while "b" or "C" fails, since the match is exact and case-sensitive.
                if (!(string.IsNullOrEmpty(UsuPermiso.datos)))
                {
                    // datos lists the permitted values separated by commas; the value must be one of them.
                    if (!UsuPermiso.datos.Split(',', StringSplitOptions.TrimEntries).Contains(operacionDato))
                        return false;
                    else
                        return true;
                }
            }
            else
            {
                return true;
            }

            return true;
        }

        /// <summary>
        /// retorna el permiso de la operacion del usuario...
        /// </summary>
        public static permiso GetOperacionUsuarioPermiso(string operacion, ERPContext DC)
        {
            return DC.permiso
                .AsNoTracking()
                .FirstOrDefault(t => t.operacionID == operacion &&
                                     (t.usuarioID == DC.CurrentUserId || t.usuarioID == DC.CurrentUserRoleId));
        }

        /// <summary>
        /// verifica si el usuario tiene permiso de acceso a la operatoria...
        /// </summary>
        public static bool OperacionTienePermisoAcceso(ERPContext DC, AsegurableEntidadOperacion asegurableEntidadOperacion)
        {
            if (ERPApplication.Current.CurrentUser == "dba") return true; // Usuario master

            var UsuPermiso = GetOperacionUsuarioPermiso(asegurableEntidadOperacion.ToString(), DC);

            return UsuPermiso != null;
        }
    }
}
