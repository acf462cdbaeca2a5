/*
 * Reads and writes the id and valor columns of paramconfig as strings and builds id filters as
 * expression trees. ToText turns a stored value into invariant-culture text, and FromText parses
 * text back into the property's actual type. Accessors and filter builders both go through these
 * two helpers, so reads, writes and queries share one text form.
 */
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using ERP.Entities;

namespace ERP.Core
{
    /// <summary>
    /// Access to the columns id and valor of paramconfig. Both are text for the settings (id = setting
    /// name, valor = value as text); the filters are built for whatever CLR type the entity gives the
    /// columns, so they run in the database.
    /// </summary>
    internal static class ParamConfigAccess
    {
        /// <summary>
        /// Resolved by reflection once, when the class is first used, and reused by every accessor
        /// and filter below.
        /// </summary>
        private static readonly PropertyInfo IdProp = typeof(paramconfig).GetProperty("id");
        private static readonly PropertyInfo ValorProp = typeof(paramconfig).GetProperty("valor");

        public static string GetId(paramconfig row) => ToText(IdProp.GetValue(row));

        public static string GetValor(paramconfig row) => ToText(ValorProp.GetValue(row));

        public static void SetId(paramconfig row, string id) => IdProp.SetValue(row, FromText(id, IdProp.PropertyType));

        public static void SetValor(paramconfig row, string valor) => ValorProp.SetValue(row, FromText(valor, ValorProp.PropertyType));

        /// <summary>t => t.id == key</summary>
        public static Expression<Func<paramconfig, bool>> IdEquals(string key)
        {
            var p = Expression.Parameter(typeof(paramconfig), "t");
            // The constant is given the property's own type so that both sides of Expression.Equal
            // match, which it requires even for nullable columns. A key that does not parse as
            // that type throws from FromText.
            var body = Expression.Equal(Expression.Property(p, IdProp), Expression.Constant(FromText(key, IdProp.PropertyType), IdProp.PropertyType));
            return Expression.Lambda<Func<paramconfig, bool>>(body, p);
        }

        /// <summary>t => keys.Contains(t.id)</summary>
        public static Expression<Func<paramconfig, bool>> IdIn(IEnumerable<string> keys)
        {
            var idType = IdProp.PropertyType;
            var listType = typeof(List<>).MakeGenericType(idType);
            var list = (System.Collections.IList)Activator.CreateInstance(listType);
            foreach (var k in keys)
            {
                object v;
                // Keys that fail to parse as the id type are skipped, since no row can hold them;
                // other conversion errors still propagate. With no keys, or with every key
                // skipped, the list is empty and Contains is false for every row.
                try { v = FromText(k, idType); } catch (FormatException) { continue; }
                list.Add(v);
            }
            var p = Expression.Parameter(typeof(paramconfig), "t");
            var contains = listType.GetMethod("Contains", new[] { idType });
            var body = Expression.Call(Expression.Constant(list, listType), contains, Expression.Property(p, IdProp));
            return Expression.Lambda<Func<paramconfig, bool>>(body, p);
        }

        private static string ToText(object value) => value switch
        {
            null => null,
            string s => s,
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString(),
        };

        private static object FromText(string text, Type type)
        {
            if (type == typeof(string)) return text;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            // Null text becomes the default of a non-nullable value type (0 for int) and null
            // otherwise. Other text is parsed into the underlying type, so "42" for an int?
            // property yields 42.
            if (text == null) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            return Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
        }
    }
}
