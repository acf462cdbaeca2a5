/*
 * Sunday and holidays night surcharge entry implementing IPayRollOverTime. It holds optional times
 * and decimal quantity, percentage and payment values.
 */
namespace Fennetix.EDocuments.Entities.Client.DianPayRoll
{
    public class PayRollSundayHolidaysNightSurchargeHours : IPayRollOverTime
    {
        public DateTime? StarTime { get; set; }
        public DateTime? EndTime { get; set; }
        public decimal Quantity { get; set; }
        public decimal Percentage { get; set; }
        public decimal Payment { get; set; }
    }
}
