/*
 * Header row of an order with its related-document numbers, state, totals and lines.
 * ItartPedidoVentaResults is a BindingList created empty. A bound list control therefore sees
 * additions and removals, and a new instance can take lines without a null check. DocumentoFull
 * has no initializer and is null until set.
 */
namespace ERP.Entities.Results.Document;

public partial class PedidoVentaResult
{
    public string clasedoc { get; set; }
    public string datosextra { get; set; }
    public bool despachodirecto { get; set; }
    /// <summary>
    /// diasestadodoc is a long, unlike the int DiasEstadoActual on the line result.
    /// </summary>
    public long diasestadodoc { get; set; }
    public string docRela1Numero { get; set; }
    public string docRela1TipoNumero { get; set; }
    public string docRela2Numero { get; set; }
    public string docRela2TipoNumero { get; set; }
    public string docRela3Numero { get; set; }
    public string docRela3TipoNumero { get; set; }
    public int documentID { get; set; }
    public ERP.Entities.documento DocumentoFull { get; set; }
    public int estadodoc { get; set; }
    /// <summary>
    /// estadoproceso uses the EstadoProcesoSistema enum, while estadodoc is a plain int with
    /// nomestadodoc as its text.
    /// </summary>
    public ERP.Constants.EstadoProcesoSistema estadoproceso { get; set; }
    public DateTime fecha { get; set; }
    public int? FideProgramaID { get; set; }
    public System.ComponentModel.BindingList<ItartPedidoVentaResult> ItartPedidoVentaResults { get; set; } = new System.ComponentModel.BindingList<ItartPedidoVentaResult>();
    public DateTime? logfecreo { get; set; }
    public int nitems { get; set; }
    public string nomcliente { get; set; }
    public string nomestadodoc { get; set; }
    public string NomFidePrograma { get; set; }
    public int NumDocsRepetidos { get; set; }
    public string numero { get; set; }
    public int numeroint { get; set; }
    public string numexterno { get; set; }
    public bool Selecciona { get; set; }
    public string terceroID { get; set; }
    public string tipo { get; set; }
    /// <summary>
    /// versionfila is a byte[], so comparing two values with == compares references, not contents.
    /// </summary>
    public byte[] versionfila { get; set; }
    public decimal vriva { get; set; }
    public decimal vrsubtotal { get; set; }
    public decimal vrtotal { get; set; }
    /// <summary>
    /// DocumentIDs is a single string, so several ids must be packed into it and parsed out of it
    /// by the caller.
    /// </summary>
    public string DocumentIDs { get; set; }
}
