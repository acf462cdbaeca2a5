/*
 * Turns a document received from the mobile app into a server `documento`. It fills in
 * related-document links, defaults and cheque data, then saves everything inside one database
 * transaction. Before it writes, it locks the document type and any existing row, checks for
 * duplicate numbers, locked documents and closed periods, and replaces any earlier server copy of
 * the same type and number. Line and cheque data are saved first. The accounting-line relations
 * and tax rows are added afterwards, because they need the ids from that save. Any exception
 * before the commit leaves nothing saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Fennetix.Common.Core;
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.Serialization;
using ERP.Constants;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.Dtos;
using ERP.Sales;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ERP.Core;
using ERP.Core.Exceptions;
using ERP.Core.Mobile.Exceptions;
using MobileEntities = ERP.Entities.Mobile;
#pragma warning disable 618

namespace ERP.Services.Base
{
    public partial class DocumentServices : UserBasedService
    {
        public async Task<documento> CreateDocumentAsync(MobileEntities.documento docMobile)
        {
            SalesCompanySettings sc = new SalesCompanySettings(UOW);
            if (OC.AppDataAccessInfo == null) OC.SetConfigAppDataAccess(new ConfigAppDataAccess());

            // Reads the class and the electronic flag in one query. `SingleOrDefault` throws if
            // more than one type shares the code; an unknown code gives null and is rejected on
            // the next lines.
            var tipoDocRepo = OC.tipodoc.Where(td => td.codigo == docMobile.tipo).Select(td => new { td.clasedoc, td.eselectronica }).SingleOrDefault();
            var claseDoc = tipoDocRepo?.clasedoc;
            if (string.IsNullOrEmpty(claseDoc)) throw new Exception("No se encontró la clase de documento. Tipo documento: " + docMobile.tipo);
            // After a communication error the server may already hold this document. `EsNuevoDoc`
            // is recomputed so the retry replaces the existing copy instead of failing on a
            // repeated number.
            if (docMobile.estadolocal == EstadosDocLocales.ErrorDeComunicacion.Codigo)
                docMobile.EsNuevoDoc = !UOW.DocumentoRepo.DocumentoYaExisteEnServidor(docMobile.tipo, docMobile.numero);

            if (claseDoc == ClasesComprobante.ReciboDeCaja.Codigo)
            {
                // Each related document is identified by type plus number joined as one string,
                // for example "RC" and "15" give "RC15". This lets a single query fetch all
                // candidates.
                List<string> TdrNumDocRItcontabs = docMobile.itcontabs.Where(itc => !string.IsNullOrEmpty(itc.tdr) & !string.IsNullOrEmpty(itc.numdocr)).Select(itc => itc.tdr + itc.numdocr).ToList();

                var docRelas = OC.documento.Where(d => TdrNumDocRItcontabs.Contains(d.tipo + d.numero)).Select(d => new { d.tipo, d.numero, d.id }).ToList();

                foreach (MobileEntities.itcontab itc in docMobile.itcontabs)
                {
                    if (!string.IsNullOrEmpty(itc.tdr) & !string.IsNullOrEmpty(itc.numdocr))
                    {
                        // The concatenated filter can match pairs that split differently, such as
                        // "A"+"B1" and "AB"+"1". This separate comparison keeps only exact
                        // matches. `SingleOrDefault` throws if two documents share the same type
                        // and number.
                        var dr = docRelas.Where(dr => dr.tipo == itc.tdr && dr.numero == itc.numdocr).SingleOrDefault();
                        if (dr == null)
                            throw new ValidationException("No se encontró un documento en el servidor que coincida con " + itc.tdr + "-" + itc.numdocr);
                        itc.docrelaID = dr?.id;
                    }
                }
            }

            IMapper map = GetDocumentoMapperV2();

            // The mapped entity carries its child collections (`itarts`, `itfpagos`, `itcontabs`),
            // which are read and saved below.
            documento doc = map.Map<documento>(docMobile);

            if (sc.PreguntarPreConIVACotizacion.Value && claseDoc == ClasesComprobante.Cotizacion.Codigo)
                doc.preconiva = docMobile.tipodoc.preconiva;

            // `areadatosID` decides which enterprise the transaction is attributed to.
            var info = OC.areadatos.Where(t => t.id == doc.areadatosID).SingleOrDefault();
            OC.AppDataAccessInfo.CurrentTransactionEnterpriseID = info.empresaID;

            // The document is only tracked here; nothing is written until the `BulkSaveChanges`
            // calls inside the transaction.
            OC.documento.Add(doc);

            doc.sincronizado = false;
            doc.imputado = false;
            doc.revisado = null;
            doc.estadoproceso = (short)EstadoProceso.PendienteValidacionYActualizacion;

            if (claseDoc == ClasesComprobante.Pedido.Codigo) doc.imputado = true;
            if (claseDoc == ClasesComprobante.Pedido.Codigo | claseDoc == ClasesComprobante.FacturaDeVenta.Codigo | claseDoc == ClasesComprobante.FacturaPOS.Codigo | claseDoc == ClasesComprobante.DevolucionesEnVenta.Codigo)
            {
                // The seller's `repvendID` is copied from the `tercero` row named by `vendedorID`.
                // A missing seller gives null.
                string VendedorId = OC.tercero.Where(t => t.id == doc.vendedorID).Select(t => t.repvendID).SingleOrDefault();
#pragma warning disable 618
                doc.repvendID = VendedorId;
#pragma warning restore 618
                DateTime dateTimeNow = OC.GetDateTime();
                // A delivery date in the past is moved to today. For example, a delivery date of
                // yesterday becomes today's date, with no time part.
                if (doc.fechaentrega != null && doc.fechaentrega.Value < dateTimeNow.Date)
                    doc.fechaentrega = dateTimeNow.Date;
            }

            if (tipoDocRepo.eselectronica == true)
            {
                doc.estadofe = (short)EstadoDocumentoElectronico.PreparadoParaEnviar;
                // A history row records the initial electronic state together with the time it was
                // set.
                var itestadofe = new itestadofe
                {
                    documento = doc,
                    fechahora = OC.GetDateTime(),
                    estadofe = doc.estadofe,
                };
                OC.itestadofe.Add(itestadofe);
            }

            // Every cash receipt that is not already annulled is stored as annulled, with
            // `revisado` set to false.
            if (claseDoc == ClasesComprobante.ReciboDeCaja.Codigo && !doc.anulado)
            {
                doc.anulado = true;
                doc.revisado = false;
            }

            var chqsDoc = doc.itfpagos.Where(itf => itf.cheque != null).Select(itf => itf.cheque).ToList();

            foreach (cheque chk in chqsDoc)
            {
                // A zero cheque amount is taken from the first payment line pointing to the same
                // cheque.
                if (chk.valor == 0)
                {
                    var pm = doc.itfpagos.Where(itf => itf.chequeID == chk.chequeID).FirstOrDefault();
                    if (pm != null) chk.valor = pm.vrfpago;
                }
                if (string.IsNullOrEmpty(chk.titularID))
                {
                    chk.titularID = doc.terceroID1;
                }
                if (string.IsNullOrEmpty(chk.beneficiarioID))
                {
                    // The default beneficiary is the first `tercero` whose id equals a company
                    // `nit`. This query runs once for each cheque that has no beneficiary.
                    string benefId = OC.tercero.Join(OC.empresa, ter => ter.id, emp => emp.nit, (ter, emp) => ter.id).FirstOrDefault();
                    if (!string.IsNullOrEmpty(benefId)) chk.beneficiarioID = benefId;
                }
            }

            using var trans = OC.Database.BeginTransaction();

            //Bloqueo de consecutivo
            OC.Database.ExecuteSqlRaw("UPDATE dbo.tipodoc SET consec = consec WHERE codigo={0}", doc.tipo);
            // This no-op update places a lock on an existing row with the same type and number, so
            // a concurrent upload of that number waits until this transaction ends. `docID` is
            // read after the lock is taken.
            OC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET sincronizado=sincronizado WHERE tipo={0} And numero={1}", docMobile.tipo, docMobile.numero);
            int? docID = UOW.DocumentoRepo.ObtenerDocumentoID(docMobile.tipo, docMobile.numero);
            // A new document must not exist yet. A resent document must not have been processed on
            // the server yet.
            if (docMobile.EsNuevoDoc is true)
            {
                if (UOW.DocumentoRepo.DocumentoYaExisteEnServidor(docMobile.tipo, docMobile.numero))
                    throw new ConsecutiveRepeatException(docMobile.tipo, docMobile.numero);
            }
            else if (UOW.DocumentoRepo.DocumentoProcesadoEnServidor(docMobile.tipo, docMobile.numero))
                throw new LockedDocumentException(docMobile.tipo, docMobile.numero);

            if (UOW.PeriodosRepo.PeriodoCerrado(docMobile.fecha.Year, docMobile.fecha.Month))
                throw new ClosedPeriodException(docMobile.tipo, docMobile.numero);

            if (docMobile.EsNuevoDoc is false && docID.HasValue)
            {
                // The previous copy and all its detail rows are deleted by id, and the mapped
                // document is then inserted fresh under a new id.
                SqlParameter pDoc = new SqlParameter() { ParameterName = "@documentID", Value = docID.HasValue ? docID : -2 };
                //Borrado de detalles
                OC.Database.ExecuteSqlRaw("Delete From dbo.itart WHERE documentID=@documentID;" +
                                          "Delete From dbo.cheque From cheque INNER JOIN dbo.itfpago On cheque.chequeID = itfpago.chequeID WHERE itfpago.documentID=@documentID; " +
                                          "Delete From dbo.itfpago WHERE documentID=@documentID; " +
                                          "Delete From dbo.itcontab WHERE documentID=@documentID;" +
                                          "Delete From dbo.itinvent WHERE documentID=@documentID; " +
                                          "Delete From dbo.documento WHERE id=@documentID; ", pDoc);
            }
            if (docMobile.EsNuevoDoc is true)
            {
                //Aumento de consecutivo
                OC.Database.ExecuteSqlRaw("Update dbo.tipodoc SET consec = Case When {0} >= consec Then consec+1 Else consec End  WHERE codigo={1}", int.Parse(doc.numero), doc.tipo);


                // El seguimiento de los siguientes documentos se guarda en este servicio (CreateDocumentAsync)
                //      1. Pedidos
                //      2. Refacturaciones

                // El seguimiento de estos documentos se guarda en la aplicación móvil (en tiempo real)
                //      1. Facturas
                //      2. Recibos de caja
                //      3. Devoluciones

                var tipoSeguimiento =
                    ClasesComprobante.GrupoVentas.Contains(claseDoc) || ClasesComprobante.GrupoPedidosVenta.Contains(claseDoc) ? "Venta" :
                    claseDoc == ClasesComprobante.ReciboDeCaja.Codigo ? "Recaudo" :
                    "Otro";

                // Requires `logfecreopkt` to be set. The route entry falls back to the collector
                // when there is no seller.
                var SeguimientoRuta = new seguimientoruta
                {
                    fechahora = doc.logfecreopkt.Value,
                    terceroID = doc.terceroID1,
                    vendedorID = doc.vendedorID ?? doc.cobradorID,
                    observacion = "",
                    tipo = doc.tipo,
                    numero = doc.numero,
                    empresaID = doc.empresaID,
                    geocoordenadarv = doc.geocoordenadas,
                    origen = tipoSeguimiento,
                    extraruta = false
                };

                UOW.RutaVenRepo.UpdateTrackingRouteForVendor(SeguimientoRuta);
            }
            // The status change and the flow fields below are saved together with the document by
            // the next bulk save.
            WorkFlowHelper.ChangeStatusDocument(OC, doc, EstadoDocumento.Activo, OC.CurrentUser);
            // Estado Fludoc RecibidoServidor
            string EstadoFludoc = EstadosFludoc.RecibidoEnServidor.Codigo;
            doc.estadofludoc = EstadoFludoc;
            doc.fechafludoc = OC.GetDateTime();
            //Solo para el caso de las facturas, marcar los items como sin costo para "reprocesar" los costos
            foreach (itart item in doc.itarts)
            {
                item.estado = (short)EstadoRenglon.Activo;
                item.estadoproceso = 0;
                if (claseDoc == ClasesComprobante.FacturaDeVenta.Codigo | claseDoc == ClasesComprobante.FacturaPOS.Codigo | claseDoc == ClasesComprobante.NotaDebitoVenta.Codigo | claseDoc == ClasesComprobante.TrasladoEntreBodegas.Codigo)
                    item.costerror = 100;
            }
            // This first save assigns the database ids that the relation rows and tax rows below
            // refer to.
            UOW.BulkSaveChanges();

            #region Relacion OrdenFV con FacVta
            foreach (var mobileItc in docMobile.itcontabs)
            {
                if (mobileItc.itcrelaordenfvid is not null)
                {
                    // Mobile lines are matched to saved lines by `orden`. `Single` throws if no
                    // line, or more than one line, has that order.
                    var itcontab = doc.itcontabs.Single(t => t.orden == mobileItc.orden);
                    var itcontabordenFv = doc.itcontabs.Single(t => t.orden == mobileItc.itcrelaordenfvid);
                    var itc = new itcontabrela
                    {
                        documento = doc,
                        itcontaborigenID = itcontab.id,
                        itcontabafectadoID = itcontabordenFv.id,
                    };
                    UOW.ItContabRelaRepo.Add(itc);
                }
            }
            UOW.BulkSaveChanges();
            #endregion

            //Impuestos
            if (docMobile.itartimptos != null && docMobile.itartimptos.Any())
            {
                // 1. Cargar registros existentes del servidor para este documento
                var existingImptos = await UOW.ItartImptoRepo
                    .GetQuery(iti => iti.documentID == docID)
                    .ToListAsync();

                // 2. Limpiar (borrado físico)
                if (existingImptos != null && existingImptos.Any())
                {
                    // The existing tax rows were selected by `docID`, the id captured before the
                    // old copy was deleted, so they belong to the replaced version.
                    UOW.ItartImptoRepo.Remove(existingImptos);
                }

                // 3. Insertar nuevos
                foreach (var itimpto in docMobile.itartimptos)
                {
                    // On the mobile side `itartID` holds the line's `orden`, and here it is mapped
                    // to the saved line's id. A tax row whose line is not found is skipped.
                    var itart = doc.itarts.FirstOrDefault(itim => itim.orden == itimpto.itartID);

                    if (itart is not null)
                    {
                        var itartimpto = new itartimpto
                        {
                            documentID = doc.id,
                            imptoimpuestoID = itimpto.imptoimpuestoID,
                            imptoundcantidad = itimpto.imptoundcantidad,
                            imptoundvalor = itimpto.imptoundvalor,
                            itartID = itart.id,
                            tasa = itimpto.tasa,
                            vrbase = itimpto.vrbase,
                            vrimpuesto = itimpto.vrimpuesto
                        };
                        UOW.ItartImptoRepo.Add(itartimpto);
                    }
                }
                UOW.BulkSaveChanges();
            }

            // Until this commit, an exception disposes the transaction and rolls back every write,
            // including the deletions and counter changes.
            trans.Commit();

            return doc;
        }
    }
}
