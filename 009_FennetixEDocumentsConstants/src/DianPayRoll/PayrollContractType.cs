using Fennetix.EDocuments.Constants.DianPayRoll;

namespace Fennetix.EDocuments.Constants.DianPayRoll;

/// <summary>
/// Singleton PayrollContractType
/// </summary>
public sealed class PayrollContractType
{
    /// <summary>
    /// The code list is built once in the static constructor. The collection itself stays mutable.
    /// </summary>
    private static CodeNameCollec _ColeccionTipos;
    private static CodeName _FixedTerm;
    private static CodeName _IndefiniteTerm;
    private static CodeName _WorkOrLabor;
    private static CodeName _Learning;
    private static CodeName _Internships;


    // Constructor estático explícito para decirle al compilador que
    // no marque como beforefieldinit.
    static PayrollContractType()
    {
        _ColeccionTipos = new CodeNameCollec();
        _FixedTerm = new CodeName("1", "Término fijo");
        _IndefiniteTerm = new CodeName("2", "Término indefinido");
        _WorkOrLabor = new CodeName("3", "Obra o labor");
        _Learning = new CodeName("4", "Aprendizaje");
        _Internships = new CodeName("5", "Prácticas o pasantías");

        // These adds go through Coleccion, which is only valid after _ColeccionTipos has been
        // assigned above.
        Coleccion.Add(FixedTerm);
        Coleccion.Add(IndefiniteTerm);
        Coleccion.Add(WorkOrLabor);
        Coleccion.Add(Learning);
        Coleccion.Add(Internships);
    }

    /// <summary>
    /// Coleccion de las opciones disponibles para PayrollContractType
    /// </summary>
    public static CodeNameCollec Coleccion => _ColeccionTipos;

    /// <summary>
    /// Término fijo
    /// </summary>
    public static CodeName FixedTerm => _FixedTerm;

    /// <summary>
    /// Término indefinido
    /// </summary>
    public static CodeName IndefiniteTerm => _IndefiniteTerm;

    /// <summary>
    /// Obra o labor
    /// </summary>
    public static CodeName WorkOrLabor => _WorkOrLabor;

    /// <summary>
    /// Aprendizaje
    /// </summary>
    public static CodeName Learning => _Learning;

    /// <summary>
    /// Prácticas o pasantías
    /// </summary>
    public static CodeName Internships => _Internships;
}
