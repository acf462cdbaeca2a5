using Fennetix.EDocuments.Constants.DianPayRoll;

namespace Fennetix.EDocuments.Constants.DianPayRoll;

/// <summary>
/// Singleton PayRollSubWorkerType
/// Subtipo de trabajador
/// </summary>
public sealed class PayRollSubWorkerType
{
    /// <summary>
    /// Subtype catalogue, built once in the static constructor.
    /// </summary>
    private static CodeNameCollec _ColeccionTipos;
    private static CodeName _DoesNotApply;
    private static CodeName _DependentPensionedForActiveOldAge;

    static PayRollSubWorkerType()
    {
        // Initialization order matters: the collection comes before the items, and the items
        // before the adds.
        _ColeccionTipos = new CodeNameCollec();
        _DoesNotApply = new CodeName("00", "No aplica");
        _DependentPensionedForActiveOldAge = new CodeName("01", "Dependiente pensionado por vejez activo");

        // The codes "00" and "01" must stay distinct, because the collection rejects duplicates.
        Coleccion.Add(DoesNotApply);
        Coleccion.Add(DependentPensionedForActiveOldAge);
    }

    /// <summary>
    /// Coleccion de las opciones disponibles para PayRollSubWorkerType
    /// </summary>
    public static CodeNameCollec Coleccion => _ColeccionTipos;

    /// <summary>
    /// No aplica
    /// </summary>
    public static CodeName DoesNotApply => _DoesNotApply;

    /// <summary>
    /// Dependiente pensionado por vejez activo
    /// </summary>
    public static CodeName DependentPensionedForActiveOldAge => _DependentPensionedForActiveOldAge;
}
