/*
 * Data holder for a tarica record: decimal monto and pica values, a detalle text, and two string
 * references, ctareticaID and tarbombID.
 */
namespace ERP.Entities.Mobile;

public partial class tarica
{
    public string codigo { get; set; }
    public string ctareticaID { get; set; }
    public string detalle { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public decimal monto { get; set; }
    public decimal pica { get; set; }
    public string tarbombID { get; set; }
}
