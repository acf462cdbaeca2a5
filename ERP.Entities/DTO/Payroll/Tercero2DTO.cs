/*
 * Minimal id and nombrecompleto pair, used as ItNomiDTO.terceroDTO.
 */
namespace ERP.Entities.DTO.Payroll;

public partial class Tercero2DTO
{
    public string id { get; set; }
    public string nombrecompleto { get; set; }
}
