using System.Reflection;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL.Core
{
    /// <summary>
    /// Keyless row types that the parts read from stored procedures and raw SQL through
    /// ERPContext.Set&lt;T&gt;().FromSqlRaw(...): they must be part of the model, mapped to no table.
    /// The types of other namespaces (Mobile, DTO, Results) are looked up by name so the context
    /// builds whether or not they are present; types of other assemblies (ERP.Core's DocAno,
    /// Synchronization's RemoteChangeTableInfo) by assembly-qualified name.
    /// </summary>
    public partial class ERPContext
    {
        private static readonly string[] QueryTypeNames =
        {
            "ERP.Entities.Mobile.articulo",
            "ERP.Entities.Mobile.articuloarttag",
            "ERP.Entities.Mobile.articulobase",
            "ERP.Entities.Mobile.articulorelacion",
            "ERP.Entities.Mobile.articulotiporelacion",
            "ERP.Entities.Mobile.artkit",
            "ERP.Entities.Mobile.artspromo",
            "ERP.Entities.Mobile.arttag",
            "ERP.Entities.Mobile.barrio",
            "ERP.Entities.Mobile.bodega",
            "ERP.Entities.Mobile.ccosto",
            "ERP.Entities.Mobile.ciudad",
            "ERP.Entities.Mobile.cliente",
            "ERP.Entities.Mobile.codbar",
            "ERP.Entities.Mobile.concepto",
            "ERP.Entities.Mobile.condicionpromo",
            "ERP.Entities.Mobile.condipago",
            "ERP.Entities.Mobile.devolcausal",
            "ERP.Entities.Mobile.dpto",
            "ERP.Entities.Mobile.empresa",
            "ERP.Entities.Mobile.estadisticas1",
            "ERP.Entities.Mobile.estadisticas2",
            "ERP.Entities.Mobile.fpago",
            "ERP.Entities.Mobile.grupo",
            "ERP.Entities.Mobile.grupoctas",
            "ERP.Entities.Mobile.grupoimpto",
            "ERP.Entities.Mobile.grupoimptodetalle",
            "ERP.Entities.Mobile.grupopromo",
            "ERP.Entities.Mobile.grupoter",
            "ERP.Entities.Mobile.imptoimpuesto",
            "ERP.Entities.Mobile.imptovalorimpuesto",
            "ERP.Entities.Mobile.linea",
            "ERP.Entities.Mobile.listprecio",
            "ERP.Entities.Mobile.marca",
            "ERP.Entities.Mobile.paramconfig",
            "ERP.Entities.Mobile.precio",
            "ERP.Entities.Mobile.presentacion",
            "ERP.Entities.Mobile.promocion",
            "ERP.Entities.Mobile.rutaven",
            "ERP.Entities.Mobile.rutavendet",
            "ERP.Entities.Mobile.rutavenprogramaciondia",
            "ERP.Entities.Mobile.saldosart",
            "ERP.Entities.Mobile.saldoscxc",
            "ERP.Entities.Mobile.seguimientoimagen",
            "ERP.Entities.Mobile.tarbomb",
            "ERP.Entities.Mobile.tarete",
            "ERP.Entities.Mobile.tarica",
            "ERP.Entities.Mobile.tariva",
            "ERP.Entities.Mobile.tercero",
            "ERP.Entities.Mobile.tergrupo",
            "ERP.Entities.Mobile.tipodoc",
            "ERP.Entities.Mobile.zona",
            "ERP.Entities.Mobile.DTO.documentoDTO",
            "ERP.Entities.Mobile.DTO.itartDTO",
            "ERP.Entities.Mobile.DTO.itfpagoDTO",
            "ERP.Entities.DTO.documentoDTO",
            "ERP.Entities.DTO.itartDTO",
            "ERP.Entities.DTO.itfpagoDTO",
            "ERP.Entities.DTO.itcontabDTO",
            "ERP.Entities.Results.Usuarios_Result",
            "ERP.Entities.Results.FindArticulo_Result",
            "ERP.Entities.Results.SQL.ChangeTrackingTableName",
        };

        /// <summary>
        /// Row types of the assemblies above this one that the parts read with Set&lt;T&gt;(), by
        /// assembly-qualified name: loaded when that assembly is present, skipped when it is not.
        /// </summary>
        private static readonly string[] UpperQueryTypeNames =
        {
            "ERP.Core.DocAno, ERP.Core",
            "Fennetix.Common.Synchronization.RemoteChangeTableInfo, Fennetix.Common.Synchronization",
        };

        private static void ConfigureQueryTypes(ModelBuilder modelBuilder)
        {
            var assembly = typeof(ERPContext).Assembly;
            var upper = UpperQueryTypeNames.Select(n => Type.GetType(n, throwOnError: false)).Where(t => t != null);
            var types = QueryTypeNames.Select(n => assembly.GetType(n)).Where(t => t != null).Concat(upper).Distinct();
            foreach (var type in types)
            {
                var entity = modelBuilder.Entity(type);
                entity.HasNoKey();
                // Mapped to no table (what ToTable(null) sets), so EnsureCreated makes no table
                // and the rows come only from FromSql queries.
                entity.Metadata.SetAnnotation("Relational:TableName", null);
                foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!IsColumnType(property.PropertyType))
                    {
                        entity.Ignore(property.Name);
                    }
                }
            }
        }

        private static bool IsColumnType(Type type)
        {
            var t = Nullable.GetUnderlyingType(type) ?? type;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)
                   || t == typeof(DateTimeOffset) || t == typeof(TimeSpan) || t == typeof(Guid) || t == typeof(byte[]);
        }
    }
}
