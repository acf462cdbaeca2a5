namespace ERP.Entities.Mobile;

public partial class refarchivo
{
    public string categoria { get; set; }
    public bool id { get; set; }
    public bool miniatura { get; set; }
    public decimal nombre { get; set; }
    public bool operacion { get; set; }
    public string reladocnumero { get; set; }
    public string reladoctipo { get; set; }
    public string tamano { get; set; }
    public string tipo { get; set; }
    public string uri { get; set; }
    public string uriesabsoluto { get; set; }
}
