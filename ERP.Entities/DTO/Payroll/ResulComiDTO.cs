/*
 * Wraps a resulcomi entity together with an idpadre string.
 */
namespace ERP.Entities.DTO.Payroll;

public partial class ResulComiDTO
{
    public string idpadre { get; set; }
    public resulcomi resulcomi { get; set; }
}
