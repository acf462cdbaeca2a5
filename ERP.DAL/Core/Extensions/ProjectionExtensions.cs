/*
 * Builds one expression per pair of source and result types that creates the result object and
 * assigns its properties from same-named entity properties. The expression is either handed to a
 * query, so the copy runs in the database, or compiled to copy one object in memory. The built
 * expressions sit in a static cache that is shared across threads.
 */
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Reflection;

namespace ERP.DAL.Core.Extensions
{
    /// <summary>
    /// Projects a query of entities onto a result/DTO type by property name (case-insensitive):
    /// every writable property of the result that has a readable scalar counterpart on the entity
    /// is filled from it, in the SQL query. Result properties without a counterpart keep their
    /// default value.
    /// </summary>
    public static class ProjectionExtensions
    {
        /// <summary>
        /// Keyed by (source type, result type), so a selector is built once and then reused for
        /// every later call with the same pair.
        /// </summary>
        private static readonly ConcurrentDictionary<(Type, Type), LambdaExpression> Cache = new();

        public static IQueryable<TResult> ProjectByName<TSource, TResult>(this IQueryable<TSource> source)
            where TResult : new()
        {
            var selector = (Expression<Func<TSource, TResult>>)Cache.GetOrAdd((typeof(TSource), typeof(TResult)), _ => BuildSelector<TSource, TResult>());
            return source.Select(selector);
        }

        public static TResult CopyByName<TSource, TResult>(TSource source)
            where TResult : new()
        {
            var selector = (Expression<Func<TSource, TResult>>)Cache.GetOrAdd((typeof(TSource), typeof(TResult)), _ => BuildSelector<TSource, TResult>());
            // The cached expression is compiled again on every call before it runs on source.
            return selector.Compile()(source);
        }

        private static LambdaExpression BuildSelector<TSource, TResult>()
        {
            ParameterExpression p = Expression.Parameter(typeof(TSource), "e");
            // Source properties are indexed without regard to case, and when two differ only in
            // case, the first one returned by reflection is used.
            var sourceProps = typeof(TSource).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(sp => sp.CanRead && sp.GetIndexParameters().Length == 0)
                .GroupBy(sp => sp.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

            var bindings = new List<MemberBinding>();
            foreach (PropertyInfo rp in typeof(TResult).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!rp.CanWrite || rp.GetSetMethod() == null || rp.GetIndexParameters().Length > 0)
                    continue;
                if (!sourceProps.TryGetValue(rp.Name, out PropertyInfo sp))
                    continue;
                if (!IsScalar(sp.PropertyType) || !IsScalar(rp.PropertyType))
                    continue;
                Expression value = Expression.Property(p, sp);
                // Properties of different types are bound only when they share the same underlying
                // type once Nullable is stripped: int? into int becomes e.x ?? 0, int into int?
                // becomes a cast, and int into long or an enum into int is skipped.
                if (sp.PropertyType != rp.PropertyType)
                {
                    Type su = Nullable.GetUnderlyingType(sp.PropertyType) ?? sp.PropertyType;
                    Type ru = Nullable.GetUnderlyingType(rp.PropertyType) ?? rp.PropertyType;
                    if (su != ru)
                        continue;
                    if (Nullable.GetUnderlyingType(rp.PropertyType) == null)
                    {
                        // nullable column into a non-nullable property: null gives the default
                        value = Expression.Coalesce(value, Expression.Default(ru));
                    }
                    else
                    {
                        value = Expression.Convert(value, rp.PropertyType);
                    }
                }
                bindings.Add(Expression.Bind(rp, value));
            }

            return Expression.Lambda<Func<TSource, TResult>>(Expression.MemberInit(Expression.New(typeof(TResult)), bindings), p);
        }

        private static bool IsScalar(Type t)
        {
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            // IsPrimitive leaves out decimal, DateTime and the other listed types, so they are
            // named by hand. Navigation and collection properties fail this test and are never
            // copied.
            return u.IsPrimitive || u.IsEnum || u == typeof(string) || u == typeof(decimal) || u == typeof(DateTime)
                || u == typeof(DateTimeOffset) || u == typeof(TimeSpan) || u == typeof(Guid) || u == typeof(byte[]);
        }
    }
}
