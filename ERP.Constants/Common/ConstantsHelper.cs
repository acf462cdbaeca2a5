using System.ComponentModel;
using System.Reflection;

namespace ERP.Constants;

/// <summary>Lecturas de las enumeraciones de constantes: descripciones y listas de valores.</summary>
public static class ConstantsHelper
{
    /// <summary>
    /// Texto de un valor de enumeración: su atributo <see cref="DescriptionAttribute"/> si lo tiene, o su nombre.
    /// Un valor sin nombre (un número fuera de la enumeración) devuelve el número como texto.
    /// </summary>
    public static string GetDescription(this Enum value)
    {
        if (value == null) { return null; }
        string name = Enum.GetName(value.GetType(), value);
        if (name == null) { return value.ToString(); }
        var attr = value.GetType().GetField(name)?.GetCustomAttribute<DescriptionAttribute>();
        return attr?.Description ?? name;
    }

    /// <summary>Cada valor de la enumeración con su descripción, en el orden de declaración.</summary>
    public static Dictionary<T, string> GetDiccionario<T>() where T : struct, Enum
    {
        var dic = new Dictionary<T, string>();
        foreach (T value in GetCollection<T>())
        {
            if (!dic.ContainsKey(value)) { dic.Add(value, GetDescription(value)); }
        }
        return dic;
    }

    /// <summary>Todos los valores de la enumeración.</summary>
    public static IEnumerable<T> GetCollection<T>() where T : struct, Enum => Enum.GetValues<T>();
}
