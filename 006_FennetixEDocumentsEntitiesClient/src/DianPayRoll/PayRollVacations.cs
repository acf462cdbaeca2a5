namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// CommonVacations
/// </summary>
public class PayRollCommonVacations
{
    /// <summary>
    /// Nota DIAN: Fecha de inicio de vacaciones en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime StarTime { get; set; }
    /// <summary>
    /// Nota DIAN: Fecha de fin de vacaciones en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime EndTime { get; set; }
    /// <summary>
    /// Nota DIAN: Cantidad de días de vacaciones.
    /// </summary>
    public decimal Quantity { get; set; }
    /// <summary>
    /// Pago de las vacaciones o de liquidación de las mismas.
    /// </summary>
    public decimal Payment { get; set; }
}

/// <summary>
/// VacationLiquidated
/// </summary>
public class PayRollCompensedVacations
{
    /// <summary>
    /// Nota DIAN: Cantidad de días en las que la empresa compensará en dinero los días no disfrutados por el empleado y que serán pagadas en periodos posteriores.
    /// Se suma a los días del elemento VACACIONES COMUNES.
    /// </summary>
    public decimal Quantity { get; set; } = 0;
    /// <summary>
    /// Nota DIAN: Pago por concepto de vacaciones, este valor se suma a los valores definidos en el elemento VACACIONES COMUNES.
    /// </summary>
    public decimal Payment { get; set; }
}
