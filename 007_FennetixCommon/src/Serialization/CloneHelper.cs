/*
 * Copies public property values from one object to another, or into new instances, using
 * reflection. GetProperties builds a case-insensitive map from name to PropertyInfo for each type
 * and caches it. GetFilteredProperties cuts a target map down to the names the origin also has,
 * then applies an include or an exclude list. CopyProperties walks the final target map, finds
 * each property in the origin map by name, checks that the types are compatible and copies only
 * value-type and string values. Copy picks the maps for a pair of objects, and the Clone and
 * CloneTo methods build targets with a parameterless constructor before copying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Fennetix.Common.Serialization
{
    public static class CloneHelper
    {
        #region Fields

        /// <summary>
        /// Both caches are filled on first request and nothing here removes entries. GetProperties
        /// hands back the cached dictionary itself, so every caller shares one map per type.
        /// </summary>
        static Dictionary<Type, Dictionary<string, PropertyInfo>> PropertiesOfTypes = new Dictionary<Type, Dictionary<string, PropertyInfo>>();
        static Dictionary<Type, bool> IsSimpleTypes = new Dictionary<Type, bool>();

        #endregion

        /// <summary>
        /// A type counts as simple when it is a value type (enums, structs and Nullable&lt;&gt;
        /// included) or string. CopyProperties copies only these, so class-typed properties of the
        /// target keep their existing values.
        /// </summary>
        public static bool IsSimpleType(Type t)
        {
            bool cached = false;
            if (IsSimpleTypes.TryGetValue(t, out cached)) {
                return cached;
            }
            cached = t.IsValueType || (t == typeof(string));
            IsSimpleTypes.Add(t, cached);
            return cached;
        }

        public static Dictionary<string, PropertyInfo> GetProperties<T>()
        {
            return GetProperties(typeof(T));
        }

        public static Dictionary<string, PropertyInfo> GetProperties(Type t)
        {
            Dictionary<string, PropertyInfo> props = null;
            if (PropertiesOfTypes.TryGetValue(t, out props)) {
                return props;
            }
            // Keeps only public instance properties whose getter and setter are both public, so a
            // property with a protected setter is left out even though CanWrite is true. Because
            // of the OrdinalIgnoreCase comparer, a target property "Id" finds an origin property
            // "id".
            props = t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => {
                    return p.CanWrite && p.CanRead && p.SetMethod.IsPublic && p.GetMethod.IsPublic;
                })
                .ToDictionary(p => p.Name, StringComparer.OrdinalIgnoreCase);

            PropertiesOfTypes.Add(t, props);
            return props;
        }

        public static Dictionary<string, PropertyInfo> GetFilteredProperties<T>(IEnumerable<string> includedProperties = null, IEnumerable<string> excludedProperties = null)
        {
            return GetFilteredProperties(GetProperties(typeof(T)), null, includedProperties, excludedProperties);
        }

        public static Dictionary<string, PropertyInfo> GetFilteredProperties(Type t, IEnumerable<string> includedProperties = null, IEnumerable<string> excludedProperties = null)
        {
            return GetFilteredProperties(GetProperties(t), null, includedProperties, excludedProperties);
        }

        public static Dictionary<string, PropertyInfo> GetFilteredProperties<TTarget, TOrigin>(IEnumerable<string> includedProperties = null, IEnumerable<string> excludedProperties = null)
        {
            return GetFilteredProperties(GetProperties(typeof(TTarget)), GetProperties(typeof(TOrigin)), includedProperties, excludedProperties);
        }

        public static Dictionary<string, PropertyInfo> GetFilteredProperties(Type tTarget, Type tOrigin, IEnumerable<string> includedProperties = null, IEnumerable<string> excludedProperties = null)
        {
            return GetFilteredProperties(GetProperties(tTarget), GetProperties(tOrigin), includedProperties, excludedProperties);
        }

        public static Dictionary<string, PropertyInfo> GetFilteredProperties(Dictionary<string, PropertyInfo> targetProperties, Dictionary<string, PropertyInfo> originProperties = null, IEnumerable<string> includedProperties = null, IEnumerable<string> excludedProperties = null)
        {
            Dictionary<string, PropertyInfo> finalTargetProperties = null;
            // Dictionary.Equals compares references. GetProperties returns the same cached
            // instance for the same type, so this intersection runs only for maps of different
            // types. The name match here is case-insensitive through the origin map, but the new
            // dictionary uses the default case-sensitive comparer.
            if (originProperties != null && !originProperties.Equals(targetProperties)) {
                targetProperties = targetProperties
                    .Where(kv => originProperties.ContainsKey(kv.Key))
                    .ToDictionary(kv => kv.Key, kv => kv.Value);
            }
            // The include and exclude lists can't both be non-empty, or an ArgumentException is
            // thrown. A null or empty list counts as not given.
            if (includedProperties?.Any() == true) {
                if (excludedProperties?.Any() == true) {
                    throw new ArgumentException("'includedProperties' y 'excludedProperties' no pueden tener valores al mismo tiempo");
                }
            }
            if (includedProperties?.Any() == true) {
                // Names are matched with the list's own Contains, which for arrays and lists is
                // ordinal and case-sensitive. For example, target {Id, Name, Total} with include
                // ["Name"] gives {Name}, and with exclude ["Name"] gives {Id, Total}.
                finalTargetProperties = targetProperties.Where(kv => includedProperties.Contains(kv.Key))
                    .ToDictionary(kv => kv.Key, kv => kv.Value);
            } else if (excludedProperties?.Any() == true) {
                finalTargetProperties = targetProperties.Where(kv => !excludedProperties.Contains(kv.Key))
                    .ToDictionary(kv => kv.Key, kv => kv.Value);
            } else {
                // With no list given, the input map is returned as it is, which may be the shared
                // cached dictionary.
                finalTargetProperties = targetProperties;
            }
            return finalTargetProperties;
        }

        /// <summary>
        /// Every key in finalTargetProperties must also exist in originProperties, or the indexer
        /// throws KeyNotFoundException. GetFilteredProperties ensures this when it is given the
        /// origin map, and Copy passes one map for both sides when the types are equal.
        /// </summary>
        public static void CopyProperties(object originEntity, Dictionary<string, PropertyInfo> originProperties,
            object targetEntity, Dictionary<string, PropertyInfo> finalTargetProperties, bool ignorePropertyTypeMismatching = true)
        {
            PropertyInfo originProp = null;
            foreach (PropertyInfo targetProp in finalTargetProperties.Values) {
                originProp = originProperties[targetProp.Name];
                if (originProp != null) {
                    //Copia los valores de las props de una entidad a otra
                    if (targetProp.PropertyType != originProp.PropertyType) {
                        /* Si los tipos de las props son distintos, dependiendo de 'ignorePropertyTypeMismatching' 
                         * se lanzará una excepción o simplemente no se copiará ese valor de esa propiedad */

                        Type originPropUnderlyingType = Nullable.GetUnderlyingType(originProp.PropertyType);
                        Type targetPropUnderlyingType = Nullable.GetUnderlyingType(targetProp.PropertyType);
                        string errorMsg = $"Problema copiando propiedades de una entidad a otra. Los tipos de las propiedades son distintos en '{originEntity.GetType().FullName}[{originProp.Name}]' y '{targetEntity.GetType().FullName}[{targetProp.Name}]'";
                        // Types that differ only by Nullable<> are treated as compatible, so int?
                        // to int, int to int? and int? to int? all go on to be copied. Pairs such
                        // as int? to long?, or int to long, are skipped when
                        // ignorePropertyTypeMismatching is true and throw
                        // InvalidOperationException when it is false.
                        if (originPropUnderlyingType != null && targetPropUnderlyingType != null) {
                            if (originPropUnderlyingType != targetPropUnderlyingType) {
                                if (ignorePropertyTypeMismatching) {
                                    continue;
                                }
                                throw new InvalidOperationException(errorMsg);
                            }
                        } else if (originPropUnderlyingType != null) {
                            if (originPropUnderlyingType != targetProp.PropertyType) {
                                if (ignorePropertyTypeMismatching) {
                                    continue;
                                }
                                throw new InvalidOperationException(errorMsg);
                            }
                        } else if (targetPropUnderlyingType != null) {
                            if (originProp.PropertyType != targetPropUnderlyingType) {
                                if (ignorePropertyTypeMismatching) {
                                    continue;
                                }
                                throw new InvalidOperationException(errorMsg);
                            }
                        } else {
                            if (ignorePropertyTypeMismatching) {
                                continue;
                            }
                            throw new InvalidOperationException(errorMsg);
                        }
                    }
                    /* Si la prop del tipo que sea es de tipo "simple" se copia el valor,
                     * si no, se ignora: */
                    if (IsSimpleType(targetProp.PropertyType)) {
                        // The simple-type test looks at the target's type. For a compatible pair
                        // such as an int origin and an int? target, the boxed value is assigned as
                        // it is.
                        targetProp.SetValue(targetEntity, originProp.GetValue(originEntity));
                    }
                }
            }
        }

        /// <summary>
        /// A null entity makes GetType throw NullReferenceException. When the runtime types are
        /// equal, one map serves both sides and only the include or exclude list applies. When they
        /// differ, the target map is first cut down to names the origin also has. Runtime types
        /// decide this, so a derived-class origin with a base-class target takes the second path.
        /// </summary>
        public static void Copy(object originEntity, object targetEntity, IEnumerable<string> includedProperties = null, IEnumerable<string> excludedProperties = null, bool ignoreTypeMismatching = true)
        {
            Dictionary<string, PropertyInfo> originProps = GetProperties(originEntity.GetType());
            Dictionary<string, PropertyInfo> finalTargetProps;
            if (originEntity.GetType() == targetEntity.GetType()) {
                finalTargetProps = GetFilteredProperties(originProps, null, includedProperties, excludedProperties);
                CopyProperties(originEntity, finalTargetProps, targetEntity, finalTargetProps, ignoreTypeMismatching);
            } else {
                finalTargetProps = GetFilteredProperties(GetProperties(targetEntity.GetType()), originProps, includedProperties, excludedProperties);
                CopyProperties(originEntity, originProps, targetEntity, finalTargetProps, ignoreTypeMismatching);
            }
        }

        /// <summary>
        /// The new T comes from its parameterless constructor, so any property that isn't copied
        /// keeps the value that constructor set. An origin whose runtime type derives from T counts
        /// as a different type in Copy.
        /// </summary>
        public static T Clone<T>(T originEntity, IEnumerable<string> includedProperties = null, IEnumerable<string> excludedProperties = null, bool ignoreTypeMismatching = true) where T : new()
        {
            var targetEntity = new T();
            Copy(originEntity, targetEntity, includedProperties, excludedProperties, ignoreTypeMismatching);
            return targetEntity;
        }

        /// <summary>
        /// This is a deferred iterator, so the maps are built and the include/exclude check runs at
        /// the first enumeration, not at the call. Each step creates and fills one new T, using the
        /// maps of typeof(T) rather than each element's runtime type.
        /// </summary>
        public static IEnumerable<T> Clone<T>(IEnumerable<T> originEntities, IEnumerable<string> includedProperties = null, IEnumerable<string> excludedProperties = null, bool ignoreTypeMismatching = true) where T : new()
        {
            Dictionary<string, PropertyInfo> originProps = GetProperties(typeof(T));
            Dictionary<string, PropertyInfo> finalTargetProps = GetFilteredProperties(originProps, null, includedProperties, excludedProperties);
            foreach (T originEntity in originEntities) {
                var targetEntity = new T();
                CopyProperties(originEntity, finalTargetProps, targetEntity, finalTargetProps, ignoreTypeMismatching);
                yield return targetEntity;
            }
        }

        public static TTarget CloneTo<TTarget>(object originEntity, IEnumerable<string> includedProperties = null, IEnumerable<string> excludedProperties = null, bool ignoreTypeMismatching = true) where TTarget : new()
        {
            var targetEntity = new TTarget();
            Copy(originEntity, targetEntity, includedProperties, excludedProperties, ignoreTypeMismatching);
            return targetEntity;
        }

        /// <summary>
        /// The first element's runtime type supplies the origin map for every element, so the
        /// elements must expose those same properties. An empty sequence, or one whose first
        /// element is null, yields nothing. Otherwise the source is enumerated twice: once to read
        /// the first element and once in the loop.
        /// </summary>
        public static IEnumerable<TTarget> CloneTo<TTarget>(IEnumerable originEntities, IEnumerable<string> includedProperties = null, IEnumerable<string> excludedProperties = null, bool ignoreTypeMismatching = true) where TTarget : new()
        {
            object originEntity = originEntities.Cast<object>().Select(e => e).FirstOrDefault();
            if (originEntity != null) {
                Dictionary<string, PropertyInfo> originProps = GetProperties(originEntity.GetType());
                Dictionary<string, PropertyInfo> targetProps = GetProperties(typeof(TTarget));
                Dictionary<string, PropertyInfo> finalTargetProps = GetFilteredProperties(targetProps, originProps, includedProperties, excludedProperties);
                foreach (object oe in originEntities) {
                    TTarget targetEntity = new TTarget();
                    CopyProperties(oe, originProps, targetEntity, finalTargetProps, ignoreTypeMismatching);
                    yield return targetEntity;
                }
            }
        }

        /// <summary>
        /// Uses the declared TOrigin rather than runtime types. Any() starts one enumeration to
        /// test for emptiness and the loop starts another, so an empty source yields no elements.
        /// </summary>
        public static IEnumerable<TTarget> CloneTo<TOrigin, TTarget>(IEnumerable<TOrigin> originEntities, IEnumerable<string> includedProperties = null, IEnumerable<string> excludedProperties = null, bool ignoreTypeMismatching = true) where TTarget : new()
        {
            if (originEntities.Any()) {
                Dictionary<string, PropertyInfo> originProps = GetProperties(typeof(TOrigin));
                Dictionary<string, PropertyInfo> targetProps = GetProperties(typeof(TTarget));
                Dictionary<string, PropertyInfo> finalTargetProps = GetFilteredProperties(targetProps, originProps, includedProperties, excludedProperties);
                foreach (TOrigin oe in originEntities) {
                    TTarget targetEntity = new TTarget();
                    CopyProperties(oe, originProps, targetEntity, finalTargetProps, ignoreTypeMismatching);
                    yield return targetEntity;
                }
            }
        }
    }
}
