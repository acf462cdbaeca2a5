namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// Devengados
/// PayRollAccruals
/// </summary>
public class PayRollAccruals
{
    /// <summary>
    /// Basico Requerido:
    /// </summary>
    public PayRollBasicSalary PayrollBasicSalary { get; set; }
    /// <summary>
    /// Auxilio de transporte
    /// </summary>
    public List<PayRollTransport> PayRollTransport { get; set; }
    /// <summary>
    /// Dias Ordinarios Horas Extras colección de Horas extras diurnas.
    /// </summary>
    public List<PayRollDayOverTime> PayRollDayOverTime { get; set; }
    /// <summary>
    /// Horas Extras Nocturnas
    /// </summary>
    public List<PayRollNightOverTime> PayRollNightOverTime { get; set; }
    /// <summary>
    /// Horas con recargo nocturno
    /// </summary>
    public List<PayRollNightlySurchargeOverTime> PayRollNightlySurchargeOverTime { get; set; }
    /// <summary>
    /// Horas Extras dominicales y festivos Diurnas
    /// </summary>
    public List<PayRollSundayHolidayDayOvertimeHours> PayRollSundayHolidayDayOvertimeHours { get; set; }
    /// <summary>
    /// Horas Extras dominicales y festivos diurnas con recargo
    /// </summary>
    public List<PayRollSundayHolidayDaySurchargeHours> PayRollSundayHolidayDaySurchargeHours { get; set; }
    /// <summary>
    /// Horas Extras dominicales y festivos Nocturnas
    /// </summary>
    public List<PayRollSundayHolidayNightOvertimeHours> PayRollSundayHolidayNightOvertimeHours { get; set; }
    /// <summary>
    /// Horas Extras dominicales y festivos Nocturnas con recargo
    /// </summary>
    public List<PayRollSundayHolidaysNightSurchargeHours> PayRollSundayHolidaysNightSurchargeHours { get; set; }
    /// <summary>
    /// Vacaciones (Tiempo de disfrute)
    /// </summary>
    public List<PayRollCommonVacations> PayRollCommonVacations { get; set; }
    /// <summary>
    /// Vacaciones (Tiempo de compensado/no disfrutado)
    /// </summary>
    public List<PayRollCompensedVacations> PayRollCompensedVacations { get; set; }
    /// <summary>
    /// Primas
    /// </summary>
    public PayRollAwards PayRollAwards { get; set; }
    /// <summary>
    /// Cesantías
    /// </summary>
    public PayRollSeverance PayRollSeverance { get; set; }
    /// <summary>
    /// Incapacidades (Colección de incapacidades aplicables a nomina electrónica)
    /// </summary>
    public List<PayRollIncapacityToWork> PayRollIncapacityToWork { get; set; }
    /// <summary>
    /// Licencias de Maternidad/Paternidad (Colección de licencias aplicables a nomina electrónica)
    /// </summary>
    public List<PayRollPaternityMaternityLicence> PayRollPaternityMaternityLicence { get; set; }
    /// <summary>
    /// Licencia Remunerada (Colección de Licencias Remuneradas aplicables a nomina electrónica)
    /// </summary>
    public List<PayRollPaidLicence> PayRollPaidLicence { get; set; }
    /// <summary>
    /// Licencia NO Remunerada (Colección de Licencias No Remuneradas aplicables a nomina electrónica)
    /// </summary>
    public List<PayRollUnPaidLicence> PayRollUnPaidLicence { get; set; }
    /// <summary>
    /// Bonificaciones
    /// </summary>
    public List<PayRollBonuses> PayRollBonuses { get; set; }
    /// <summary>
    /// Auxilios
    /// </summary>
    public List<PayRollAid> PayRollAid { get; set; }
    /// <summary>
    /// HUELGAS LEGALES
    /// </summary>
    public List<PayRollLegalStrike> PayRollLegalStrike { get; set; }
    /// <summary>
    /// OTROS CONCEPTOS
    /// </summary>
    public List<PayRollAnotherConcept> PayRollAnotherConcept { get; set; }
    /// <summary>
    /// COMPENSACIONES
    /// </summary>
    public List<PayRollCompensation> PayRollCompensation { get; set; }
    /// <summary>
    /// BONOS EPCTVs (Colección de elementos de tipo bonos electronicos aplicables a nomina electrónica)
    /// </summary>
    public List<PayRollElectronicPaperServiceVoucherCheckCardVoucherEtc> PayRollElectronicPaperServiceVoucherCheckCardVoucherEtc { get; set; }
    /// <summary>
    /// Flat payment totals carried alongside the concept collections above. They are plain
    /// decimals, so any value the client omits arrives as 0. A zero therefore cannot tell "not
    /// sent" apart from "sent as zero". Code that decides whether to emit an element must treat 0
    /// as absent on purpose.
    /// </summary>
    public decimal CommissionPayment { get; set; }
    /// <summary>
    /// Amount paid to third parties on the worker's behalf. It sits apart from the deduction-side
    /// ThirdPayments in PayRollDeductions, so the two are filled independently.
    /// </summary>
    public decimal ThirdPartyPayment { get; set; }
    /// <summary>
    /// Advance payment. It repeats the Payment concept of PayRollAdvances as a single total;
    /// nothing here keeps the two in step.
    /// </summary>
    public decimal AdvancePayment { get; set; }
    /// <summary>
    /// Endowment total. The same concept exists in PayRollAdvances, and this class does not
    /// reference that type.
    /// </summary>
    public decimal EndowmentPayment { get; set; }
    /// <summary>
    /// Sustainment support total, mirroring PayRollAdvances.PaymentSupportSustainment.
    /// </summary>
    public decimal PaymentSupportSustainment { get; set; }
    /// <summary>
    /// Telework payment total, mirroring PayRollAdvances.PayTeleWork.
    /// </summary>
    public decimal PayTeleWork { get; set; }
    /// <summary>
    /// Withdrawal bonus total, mirroring PayRollAdvances.PaymentBonusWithdrawal.
    /// </summary>
    public decimal PaymentBonusWithdrawal { get; set; }
    /// <summary>
    /// Indemnification total, mirroring PayRollAdvances.PaymentIndemnification.
    /// </summary>
    public decimal PaymentIndemnification { get; set; }
    /// <summary>
    /// Refund total. The deduction side has its own RefundValue, so an accrued refund and a
    /// deducted refund are separate numbers.
    /// </summary>
    public decimal PaymentRefund { get; set; }
}
