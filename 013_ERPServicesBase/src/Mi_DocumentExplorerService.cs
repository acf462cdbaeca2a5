/*
 * Serves the documents view of the mobile sales app for the third party linked to the current user
 * module (its `tercerousuario`). `GetDocuments` hands a date range and that third party to the
 * document repository. `GetSalesOrderDTOById` goes through the private raw-SQL history query. That
 * query can load item lines, accounting lines for cash receipts and payment lines, and it turns
 * each stored workflow state code into a display name. `CopyDocument` copies that single document
 * with the sales `DocumentHelper` and stores the copy as a new draft through
 * `Mi_DocumentServiceBase.SaveTemp`, so the draft shows up in that service's cache.
 */
using Fennetix.Common.Data.Core;
using Fennetix.Common.Serialization;
using ERP.Constants;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.DTO;
using ERP.Entities.Mobile;
using ERP.Entities.Results;
using ERP.Lic;
using ERP.Services.Base;
using ERP.Services.Base.TempEntities;
using ERP.Services.Core;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using static ERP.Entities.StaticConfigs;

namespace ERP.Services.Base;

public class Mi_DocumentExplorerService : UserModuleBasedService
{ 
    public Mi_DocumentExplorerService(ERPContext OC, int userModuleID) : base(OC, userModuleID)
    {
    }
    public Mi_DocumentExplorerService(int userModuleID) : base(userModuleID)
    {
    }
    public Mi_DocumentExplorerService(HttpRequestMessage request) : base(request)
    {
    }
    public async Task<List<documentoDTO>> GetDocuments(DateTime initDate, DateTime endDate)
    {
        // The user module record supplies `tercerousuario`, which is the only filter passed
        // besides the dates; types and document classes are passed as null.
        licusuariomodulo uModulo = LicPlatformHelper.GetUsuarioModulo(UserModuleID);
        return await UOW.DocumentoRepo.GetDocumentDTOs(initDate, endDate, tipos: null, clasesdoc: null, uModulo.tercerousuario);
    }
    public documentoDTO GetSalesOrderDTOById(int id)
    {
        // A zero id is rejected with an exception before any license or database lookup.
        if (id == 0)
            throw new ArgumentNullException(nameof(id), "No se especificó el parametro");

        licusuariomodulo uModulo = LicPlatformHelper.GetUsuarioModulo(UserModuleID);
        // If the user module has no linked third party, the method returns null without querying,
        // so this path never reads documents without a client filter.
        string clienteID = Convert.ToString(uModulo.tercerousuario);
        if (string.IsNullOrEmpty(clienteID))
            return null;

        // `SingleOrDefault` yields null when no document matches both the id and the client, for
        // example when the id belongs to another client.
        return GetSalesOrdersHistory(id, clienteID: clienteID, incluirDetalles: true).SingleOrDefault();
    }
    /// <summary>
    /// Every filter is optional; with none, the query returns the 60 most recently created sales
    /// orders, sales invoices, POS invoices and cash receipts of any client.
    /// </summary>
    List<documentoDTO> GetSalesOrdersHistory(int? id = null, string clienteID = null, string vendedorID = null, bool incluirDetalles = false)
    {
        // `nomciudad`, `nomvendedor` and `numeroint` always come back as null, null and 0 from
        // this query, so callers cannot rely on them here.
        string query = $@"Select TOP 60 d.id, d.tipo, d.numero, d.fecha, d.logfecreo, d.logfecreopkt,
                            d.terceroID1 clienteID, t.nombrecompleto nomcliente, 
                            d.vrtotal, d.versionfila, d.estadofludoc as estado, d.anulado, d.bodega2ID, d.bodegaID, td.clasedoc, d.fecha1, d.msjreqaprobcomer,
                            CAST(null as nvarchar) nomciudad, CAST(null as nvarchar) nomvendedor, CAST(0 as int) numeroint, d.observac, d.observac2,
                            d.vendedorID, d.vriva, d.vrsubtotal
                    FROM dbo.documento d INNER JOIN tipodoc td ON d.tipo=td.codigo
                                        INNER JOIN dbo.tercero t ON d.terceroID1 = t.id 
                    WHERE (td.clasedoc='{ClasesComprobante.Pedido.Codigo}' OR td.clasedoc='{ClasesComprobante.FacturaDeVenta.Codigo}' OR td.clasedoc='{ClasesComprobante.FacturaPOS.Codigo}' OR td.clasedoc='{ClasesComprobante.ReciboDeCaja.Codigo}'  )";

        var parameters = new List<object>();
        if (id.HasValue)
        {
            // The id is written into the SQL text as a number, while the client and seller filters
            // below go through `SqlParameter` objects added in step with their placeholders.
            query += $" AND d.id={id}";
        }
        if (!string.IsNullOrEmpty(clienteID))
        {
            query += " AND d.terceroID1=@clienteID ";
            parameters.Add(new SqlParameter("@clienteID", clienteID));
        }
        if (!string.IsNullOrEmpty(vendedorID))
        {
            // A seller id matches documents where that person is either the seller or the
            // collector.
            query += " AND (d.vendedorID=@vendedorID OR d.cobradorID=@vendedorID ) ";
            parameters.Add(new SqlParameter("@vendedorID", vendedorID));
        }


        // `ORDER BY` is appended after all optional `AND` clauses, because SQL requires it to come
        // last.
        query += " ORDER BY d.logfecreo DESC";

        // `FromSqlRaw` maps the columns by name onto `documentoDTO`, so each selected column alias
        // must match a DTO property.
        var documents = OC.Set<documentoDTO>().FromSqlRaw(query, parameters.ToArray()).ToList();
        if (incluirDetalles)
        {
            //================== CARGAR ITARTS =======================
            foreach (documentoDTO d in documents)
            {
                string queryIt = @"SELECT it.id, it.documentID, it.articuloID, a.detalle as nomarticulo, it.presentacion,
                                        it.factorpres, it.cantidadsugerida as cantidadpresoriginal,  
                                        it.cantidadpres, it.vrprecio, it.pdto, it.pdtoe, 
                                        it.vrunit, it.vrtotal, it.vriva, it.piva, 
                                        it.especial as esbonificado
                                            FROM dbo.documento d INNER JOIN tipodoc td ON d.tipo=td.codigo
                                                                INNER JOIN dbo.itart it ON it.documentID = d.id 
                                                                 INNER JOIN dbo.articulo a ON a.codigo=it.articuloID
                                            WHERE d.id={0} ";
                // `FromSqlRaw` turns `{0}` into a parameter holding `d.id`; the in-memory `Where`
                // repeats the same filter. Item lines cost one query per document.
                var itarts = OC.Set<itartDTO>().FromSqlRaw(queryIt, d.id).ToList().Where(it => it.documentID == d.id);
                foreach (itartDTO it in itarts)
                {
                    d.Itarts.Add(it);
                }                
            }
            //================== CARGAR ITCONTAB =======================
            foreach (documentoDTO d in documents)
            {
                // Accounting lines are loaded only for cash receipts; other document classes keep
                // an empty `Itcontabs`.
                if (d.clasedoc == ClasesComprobante.ReciboDeCaja.Codigo)
                {
                    string queryIt = @"SELECT itc.id,
                                           itc.documentID, 
                                           itc.orden,
                                            itc.cuentaID, 
                                            itc.detalle, 
                                            itc.debito, 
                                            itc.credito, 
                                            itc.valorex
                                            FROM dbo.documento d INNER JOIN tipodoc td ON d.tipo=td.codigo
                                                                INNER JOIN dbo.itcontab itc ON d.id=itc.documentID
                                            WHERE d.id={0} ";
                    var itcontabs = OC.Set<itcontabDTO>().FromSqlRaw(queryIt, d.id).ToList().Where(it => it.documentID == d.id);
                    foreach (itcontabDTO it in itcontabs)
                    {
                        d.Itcontabs.Add(it);
                    }
                }
            }
            //================== CARGAR ITFPAGO =======================
            foreach (documentoDTO d in documents)
            {
                // Payment lines get their display name from the joined payment method table; a
                // line whose `fpagoID` has no match in `fpago` is dropped by the inner join.
                string queryIt = @"SELECT it.id, it.documentID, fp.detalle As nomfpago, it.vrfpago, it.plazo, it.fechaven
                                                FROM dbo.documento d INNER JOIN tipodoc td ON d.tipo=td.codigo
                                                                    INNER JOIN dbo.itfpago it ON it.documentID = d.id 
                                                                     INNER JOIN dbo.fpago fp ON fp.codigo=it.fpagoID
                                               WHERE d.id={0} ";
                var itfpagos = OC.Set<itfpagoDTO>().FromSqlRaw(queryIt, d.id).ToList().Where(it => it.documentID == d.id);
                foreach (itfpagoDTO it in itfpagos)
                {
                    d.Itfpagos.Add(it);
                }
            }
        }
        //================== TRADUCIR ESTADO =======================

        foreach (documentoDTO d in documents)
        {
            // The "received on server" code gets a fixed Spanish label and skips the collection
            // lookup. Empty states stay as they are. Every other code is replaced by its `Nombre`
            // from `EstadosFludoc.Coleccion`, so after this loop `estado` holds display text, not
            // a code.
            if (d.estado == EstadosFludoc.RecibidoEnServidor.Codigo)
            {
                d.estado = "Pendiente de procesar";
                continue;
            }

            if (string.IsNullOrEmpty(d.estado))
            {
                continue;
            }

            d.estado = EstadosFludoc.Coleccion[d.estado].Nombre;
        }

        return documents;
    }
    public async Task<Guid> CopyDocument(int id)
    {
        // The source is read with the same client restriction as `GetSalesOrderDTOById`, including
        // its item, accounting and payment lines.
        var docOriginal = GetSalesOrderDTOById(id);
        var docHelper = new ERP.Sales.DocumentHelper(UOW: UOW, null);
        var doc = await docHelper.CopyDocument(docOriginal, false);
        // Passing `true` gives the copy a fresh GUID before caching, so it is stored as a separate
        // draft; that GUID is what the caller receives.
        Mi_DocumentServiceBase.SaveTemp(UserModuleID, doc, true);
        return doc.DocumentTempID.Value;
    }

}
