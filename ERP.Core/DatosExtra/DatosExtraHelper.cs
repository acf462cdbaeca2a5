using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ERP.Core.DatosExtra
{
    /// <summary>
    /// Lectura y escritura de datos extra. Una columna datosextra guarda una lista JSON de objetos
    /// (cada uno con su TipoId); proceso.parametros guarda un solo objeto.
    /// </summary>
    public static class DatosExtraHelper
    {
        private static readonly Lazy<Dictionary<int, Type>> tipos = new Lazy<Dictionary<int, Type>>(CargarTipos);

        private static Dictionary<int, Type> CargarTipos()
        {
            var result = new Dictionary<int, Type>();
            foreach (var t in typeof(DatosExtra).Assembly.GetTypes()
                         .Where(t => typeof(DatosExtra).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
            {
                var inst = (DatosExtra)Activator.CreateInstance(t);
                result[inst.TipoId] = t;
            }
            return result;
        }

        /// <summary>Registra un tipo de datos extra declarado fuera de este ensamblado.</summary>
        public static void RegistrarTipo<T>() where T : DatosExtra, new()
        {
            tipos.Value[new T().TipoId] = typeof(T);
        }

        private static JArray ParseArray(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return new JArray();
            var token = JToken.Parse(json);
            if (token is JArray arr) return arr;
            if (token is JObject obj) return new JArray(obj);
            return new JArray();
        }

        private static int? TipoIdOf(JObject obj)
        {
            var p = obj.Properties().FirstOrDefault(x => string.Equals(x.Name, nameof(DatosExtra.TipoId), StringComparison.OrdinalIgnoreCase));
            if (p == null || p.Value.Type == JTokenType.Null) return null;
            if (p.Value.Type == JTokenType.Integer) return p.Value.Value<int>();
            return int.TryParse(p.Value.ToString(), out var id) ? id : null;
        }

        private static DatosExtra ToDatosExtra(JObject obj)
        {
            var id = TipoIdOf(obj);
            if (id == null || !tipos.Value.TryGetValue(id.Value, out var type)) return null;
            return (DatosExtra)obj.ToObject(type);
        }

        /// <summary>Todos los objetos reconocidos de una lista de datos extra.</summary>
        public static List<DatosExtra> GetObjectsFromJSON(string json)
        {
            return ParseArray(json).OfType<JObject>().Select(ToDatosExtra).Where(o => o != null).ToList();
        }

        /// <summary>El objeto de parámetros de un proceso (proceso.parametros), con su tipo concreto.</summary>
        public static object GetObjectFromJson(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            var token = JToken.Parse(json);
            var obj = token as JObject ?? (token as JArray)?.OfType<JObject>().FirstOrDefault();
            if (obj == null) return null;
            var result = ToDatosExtra(obj);
            if (result == null)
                throw new InvalidOperationException($"Tipo de datos extra desconocido: {TipoIdOf(obj)?.ToString() ?? "(sin TipoId)"}");
            return result;
        }

        /// <summary>El primer objeto de tipo T de una lista de datos extra, o null.</summary>
        public static T FindObject<T>(this string json) where T : class
        {
            var arr = ParseArray(json).OfType<JObject>().ToList();
            if (typeof(DatosExtra).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract && typeof(T).GetConstructor(Type.EmptyTypes) != null)
            {
                int id = ((DatosExtra)Activator.CreateInstance(typeof(T))).TipoId;
                var match = arr.FirstOrDefault(o => TipoIdOf(o) == id);
                return match?.ToObject<T>();
            }
            if (typeof(DatosExtra).IsAssignableFrom(typeof(T)))
                return GetObjectsFromJSON(json).OfType<T>().FirstOrDefault();
            // Tipos sin TipoId: el primer objeto cuyas propiedades pertenecen todas a T.
            var names = new HashSet<string>(typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Select(p => p.Name), StringComparer.OrdinalIgnoreCase);
            var candidate = arr.FirstOrDefault(o => o.Properties().Any() && o.Properties().All(p => names.Contains(p.Name)));
            return candidate?.ToObject<T>();
        }

        /// <summary>
        /// Agrega el objeto a la lista JSON de datos extra y devuelve la lista nueva. Un objeto del
        /// mismo tipo que ya esté en la lista se reemplaza.
        /// </summary>
        public static string AddObjectToCollection(object datoExtra, string json)
        {
            var arr = ParseArray(json);
            var nuevo = JObject.FromObject(datoExtra);
            var id = TipoIdOf(nuevo);
            List<JToken> repetidos;
            if (id != null)
            {
                repetidos = arr.OfType<JObject>().Where(o => TipoIdOf(o) == id).Cast<JToken>().ToList();
            }
            else
            {
                var names = new HashSet<string>(nuevo.Properties().Select(p => p.Name));
                repetidos = arr.OfType<JObject>().Where(o => TipoIdOf(o) == null && names.SetEquals(o.Properties().Select(p => p.Name))).Cast<JToken>().ToList();
            }
            foreach (var r in repetidos) r.Remove();
            arr.Add(nuevo);
            return arr.ToString(Formatting.None);
        }

        /// <summary>JSON de un objeto de parámetros de proceso.</summary>
        public static string GetJson(DatosExtra configuracion) => JsonConvert.SerializeObject(configuracion);

        /// <summary>Configuración del proceso que procesa (inventario, contabilidad, estados) el documento tipo-número.</summary>
        public static ConfiguracionProcesoDocumentoBase GetConfigurationForCreateBaseDocumentProcess(string tipo, string numero, int? documentoRelacionadoID = null)
        {
            return new ConfiguracionProcesoDocumentoBase
            {
                TipoDocID = tipo,
                NumeroDoc = numero,
                LiberarSeparadoDocRelaID = documentoRelacionadoID,
            };
        }

        /// <summary>Configuración del proceso de una factura de venta tipo-número.</summary>
        public static ConfiguracionProcesoFacturaVenta GetConfigurationForCreateFacturaVentaDocumentProcess(string tipo, string numero, int? documentoRelacionadoID = null)
        {
            return new ConfiguracionProcesoFacturaVenta
            {
                TipoDocID = tipo,
                NumeroDoc = numero,
                LiberarSeparadoDocRelaID = documentoRelacionadoID,
            };
        }
    }
}
