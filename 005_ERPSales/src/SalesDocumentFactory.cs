using Fennetix.Common.Data.Core.Repositories;
using ERP.Core;
using ERP.Core.Other;
using ERP.Core.Tasks;
using ERP.DAL;
using ERP.DAL.DTO;
using ERP.DAL.Repositories;
using ERP.DAL.Repositories.Inventory;
using ERP.Entities;
using ERP.Constants;
using System;
using System.Linq;

namespace ERP.Sales
{
    public class SalesDocumentFactory
    {

        /// <summary>
        /// Shared setup for both Create overloads. It must run after construction, because it reads
        /// TipDoc and OC from the built document.
        /// </summary>
        private static void ConfigureSalesDocument(SalesDocument salesDocument, bool EsCajaIndependiente)
        {
            salesDocument.Totalizar = true;
            // Starts as already applied. GetPromosForArticulo sets it true again.
            salesDocument.PromocionesAplicadas = true;
            salesDocument.ElimItemsEspecialAlAplicarPromos = false;
            //CUANDO LA PROPIEDAD ESTA EN FALSO LA CANTIDAD PROMOCIONADA DE LOS ARTICULOS ANTERIORES, ES QUE TODAS LAS CANTIDADES
            //SE LE PASA A PRESENTACION POR EJEMPLO, SI SELECCIONO UN PRESENTACIÓN NO VALDRÁ EL 2X3 OTORGADO EN UVD.
            salesDocument.PermiteCalcAgregadosTemp = false;
            //PARA QUE SE PUDIERA ACTIVAR DE MANERA AUTOMÁTICA UN DESCUENTO Y QUE NO SE REEMPLAZARA POR SUPERAR EL TOPE.
            salesDocument.SobreescribirDtomanualAlSuperarTope = true;
            salesDocument.EsCajaIndependiente = EsCajaIndependiente;

            if (ClasesComprobante.GrupoVentas.Contains(salesDocument.TipDoc.clasedoc))
            {
                // The discount ceiling is checked only for document classes in the sales group.
                // Other classes keep the default.
                salesDocument.PermitirValidarTopesDto = true;
            }
            // Set by role membership of the current user for the max-discount permission.
            salesDocument.DenegadoSuperarDtoMaximo = salesDocument.OC.CurrentUserIsMemberRoleDenied(ERP.Constants.RolesPermiso.u_SupMaxDescuento, false);
        }

        public static SalesDocument Create(documento doc, UnitOfWorkEF UoW, Func<IUnitOfWork> delegateCreateUoW, bool EsCajaIndependiente = false)
        {
            var dtodoc = doc;
            SalesDocument salesDocument = new SalesDocument(UoW, dtodoc, delegateCreateUoW);

            ConfigureSalesDocument(salesDocument, EsCajaIndependiente);

            return salesDocument;
        }

        public static SalesDocument Create(UnitOfWorkEF UoW, string tipodocID, string machineName, Func<IUnitOfWork> delegateCreateUoW, bool EsCajaIndependiente = false)
        {
            SalesDocument salesDocument = new SalesDocument(UoW, tipodocID, machineName, delegateCreateUoW);

            ConfigureSalesDocument(salesDocument, EsCajaIndependiente);

            return salesDocument;
        }
    }
}
