/*
 * Holds a sales order as listed for approval. It carries the document identity, type, class and
 * states, the warehouse, city and supplier, the supplier's VAT, the pedidoventa entity and a
 * PediprovdetResult, its article lines, related records, and the sel selection flag.
 */
namespace ERP.Entities.Results;

public partial class PedidoVentaAprobaResult
{
    public string Bodega { get; set; }
    public string bodegaID { get; set; }
    public string ciudadID { get; set; }
    public string ClaseDoc { get; set; }
    public string Doc { get; set; }
    public ERP.Entities.pedidoventa docped { get; set; }
    public ERP.Entities.Results.Purchase.PediprovdetResult pediprovdetResult { get; set; }
    public int documentID { get; set; }
    public string estado { get; set; }
    public string estadofludoc { get; set; }
    /// <summary>
    /// Starts as an empty list, so callers can add lines without checking for null.
    /// </summary>
    public List<PedidoVentaAprobaItartResult> Itarts { get; set; } = new List<PedidoVentaAprobaItartResult>();
    public decimal IvaProveedor { get; set; }
    public string numero { get; set; }
    public string pedV { get; set; }
    public string ProveedorID { get; set; }
    /// <summary>
    /// Typed List&lt;object&gt;, so each element must be cast when it is read.
    /// </summary>
    public List<object> remPedvs { get; set; } = new List<object>();
    public bool sel { get; set; }
    public string tipo { get; set; }
    /// <summary>The order's row version (documento.versionfila, a SQL Server rowversion), which the approval's
    /// UPDATEs compare with the stored row (SalesOrderApprovalWorkFlow).</summary>
    public byte[] versionfila { get; set; }
}
