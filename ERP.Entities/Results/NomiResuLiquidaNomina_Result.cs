/*
 * Per-contract payroll result holding account keys and values grouped by the suffixes CE, IC, PR
 * and VA, followed by the accumulated figures for the final settlement. Every amount and date is
 * nullable, so a null must be handled apart from 0 when summing or comparing. The account keys are
 * strings, while contratoID is the only non-nullable value.
 */
namespace ERP.Entities.Results;

public partial class NomiResuLiquidaNomina_Result
{
    public int contratoID { get; set; }
    public string ctaAjuCE { get; set; }
    public string ctaAjuIC { get; set; }
    public string ctaAjuPR { get; set; }
    public string ctaAjuVA { get; set; }
    public string ctacesantiapagarID { get; set; }
    public string ctainterescesantia { get; set; }
    public string ctainterescesantiapagarID { get; set; }
    public string ctaprimapagarID { get; set; }
    public string ctaprovceID { get; set; }
    public string ctaprovicID { get; set; }
    public string ctaprovprID { get; set; }
    public string ctaprovvaID { get; set; }
    public string ctavacacionpagarID { get; set; }
    /// <summary>
    /// valorConsolAñosAntVL has a non-ASCII letter in its name, so code that generates or matches
    /// member names by text must keep it exactly.
    /// </summary>
    public decimal? valorConsolAñosAntVL { get; set; }
    public decimal? valorprovCE { get; set; }
    public decimal? valorprovIC { get; set; }
    public decimal? valorprovPR { get; set; }
    public decimal? valorprovVA { get; set; }
    // What a contract has accumulated for its final settlement (ContratoDTO.InfoAjusteFinal): averages, days and bases.
    public decimal? promvariable { get; set; }
    /// <summary>
    /// Each promvariable value comes in a plain form and a primas form, and mesesprom does too, so
    /// the two sets are read separately.
    /// </summary>
    public decimal? promvariableprimas { get; set; }
    public decimal? promvariableSinAuxTrans { get; set; }
    public decimal? promvariableSinAuxTransprimas { get; set; }
    public decimal? mesesprom { get; set; }
    public decimal? mesespromprimas { get; set; }
    public decimal? diasprima1 { get; set; }
    public decimal? diasprima2 { get; set; }
    public decimal? diascesantias { get; set; }
    public decimal? diasvacaciones { get; set; }
    public decimal? valorBaseliqCL { get; set; }
    public decimal? valorBaseliqIL { get; set; }
    public decimal? valorBaseliqPA { get; set; }
    public decimal? valorBaseliqVL { get; set; }
    /// <summary>
    /// fechaprima1 and fechaprima2 sit beside diasprima1 and diasprima2; null means no date was
    /// set.
    /// </summary>
    public DateTime? fechaprima1 { get; set; }
    public DateTime? fechaprima2 { get; set; }
}
