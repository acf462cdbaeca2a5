namespace ERP.Entities.Results.RecurringBilling;

public partial class FavRecurrProgramacionResult
{
    public int ClienteID { get; set; }
    public string CondiPagoID { get; set; }
    public string DistribFact { get; set; }
    public int Estado { get; set; }
    public DateTime FechaProgramacion { get; set; }
    public bool FideProgramaID { get; set; }
    public int Id { get; set; }
    public string observac { get; set; }
    public int PlantillaID { get; set; }
    public int tareteCreeID { get; set; }
    public string tareteID { get; set; }
    public string taricaID { get; set; }
    public string tarivaID { get; set; }
}
