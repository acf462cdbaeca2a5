using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

using System.Linq.Expressions;
using ERP.Entities.Results;

namespace ERP.DAL
{
    /// <summary>Repository of the articles: search, prices of the price lists and packaging units.</summary>
    public partial class ArticuloRepositoryEF : RepositoryEF<articulo>, IArticuloRepository
    {
        public ArticuloRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        public Task<articulo> FirstOrDefaultAsync(Expression<Func<articulo, bool>> whereExpr)
        {
            return DbSet.FirstOrDefaultAsync(whereExpr);
        }

        /// <summary>The article with its accounting group loaded, or null.</summary>
        public articulo GetByIDWithIncludeGrupoCtas(string articuloID)
        {
            return IncludeIfMapped(IncludeIfMapped(DbSet.Where(a => a.id == articuloID), "grupoctas"), "articulobase").FirstOrDefault();
        }

        /// <summary>
        /// Sales price of the article in the price list: the price row in force today (for the
        /// presentation when it has one, for the largest quantity not above the one sold), with or
        /// without VAT. Zero when the list has no price for it.
        /// </summary>
        public decimal GetSalesPrice(string articuloID, bool precioConIVA, string listprecioID, presentacion presentacion, string vendedorID,
            decimal cantidadpres, string codigo)
        {
            DateTime hoy = DateTime.Today;
            int? presentacionID = presentacion?.id;
            var precios = DC.precio.AsNoTracking()
                .Where(p => p.articuloID == articuloID && p.listprecioID == listprecioID
                    && p.vigenciaInicial <= hoy && (p.vigenciaFinal >= hoy || p.vigenciaFinal == default(DateTime)))
                .ToList();
            var candidatos = precios.Where(p => p.presentacionID == presentacionID).ToList();
            if (candidatos.Count == 0)
                candidatos = precios.Where(p => p.presentacionID == null).ToList();
            var precio = candidatos
                .Where(p => (p.cantidad ?? 0) <= cantidadpres)
                .OrderByDescending(p => p.cantidad ?? 0)
                .FirstOrDefault() ?? candidatos.OrderBy(p => p.cantidad ?? 0).FirstOrDefault();
            if (precio == null)
                return 0m;
            return (precioConIVA ? precio.valormiva ?? precio.valor : precio.valor) ?? 0m;
        }

        /// <summary>The sales price for a line whose presentation is given by name (itart.presentacion): the article's presentation of that name, or the article's own unit when it has none.</summary>
        public decimal GetSalesPrice(string articuloID, bool precioConIVA, string listprecioID, string presentacion, string vendedorID,
            decimal cantidadpres, string codigo)
        {
            presentacion pres = string.IsNullOrEmpty(presentacion) ? null
                : DC.presentacion.AsNoTracking().FirstOrDefault(p => p.articuloID == articuloID && p.nombrepres == presentacion);
            return GetSalesPrice(articuloID, precioConIVA, listprecioID, pres, vendedorID, cantidadpres, codigo);
        }

        /// <summary>The quantity expressed in packages: divided by the factor of the article's packaging presentation.</summary>
        public decimal GetCantEmbalaje(articulo articulo, decimal cantidad)
        {
            if (articulo == null)
                return cantidad;
            decimal factor = DC.presentacion.AsNoTracking()
                .Where(p => p.articuloID == articulo.id && p.esembalaje)
                .Select(p => p.factor).FirstOrDefault() ?? 0m;
            return factor > 0 ? cantidad / factor : cantidad;
        }

        /// <summary>
        /// Active articles found by code, name, description or barcode (all when the text is empty),
        /// for the sales app and the point of sale: with relatedArtID the articles related to it
        /// (articulorelacion), with a price list (listprecioID, else listpreCatID) those priced in it,
        /// with isArticulo only articles proper. employees, isPosSale, isMobile and
        /// aplicarCodigoBarrasExc have no column of the article to act on.
        /// </summary>
        public Task<List<FindArticulo_Result>> FindArticulo(string searchText, bool? employees = null, bool? isPosSale = null, string listpreCatID = null,
            bool? isMobile = null, string relatedArtID = null, bool? isArticulo = null, string listprecioID = null, bool? aplicarCodigoBarrasExc = null)
        {
            IQueryable<articulo> query = DbSet.AsNoTracking().Where(a => !a.inactivo);
            if (!string.IsNullOrWhiteSpace(searchText))
                query = query.Where(a => a.codigo.Contains(searchText) || a.nombre.Contains(searchText) || a.detalle.Contains(searchText)
                    || a.codbarra == searchText || DC.codbar.Any(c => c.articuloID == a.id && c.codbarra == searchText));
            if (!string.IsNullOrEmpty(relatedArtID))
                query = query.Where(a => DC.articulorelacion.Any(r => r.articuloID == relatedArtID && (r.articulo1ID == a.id || r.articulo2ID == a.id)));
            string lista = listprecioID ?? listpreCatID;
            if (!string.IsNullOrEmpty(lista))
                query = query.Where(a => DC.precio.Any(p => p.articuloID == a.id && p.listprecioID == lista));
            if (isArticulo == true)
                query = query.Where(a => a.tipo == ERP.Constants.TiposArticulo.Articulo.Codigo);
            return query.OrderBy(a => a.codigo).Select(a => new FindArticulo_Result { codigo = a.codigo, detalle = a.detalle }).ToListAsync();
        }

        /// <summary>Ids of the articles of the given suppliers, brands, groups and lines (each filter only when given).</summary>
        public async Task<HashSet<string>> GetArticuloIdsByDimensions(IEnumerable<string> proveedorIds = null, IEnumerable<string> marcaIds = null,
            IEnumerable<string> grupoIds = null, IEnumerable<string> lineaIds = null)
        {
            IQueryable<articulo> query = DbSet.AsNoTracking().Where(a => !a.inactivo);
            var proveedores = proveedorIds?.ToList();
            var marcas = marcaIds?.ToList();
            var grupos = grupoIds?.ToList();
            var lineas = lineaIds?.ToList();
            if (proveedores != null && proveedores.Count > 0)
                query = query.Where(a => DC.provart.Any(pa => pa.articuloID == a.id && proveedores.Contains(pa.proveedorID)));
            if (marcas != null && marcas.Count > 0)
                query = query.Where(a => marcas.Contains(a.marcaID));
            if (grupos != null && grupos.Count > 0)
                query = query.Where(a => grupos.Contains(a.grupoID));
            if (lineas != null && lineas.Count > 0)
                query = query.Where(a => lineas.Contains(a.lineaID));
            return (await query.Select(a => a.id).ToListAsync()).ToHashSet();
        }

        /// <summary>Articles of a type (TiposArticulo code), only the active ones when soloVendibles, as ArticuloResult.</summary>
        public List<ERP.Entities.Results.Article.ArticuloResult> FindArticuloMetodo2Results(bool soloVendibles = true, string tipo = null)
        {
            IQueryable<articulo> query = DbSet.AsNoTracking();
            if (soloVendibles)
                query = query.Where(a => !a.inactivo);
            if (tipo != null)
                query = query.Where(a => a.tipo == tipo);
            return query.ProjectByName<articulo, ERP.Entities.Results.Article.ArticuloResult>().ToList();
        }
    }
}
