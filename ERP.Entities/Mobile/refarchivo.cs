namespace ERP.Entities.Mobile;

public partial class refarchivo
{
    public string categoria { get; set; }
    public int id { get; set; }
    public decimal miniatura { get; set; }
    public decimal nombre { get; set; }
    public string operacion { get; set; }
    public string reladocnumero { get; set; }
    public string reladoctipo { get; set; }
    public string tamano { get; set; }
    public string tipo { get; set; }
    public string uri { get; set; }
    public string uriesabsoluto { get; set; }
}
