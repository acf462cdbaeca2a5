using System.Text.Json;
using System.Text.Json.Nodes;

namespace ERP.Constants;

/// <summary>Ayudas sobre las listas JSON de datos extra (columna datosextra).</summary>
public static class ConstantsEnums
{
    /// <summary>
    /// Agrega el objeto a la lista JSON de datos extra <paramref name="json"/> y devuelve la lista nueva (JSON compacto).
    /// Un objeto del mismo tipo ya guardado en la lista se reemplaza: con el mismo TipoId, o, si el objeto no lleva
    /// TipoId, con las mismas propiedades. Un texto vacío es una lista vacía y un objeto suelto, una lista de uno.
    /// Es la misma regla que ERP.Core DatosExtraHelper.AddObjectToCollection.
    /// </summary>
    public static string AddObjectToCollection(object datoExtra, string json)
    {
        if (datoExtra == null) { throw new ArgumentNullException(nameof(datoExtra)); }
        JsonArray arr = ParseArray(json);
        var nuevo = JsonSerializer.SerializeToNode(datoExtra, datoExtra.GetType()) as JsonObject
            ?? throw new ArgumentException("El dato extra debe ser un objeto", nameof(datoExtra));
        int? id = TipoIdOf(nuevo);
        var nombres = new HashSet<string>(nuevo.Select(p => p.Key));
        var repetidos = arr.OfType<JsonObject>()
            .Where(o => id != null ? TipoIdOf(o) == id : TipoIdOf(o) == null && nombres.SetEquals(o.Select(p => p.Key)))
            .ToList();
        foreach (var r in repetidos) { arr.Remove(r); }
        arr.Add(nuevo);
        return arr.ToJsonString();
    }

    private static JsonArray ParseArray(string json)
    {
        if (string.IsNullOrWhiteSpace(json)) { return new JsonArray(); }
        var node = JsonNode.Parse(json);
        if (node is JsonArray arr) { return arr; }
        if (node is JsonObject obj) { return new JsonArray(obj); }
        return new JsonArray();
    }

    private static int? TipoIdOf(JsonObject obj)
    {
        var p = obj.FirstOrDefault(x => string.Equals(x.Key, "TipoId", StringComparison.OrdinalIgnoreCase));
        if (p.Value == null) { return null; }
        if (p.Value is JsonValue v)
        {
            if (v.TryGetValue<int>(out int n)) { return n; }
            if (v.TryGetValue<string>(out string s) && int.TryParse(s, out n)) { return n; }
        }
        return null;
    }
}
