/*
 * Turns documents and file references sent by a mobile client into server records. The two
 * document methods run the same steps. They resolve the document class from tipodoc and map the
 * mobile document to a tracked documento_aux. They set flags that depend on the class, fill in
 * missing cheque fields and clear related-document IDs. Then, inside one transaction, they check
 * whether the document exists, is processed or falls in a closed period, delete any earlier copy,
 * record route tracking and save. The obsolete version also advances the tipodoc consecutive.
 * CreateFileReferenceFromMobile uploads an attachment to blob storage, then adds or removes its
 * refarchivo rows and flags the owning document.
 */
using AutoMapper;
using AutoMapper.Internal;
using ERP.Constants;
using ERP.Core;
using ERP.Core.Mobile;
using ERP.Core.Mobile.Exceptions;
using ERP.Entities;
using ERP.Entities.DTO;
using ERP.Services.Base.External;
using ERP.Services.Integration;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;
using System.Transactions;
using ERP.Entities.EInvoice;
using ERP.DAL.Core;
using Microsoft.Data.SqlClient;
using static System.String;

namespace ERP.Services.Base
{
    public partial class DocumentServices : UserBasedService
    {
        /// <summary>
        /// Any call to this method compiles with a warning. CreateDocumentFromDocMobileV2 follows
        /// the same steps asynchronously, except that it never updates tipodoc.consec.
        /// </summary>
        [Obsolete("No usar este método. Se conserva por contabilidad con versiones antiguas")]
        public documento_aux CreateDocumentFromDocMobile(ERP.Entities.Mobile.documento docMobile)
        {
            // Creates the data-access configuration on demand, because
            // CurrentTransactionEnterpriseID is written on AppDataAccessInfo further down.
            if (OC.AppDataAccessInfo == null)
            {
                OC.SetConfigAppDataAccess(new ConfigAppDataAccess());
            }
            // SingleOrDefault returns null when no tipodoc has this code, which the next check
            // turns into an exception. It throws if two rows share the code.
            string claseComprobante = (from td in OC.tipodoc where td.codigo == docMobile.tipo select td.clasedoc).SingleOrDefault();
            if (string.IsNullOrEmpty(claseComprobante))
            {
                throw new Exception("No se encontró la clase de documento. Tipo documento: " + docMobile.tipo);
            }

            // After a communication error the client's EsNuevoDoc cannot be relied on, so it is
            // recomputed from the server. For example, if a document was saved but the reply was
            // lost, it already exists, EsNuevoDoc becomes false, and it is handled as a
            // replacement.
            if (docMobile.estadolocal == EstadosDocLocales.ErrorDeComunicacion.Codigo)
            {
                docMobile.EsNuevoDoc = !UOW.DocumentoRepo.DocumentoYaExisteEnServidor(docMobile.tipo, docMobile.numero);
            }



            //Creación del mappings
            IMapper mapper = GetDocumentoMapper();

            //Mapping de los datos generales
            documento_aux doc = mapper.Map<ERP.Entities.documento_aux>(docMobile);

            //Si se crean las nuevas cuentas de la ubicación del documento, buscarla si no poner en nulo
            areadatos cuentasUbicacion = (from t in OC.areadatos where t.id == doc.areadatosID select t).SingleOrDefault();
            // If no areadatos row matches areadatosID, cuentasUbicacion is null and this line
            // throws a NullReferenceException. Otherwise the location's enterprise becomes the
            // enterprise for the rest of the save.
            OC.AppDataAccessInfo.CurrentTransactionEnterpriseID = cuentasUbicacion.empresaID;

            //Se añade a la colección por que después se debe crear el itfpago_aux y el itcontab_aux
            OC.documento_aux.Add(doc);
            // These flags are set after Add, but they still reach the insert because the entity is
            // tracked and only written at SaveChanges. Every class starts with the same values,
            // and later rules override them.
            doc.sincronizado = false;
            doc.imputado = false;
            doc.revisado = null;

            //Reglas/Propiedades adicionlaes
            if (claseComprobante == ClasesComprobante.Pedido.Codigo)
            {
                // Only orders are inserted already imputed.
                doc.imputado = true;
            }

            // The single | evaluates all three comparisons, but the result is the same as ||.
            if (claseComprobante == ClasesComprobante.Pedido.Codigo | claseComprobante == ClasesComprobante.FacturaDeVenta.Codigo | claseComprobante == ClasesComprobante.FacturaPOS.Codigo)
            {
                //Agregar al documento el repvendedor.
                string repvendID = (from t in OC.tercero where t.id == doc.vendedorID select t.repvendID).SingleOrDefault();
                // This replaces any mapped repvendID, and it becomes null when vendedorID matches
                // no tercero.
                doc.repvendID = repvendID;

                //Poner siempre el día actual como fecha de entrega si la fecha de entrega es menor al día actual.
                DateTime fechaHoraActual = OC.GetDateTime();
                if (doc.fechaentrega.HasValue)
                {
                    // The comparison is against midnight of the server date. Now 15:00 and a
                    // delivery date of today 08:00 is not earlier, so it stays. A delivery date of
                    // yesterday becomes today 00:00.
                    if (doc.fechaentrega.Value < fechaHoraActual.Date)
                    {
                        doc.fechaentrega = fechaHoraActual.Date;
                    }
                }
            }

            if (claseComprobante == ClasesComprobante.ReciboDeCaja.Codigo && doc.anulado == false)
            {
                ///<summary>
                ///Forzar a que los recibos de caja que no marcaron anulado se les coloque por efecto de sincronización.
                /// Se requiere por la regla de que no se deben sincronizar documentos anulados al servidor
                /// Por favor mantener en el momento que estén en producción.
                /// </summary>
                doc.anulado = true;
                // Receipts that arrive not annulled end up anulado true and revisado false.
                // Receipts already annulled keep the mapped anulado and keep revisado null.
                doc.revisado = false;
            }

            //Validar los cheques para autocompletar ciertos datos
            foreach (cheque chk in doc.itfpago_aux.Where(itf=> itf.cheque != null).Select(itf=>itf.cheque).ToList())
            {
                // A zero cheque amount takes the vrfpago of the first payment line that points to
                // the same chequeID. If no line matches, the amount stays 0.
                if (chk.valor == 0)
                {
                    itfpago_aux itf = doc.itfpago_aux.Where(itf => itf.chequeID == chk.chequeID).FirstOrDefault();
                    if (itf != null)
                    {
                        chk.valor = itf.vrfpago;
                    }
                }
                if (string.IsNullOrEmpty(chk.titularID))
                {
                    // The cheque holder defaults to the document's terceroID1.
                    chk.titularID = doc.terceroID1;
                }
                if (string.IsNullOrEmpty(chk.beneficiarioID))
                {
                    // Takes the first tercero whose id equals some empresa nit. With no ordering,
                    // which one comes back when several match is not defined. The query runs again
                    // for every cheque that lacks a beneficiary.
                    string terceroID = (from ter in OC.tercero
                                        join emp in OC.empresa on ter.id equals emp.nit
                                        select ter.id).FirstOrDefault();
                    if (!string.IsNullOrEmpty(terceroID))
                    {
                        chk.beneficiarioID = terceroID;
                    }
                }
            }

            //Anular el ID que trae si ya existe
            //Jerarquia: docrelaID largo , tdr y numdocr corto
            foreach (itcontab_aux itc in doc.itcontab_aux)
            {
                // When both the short reference (tdr and numdocr) is present, it wins and the long
                // docrelaID is cleared. If either part is empty, docrelaID stays.
                if (!IsNullOrEmpty(itc.tdr) & !IsNullOrEmpty(itc.numdocr))
                {
                    itc.docrelaID = null;
                }
            }
            // Every raw statement and SaveChanges below runs in this ambient transaction. Any
            // exception before Complete rolls all of them back on dispose, including the
            // sincronizado reset.
            using (var scope = new TransactionScope())
            {
                //Poner la bandera de sincronizado de documento, por si ya fue copiado, volver a actualizarlo
                OC.Database.ExecuteSqlRaw("UPDATE dbo.documento_aux Set sincronizado=0 WHERE tipo={0} And numero={1}", docMobile.tipo, docMobile.numero);

                //Obtener ID del documento para ser borrado completamente del servidor en caso de que ya existiera
                int? documentauxID = UOW.DocumentoRepo.ObtenerDocumentoAUXID(docMobile.tipo, docMobile.numero, true);
                // Both IDs are read before any delete, so the deletes can target them by key.
                int? documentID = UOW.DocumentoRepo.ObtenerDocumentoID(docMobile.tipo, docMobile.numero, false);

                //Si es un documento que ya existe, remplazarlo completamente
                if (docMobile.EsNuevoDoc)
                {
                    // The existence check is repeated inside the transaction because the document
                    // may have arrived since the earlier check. A new document that already exists
                    // raises ConsecutiveRepeatException.
                    if (UOW.DocumentoRepo.DocumentoYaExisteEnServidor(docMobile.tipo, docMobile.numero))
                    {
                        throw new ConsecutiveRepeatException(docMobile.tipo, docMobile.numero);
                    }
                }
                else
                {
                    // A replacement is refused with LockedDocumentException once the server
                    // reports the document as processed.
                    if (UOW.DocumentoRepo.DocumentoProcesadoEnServidor(docMobile.tipo, docMobile.numero))
                    {
                        throw new LockedDocumentException(docMobile.tipo, docMobile.numero);
                    }
                }

                // The period comes from the mobile document's own fecha (year and month), not from
                // the server clock.
                if (UOW.PeriodosRepo.PeriodoCerrado(docMobile.fecha.Year, docMobile.fecha.Month))
                {
                    throw new ClosedPeriodException(docMobile.tipo, docMobile.numero);
                }


                //Si el documento no es nuevo y hay documentos en las tablas principales, eliminarlo, de lo contrario se va a duplicar cuando se copien los datos.
                if (!docMobile.EsNuevoDoc && (documentID.HasValue || documentauxID.HasValue))
                {
                    // Each ID falls back to -2 when absent, so both parameters always carry a
                    // value. The deletes for that side then use -2 as the key.
                    SqlParameter paramDocumentID = new SqlParameter("@documentID", documentID.HasValue ? documentID : -2);
                    SqlParameter paramAuxID = new SqlParameter("@documentauxID", documentauxID.HasValue ? documentauxID : -2);
                    // Order matters within each table set. Cheques are removed first through a
                    // join on itfpago, so they must go while those payment rows still exist.
                    // Payment, accounting and item lines go before the header. The same sequence
                    // is repeated for the _aux tables.
                    OC.Database.ExecuteSqlRaw($"Delete From dbo.{nameof(itart)} WHERE {nameof(itart.documentID)}=@documentID; " +
                                              $"Delete From dbo.{nameof(cheque)} From cheque INNER JOIN dbo.itfpago On cheque.{nameof(cheque.chequeID)} = {nameof(itfpago)}.{nameof(itfpago.chequeID)} WHERE {nameof(itfpago)}.{nameof(itfpago.documentID)}=@documentID; " +
                                              $"Delete From dbo.{nameof(itfpago)} WHERE {nameof(itfpago.documentID)}=@documentID; " +
                                              $"Delete From dbo.{nameof(itcontab)} WHERE {nameof(itcontab.documentID)}=@documentID; " +
                                              $"Delete From dbo.{nameof(documento)} WHERE {nameof(documento.id)}=@documentID; " +

                                              $"Delete From dbo.{nameof(itart_aux)} WHERE {nameof(itart_aux.documentID)}=@documentauxID; " +
                                              $"Delete From dbo.{nameof(cheque)} FROM cheque INNER JOIN dbo.{nameof(itfpago_aux)} On cheque.{nameof(cheque.chequeID)} = {nameof(itfpago_aux)}.{nameof(itfpago_aux.chequeID)} WHERE {nameof(itfpago_aux)}.{nameof(itfpago_aux.documentID)}=@documentauxID; " +
                                              $"Delete From dbo.{nameof(itfpago_aux)} WHERE {nameof(itfpago_aux.documentID)}=@documentauxID; " +
                                              $"Delete From dbo.{nameof(itcontab_aux)} WHERE {nameof(itcontab_aux.documentID)}=@documentauxID; " +
                                              $"Delete From dbo.{nameof(documento_aux)} WHERE {nameof(documento_aux.id)}=@documentauxID; "
                                              , paramDocumentID, paramAuxID);
                }

                if (docMobile.EsNuevoDoc)
                {
                    // The consecutive moves up by one only when the incoming number is at least
                    // the current value. With consec 100, number "100" gives 101, "95" leaves 100,
                    // and "130" still gives only 101. int.Parse throws on a non-numeric numero,
                    // which aborts the transaction.
                    OC.Database.ExecuteSqlRaw("Update dbo.tipodoc SET consec = Case When {0} >= consec Then consec+1 Else consec End  WHERE codigo={1}"
                                             ,int.Parse(doc.numero), doc.tipo);

                    // Sales and sales-order classes map to "Venta", cash receipts to "Recaudo",
                    // and anything else to "Otro".
                    string origen = ClasesComprobante.GrupoVentas.Contains(claseComprobante) | ClasesComprobante.GrupoPedidosVenta.Contains(claseComprobante)
                                            ? "Venta"
                                            : claseComprobante == ClasesComprobante.ReciboDeCaja.Codigo ? "Recaudo" : "Otro";

                    // logfecreopkt.Value throws InvalidOperationException when the mobile creation
                    // date is null. The vendor falls back to cobradorID when vendedorID is null.
                    seguimientoruta sr = new seguimientoruta
                    {
                        fechahora = doc.logfecreopkt.Value,
                        terceroID = doc.terceroID1,
                        vendedorID = doc.vendedorID ?? doc.cobradorID,
                        observacion = "",
                        tipo = doc.tipo,
                        numero = doc.numero,
                        empresaID = doc.empresaID,
                        geocoordenadarv = doc.geocoordenadas,
                        origen = origen,
                        extraruta = false
                    };
                    UOW.RutaVenRepo.UpdateTrackingRouteForVendor(sr);
                }
                // Inserts the mapped document together with its item collections. Complete must
                // follow, or disposing the scope rolls everything back.
                OC.SaveChanges();
                scope.Complete();

            }
            // The entity is returned after SaveChanges, so its store-generated key is already
            // filled in.
            return doc;
        }


        /// <summary>
        /// Same flow as the obsolete method, but with asynchronous lookups, and it leaves
        /// tipodoc.consec untouched.
        /// </summary>
        public async Task<documento_aux> CreateDocumentFromDocMobileV2(Entities.Mobile.documento docMobile)
        {
            if (OC.AppDataAccessInfo == null)
            {
                OC.SetConfigAppDataAccess(new ConfigAppDataAccess());
            }

            // The ?. makes a missing tipodoc yield null, which the following check reports as an
            // exception.
            string claseComprobante = (await UOW.TipodocRepo.GetQuery(td => td.codigo == docMobile.tipo).SingleOrDefaultAsync())?.clasedoc;
            if (string.IsNullOrEmpty(claseComprobante))
            {
                throw new Exception("No se encontró la clase de documento. Tipo documento: " + docMobile.tipo);
            }

            if (docMobile.estadolocal == EstadosDocLocales.ErrorDeComunicacion.Codigo)
            {
                // Same recomputation as in the older version: after a communication error, server
                // existence decides EsNuevoDoc.
                docMobile.EsNuevoDoc = !UOW.DocumentoRepo.DocumentoYaExisteEnServidor(docMobile.tipo, docMobile.numero);
            }

            //Creación del mappings
            IMapper mapper = GetDocumentoMapper();

            //Mapping de los datos generales
            documento_aux doc = mapper.Map<ERP.Entities.documento_aux>(docMobile);

            //Si se crean las nuevas cuentas de la ubicación del documento, buscarla si no poner en nulo
            areadatos cuentasUbicacion = await UOW.AreaDatosRepo.GetByIdAsync<int?>(doc.areadatosID);
            // If GetByIdAsync returns no areadatos, this dereference throws before anything is
            // written.
            OC.AppDataAccessInfo.CurrentTransactionEnterpriseID = cuentasUbicacion.empresaID;

            //Se añade a la colección por que después se debe crear el itfpago_aux y el itcontab_aux
            OC.documento_aux.Add(doc);
            doc.sincronizado = false;
            doc.imputado = false;
            doc.revisado = null;

            //Reglas/Propiedades adicionlaes
            if (claseComprobante == ClasesComprobante.Pedido.Codigo)
            {
                doc.imputado = true;
            }

            // Orders, sales invoices and POS invoices get the vendor's repvendID and a delivery
            // date no earlier than today.
            if (claseComprobante == ClasesComprobante.Pedido.Codigo | claseComprobante == ClasesComprobante.FacturaDeVenta.Codigo | claseComprobante == ClasesComprobante.FacturaPOS.Codigo)
            {
                //Agregar al documento el repvendedor.
                string repvendID = (await UOW.TerceroRepo.GetQuery(t => t.id == doc.vendedorID).SingleOrDefaultAsync())?.repvendID;
                doc.repvendID = repvendID;

                //Poner siempre el día actual como fecha de entrega si la fecha de entrega es menor al día actual.
                DateTime fechaHoraActual = OC.GetDateTime();
                if (doc.fechaentrega.HasValue)
                {
                    if (doc.fechaentrega.Value < fechaHoraActual.Date)
                    {
                        doc.fechaentrega = fechaHoraActual.Date;
                    }
                }
            }

            if (claseComprobante == ClasesComprobante.ReciboDeCaja.Codigo && doc.anulado == false)
            {
                ///<summary>
                ///Forzar a que los recibos de caja que no marcaron anulado se les coloque por efecto de sincronización.
                /// Se requiere por la regla de que no se deben sincronizar documentos anulados al servidor
                /// Por favor mantener en el momento que estén en producción.
                /// </summary>
                doc.anulado = true;
                doc.revisado = false;
            }

            //Validar los cheques para autocompletar ciertos datos
            foreach (cheque chk in doc.itfpago_aux.Where(itf => itf.cheque != null).Select(itf => itf.cheque).ToList())
            {
                if (chk.valor == 0)
                {
                    itfpago_aux itf = doc.itfpago_aux.Where(itf => itf.chequeID == chk.chequeID).FirstOrDefault();
                    if (itf != null)
                    {
                        chk.valor = itf.vrfpago;
                    }
                }
                if (string.IsNullOrEmpty(chk.titularID))
                {
                    chk.titularID = doc.terceroID1;
                }
                if (string.IsNullOrEmpty(chk.beneficiarioID))
                {

                    // Runs once per cheque without a beneficiary. It returns an arbitrary match if
                    // several terceros correspond to enterprises.
                    string terceroID = await (from ter in UOW.TerceroRepo.GetQuery()
                                              join emp in UOW.EmpresaRepo.GetQuery() on ter.id equals emp.nit
                                              select ter.id).FirstOrDefaultAsync();

                    if (!string.IsNullOrEmpty(terceroID))
                    {
                        chk.beneficiarioID = terceroID;
                    }
                }
            }

            //Anular el ID que trae si ya existe
            //Jerarquia: docrelaID largo , tdr y numdocr corto
            foreach (itcontab_aux itc in doc.itcontab_aux)
            {
                if (!IsNullOrEmpty(itc.tdr) & !IsNullOrEmpty(itc.numdocr))
                {
                    itc.docrelaID = null;
                }
            }
        
            // TransactionScope is created with async flow, so the scope stays ambient across the
            // awaited SaveChangesAsync even when the continuation resumes on another thread.
            using (var scope = new TransactionScope(TransactionScopeAsyncFlowOption.Enabled))
            {
                //Poner la bandera de sincronizado de documento, por si ya fue copiado, volver a actualizarlo
                OC.Database.ExecuteSqlRaw("UPDATE dbo.documento_aux Set sincronizado=0 WHERE tipo={0} And numero={1}", docMobile.tipo, docMobile.numero);

                //Obtener ID del documento para ser borrado completamente del servidor en caso de que ya existiera
                int? documentauxID = UOW.DocumentoRepo.ObtenerDocumentoAUXID(docMobile.tipo, docMobile.numero, true);
                int? documentID = UOW.DocumentoRepo.ObtenerDocumentoID(docMobile.tipo, docMobile.numero, false);

                //Si es un documento que ya existe, remplazarlo completamente
                if (docMobile.EsNuevoDoc)
                {
                    // The duplicate check runs again inside the scope, as in the synchronous
                    // method.
                    if (UOW.DocumentoRepo.DocumentoYaExisteEnServidor(docMobile.tipo, docMobile.numero))
                    {
                        throw new ConsecutiveRepeatException(docMobile.tipo, docMobile.numero);
                    }
                }
                else
                {
                    if (UOW.DocumentoRepo.DocumentoProcesadoEnServidor(docMobile.tipo, docMobile.numero))
                    {
                        throw new LockedDocumentException(docMobile.tipo, docMobile.numero);
                    }
                }

                // A closed period for the document's own month rejects both new and replacement
                // documents.
                if (UOW.PeriodosRepo.PeriodoCerrado(docMobile.fecha.Year, docMobile.fecha.Month))
                {
                    throw new ClosedPeriodException(docMobile.tipo, docMobile.numero);
                }


                //Si el documento no es nuevo y hay documentos en las tablas principales, eliminarlo, de lo contrario se va a duplicar cuando se copien los datos.
                if (!docMobile.EsNuevoDoc && (documentID.HasValue || documentauxID.HasValue))
                {
                    // Each missing ID falls back to -2, the same as in the older method.
                    SqlParameter paramDocumentID = new SqlParameter("@documentID", documentID.HasValue ? documentID : -2);
                    SqlParameter paramAuxID = new SqlParameter("@documentauxID", documentauxID.HasValue ? documentauxID : -2);
                    // Same delete order as the older method (cheques, payments, accounting lines,
                    // items, header, then the _aux set), written without the dbo prefix.
                    OC.Database.ExecuteSqlRaw($"Delete From {nameof(itart)} WHERE {nameof(itart.documentID)}=@documentID; " +
                                              $"Delete From {nameof(cheque)} From cheque INNER JOIN dbo.itfpago On cheque.{nameof(cheque.chequeID)} = {nameof(itfpago)}.{nameof(itfpago.chequeID)} WHERE {nameof(itfpago.documentID)}=@documentID; " +
                                              $"Delete From {nameof(itfpago)} WHERE {nameof(itfpago.documentID)}=@documentID; " +
                                              $"Delete From {nameof(itcontab)} WHERE {nameof(itcontab.documentID)}=@documentID; " +
                                              $"Delete From {nameof(documento)} WHERE {nameof(documento.id)}=@documentID; " +

                                              $"Delete From {nameof(itart_aux)} WHERE {nameof(itart_aux.documentID)}=@documentauxID; " +
                                              $"Delete From {nameof(cheque)} FROM cheque INNER JOIN dbo.{nameof(itfpago_aux)} On cheque.{nameof(cheque.chequeID)} = {nameof(itfpago_aux)}.{nameof(itfpago_aux.chequeID)} WHERE {nameof(itfpago_aux.documentID)}=@documentauxID; " +
                                              $"Delete From {nameof(itfpago_aux)} WHERE {nameof(itfpago_aux.documentID)}=@documentauxID; " +
                                              $"Delete From {nameof(itcontab_aux)} WHERE {nameof(itcontab_aux.documentID)}=@documentauxID; " +
                                              $"Delete From {nameof(documento_aux)} WHERE {nameof(documento_aux.id)}=@documentauxID; "
                                              , paramDocumentID, paramAuxID);
                }

                // Only route tracking runs for new documents here. The consecutive is not
                // advanced.
                if (docMobile.EsNuevoDoc)
                {
                    string origen = ClasesComprobante.GrupoVentas.Contains(claseComprobante) | ClasesComprobante.GrupoPedidosVenta.Contains(claseComprobante)
                                            ? "Venta"
                                            : claseComprobante == ClasesComprobante.ReciboDeCaja.Codigo ? "Recaudo" : "Otro";

                    seguimientoruta sr = new seguimientoruta
                    {
                        fechahora = doc.logfecreopkt.Value,
                        terceroID = doc.terceroID1,
                        vendedorID = doc.vendedorID ?? doc.cobradorID,
                        observacion = "",
                        tipo = doc.tipo,
                        numero = doc.numero,
                        empresaID = doc.empresaID,
                        geocoordenadarv = doc.geocoordenadas,
                        origen = origen,
                        extraruta = false
                    };
                    UOW.RutaVenRepo.UpdateTrackingRouteForVendor(sr);
                }
                // SaveChangesAsync runs inside the async-flow scope, so it joins the same
                // transaction as the raw SQL above.
                await OC.SaveChangesAsync();
                // Without Complete, disposing the scope rolls back the deletes and the
                // sincronizado update.
                scope.Complete();

            }
            return doc;
        }

        /// <summary>
        /// Returns the saved refarchivo's id after a successful add. It returns -1 when the related
        /// document is missing, the upload fails, the operation is canceled or unknown, or the file
        /// to remove is not found.
        /// </summary>
        public async Task<int> CreateFileReferenceFromMobile(Entities.Mobile.refarchivo refarchivoMobile, BlobStorageSalesforce blobStorageSalesforceService)
        {
            if (OC.AppDataAccessInfo == null)
            {
                OC.SetConfigAppDataAccess(new ConfigAppDataAccess());
            }
            int refarchivoID = -1;

            // Early returns leave the transaction uncommitted, so disposing it rolls it back. The
            // blob upload happens before the database save and is outside this transaction.
            using (var tran = OC.Database.BeginTransaction())
            {
                int? docID = UOW.DocumentoRepo.ObtenerDocumentoID(refarchivoMobile.reladoctipo, refarchivoMobile.reladocnumero, false);
                // Attachments are only accepted for documents already in the main documento table.
                if (!docID.HasValue) { return refarchivoID; }

                refarchivo refarchivo = new refarchivo
                {
                    nombre = refarchivoMobile.nombre,
                    categoria = refarchivoMobile.categoria,
                    tamano = refarchivoMobile.tamano,
                    tipo = refarchivoMobile.tipo,
                    uri = refarchivoMobile.uri,
                    uriesabsoluto = refarchivoMobile.uriesabsoluto

                };

                // The suffix is the number of attachments already linked to the document plus one.
                // With two existing attachments, the name gets "-3".
                int stampCount = await UOW.RefArchivoAdjuntoRepo.
                                                GetQuery(ra => ra.filarelacionadaID == docID.Value).
                                                CountAsync() + 1;

                refarchivo.nombre += $"-{stampCount}";
                // The mobile object also gets the suffix, so the name used for the upload matches
                // the stored record.
                refarchivoMobile.nombre += $"-{stampCount}";

                // System.Text.Json reads a byte[] from a base64 JSON string, so miniatura is
                // expected in that form.
                byte[] documentSerialized =
                                        JsonSerializer.Deserialize<byte[]>(refarchivoMobile.miniatura);

                // Split('/')[0] keeps the text before the first slash: "PDF/documento_firmado"
                // becomes "PDF". A value with no slash is kept whole.
                string categoryNoTag = refarchivo.categoria.Split('/')[0]; // A veces refarchivo.categoria llega con Tag, Ej. "PDF/documento_firmado"

                (bool successfulUpload, string urlBlob) =
                                                await blobStorageSalesforceService.UploadFile(refarchivoMobile, documentSerialized, categoryNoTag);
                // A failed upload returns -1 before any record is created.
                if (!successfulUpload)
                {
                    return -1;
                }

                // The stored location always becomes the absolute blob URL, whatever uri the
                // client sent.
                refarchivo.uri = urlBlob;
                refarchivo.uriesabsoluto = true;

                switch (refarchivoMobile.operacion)
                {
                    case (int)DocStateWithFile.WasUpdated:
                        // The new file record is linked through the navigation property, so the
                        // attachment row gets its refarchivoID when the unit of work saves.
                        UOW.RefArchivoRepo.Add(refarchivo);

                        refarchivoadjunto refarchivoadjunto = new refarchivoadjunto
                        {
                            nombretablarelacionada = "documento",
                            refarchivo = refarchivo,
                            filarelacionadaID = docID.Value
                        };

                        UOW.RefArchivoAdjuntoRepo.Add(refarchivoadjunto);
                        break;

                    case (int)DocStateWithFile.WasCanceled:
                        // A canceled operation returns -1 without saving, even though the file has
                        // already been uploaded.
                        return refarchivoID;

                    case (int)DocStateWithFile.WasRemoved:
                        // Removal looks up the existing record by the id the client sends. It
                        // deletes the attachment links before the file record itself.
                        refarchivo refarchivoToDelete = UOW.RefArchivoRepo.GetById(refarchivoMobile.id);
                        if (refarchivoToDelete == null) { return refarchivoID; }

                        var listRefarchivoAdjunto = UOW.RefArchivoAdjuntoRepo
                                                            .GetQuery(rad => rad.refarchivoID == refarchivoToDelete.id);
                        // GetQuery yields a query rather than a materialised list, and Remove
                        // receives that query directly.
                        if (listRefarchivoAdjunto == null) { return refarchivoID; }

                        UOW.RefArchivoAdjuntoRepo.Remove(listRefarchivoAdjunto);
                        UOW.RefArchivoRepo.Remove(refarchivoToDelete);
                        break;

                    default:
                        return refarchivoID;
                }


                // Esta marca será fundamental para la reconsolidación de adjuntos de documentos
                documento doc = await UOW.DocumentoRepo.GetByIdAsync(docID);

                if (doc != null)
                {
                    // Sets the flag after every add or remove. A document deleted in the meantime
                    // is skipped silently.
                    doc.estadoadicional = (int)DocAdditionalStates.WithAttachmentsNonDownloaded;
                }

                // All changes are saved before the commit, and refarchivo.id is read only after
                // the save has filled it in.
                await UOW.SaveAsync();

                refarchivoID = refarchivo.id;
                tran.Commit();
            }


            return refarchivoID;
        }
    }
}
