/*
 * Holds an int Id and a nullable grupoimptoID of the same type as grupoimpto.Id.
 */
namespace ERP.Entities.Mobile;

public partial class grupoimptodetalle
{
    public int Id { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public int? grupoimptoID { get; set; }
}
