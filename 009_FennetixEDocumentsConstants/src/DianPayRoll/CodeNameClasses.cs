namespace Fennetix.EDocuments.Constants.DianPayRoll;

// Clase  CodeName
public class CodeName
{
    /// <summary>
    /// Clave del valor
    /// </summary>
    private string _code;
    /// <summary>
    /// Nombre por el que el que se conoce
    /// </summary>
    private string _name;
    /// <summary>
    /// grupo del que pertenece
    /// </summary>
    private string _group;

    /// <summary>
    /// Optional, like the group; no constructor requires it.
    /// </summary>
    private string _subgroup;
    public const string StrCode = "Code";
    public const string StrName = "Name";


    /// <summary>
    ///   Constructor de la clase, este método no debe utilizarse para la construcción de objetos tipo 'ClaveValor' en el
    ///   código
    /// </summary>            
    public CodeName()
    {
    }

    /// <summary>
    ///   Constructor de la clase, este método debe utilizarse para la construcción de objetos tipo 'ClaveValor' en el código
    /// </summary>
    public CodeName(string code, string name, string group = null, string subgroup = null)
    {
        // Code and name are required, because the collection checks codes for uniqueness.
        if (code == null) { throw new ArgumentNullException(nameof(code)); }

        if (name == null) { throw new ArgumentNullException(nameof(name)); }

        _code = code;
        _name = name;
        _group = group;
        _subgroup = subgroup;
    }


    /// <summary>
    ///   Gets or sets the Clave property value.
    /// </summary>
    public string Code { get => _code; set => _code = value; }

    /// <summary>
    ///   Gets or sets the Name property value.
    /// </summary>
    public string Name { get => _name; set => _name = value; }

    /// <summary>
    /// Grupo al que pertenece
    /// </summary>
    public string Group { get => _group; set => _group = value; }

    public string SubGroup { get => _subgroup; set => _subgroup = value; }
}

/// <summary>
/// Colección de CodeName
/// </summary>
public class CodeNameCollec : List<CodeName>
{
    /// <summary>
    /// Rejects duplicate codes. This is hidden with new rather than overridden, so adding through a
    /// List&lt;CodeName&gt; or an IList reference, or through AddRange, skips the check.
    /// </summary>
    public new void Add(CodeName item)
    {
        // This is a linear scan, so each add costs O(n).
        if (this.Any(cv => cv.Code == item.Code))
        {
            throw new ArgumentException("Ya existe un objeto ClaveValor con la misma clave en esta colección", nameof(item));
        }

        // Reached only when no existing item has the same code.
        base.Add(item);
    }

    /// <summary>
    /// Indexador que busca por el atributo Code
    /// </summary>
    public CodeName this[string Cod] => this.FirstOrDefault(cn => cn.Code == Cod);
}
