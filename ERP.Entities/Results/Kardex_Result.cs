namespace ERP.Entities.Results;

/// <summary>
/// One inventory movement of an article in the kardex (procedure GetKardex), in date order: rows without a
/// document are the opening balance. The costing (Costeo) fills saldocosto, SaldoCant, costoparcial,
/// costopromedio, costear and costerror as it walks the rows.
/// </summary>
public partial class Kardex_Result
{
    public int? areadatosID { get; set; }
    public int? areadatosoriID { get; set; }
    public string articuloID { get; set; }
    public decimal? cantentradaReal { get; set; }
    public decimal? cantidad { get; set; }
    public decimal? cantsalidaReal { get; set; }
    public string clasedoc { get; set; }
    public bool? costear { get; set; }
    public short? costerror { get; set; }
    public decimal? costoparcial { get; set; }
    public decimal? costopromedio { get; set; }
    public int? documentID { get; set; }
    public int empresaID { get; set; }
    public DateTime fecha { get; set; }
    public int itcontabID { get; set; }
    public int itemsID { get; set; }
    public string numero { get; set; }
    public string operadescrip { get; set; }
    public int? ordenpadre { get; set; }
    public bool? percerrado { get; set; }
    public decimal? SaldoCant { get; set; }
    public decimal? saldocosto { get; set; }
    public string tipo { get; set; }
    public decimal? valores { get; set; }
}
