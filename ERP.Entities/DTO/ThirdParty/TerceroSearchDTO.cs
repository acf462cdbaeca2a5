/*
 * An id and nombrecompleto pair with a retetodo flag, false by default.
 */
namespace ERP.Entities.DTO.ThirdParty;

public partial class TerceroSearchDTO
{
    public string id { get; set; }
    public string nombrecompleto { get; set; }
    public bool retetodo { get; set; }
}
