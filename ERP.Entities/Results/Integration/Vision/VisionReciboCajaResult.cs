/*
 * Row with a document's keys (documentID, tipo, numero, clasedoc) and the keys of a related one
 * (docrelaID, tipodocrela, numerodocrela). It also holds two dates, terceroID, cobradorID and the
 * decimal vrfpago and vrDto amounts.
 */
namespace ERP.Entities.Results.Integration.Vision;

public partial class VisionReciboCajaResult
{
    public string clasedoc { get; set; }
    public string cobradorID { get; set; }
    public string detalle { get; set; }
    /// <summary>
    /// docrelaID is a plain int, so an unset value reads as 0, not null.
    /// </summary>
    public int docrelaID { get; set; }
    public int documentID { get; set; }
    public DateTime fecha { get; set; }
    public DateTime fechaven { get; set; }
    public string numero { get; set; }
    public string numerodocrela { get; set; }
    public string terceroID { get; set; }
    public string tipo { get; set; }
    public string tipodocrela { get; set; }
    public decimal vrDto { get; set; }
    public decimal vrfpago { get; set; }
}
