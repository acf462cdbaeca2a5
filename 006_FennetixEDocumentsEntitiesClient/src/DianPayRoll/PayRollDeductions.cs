namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// Deducciones
/// </summary>
public class PayRollDeductions
{
    /// <summary>
    /// Deducciones de salud.
    /// </summary>
    public PayRollHealthDeduc PayRollHealthDeduc { get; set; } = null!;
    /// <summary>
    /// Deducciones de FONDO DE PENSIÓN
    /// </summary>
    public PayRollPensionFund PayRollPensionFund { get; set; } = null!;
    /// <summary>
    /// Deducciones de FONDO DE SOLIDARIDAD PENSIONAL
    /// </summary>
    public PayRollPensionSolidarityFund PayRollPensionSolidarityFund { get; set; } = null!;
    /// <summary>
    /// Deducciones de SINDICATOS
    /// </summary>
    public List<PayRollUnion> PayRollUnion { get; set; } = null!;
    /// <summary>
    /// Deducciones de SANCIONES
    /// </summary>
    public List<PayRollSanction> PayRollSanction { get; set; } = null!;
    /// <summary>
    /// Deducciones por SERVICIOS BANCARIOS
    /// </summary>
    public List<PayRollBills> PayRollBills { get; set; } = null!;
    /// <summary>
    /// Deducciones de PAGOS A TERCEROS
    /// </summary>
    public decimal ThirdPayments { get; set; }
    /// <summary>
    /// Deducciones de ANTICIPOS
    /// </summary>
    public decimal AdvancesValues { get; set; }
    /// <summary>
    /// Deducciones de OTRAS DEDUCCIONES
    /// </summary>
    public decimal OtherDeductionsValues { get; set; }
    /// <summary>
    /// Deducciones de PENSIÓN VOLUNTARIA
    /// </summary>
    public decimal VoluntaryPensionValue { get; set; }
    /// <summary>
    /// Deducciones de RETENCIÓN EN LA FUENTE
    /// </summary>
    public decimal WithholdingValueAtSourceValue { get; set; }
    /// <summary>
    /// Deducciones de AHORRO FOMENTO A LA CONSTRUCCIÓN, AFC
    /// </summary>
    public decimal ValueSavingsPromotionconstructionValue { get; set; }
    /// <summary>
    /// Deducciones de COOPERATIVAS
    /// </summary>
    public decimal CooperativeValue { get; set; }
    /// <summary>
    /// Deducciones de EMBARGO FISCAL
    /// </summary>
    public decimal TaxGarnishmentValue { get; set; }
    /// <summary>
    /// Deducciones de PLANES COMPLEMENTARIOS
    /// </summary>
    public decimal ComplementaryPlanValue { get; set; }
    /// <summary>
    /// Deducciones de EDUCACIÓN
    /// </summary>
    public decimal EducationValue { get; set; }
    /// <summary>
    /// Deducciones de REINTEGROS
    /// </summary>
    public decimal RefundValue { get; set; }
    /// <summary>
    /// Deducciones de DEUDA
    /// </summary>
    public decimal DebtValue { get; set; }
}
