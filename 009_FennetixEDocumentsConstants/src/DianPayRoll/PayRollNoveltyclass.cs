/*
 * A static catalog of payroll novelty codes. The static constructor creates one CodeName per code
 * and then adds each of them to Coleccion. The properties return those same shared instances, so
 * Coleccion["VCD"] and CommonVacations are one object, and an unknown code returns null. Because
 * the list and the CodeName setters are public, a change made by any caller is seen by every other
 * user.
 */
using Fennetix.EDocuments.Constants.DianPayRoll;

namespace Fennetix.EDocuments.Constants.DianPayRoll;

public sealed class PayRollNoveltyClass
{
    /// <summary>
    /// Is filled once, during type initialization, and is exposed as Coleccion.
    /// </summary>
    private static CodeNameCollec _ColeccionTipos;
    private static CodeName _CommonVacations;
    private static CodeName _CompensatedVacations;
    private static CodeName _Awards;
    private static CodeName _Severance;
    private static CodeName _IncapacityToWork;
    private static CodeName _PaternityMaternityLicence;
    private static CodeName _PaidLicence;
    private static CodeName _UnPaidLicence;
    private static CodeName _Bonuses;
    private static CodeName _Aid;
    private static CodeName _LegalStrike;
    private static CodeName _AnotherConcept;
    private static CodeName _Compensation;

    // Constructor estático explícito para decirle al compilador que
    // no marque como beforefieldinit.
    static PayRollNoveltyClass()
    {
        // Every field is assigned before the Add calls below. Those calls read the properties,
        // which return these fields, so adding first would put nulls in the list.
        _ColeccionTipos = new CodeNameCollec();
        _CommonVacations = new CodeName("VCD", "Vacaciones comunes disfrutadas");
        _CompensatedVacations = new CodeName("VCN", "Vacaciones compensadas No disfrutadas");
        _Awards = new CodeName("PRI", "Primas");
        _Severance = new CodeName("CES", "Cesantías");
        _IncapacityToWork = new CodeName("INC", "Incapacidad");
        _PaternityMaternityLicence = new CodeName("LMP", "Licencia de Maternidad - Paternidad");
        _PaidLicence = new CodeName("LRM", "Licencia remunerada");
        _UnPaidLicence = new CodeName("LNR", "Licencia no remunerada");
        _Bonuses = new CodeName("BNI", "Bonificaciones");
        _Aid = new CodeName("AUX", "Auxilio");
        _LegalStrike = new CodeName("HLE", "Huelga Legal");
        _AnotherConcept = new CodeName("OCO", "Otro concepto");
        _Compensation = new CodeName("COM", "Compensación");

        // CodeNameCollec.Add throws ArgumentException on a repeated Code. A duplicate here would
        // therefore fail type initialization, and every later access to this class would throw
        // TypeInitializationException.
        Coleccion.Add(CommonVacations);
        Coleccion.Add(CompensatedVacations);
        Coleccion.Add(Awards);
        Coleccion.Add(Severance);
        Coleccion.Add(IncapacityToWork);
        Coleccion.Add(PaternityMaternityLicence);
        Coleccion.Add(PaidLicence);
        Coleccion.Add(UnPaidLicence);
        Coleccion.Add(Bonuses);
        Coleccion.Add(Aid);
        Coleccion.Add(LegalStrike);
        Coleccion.Add(AnotherConcept);
        Coleccion.Add(Compensation);
    }

    /// <summary>
    /// Coleccion de las opciones disponibles para PayRollNoveltyClass
    /// </summary>
    public static CodeNameCollec Coleccion => _ColeccionTipos;

    /// <summary>
    /// Vacaciones comunes disfrutadas
    /// </summary>
    public static CodeName CommonVacations => _CommonVacations;

    /// <summary>
    /// Vacaciones compensadas No disfrutadas
    /// </summary>
    public static CodeName CompensatedVacations => _CompensatedVacations;

    /// <summary>
    /// Primas
    /// </summary>
    public static CodeName Awards => _Awards;

    /// <summary>
    /// Cesantías
    /// </summary>
    public static CodeName Severance => _Severance;

    /// <summary>
    /// Incapacidad
    /// </summary>
    public static CodeName IncapacityToWork => _IncapacityToWork;

    /// <summary>
    /// Licencia de Maternidad - Paternidad
    /// </summary>
    public static CodeName PaternityMaternityLicence => _PaternityMaternityLicence;

    /// <summary>
    /// Licencia remunerada
    /// </summary>
    public static CodeName PaidLicence => _PaidLicence;

    /// <summary>
    /// Licencia no remunerada
    /// </summary>
    public static CodeName UnPaidLicence => _UnPaidLicence;

    /// <summary>
    /// Bonificaciones
    /// </summary>
    public static CodeName Bonuses => _Bonuses;

    /// <summary>
    /// Code "AUX".
    /// </summary>
    public static CodeName Aid => _Aid;

    /// <summary>
    /// Code "HLE".
    /// </summary>
    public static CodeName LegalStrike => _LegalStrike;

    /// <summary>
    /// Otro concepto
    /// </summary>
    public static CodeName AnotherConcept => _AnotherConcept;
    /// <summary>
    /// Code "COM". It is the last entry added to Coleccion.
    /// </summary>
    public static CodeName Compensation => _Compensation;
}
