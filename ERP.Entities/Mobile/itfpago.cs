/*
 * Flat holder for one itfpago row plus an fpago object reference. The reference stays null until
 * assigned, and nothing links it to fpagoID, so the two can disagree.
 */
namespace ERP.Entities.Mobile;

public partial class itfpago
{
    public int id { get; set; }
    public int? areadatosID { get; set; }
    public string bancotransacbancaria { get; set; }
    public string ccostoID { get; set; }
    public int? chequeID { get; set; }
    public string condipagoID { get; set; }
    public string cuotadocr { get; set; }
    /// <summary>
    /// Nullable here but a plain int in itfpagoDTO, so a null value has no direct counterpart in
    /// the DTO.
    /// </summary>
    public int? docrelaID { get; set; }
    public int documentID { get; set; }
    public DateTime? fechaven { get; set; }
    public string fpagoID { get; set; }
    public string num { get; set; }
    public int orden { get; set; }
    public decimal pdtocond { get; set; }
    public int plazo { get; set; }
    public string terceroID { get; set; }
    public bool transacbancariacliente { get; set; }
    public string voucher { get; set; }
    public decimal vrdtocond { get; set; }
    public decimal vrfpago { get; set; }
    public decimal? vrfpagoex { get; set; }
    public fpago fpago { get; set; }
}
