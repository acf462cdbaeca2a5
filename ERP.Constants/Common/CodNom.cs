namespace ERP.Constants;

/// <summary>
/// Un valor de una lista de constantes: código (lo que se guarda en la base de datos) y nombre (lo que se muestra).
/// Se construye como en 010 MedioPago: <c>new CodNom("10", "Efectivo", null, null)</c>.
/// </summary>
public class CodNom
{
    public CodNom(string codigo, string nombre, string grupo = null, string subgrupo = null)
    {
        if (codigo == null) { throw new ArgumentNullException(nameof(codigo)); }
        if (nombre == null) { throw new ArgumentNullException(nameof(nombre)); }
        Codigo = codigo;
        Nombre = nombre;
        Grupo = grupo;
        Subgrupo = subgrupo;
    }

    /// <summary>Código guardado en la base de datos.</summary>
    public string Codigo { get; }

    /// <summary>Nombre visible.</summary>
    public string Nombre { get; }

    internal string Grupo { get; }

    internal string Subgrupo { get; }

    public override string ToString() => Codigo;
}

/// <summary>
/// Colección de <see cref="CodNom"/> en orden de inserción. No admite dos códigos iguales; el indexador
/// de texto busca por código y devuelve null si no existe.
/// </summary>
public class CodNomCollec : List<CodNom>
{
    public new void Add(CodNom item)
    {
        if (this.Any(cn => cn.Codigo == item.Codigo))
        {
            throw new ArgumentException("Ya existe un objeto con el mismo código en esta colección", nameof(item));
        }
        base.Add(item);
    }

    public CodNom this[string codigo] => this.FirstOrDefault(cn => cn.Codigo == codigo);
}
