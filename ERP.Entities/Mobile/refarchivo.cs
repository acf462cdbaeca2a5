/*
 * Flat holder with a uri string and a uriesabsoluto flag beside it; tamano is a string, and
 * operacion is an int that defaults to zero.
 */
namespace ERP.Entities.Mobile;

public partial class refarchivo
{
    public int id { get; set; }
    public string categoria { get; set; }
    public string miniatura { get; set; }
    public string nombre { get; set; }
    public int operacion { get; set; }
    public string reladocnumero { get; set; }
    public string reladoctipo { get; set; }
    public string tamano { get; set; }
    public string tipo { get; set; }
    public string uri { get; set; }
    public bool uriesabsoluto { get; set; }
}
