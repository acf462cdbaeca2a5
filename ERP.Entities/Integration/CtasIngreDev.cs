/*
 * Holds an integer id and four string keys as plain settable properties, with no behaviour or
 * validation.
 */
namespace ERP.Entities.Integration;

public partial class CtasIngreDev
{
    public int id { get; set; }
    public string grupoctasID { get; set; }
    public string tarivaID { get; set; }
    public string ctaingreID { get; set; }
    public string ctadevvenID { get; set; }
}
