/*
 * Holds one scheduled recurring billing: its date, its state as a RecurrBillingScheduleState, the
 * configuration id, and the customer, template, payment, distribution, tax and remark fields with
 * the customer and template names.
 */
using ERP.Constants.RecurringBilling;

namespace ERP.Entities.Results.RecurringBilling;

public partial class FavRecurrProgramacionResult
{
    public string ClienteID { get; set; }
    public string CondiPagoID { get; set; }
    public string DistribFact { get; set; }
    /// <summary>
    /// An unset enum field holds the value 0, whether or not RecurrBillingScheduleState names that
    /// value.
    /// </summary>
    public RecurrBillingScheduleState Estado { get; set; }
    public DateTime FechaProgramacion { get; set; }
    public int? FideProgramaID { get; set; }
    public int Id { get; set; }
    public string observac { get; set; }
    public int PlantillaID { get; set; }
    public string tareteCreeID { get; set; }
    public string tareteID { get; set; }
    public string taricaID { get; set; }
    public string tarivaID { get; set; }
    public int ConfigProgramacionID { get; set; }
    public string NomCliente { get; set; }
    public string NomPlantilla { get; set; }
}
