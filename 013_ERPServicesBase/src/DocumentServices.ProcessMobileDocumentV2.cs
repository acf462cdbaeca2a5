/*
 * Takes a document submitted from a mobile device and either re-runs server work on an electronic
 * invoice that already exists, or maps the payload into a server `documento` and saves it. The
 * document type's class and the device's `estadolocal` pick the path. Receipts first resolve their
 * related-document references, and the mapped entity then gets default flags, a clamped delivery
 * date, electronic-status history and cheque defaults. Saving happens inside one transaction that
 * locks the type's consecutive and any existing row, checks for conflicts, deletes an older
 * version and saves the new one. For electronic invoices, processes are created before the commit
 * and only executed, and the document issued, after the commit.
 */
using AutoMapper;
using Fennetix.Common.Data.Core;
using Fennetix.Common.Data.Core.Pagination;
using Fennetix.Common.Serialization;
using Fennetix.Common.Synchronization;
using Fennetix.EDocuments.Constants;
using Fennetix.EDocuments.Entities.Client;
using ERP.Common;
using ERP.Common.Data;
using ERP.Constants;
using ERP.Core;
using ERP.Core.CommandsServer;
using ERP.Core.CommandsServer.Commands;
using ERP.Core.CommandsServer.Results.Imputable;
using ERP.Core.CommandsServer.Results.TradeDocument;
using ERP.Core.DatosExtra;
using ERP.Core.EDocuments;
using ERP.Core.Exceptions;
using ERP.Core.Mobile;
using ERP.Core.Mobile.Exceptions;
using ERP.Core.Providers;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Imputable;
using ERP.Entities.Mobile;
using ERP.Lic;
using ERP.Services.Base;
using ERP.Services.Receivables;
using ERP.Services.Util;
using ERP.Services.Util.Dto.Imputted;
using ERP.Services.Util.EDocuments.Depreceated;
using ERP.Util;
using ERP.Util.Helpers;
using ERP.Util.WorkFlow;
using Pritetra.WelneDor;
using ERPCore = ERP.Core.WorkFlowHelper;
using ContaCommands = ERP.Core.CommandsServer.Commands.ContabilizadorCommands;
using InvCommands = ERP.Core.CommandsServer.Commands.InvProcessor;
using InvResults = ERP.Core.CommandsServer.Results.Inventario;
using Invoice.Integration.Dto;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using GalviRia.Common.Printing.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using ERP.DAL.Core.ERPShard;
using ERP.Services.Util.JMessagesEmit;
using ERP.Services.Util.Mobile.Imputables;
using ERP.Services.Util.Mobile.Journal;
using ERP.Services.Util.Mobile.Vendors;
using ERP.Services.Util.Mobile.Imputed;
using ERP.Services.Util.Rules;
using ERP.Entities.Dtos;
using ERP.Services.Util.TradeDocument;
using QRCoder;
using ERP.Services.Electronic;
using ERP.Constants.Predicates;
using Fennetix.EDocuments.Entities.Client.Dtos;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using ERP.DAL.EBEntities;
using cheque = ERP.Entities.cheque;
using seguimientoruta = ERP.Entities.seguimientoruta;

namespace ERP.Services.Base
{
    public partial class DocumentServices : UserBasedService
    {
        /// <summary>
        /// Returns the saved entity, or whatever `IssueElectronicDocument` returns on the
        /// electronic-invoice paths. Validation and conflict failures surface as exceptions,
        /// leaving nothing committed.
        /// </summary>
        public async Task<ERP.Entities.documento> ProcessMobileDocumentV2(ERP.Entities.Mobile.documento docMobile)
        {
            // `SingleOrDefault` yields null when no type has this code, and that falls into the
            // exception below; it throws if two types share the code.
            var tipoDoc = OC.tipodoc.Where(td => td.codigo == docMobile.tipo)
                                    .Select(td => new { td.clasedoc, td.eselectronica })
                                    .SingleOrDefault();

            var claseDoc = tipoDoc?.clasedoc;

            if (string.IsNullOrEmpty(claseDoc))
            {
                throw new Exception($"No se encontró la clase de documento. Tipo documento: {docMobile.tipo}");
            }

            // True only for sale or POS invoice classes whose type is flagged electronic; a null
            // `eselectronica` counts as false.
            var esDocFe = (claseDoc == ClasesComprobante.FacturaDeVenta.Codigo || claseDoc == ClasesComprobante.FacturaPOS.Codigo) && tipoDoc.eselectronica.GetValueOrDefault();

            // After a communication error the device cannot know whether the server stored the
            // document, so `EsNuevoDoc` is decided here by the server's own existence check and
            // steers the checks inside the transaction.
            if (docMobile.estadolocal == EstadosDocLocales.ErrorDeComunicacion.Codigo)
            {
                docMobile.EsNuevoDoc = !UOW.DocumentoRepo.DocumentoYaExisteEnServidor(docMobile.tipo, docMobile.numero);

            }
            else if (esDocFe && docMobile.estadolocal == EstadosDocLocales.NoProcesadoEnServidor.Codigo)
            {
                // Retry path: the server already holds this invoice, so the mobile payload is not
                // mapped or saved again.
                var docID = UOW.DocumentoRepo.ObtenerDocumentoID(docMobile.tipo, docMobile.numero);

                if (!docID.HasValue)
                {
                    throw new InvalidOperationException($"El documento {docMobile.tipo}-{docMobile.numero} no fue encontrado en el servidor. No es posible procesarlo");
                }

                // Loads the processes whose JSON `parametros` carry this document's `DocumentoID`,
                // then runs them before issuing, the same order used after a fresh save.
                var procesosExistentes = OC.proceso.FromSqlRaw("SELECT p.* FROM dbo.proceso p CROSS APPLY OPENJSON(p.parametros) WITH(DocumentoID int) t WHERE t.documentoID={0}", docID).ToList();

                await ProcessDocument(procesosExistentes, docID.Value, docMobile.tipo, docMobile.numero);

                var docEmitido = await IssueElectronicDocument(docID.Value, docMobile.tipo, docMobile.numero);

                return docEmitido;

            }
            else if (esDocFe && docMobile.estadolocal == EstadosDocLocales.NoEmitidoElectronicamente.Codigo)
            {
                // Processing already completed for this invoice; only the electronic issuance is
                // retried.
                var docID = UOW.DocumentoRepo.ObtenerDocumentoID(docMobile.tipo, docMobile.numero);
                                
                if (!docID.HasValue)
                {
                    throw new InvalidOperationException($"El documento {docMobile.tipo}-{docMobile.numero} no fue encontrado en el servidor. No es posible procesarlo");
                }

                var docEmitido = await IssueElectronicDocument(docID.Value, docMobile.tipo, docMobile.numero);

                return docEmitido;
            }

            if (claseDoc == ClasesComprobante.ReciboDeCaja.Codigo)
            {
                // Builds type+number keys for the server lookup, e.g. `tdr` "RC" and `numdocr`
                // "15" give "RC15"; the per-line match below compares type and number separately.
                var tdrNumDocRItcontabs = docMobile.itcontabs
                                                .Where(itc => !string.IsNullOrEmpty(itc.tdr) && !string.IsNullOrEmpty(itc.numdocr))
                                                .Select(itc => $"{itc.tdr}{itc.numdocr}")
                                                .ToList();

                var tdrNumDocRServidor = OC.documento
                                            .Where(d => tdrNumDocRItcontabs.Contains(d.tipo + d.numero))
                                            .Select(d => new { d.tipo, d.numero, d.id }).ToList();

                foreach (var itc in docMobile.itcontabs)
                {
                    if (!string.IsNullOrEmpty(itc.tdr) && !string.IsNullOrEmpty(itc.numdocr))
                    {
                        // `SingleOrDefault` throws if two server rows match the same type and
                        // number.
                        var docr = tdrNumDocRServidor.Where(dr => dr.tipo == itc.tdr && dr.numero == itc.numdocr).SingleOrDefault();

                        if (docr == null)
                        {
                            // Any unresolved reference aborts before the mapped entity is added to
                            // the context.
                            throw new ValidationException($"No se encontró un documento en el servidor que coincida con {itc.tdr}-{itc.numdocr}");
                        }

                        itc.docrelaID = docr?.id;
                    }
                }

            }

            var maper = GetDocumentoMapperV2();
            // The receipt lines' `docrelaID` values set above are carried into the mapped entity.
            ERP.Entities.documento doc = maper.Map<ERP.Entities.documento>(docMobile);

            // Added to the context before the flags below are set; because the entity is tracked,
            // those later changes are still saved.
            OC.documento.Add(doc);

            doc.sincronizado = false;
            doc.imputado = false;
            doc.revisado = null;
            doc.estadoproceso = (short)EstadoProceso.Pendiente;

            if (claseDoc == ClasesComprobante.Pedido.Codigo)
            {
                // Orders are stored as already imputed, unlike every other class, which starts
                // unimputed.
                doc.imputado = true;
            }

            if (claseDoc == ClasesComprobante.Pedido.Codigo | claseDoc == ClasesComprobante.FacturaDeVenta.Codigo | claseDoc == ClasesComprobante.FacturaPOS.Codigo)
            {
                // The sales representative comes from the seller's `tercero` row; if no row
                // matches, `repvendID` becomes null.
                var repvendID = OC.tercero.Where(t => t.id == doc.vendedorID)
                                        .Select(t => t.repvendID)
                                        .SingleOrDefault();

                doc.repvendID = repvendID;

                var fechaMovil = OC.GetDateTime();

                if(doc.fechaentrega != null)
                {
                    // A delivery date in the past is moved to today's midnight, e.g. yesterday
                    // 15:00 becomes today 00:00, while any time later today is kept.
                    if(doc.fechaentrega < fechaMovil.Date)
                    {
                        doc.fechaentrega = fechaMovil.Date;
                    }
                } 
            }

            if (tipoDoc.eselectronica.GetValueOrDefault())
            {
                doc.estadofe = (short)EstadoFE.PreparadoParaEnviar;

                // The status-history row is linked through the navigation property, so it is saved
                // with the document and gets its id.
                itestadofe hEstado = new()
                {
                    documento = doc,
                    fechahora = OC.GetDateTime(),
                    estadofe = doc.estadofe
                };

                OC.itestadofe.Add(hEstado);
            }

            if (claseDoc == ClasesComprobante.ReciboDeCaja.Codigo && doc.anulado == false)
            {
                doc.anulado = true; //En el movil se preparan los Recibos de Caja como validos en todos los casos. Para mandar a hacer el reverso.
                doc.revisado = false; //La necesito en el servidor. se agrega una bandera para que invocado por la fecha y la bodega no salgan estos documentos
            }


            // Fills missing cheque data from the document before saving.
            List<cheque> cheques = doc.itfpagos.Where(itf => itf.cheque != null).Select(itf => itf.cheque).ToList();

            foreach (var chk in cheques)
            {
                if (chk.valor == 0)
                {
                    // A zero amount is copied from the payment line carrying the same `chequeID`;
                    // if no line matches, it stays 0.
                    var td = doc.itfpagos.Where(itf => itf.chequeID != null && itf.chequeID == chk.chequeID).FirstOrDefault();

                    if (td != null)
                    {
                        chk.valor = td.vrfpago;
                    }
                }

                if (string.IsNullOrEmpty(chk.titularID))
                {
                    // A cheque without a holder defaults to the document's first `tercero`.
                    chk.titularID = doc.terceroID1;
                }

                if (string.IsNullOrEmpty(chk.beneficiarioID))
                {
                    // Takes the first `tercero` whose id equals a company NIT, with no ordering.
                    // The query runs once for each cheque lacking a beneficiary.
                    var joinEmpresa = OC.tercero
                           .Join(OC.empresa,
                                ter => ter.id,
                                emp => emp.nit,
                                (ter, emp) => ter.id)
                           .FirstOrDefault();

                    if(!string.IsNullOrEmpty(joinEmpresa))
                    {
                        chk.beneficiarioID = joinEmpresa;
                    }
                }
            }

            #region Proceso de versionado de documentos altamente concurrentes

            //Todas las confirmaciones UOW.BulkSaveChanges quedan incluidas en la transacción que confirma OC.Database.CurrentTransaction.


            using (var ts = OC.Database.BeginTransaction())
            {
                //Apartar consecutivo
                OC.Database.ExecuteSqlRaw("UPDATE dbo.tipodoc SET consec = consec WHERE codigo={0}", doc.tipo);

                //Apartar documento.
                OC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET sincronizado=sincronizado WHERE tipo={0} And numero={1}", docMobile.tipo, docMobile.numero);
                // The two no-op updates above take row locks on the type's consecutive and on any
                // existing document with this type and number, so a concurrent submission of the
                // same document waits until this transaction ends. The ID is read only after those
                // locks are held.
                var docServID = UOW.DocumentoRepo.ObtenerDocumentoID(docMobile.tipo, docMobile.numero, false);
                // A new document must not exist yet, or its number was already taken. A
                // replacement is refused once the server has processed or electronically issued
                // the stored copy.
                if (docMobile.EsNuevoDoc)
                {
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

                    if (UOW.DocumentoRepo.DocumentoEmitidoElectronicamente(docMobile.tipo, docMobile.numero))
                    {
                        throw new ElectronicDocumentAlreadyIssuedException(docMobile.tipo, docMobile.numero);
                    }
                }

                // The accounting period is taken from the mobile document's date, not from the
                // server clock.
                if (UOW.PeriodosRepo.PeriodoCerrado(docMobile.fecha.Year, docMobile.fecha.Month))
                {
                    throw new ClosedPeriodException(docMobile.tipo, docMobile.numero);
                }

                if (!docMobile.EsNuevoDoc && docServID != null) //Se necesita borrarlo (puede que no se pueda recuperar el deleted en razón al lock)
                {
                    var paramDocumentoID = new Microsoft.Data.SqlClient.SqlParameter("@documentID", docServID != null ? docServID : -2);
                    // Dependent rows are deleted before the `documento` row itself, in the same
                    // transaction, so a later failure restores the old version.
                    OC.Database.ExecuteSqlRaw(@"DELETE p FROM dbo.proceso p CROSS APPLY OPENJSON(p.parametros) WITH(DocumentoID int) t WHERE t.documentoID=@documentID;
                                                   Delete From dbo.itart WHERE documentID=@documentID;
                                                   Delete From dbo.cheque From cheque INNER JOIN dbo.itfpago On cheque.chequeID = itfpago.chequeID WHERE itfpago.documentID=@documentID; 
                                                   Delete From dbo.itfpago WHERE documentID=@documentID; 
                                                   Delete From dbo.itcontab WHERE documentID=@documentID;
                                                   Delete From dbo.itinvent WHERE documentID=@documentID; 
                                                   Delete From dbo.documento WHERE id=@documentID; ", paramDocumentoID);
                }

                if (docMobile.EsNuevoDoc)
                {
                    // Advances the consecutive only when this number reaches it, e.g. consec 120
                    // with number 120 becomes 121, while number 118 leaves it at 120. `int.Parse`
                    // throws on a non-numeric number, and disposing the uncommitted transaction
                    // then rolls back the work.
                    OC.Database.ExecuteSqlRaw("Update dbo.tipodoc SET consec = Case When {0} >= consec Then consec+1 Else consec End  WHERE codigo={1}", int.Parse(doc.numero), doc.tipo);
                    // Sales and sales-order classes are tagged "Venta", receipts "Recaudo", and
                    // everything else "Otro".
                    var origen = ClasesComprobante.GrupoVentas.Contains(claseDoc) | ClasesComprobante.GrupoPedidosVenta.Contains(claseDoc) ? "Venta" : claseDoc == ClasesComprobante.ReciboDeCaja.Codigo ? "Recaudo" : "Otro";

                    // `logfecreopkt.Value` throws if the creation timestamp is missing. The seller
                    // falls back to the collector for receipts without a seller.
                    seguimientoruta RutaV = new()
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

                    // Route tracking is recorded only for new documents, so resubmitted
                    // replacements do not add a second entry.
                    UOW.RutaVenRepo.UpdateTrackingRouteForVendor(RutaV);
                }

                // Every document saved through this path is approved immediately and marked as
                // received on the server.
                OC.ChangeStatusDocument(doc,
                        EstadoDocumento.Aprobado,
                        OC.CurrentUser);

                var estadoFluDoc = EstadosFludoc.RecibidoEnServidor.Codigo;

                doc.estadofludoc = estadoFluDoc;
                doc.fechafludoc = OC.GetDateTime();

                List<proceso> procesos = null;

                if (esDocFe)
                {
                    // Electronic invoices skip the pending-process state used for other documents
                    // because their processing is driven by the processes built here.
                    doc.sincronizado = true;
                    doc.revisado = null;
                    doc.estadoproceso = (short)EstadoProceso.NoAplica;

                    //#CHC013. Los procesos se generan aquí y se ejecutan al final, luego de confirmar la transacción.
                    procesos = new List<proceso>();

                    var config = ERP.Core.DatosExtra.DatosExtraHelper.GetConfigurationForCreateFacturaVentaDocumentProcess(doc.tipo, doc.numero);

                    // Inventory availability is not checked for these processes.
                    config.ValidarExistenciaInventario = false;

                    var procesoV = ProcessTaskManager.CreateProcessBussines(config, OC.CurrentUser);

                    procesos.Add(procesoV);

                    // Saves the document together with the `procesos` list inside the open
                    // transaction; the processes are executed only after the commit.
                    await new DocSaveManager(UOW, doc).SaveDocumentAsync(true, default(TipoConsecNuevoDoc), false, false, procesos);
                }
                else
                {
                    // Each item line is set active with no pending process. Lines of sales
                    // invoices, POS invoices, sales debit notes and warehouse transfers are
                    // flagged as still missing cost versioning.
                    foreach (var itA in doc.itarts)
                    {
                        itA.estado = 1;
                        itA.estadoproceso = (short)EstadoProceso.NoAplica;

                        if (claseDoc == ClasesComprobante.FacturaDeVenta.Codigo |
                            claseDoc == ClasesComprobante.FacturaPOS.Codigo |
                            claseDoc == ClasesComprobante.NotaDebitoVenta.Codigo |
                            claseDoc == ClasesComprobante.TrasladoEntreBodegas.Codigo)
                        {
                            itA.costerror = (short)CodigoErrorCosto.FaltanMovimientosPorVersionar;
                        }
                    }

                    // Bulk save runs inside the open transaction, so the commit below confirms it
                    // together with the raw SQL above.
                    UOW.BulkSaveChanges();

                }

                // From here on the saved document persists even if processing or issuance below
                // fails; the retry branches at the top of the method handle that state.
                ts.Commit();

                //#CHC013. Se realiza el procesamiento y luego se emite el documento.
                if (esDocFe)
                {
                    // Same process-then-issue order as the `NoProcesadoEnServidor` retry path, now
                    // using the new server id.
                    await ProcessDocument(procesos, doc.id, doc.tipo, doc.numero);
                    return await IssueElectronicDocument(doc.id, doc.tipo, doc.numero);
                }

                // Non-electronic documents return the tracked entity, whose `id` has been filled
                // in by the save.
                return doc;
            }

            #endregion

        }
    }
}
