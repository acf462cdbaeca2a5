/*
 * The fields match those of FavRecurrProgramacionResult, except that Activo stands in place of
 * that class's Estado, FechaProgramacion and ConfigProgramacionID. So when a schedule is built
 * from a configuration, the shared fields copy across one to one.
 */
namespace ERP.Entities.Results.RecurringBilling;

/// <summary>A recurring-billing configuration (favrecurrconfigprogramacion) with its customer's and template's names.</summary>
public partial class FavRecurrConfigProgramacionResult
{
    public int Id { get; set; }
    public string ClienteID { get; set; }
    public string NomCliente { get; set; }
    public int PlantillaID { get; set; }
    public string NomPlantilla { get; set; }
    public string CondiPagoID { get; set; }
    public string DistribFact { get; set; }
    /// <summary>
    /// FideProgramaID is the only nullable key here; the other keys read 0 or null when unset.
    /// </summary>
    public int? FideProgramaID { get; set; }
    public string observac { get; set; }
    public string tareteID { get; set; }
    public string taricaID { get; set; }
    public string tarivaID { get; set; }
    public string tareteCreeID { get; set; }
    public bool Activo { get; set; }
}
