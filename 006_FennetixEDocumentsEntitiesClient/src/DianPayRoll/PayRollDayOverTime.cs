/*
 * Implements IPayRollOverTime for day overtime entries: nullable start and end times plus decimal
 * quantity, percentage and payment, with no logic of its own.
 */
namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

public class PayRollDayOverTime : IPayRollOverTime
{
    public DateTime? StarTime { get; set; }
    public DateTime? EndTime { get; set; }
    public decimal Quantity { get; set; }
    public decimal Percentage { get; set; }
    public decimal Payment { get; set; }
}
