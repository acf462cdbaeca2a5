namespace ERP.Entities.Results;

public partial class Kardex_Result
{
    public string areadatosID { get; set; }
    public string areadatosoriID { get; set; }
    public string articuloID { get; set; }
    public decimal? cantentradaReal { get; set; }
    public decimal? cantidad { get; set; }
    public decimal? cantsalidaReal { get; set; }
    public bool clasedoc { get; set; }
    public bool? costear { get; set; }
    public int costerror { get; set; }
    public bool costoparcial { get; set; }
    public bool costopromedio { get; set; }
    public int? documentID { get; set; }
    public int empresaID { get; set; }
    public DateTime fecha { get; set; }
    public int itcontabID { get; set; }
    public int itemsID { get; set; }
    public string numero { get; set; }
    public string operadescrip { get; set; }
    public int? ordenpadre { get; set; }
    public string percerrado { get; set; }
    public decimal? SaldoCant { get; set; }
    public bool saldocosto { get; set; }
    public string tipo { get; set; }
    public decimal? valores { get; set; }
}
