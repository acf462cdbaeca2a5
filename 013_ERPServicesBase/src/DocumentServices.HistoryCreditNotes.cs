/*
 * Reads the history of sales orders, invoices, POS invoices and cash receipts, and separately
 * credit notes, through raw SQL into documentoDTO lists. When asked, it fills each document with
 * its item, accounting and payment lines. It also replaces stored workflow state codes with
 * display names. Both history readers follow the same steps: build a header query, append optional
 * filters with their parameters, run it through OC, then issue one detail query per document for
 * each kind of line. The rest of the file marks a collector's reviewed Abono documents in a
 * caller's list, copies a document into a temporary sales document, and converts documentoDTO
 * graphs to and from the mobile DTO types.
 */
using Fennetix.Common.Data.Core.DataAccess;
using Fennetix.Common.EDocumentos.Base;
using Fennetix.Common.Logging.Base;
using Fennetix.Common.Serialization;
using Fennetix.Common.Settings;
using Fennetix.EDocuments.Constants;
using Fennetix.EDocuments.Entities.ControlDocument;
using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.Entities;
using ERP.Entities.DTO;
using ERP.Entities.Filters;
using ERP.Entities.Mobile;
using ERP.Entities.Results;
using ERP.EB;
using ERP.Integration.Core;
using ERP.Integration.EB;
using ERP.Lic;
using ERP.Sales;
using ERP.Sales.Helpers.Documents;
using ERP.Sales.Helpers.PrintingHelpers;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileDTO = ERP.Entities.Mobile.DTO;

namespace ERP.Services.Base;

public partial class DocumentServices : UserBasedService
{
    #region "Consultas"

    /// <summary>
    /// Returns at most 60 headers, newest by logfecreo first. Filters are joined with AND. A null
    /// id, an empty clienteID or vendedorID, or a date range missing either end leaves that filter
    /// out, so with no arguments the 60 newest documents of the four classes come back.
    /// </summary>
    private List<documentoDTO> GetSalesOrdersHistory(int? id = null, string clienteID = null, string vendedorID = null, bool incluirDetalles = false,
                                                    DateTime? fechaDesde = null, DateTime? fechaHasta = null)
    {
        // The CAST columns give a constant value to fields that no joined table supplies here:
        // null for nomciudad and nomvendedor, and 0 for numeroint. The result set then still
        // carries those documentoDTO columns.
        var sql = $@"Select TOP 60 d.id, d.tipo, d.numero, d.fecha, d.logfecreo, d.logfecreopkt,
                            d.terceroID1 clienteID, t.nombrecompleto nomcliente, 
                            d.vrtotal, d.versionfila, d.estadofludoc as estado, d.anulado, d.bodega2ID, d.bodegaID, td.clasedoc, td.eselectronica, d.fecha1, d.msjreqaprobcomer,
                            CAST(null as nvarchar) nomciudad, CAST(null as nvarchar) nomvendedor, CAST(0 as int) numeroint, d.observac, d.observac2,
                            d.vendedorID, d.vriva, d.vrsubtotal, d.estadoadicional
                    FROM dbo.documento d INNER JOIN tipodoc td ON d.tipo=td.codigo
                                        INNER JOIN dbo.tercero t ON d.terceroID1 = t.id 
                    WHERE (td.clasedoc='{ClasesComprobante.Pedido.Codigo}' OR td.clasedoc='{ClasesComprobante.FacturaDeVenta.Codigo}' OR td.clasedoc='{ClasesComprobante.FacturaPOS.Codigo}' OR td.clasedoc='{ClasesComprobante.ReciboDeCaja.Codigo}'  )";

        // Collects SqlParameter objects for the named placeholders appended below. They are passed
        // to FromSqlRaw as its argument array.
        var parameters = new List<object>();

        if (id != null)
            sql += $" AND d.id={id}";

        if (!String.IsNullOrEmpty(clienteID))
        {
            sql += " AND d.terceroID1=@clienteID ";
            parameters.Add(new SqlParameter("@clienteID", clienteID));
        }


        if (!String.IsNullOrEmpty(vendedorID))
        {
            // One parameter is used for both columns, so a document matches when the person is
            // either its seller or its collector.
            sql += " AND (d.vendedorID=@vendedorID OR d.cobradorID=@vendedorID ) ";
            parameters.Add(new SqlParameter("@vendedorID", vendedorID));
        }

        if (fechaDesde != null && fechaHasta != null)
        {
            // Both bounds are formatted as yyyy-MM-dd with no time part, and BETWEEN includes both
            // ends. For example, dates 2 and 5 of a month cover days 2 through 5.
            sql += $" AND (d.fecha BETWEEN '{fechaDesde.Value.ToString("yyyy-MM-dd")}' AND '{fechaHasta.Value.ToString("yyyy-MM-dd")}') ";
        }

        // Ordering is applied before TOP picks rows, so the 60 most recently created documents are
        // the ones returned.
        sql += " ORDER BY d.logfecreo DESC";

        // Header rows are materialized here. Each detail step below runs two or three more queries
        // per document.
        var docs = OC.Set<documentoDTO>().FromSqlRaw(sql, parameters.ToArray()).ToList();

        if (incluirDetalles)
        {
            foreach (var doc in docs)
            {
                // The doubled braces survive interpolation as {0}, which FromSqlRaw binds as a
                // parameter from doc.id. The LEFT JOIN keeps items whose article has no packaging
                // presentation; for those items the embalaje fields stay null.
                var sqlit = $@"SELECT it.id, it.documentID, it.articuloID, a.detalle as nomarticulo, it.presentacion,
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
                                            WHERE d.id={{0}} ";



                // Item lines whose vrtotal is zero or negative are dropped in memory after
                // loading.
                var itlist = OC.Set<itartDTO>().FromSqlRaw(sqlit, doc.id).ToList().Where(it => (it.vrtotal > 0));
                foreach (var it in itlist)
                {
                    doc.Itarts.Add(it);
                }

                // Accounting lines are fetched only for documents whose class is cash receipt.
                if (doc.clasedoc == ClasesComprobante.ReciboDeCaja.Codigo)
                {
                    var sqlitcont = $@"SELECT itc.id,
                                           itc.documentID, 
                                           itc.orden,
                                            itc.cuentaID, 
                                            itc.detalle, 
                                            itc.debito, 
                                            itc.credito, 
                                            itc.valorex
                                    FROM dbo.documento d INNER JOIN tipodoc td ON d.tipo=td.codigo
                                                                INNER JOIN dbo.itcontab itc ON d.id=itc.documentID
                                    WHERE d.id={{0}} ";

                    // A line is kept when its debit or its credit is positive. Lines with both at
                    // zero are discarded.
                    var itcontlist = OC.Set<itcontabDTO>().FromSqlRaw(sqlitcont, doc.id).ToList().Where(it => (it.credito > 0 || it.debito > 0));
                    foreach (var itcont in itcontlist)
                    {
                        doc.Itcontabs.Add(itcont);
                    }
                }


                // The INNER JOIN to fpago drops payment lines whose fpagoID has no matching
                // payment form.
                var sqlitpago = $@"SELECT it.id, it.documentID, it.fpagoID, fp.detalle As nomfpago, it.vrfpago, it.plazo, it.fechaven
                                                FROM dbo.documento d INNER JOIN tipodoc td ON d.tipo=td.codigo
                                                                    INNER JOIN dbo.itfpago it ON it.documentID = d.id 
                                                                     INNER JOIN dbo.fpago fp ON fp.codigo=it.fpagoID
                                               WHERE d.id={{0}} ";

                // Only payment lines with a positive amount are attached.
                var itfpagolist = OC.Set<itfpagoDTO>().FromSqlRaw(sqlitpago, doc.id).ToList().Where(it => (it.vrfpago > 0));
                foreach (var itf in itfpagolist)
                {
                    doc.Itfpagos.Add(itf);
                }
            }
        }

        // Runs whether or not details were loaded. RecibidoEnServidor gets a fixed label, any
        // other non-empty code is replaced by its Nombre from EstadosFludoc.Coleccion, and a null
        // or empty estado is left as it is.
        foreach (var d in docs)
        {
            if (d.estado == EstadosFludoc.RecibidoEnServidor.Codigo)
            {
                d.estado = "Pendiente de procesar";
            }
            else if (!String.IsNullOrEmpty(d.estado))
            {
                d.estado = EstadosFludoc.Coleccion[d.estado].Nombre;
            }


        }



        return docs;

    }

    /// <summary>
    /// Uses the same column list and detail loading as the sales history, but is limited to the
    /// NotaCreditoCausacionCxP class, returns up to 200 rows and has no date filter.
    /// </summary>
    private List<documentoDTO> GetCreditNotes(int? id = null, string clienteID = null, string vendedorID = null, bool incluirDetalles = false)
    {
        var sql = $@"Select TOP 200 d.id, d.tipo, d.numero, d.fecha, d.logfecreo, d.logfecreopkt,
                            d.terceroID1 clienteID, t.nombrecompleto nomcliente, 
                            d.vrtotal, d.versionfila, d.estadofludoc as estado, d.anulado, d.bodega2ID, d.bodegaID, td.clasedoc, td.eselectronica, d.fecha1, d.msjreqaprobcomer,
                            CAST(null as nvarchar) nomciudad, CAST(null as nvarchar) nomvendedor, CAST(0 as int) numeroint, d.observac, d.observac2,
                            d.vendedorID, d.vriva, d.vrsubtotal, d.estadoadicional
                    FROM dbo.documento d INNER JOIN tipodoc td ON d.tipo=td.codigo
                                        INNER JOIN dbo.tercero t ON d.terceroID1 = t.id 
                    WHERE (td.clasedoc='{ClasesComprobante.NotaCreditoCausacionCxP.Codigo}')";

        var parameters = new List<object>();

        if (id != null)
            sql += $" AND d.id={id}";

        if (!String.IsNullOrEmpty(clienteID))
        {
            sql += " AND d.terceroID1=@clienteID ";
            parameters.Add(new SqlParameter("@clienteID", clienteID));
        }


        if (!String.IsNullOrEmpty(vendedorID))
        {
            // As in the sales history, one parameter matches either the seller or the collector.
            sql += " AND (d.vendedorID=@vendedorID OR d.cobradorID=@vendedorID ) ";
            parameters.Add(new SqlParameter("@vendedorID", vendedorID));
        }

        // Sorting by creation time before TOP keeps the 200 newest credit notes.
        sql += " ORDER BY d.logfecreo DESC";


        var docs = OC.Set<documentoDTO>().FromSqlRaw(sql, parameters.ToArray()).ToList();

        if (incluirDetalles)
        {
            foreach (var doc in docs)
            {
                var sqlit = $@"SELECT it.id, it.documentID, it.articuloID, a.detalle as nomarticulo, it.presentacion,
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
                                            WHERE d.id={{0}} ";

                var itlist = OC.Set<itartDTO>().FromSqlRaw(sqlit, doc.id).ToList().Where(it => (it.vrtotal > 0));
                foreach (var it in itlist)
                {
                    doc.Itarts.Add(it);
                }

                if (doc.clasedoc == ClasesComprobante.ReciboDeCaja.Codigo)
                {
                    var sqlitcont = $@"SELECT itc.id,
                                           itc.documentID, 
                                           itc.orden,
                                            itc.cuentaID, 
                                            itc.detalle, 
                                            itc.debito, 
                                            itc.credito, 
                                            itc.valorex
                                    FROM dbo.documento d INNER JOIN tipodoc td ON d.tipo=td.codigo
                                                                INNER JOIN dbo.itcontab itc ON d.id=itc.documentID
                                    WHERE d.id={{0}} ";

                    var itcontlist = OC.Set<itcontabDTO>().FromSqlRaw(sqlitcont, doc.id).ToList().Where(it => (it.credito > 0 || it.debito > 0));
                    foreach (var itcont in itcontlist)
                    {
                        doc.Itcontabs.Add(itcont);
                    }
                }


                var sqlitpago = $@"SELECT it.id, it.documentID, it.fpagoID, fp.detalle As nomfpago, it.vrfpago, it.plazo, it.fechaven
                                                FROM dbo.documento d INNER JOIN tipodoc td ON d.tipo=td.codigo
                                                                    INNER JOIN dbo.itfpago it ON it.documentID = d.id 
                                                                     INNER JOIN dbo.fpago fp ON fp.codigo=it.fpagoID
                                               WHERE d.id={{0}} ";

                var itfpagolist = OC.Set<itfpagoDTO>().FromSqlRaw(sqlitpago, doc.id).ToList().Where(it => (it.vrfpago > 0));
                foreach (var itf in itfpagolist)
                {
                    doc.Itfpagos.Add(itf);
                }
            }
        }

        // Applies the same state-code-to-name replacement as the sales history.
        foreach (var d in docs)
        {
            if (d.estado == EstadosFludoc.RecibidoEnServidor.Codigo)
            {
                d.estado = "Pendiente de procesar";
            }
            else if (!String.IsNullOrEmpty(d.estado))
            {
                d.estado = EstadosFludoc.Coleccion[d.estado].Nombre;
            }


        }



        return docs;

    }

    /// <summary>
    /// Updates entries of the caller's list in place and returns that same list. An entry is marked
    /// revisado and given the server id when a non-voided Abono document with the same tipo and
    /// numero meets all of these: vendedorID is its collector, it was created since midnight fifty
    /// days ago, and its revisado is true. Entries without such a match keep their values.
    /// </summary>
    public List<DocumentRevisedResult> GetConfirmedAndPostedCashReceipt(string vendedorID, List<DocumentRevisedResult> docs)
    {
        try
        {
            var fechadesde = DateTime.Now.AddDays(-50);
            // Truncates to midnight. For example, a call at 15:40 on the 30th of a 31-day month
            // gives 00:00 on the 11th of the previous month.
            fechadesde = new DateTime(fechadesde.Year, fechadesde.Month, fechadesde.Day, 0, 0, 0);

            var docsvend = from d in OC.documento
                           join td in OC.tipodoc on d.tipo equals td.codigo
                           where d.anulado == false
                               && td.clasedoc == ClasesComprobante.Abono.Codigo
                               && d.cobradorID == vendedorID
                               && d.logfecreo >= fechadesde
                           select new
                           {
                               id = d.id,
                               tipo = d.tipo,
                               numero = d.numero,
                               revisado = d.revisado,
                               anulado = d.anulado
                           };

            // Every reviewed server document is compared with every entry in docs, so every entry
            // that shares the same tipo and numero is updated.
            foreach (var dv in docsvend.ToList())
            {
                if (dv.revisado == true)
                {
                    foreach (var doc in docs)
                    {
                        if (dv.tipo == doc.tipo && dv.numero == doc.numero)
                        {
                            doc.id = dv.id;
                            doc.revisado = true;
                        }

                    }
                }
            }
        }
        catch (Exception)
        {
            // Any failure in the query or the matching is replaced by an ApplicationException with
            // a fixed message, and the original exception is not passed along.
            throw new ApplicationException("Error consultando estado de revisión de los recibos de caja");
        }

        return docs;
    }

    #endregion

    /// <summary>
    /// Loads the document DTO, builds a new SalesDocument from it through DocumentHelper, and
    /// stores the copy as a temporary document under the current user's license. Returns its
    /// temporary id, and .Value throws if DocumentTempID is still null after saving.
    /// </summary>
    public async Task<Guid> CopyDocument(int id)
    {
        var docto = GetSalesOrderDTOById(id);
        SalesDocument docNew = await new DocumentHelper(UOW, null).CopyDocument(docto);
        DocumentServiceBase.SaveTemp(UserLicenseID, docNew);
        return docNew.DocumentTempID.Value;
    }

    /// <summary>
    /// Converts a documentoDTO and its three line lists to the mobile DTO types, cloning each
    /// object so the result holds new objects of the mobile types.
    /// </summary>
    public MobileDTO.documentoDTO DocumentDTOToMobileDocumentDTO(documentoDTO docDTO)
    {
        // The header is cloned first. Items, payment lines and accounting lines are then cloned
        // one by one into the new header's collections.
        MobileDTO.documentoDTO docDTOM = docDTO.CloneTo<MobileDTO.documentoDTO>(fullClone: true);

        foreach (var it in docDTO.Itarts)
        {
            docDTOM.Itarts.Add(it.CloneTo<MobileDTO.itartDTO>(fullClone: true));
        }

        foreach (var itf in docDTO.Itfpagos)
        {
            docDTOM.Itfpagos.Add(itf.CloneTo<MobileDTO.itfpagoDTO>(fullClone: true));
        }

        foreach (var itc in docDTO.Itcontabs)
        {
            docDTOM.Itcontabs.Add(itc.CloneTo<MobileDTO.itcontabDTO>(fullClone: true));
        }

        return docDTOM;

    }

    /// <summary>
    /// Reverses DocumentDTOToMobileDocumentDTO. It clones the mobile header and then appends a
    /// converted clone of every item, payment and accounting line.
    /// </summary>
    public documentoDTO MobileDocumentDTOToDocumentDTO(MobileDTO.documentoDTO docDTOM)
    {
        documentoDTO docDTO = docDTOM.CloneTo<documentoDTO>(fullClone: true);

        foreach (var it in docDTOM.Itarts)
        {
            docDTO.Itarts.Add(it.CloneTo<itartDTO>(fullClone: true));
        }

        foreach (var itf in docDTOM.Itfpagos)
        {
            docDTO.Itfpagos.Add(itf.CloneTo<itfpagoDTO>(fullClone: true));
        }

        foreach (var itc in docDTOM.Itcontabs)
        {
            docDTO.Itcontabs.Add(itc.CloneTo<itcontabDTO>(fullClone: true));
        }

        return docDTO;
    }


}
