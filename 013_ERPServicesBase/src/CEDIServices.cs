/*
 * Lists sales orders for warehouse picking and moves them through workflow states. Orders come
 * from raw SQL: a header query, plus optional line-item and payment queries with the same filters,
 * joined to headers in memory by document id. Status changes use a row-version check inside a
 * transaction, so a document changed since it was read is skipped. Quantity confirmation loads one
 * sales document, records each line's original quantity before the first change, applies confirmed
 * quantities, and then marks the document as separation confirmed.
 */
using ERP.Entities.Mobile.DTO;
using ERP.Constants;
using ERP.Core;
using ERP.Entities.Exceptions;
using ERP.Entities.Mobile;
using ERP.Sales;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Transactions;

namespace ERP.Services.Base
{
    public class CEDIServices : UserModuleBasedService
    {
        /// <summary>
        /// Shown on returned orders in place of the AprobadoCompleto status code.
        /// </summary>
        private const string Pendiente = "Pendiente";
        private const string Aprobado = "Aprobado";
        private const string Desaprobado = "Desaprobado";
        private const string PendienteSeparaBodega = "Pendi.SB";
        public CEDIServices(DAL.Core.ERPContext OC, int userModuleID) : base(OC, userModuleID)
        {
        }

        public CEDIServices(int userModuleID) : base(userModuleID)
        {
        }

        public CEDIServices(HttpRequestMessage request) : base(request)
        {
        }

        /// <summary>
        /// Counts orders that are not voided and are of the order class. When no state is passed it
        /// uses AprobadoCompleto, so the count is always filtered by some workflow state.
        /// </summary>
        public int GetSalesGeneralOrdersDTOForPicking(string estado = null)
        {
            estado = estado ?? EstadosFludoc.AprobadoCompleto.Codigo;

            var sql = $@"SELECT d.id, d.tipo, d.numero, d.fecha, d.logfecreo, d.logfecreopkt,
                            d.terceroID1 clienteID, t.nombrecompleto nomcliente, 
                            d.vrtotal, d.versionfila, d.estadofludoc as estado, d.anulado, d.bodega2ID, d.bodegaID, td.clasedoc, d.fecha1, d.msjreqaprobcomer, 
                            CAST(null as nvarchar) nomciudad, CAST(null as nvarchar) nomvendedor, CAST(0 as int) numeroint, d.observac, d.observac2, 
                            d.vendedorID, d.vriva, d.vrsubtotal
                                    FROM dbo.documento d INNER JOIN tipodoc td ON d.tipo=td.codigo
                                                        INNER JOIN dbo.tercero t ON d.terceroID1 = t.id 
                                    WHERE d.anulado=0 AND td.clasedoc='{ClasesComprobante.Pedido.Codigo}' ";

            // The {0} placeholder is appended only when a parameter exists, so the SQL text and
            // the parameter array always match.
            var sqlParams = string.IsNullOrEmpty(estado) ? new object[0] : new object[] { estado };
            if (!string.IsNullOrEmpty(estado))
                sql += " AND d.estadofludoc = {0} ";

            return this.OC.Set<ERP.Entities.Mobile.DTO.documentoDTO>().FromSqlRaw(sql, sqlParams).Count();
        }

        public List<ERP.Entities.Results.AproPedCarte_Result> GetClientesAprobCartera(DateTime? perini, DateTime? perfin)
        {
            return this.OC.GetAproPedCarte(perini, perfin, null, "0");
        }

        public List<documentoDTO> GetSalesOrdersDTO(IEnumerable<int> ids = null, string estado = null, bool incluirDetalles = true)
        {
            estado = estado ?? EstadosFludoc.AprobadoCompleto.Codigo;

            // Passing ids drops the state filter, so those documents are returned whatever their
            // state. Without ids, the empty list makes idsStr empty and no IN clause is added.
            if (ids != null)
                estado = null;
            else
                ids = new List<int>();

            // For ids 5 and 7 this gives "5, 7", which goes into the IN clause as literal text.
            var idsStr = string.Join(", ", ids);
            var sqlParams = string.IsNullOrEmpty(estado) ? new object[0] : new object[] { estado };

            var sql = $@"SELECT d.id, d.tipo, d.numero, d.fecha, d.logfecreo, d.logfecreopkt,
                            d.terceroID1 clienteID, t.nombrecompleto nomcliente, 
                            d.vrtotal, d.versionfila, d.estadofludoc as estado, d.anulado, d.bodega2ID, d.bodegaID, td.clasedoc, d.fecha1, d.msjreqaprobcomer, 
                            CAST(null as nvarchar) nomciudad, CAST(null as nvarchar) nomvendedor, CAST(0 as int) numeroint, d.observac, d.observac2, 
                            d.vendedorID, d.vriva, d.vrsubtotal
                                    FROM dbo.documento d INNER JOIN tipodoc td ON d.tipo=td.codigo
                                                        INNER JOIN dbo.tercero t ON d.terceroID1 = t.id 
                                    WHERE d.anulado=0 AND td.clasedoc='{ClasesComprobante.Pedido.Codigo}' ";

            if (!string.IsNullOrEmpty(estado))
                sql += " AND d.estadofludoc = {0} ";
            if (!string.IsNullOrEmpty(idsStr))
                sql += $" AND d.id IN ({idsStr}) ";

            var documentosDTO = this.OC.Set<ERP.Entities.Mobile.DTO.documentoDTO>().FromSqlRaw(sql, sqlParams).ToList();

            foreach (var item in documentosDTO)
            {
                // Orders in AprobadoCompleto are relabelled "Pendiente", the state that picking
                // still has to handle; other states pass through unchanged.
                item.estado = item.estado == EstadosFludoc.AprobadoCompleto.Codigo ? CEDIServices.Pendiente : item.estado;
            }

            if (incluirDetalles)
            {
                // Uses the same class, state and id filters as the header query and the same
                // parameter array, so line items come only from the orders just read. The left
                // join on packaging presentations leaves the packaging columns null when an
                // article has none.
                var sqlDetalles = $@"SELECT it.id, it.documentID, it.articuloID, a.detalle as nomarticulo, it.presentacion,
                            it.factorpres, it.cantidadsugerida as cantidadpresoriginal, 
                            it.cantidadpres, it.vrprecio, it.pdto, it.pdtoe,
                            it.vrunit, it.vrtotal, it.vriva, it.piva, 
                            it.especial as esbonificado, 
							p.nombrepres embalejenombrepres, 
							p.factor AS embalajefactor
                            FROM dbo.documento d INNER JOIN tipodoc td ON d.tipo=td.codigo
                                                    INNER JOIN dbo.itart it ON it.documentID = d.id 
                                                    INNER JOIN dbo.articulo a ON a.codigo=it.articuloID
												LEFT JOIN dbo.presentacion p ON p.articuloID = it.articuloID AND p.esembalaje=1
                            WHERE d.anulado=0 AND td.clasedoc='{ClasesComprobante.Pedido.Codigo}'";

                if (!string.IsNullOrEmpty(estado))
                    sqlDetalles += " AND d.estadofludoc = {0} ";
                if (!string.IsNullOrEmpty(idsStr))
                    sqlDetalles += $" AND d.id IN ({idsStr}) ";

                var itartsDTO = this.OC.Set<ERP.Entities.Mobile.DTO.itartDTO>().FromSqlRaw(sqlDetalles, sqlParams).ToList();

                // Each header picks its lines from the single result list by documentID, so one
                // query serves all orders.
                foreach (var d in documentosDTO)
                {
                    foreach (var it in itartsDTO.Where(it => it.documentID == d.id))
                    {
                        d.Itarts.Add(it);
                    }
                }

                // Payment lines are filtered the same way and attached to their headers below.
                var sqlItfpagos = $@"SELECT it.id, it.documentID, fp.detalle as nomfpago, it.vrfpago, it.plazo, it.fechaven
                                                FROM dbo.documento d INNER JOIN tipodoc td ON d.tipo=td.codigo
                                                                    INNER JOIN dbo.itfpago it ON it.documentID = d.id 
                                                                     INNER JOIN dbo.fpago fp ON fp.codigo=it.fpagoID
                                                WHERE d.anulado=0 AND td.clasedoc='{ClasesComprobante.Pedido.Codigo}'";

                if (!string.IsNullOrEmpty(estado))
                    sqlItfpagos += " AND d.estadofludoc = {0} ";
                if (!string.IsNullOrEmpty(idsStr))
                    sqlItfpagos += $" AND d.id IN ({idsStr}) ";

                var itfpagos = this.OC.Set<ERP.Entities.Mobile.DTO.itfpagoDTO>().FromSqlRaw(sqlItfpagos, sqlParams).ToList();

                foreach (var d in documentosDTO)
                {
                    foreach (var it in itfpagos.Where(it => it.documentID == d.id))
                    {
                        d.Itfpagos.Add(it);
                    }
                }
            }

            return documentosDTO;
        }

        public documentoDTO GetSalesOrderDTO(int id)
        {
            // Reuses the list query with one id, which also clears the state filter.
            // SingleOrDefault gives null when nothing matches, and that case is turned into an
            // exception.
            var documentoDTO = this.GetSalesOrdersDTO(new[] { id }).SingleOrDefault();
            if (documentoDTO == null)
            {
                throw new Exception("Documento no encontrado");
            }

            return documentoDTO;
        }

        public List<ERP.Entities.Results.SalesOrderCheck> ChangeDocumentsStatus(EstadoDocumento estado, List<ERP.Entities.Results.SalesOrderCheck> salesOrderItemsChecks)
        {
            var result = new List<ERP.Entities.Results.SalesOrderCheck>();
            // Each check is tried on its own, and only those whose update succeeded are returned.
            // A version conflict on one document does not stop the others.
            foreach (var salesOrderCheck in salesOrderItemsChecks)
            {
                if (this.ChangeDocumentStatus(salesOrderCheck.DocumentID, ERP.Core.WorkFlowHelper.GetEquivalentStateForEstadofludoc(estado), null, salesOrderCheck.VersionFila))
                {
                    result.Add(salesOrderCheck);
                }
            }
            return result;
        }

        /// <summary>
        /// The version bytes are the value the caller read earlier. The update applies only if the
        /// stored version still matches them.
        /// </summary>
        public bool ChangeDocumentStatus(int docID, string estado, string observac, byte[] versionfila)
        {
            using (var TS = new TransactionScope())
            {
                // The self-join with the mirror row puts the version check in the WHERE clause. If
                // zero rows are affected, the document changed or does not exist.
                if (this.OC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET estadofludoc={1}, fechafludoc = GETDATE(), sincronizado = 1 FROM documento inner join documento espejo On espejo.id=documento.id WHERE documento.id={0} AND espejo.versionfila={2}", 
                        new object[] { docID, estado, versionfila }) == 0)
                {
                    // Returning before Complete lets the scope roll back, so nothing is written.
                    return false;
                }

                var doc = this.OC.documento.Where(d => (d.id == docID)).FirstOrDefault();
                // Only documents with process state 1 go on. Otherwise the method returns before
                // Complete, so the status update above is rolled back.
                if (doc.estadoproceso != 1)
                {
                    return false;
                }

                // The state code is translated back to the older state model before the workflow
                // helper records the change. SaveChanges and Complete then commit it together with
                // the update.
                ERP.Core.WorkFlowHelper.ChangeStatusDocument(this.OC, doc, ERP.Core.WorkFlowHelper.GetEquivalentStateForTheOldState(estado), this.OC.CurrentUser, observac);

                this.OC.SaveChanges();
                TS.Complete();
            }

            return true;
        }

        public async Task<bool> SalesOrderItemConfirmQuantity(List<ERP.Entities.Results.SalesOrderConfirmPickingItemResult> salesOrdenConfirmResults)
        {
            // All items are taken to belong to the first item's document. First throws when the
            // list is empty.
            var docId = salesOrdenConfirmResults.First().DocumentID;

            var doc = new ERP.Sales.SalesDocument(this.UOW, docId);

            var aplicaControlExistencias = doc.InventoryCompanySett.ControlExistenciasActivado.Value && doc.TipDoc.clasedoc == ClasesComprobante.Pedido.Codigo;

            foreach (var itResult in salesOrdenConfirmResults)
            {
                var it = doc.Documento.itarts.SingleOrDefault(t => t.id == itResult.Id);

                // Cambiar el embalaje a cantidades por presentacion
                it.vrvalor3 = it.vrvalor3 ?? (it.cantidadpres == itResult.CantidadConfirmada ? default(decimal?) : it.cantidadpres);

                // A confirmation above the stored original is rejected. With vrvalor3 at 10,
                // confirming 12 throws and leaves the document unsaved.
                if (it.vrvalor3 != null && itResult.CantidadConfirmada > it.vrvalor3.GetValueOrDefault())
                {
                    throw new ApplicationException("La cantidad no puede ser mayor a la cantidad original. Item:" + it.id + ", Articulo: " + it.articuloID + ", cantidad original: " + it.vrvalor3.GetValueOrDefault());
                }

                // Lines never changed from their original quantity keep vrvalor3 null and are not
                // rewritten.
                if (it.vrvalor3 != null)
                {
                    doc.SetCantidadPres(itResult.CantidadConfirmada, it, true);
                }
            }

            // After all lines are processed, the workflow change is recorded and estadofludoc is
            // set to the matching code. Both are saved with the quantity changes in the single
            // SaveAsync call.
            WorkFlowHelper.ChangeStatusDocument(this.OC, doc.Documento, 
                EstadoDocumento.SeparacionConfirmada, base.OC.CurrentUser, "");
            doc.Documento.estadofludoc = EstadosFludoc.SeparacionConfirmada.Codigo;

            await doc.SaveAsync(false, false);

            return true;
        }
    }
}
