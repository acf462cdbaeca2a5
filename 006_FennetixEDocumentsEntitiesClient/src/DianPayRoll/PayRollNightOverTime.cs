/*
 * Night overtime entry implementing IPayRollOverTime. It has the same five settable properties as
 * its sibling classes, so only the type tells the kinds apart.
 */
namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

public class PayRollNightOverTime : IPayRollOverTime
{
    public DateTime? StarTime { get; set; }
    public DateTime? EndTime { get; set; }
    public decimal Quantity { get; set; }
    public decimal Percentage { get; set; }
    public decimal Payment { get; set; }
}
