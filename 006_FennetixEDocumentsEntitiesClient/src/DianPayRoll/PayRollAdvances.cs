namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// ADELANTOS
/// </summary>
public class PayRollAdvances
{
    /// <summary>
    /// ANTICIPOS
    /// </summary>
    public decimal Payment { get; set; }
    /// <summary>
    /// DOTACIÓN (Sólo si es empleador.)
    /// </summary>
    public decimal EndowmentPayment { get; set; }
    /// <summary>
    /// APOYO SOSTENIMIENTO (Formación lectiva)
    /// </summary>
    public decimal PaymentSupportSustainment { get; set; }
    /// <summary>
    /// TELETRABAJO
    /// </summary>
    public decimal PayTeleWork { get; set; }
    /// <summary>
    /// BONIFICACIÓN DE RETIRO
    /// </summary>
    public decimal PaymentBonusWithdrawal { get; set; }
    /// <summary>
    /// INDEMNIZACIÓN
    /// </summary>
    public decimal PaymentIndemnification { get; set; }
    /// <summary>
    /// REINTEGRO
    /// </summary>
    public decimal PaymentRefund { get; set; }
}
