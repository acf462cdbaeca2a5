/*
 * Builds and saves the accounting entries for a dispatch remission linked to a sales order. It
 * loads the document's accounting view and checks that every item has an account group. It then
 * lets contabUtil add inventory and cost-of-sales lines, and adds paired reversal lines for the
 * estimated cost on linked program invoices. Every line is stamped with the document's id, area,
 * cost center and related document, then saved after the document is marked as imputed and its
 * earlier automatic entries are removed. The unit of work comes from the caller or from the
 * delegate, and only one made here is disposed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Transactions;
using ERP.BLL.Handlers;
using ERP.Entities;
using ERP.BLL;
using ERP.DAL;
using ERP.Constants;
using ERP.Constants.Employee;
using ERP.Services.Client;
using ERP.Entities.Results;
using ERP.Entities.Results.Document;
using ERP.Entities.Filter;
using Fennetix.Common.Data;
using Fennetix.Common.Data.Core;

using iTextSharp.text;
using iTextSharp.text.pdf;
using ERP.Ex;
using ERP.BLL.Barcodes;
using ERP.Entities.Results.Comunicaciones;
using ERP.Sales;
using EDocumentos = ERP.BLL.EDocumentos;
using ERP.DAL.Repositories;

using static ERP.Constants.ClasesComprobante;
using Fennetix.Common;
using Microsoft.EntityFrameworkCore;
using ERP.BLL.Barcodes.Tags;
using ERP.BLL.RealStore;
using Service.Integrations.Realstore;
using Integration.RealStores.Entities;
using Service.Integrations.Minvivienda;
using Fennetix.Common.Data.Core.Exceptions;
using ERP.Core;
using ERP.BLL.CompleRecep;
using Fennetix.Common.Formatos;
using System.Linq.Expressions;
using ERP.Constants.Global;

namespace Pritetra.WelneDor {
    internal partial class ImpuFaventa {

        /// <summary>
        /// Returns true when the entries are saved; any failure surfaces as an exception. Either
        /// UoWex or delegateCreateUoW must be non-null.
        /// </summary>
        public static bool ImputarRemisionParaDespachoPedidoDeVenta(int documentoID, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null) {
            UnitOfWorkEF uow = UoWex ?? delegateCreateUoW.Invoke();
            var db = uow.DC;
            // Single throws unless the company query yields exactly one row.
            var inveperio = uow.EmpresaRepo.GetEmpresaQueryable().Select(emp => new {
            emp.inveperio,
            emp.perjuridica,
            emp.autorete
            }).Single().inveperio;
var setting = new ERP.Core.SalesCompanySettings(uow);
var itcontabs = new List<itcontab>();

            #region validar documento
            
            // A document without an accounting view stops the method before anything is written.
            var docResult = uow.DocumentoRepo.GetDocumentForContabResult(documentoID);
            if (docResult == null)
                throw new ApplicationException("No se encontró el documento");

			// The class enumeration decides later which related document each entry points to.
			var clSetting = ERP.Constants.ClasesComprobante.Coleccion[docResult.ClaseDoc];
			var claseSetting = clSetting.Enumeracion;
            
			// All items are validated before any entry is built, so a missing account group leaves
			// the database untouched.
			foreach (var item in docResult.ItartsForContabResults) {
				if (item.GrupoCtasResult == null) 
					throw new ApplicationException(string.Format("El artículo '{1}' del ítem # '{0}', no tiene grupo de cuentas", item.Orden, item.ArticuloID));
			}

			#endregion

    
			// The shared list is passed in so the helper can add the inventory and cost-of-sales
			// lines before the reversal lines are appended below.
			contabUtil.GenerarImpuInvenCostoVenta(itcontabs, docResult, contabUtil.TipoImpuCosteoEnum.InventarioMasCostoVentas);

            // These order-item ids select the program invoice items linked to this remission.
            var factuProgItpedIds = docResult.ItartsForContabResults.Select(t => t.ItartRId).ToList();        

			// The query only keeps linked invoice items whose estimated cost is above zero. It is
			// deferred, so Any, Sum and the foreach each run it against the database.
			var q = from t in db.itpedrelafactuprog
                    where factuProgItpedIds.Contains(t.itpedID.Value) && t.itfacturaID.HasValue && t.itfactura.vrvalor1 > 0
                    select new {
                        id = t.itfactura.id,
                        itpedID = t.itpedID,
                        estadofactuprog = (EstadoDocumento)t.itfactura.estadofactuprog,
                        terceroID1 = t.itfactura.documento.terceroID1,
                        facturaTipoNumero = t.itfactura.documento.tipo + "-" + t.itfactura.documento.numero,
                        vrCostoEstimadoTotal = t.itfactura.vrvalor1.GetValueOrDefault(),
                        areadatosID = t.itfactura.areadatosID,
                        facturaCCcostoID = t.itfactura.documento.ccostoID
                    };


            #region Contablizar costo estimado de la factura RbpyProgramas
            if (q.Any()) {
                // Both accounts are read only when at least one linked invoice exists, so missing
                // settings only fail in that case.
                var costoventaCuID = setting.FactuProgCostoVentaEstimadoCuentaID.Value;
                var costoventaContCuID = setting.FactuProgCostoVentaEstimadoContrapCuentaID.Value;

                if (String.IsNullOrEmpty(costoventaCuID))
                    throw new ArgumentNullException("FactuProgCostoVentaEstimadoCuentaID", "No se ha especificado una cuenta contable para contabilizar el costo de venta estimado para facturacion de redencion a programas");

                if (String.IsNullOrEmpty(costoventaContCuID))
                    throw new ArgumentNullException("FactuProgCostoVentaEstimadoContrapCuentaID", "No se ha especificado una cuenta contable de contrapartida para contabilizar el costo de venta estimado para facturacion de redencion a programas");

                if (q.Sum(t => t.vrCostoEstimadoTotal) != 0) {
                    foreach (var datosFactura in q) {
                        #region aca va el asiento
                        // For an estimated cost of 150, this line credits 150 to the cost account
                        // and the next line debits 150 to the counter-account, which keeps each
                        // pair balanced.
                        var itcontabCosVe = new itcontab() {
                            areadatosID = datosFactura.areadatosID,
                            auto = true,
                            documentID = docResult.Id,
                            cuentaID = costoventaCuID,
                            debito = datosFactura.vrCostoEstimadoTotal < 0 ? Math.Abs(datosFactura.vrCostoEstimadoTotal) : 0,
                            credito = datosFactura.vrCostoEstimadoTotal > 0 ? datosFactura.vrCostoEstimadoTotal : 0,
                            detalle = "Reversión de costo de venta estimado, factura: " + datosFactura.facturaTipoNumero,
                            terceroID = datosFactura.terceroID1,
                            ccostoID = datosFactura.facturaCCcostoID,
                        };
                        itcontabs.Add(itcontabCosVe);

                        var itcontabCtCosVe = new itcontab() {
                            areadatosID = datosFactura.areadatosID,
                            auto = true,
                            documentID = docResult.Id,
                            cuentaID = costoventaContCuID,
                            debito = datosFactura.vrCostoEstimadoTotal > 0 ? datosFactura.vrCostoEstimadoTotal : 0,
                            credito = datosFactura.vrCostoEstimadoTotal < 0 ? Math.Abs(datosFactura.vrCostoEstimadoTotal) : 0,
                            detalle = "Reversión de costo de venta estimado contrapartida, factura: " + datosFactura.facturaTipoNumero,
                            terceroID = datosFactura.terceroID1,
                            ccostoID = datosFactura.facturaCCcostoID,
                        };
                        itcontabs.Add(itcontabCtCosVe);
                        #endregion
                    }
                }
            }
            #endregion

            // This pass overrides every line, including those from the helper. It clears
            // terceroID, which also drops the invoice third party set above. It only fills area
            // and cost center where they are still empty.
            foreach (var itcontab in itcontabs) {
                itcontab.documentID = docResult.Id;
                itcontab.auto = true;
                if (itcontab.areadatosID == 0) { itcontab.areadatosID = docResult.AreadatosID; }
                itcontab.terceroID = null;
                if(String.IsNullOrEmpty(itcontab.ccostoID))
                itcontab.ccostoID = docResult.CcostoID;

                // For these two classes an entry points to DocRela1ID when it is present,
                // otherwise to the document itself.
                if (claseSetting == ClaseComprobanteEnum.BbyAFacRet || claseSetting == ClaseComprobanteEnum.BbyADebRet) {
                   itcontab.docrelaID=  docResult.DocRela1ID.HasValue? docResult.DocRela1ID : docResult.Id;
                }else{
				   itcontab.docrelaID = docResult.Id;
}
                db.itcontab.Add(itcontab);
            }

            try {
                // The document is marked and its previous automatic entries are deleted before the
                // single save, so the old and new automatic lines are never stored together.
                contabUtil.MarcarDocComoImputado(db, docResult.Id, true);
                contabUtil.EliminarImputacionAuto(db, docResult.Id);
                uow.BulkSaveChanges();
                    // Runs after the save, so it works on the stored entries.
                    contabUtil.CalcularSumasIguales(db, docResult.Id);
                    // Refreshes the tracked document, if any, so the in-memory copy matches what
                    // the previous steps wrote.
                    var locDoc = db.documento.Local.SingleOrDefault(t => t.id == docResult.Id);
                    if (locDoc != null)
                        db.Entry(locDoc).Reload();

                // A unit of work supplied by the caller is left open for the caller to keep using.
                if (UoWex == null) {
                    db.Dispose();
                    uow.Dispose();
                }

                return true;

            } catch (Exception ex) {
                throw ex;
            }
        }


    }

}
