/*
 * Wraps an itnomi entity with the context resolved around it: the contract and tercero as DTOs,
 * the concept as a result object, and loose day, hour, date and value figures. contratoID sits
 * beside contratoDTO, whose own id may hold the same number; nothing here keeps the two equal.
 */
namespace ERP.Entities.DTO.Payroll;

public partial class ItNomiDTO
{
    public decimal? canthoraslab { get; set; }
    public string clasecn { get; set; }
    public ERP.Entities.Results.Payroll.ConceptonominaResult conceptonomiDTO { get; set; }
    public ContratoDTO contratoDTO { get; set; }
    public int contratoID { get; set; }
    public decimal? dias { get; set; }
    public decimal DiasVacCumplidos { get; set; }
    public decimal diasvacpendientes { get; set; }
    public int documentID { get; set; }
    public bool esdialab { get; set; }
    public DateTime? fecha { get; set; }
    public decimal? horas { get; set; }
    public itnomi itnomi { get; set; }
    public int novedadID { get; set; }
    public string subtipodoc { get; set; }
    public Tercero2DTO terceroDTO { get; set; }
    public string tiponumdocrela { get; set; }
    public decimal? valor { get; set; }
}
