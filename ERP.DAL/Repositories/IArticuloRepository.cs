/*
 * Declares the article lookups that go beyond the generic repository: a single filtered fetch,
 * sales prices and packing quantities.
 */
using System.Linq.Expressions;
using ERP.Entities;
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.DAL.Repositories
{
    /// <summary>Repository of articles as the sales and inventory documents use it.</summary>
    public interface IArticuloRepository : IRepository<articulo>
    {
        Task<articulo> FirstOrDefaultAsync(Expression<Func<articulo, bool>> whereExpr);

        decimal GetSalesPrice(string articuloID, bool precioConIVA, string listprecioID, presentacion presentacion, string vendedorID,
            decimal cantidadpres, string codigo);

        /// <summary>
        /// Takes the same inputs as the overload above, except that presentacion is given as a
        /// string instead of a presentacion entity.
        /// </summary>
        decimal GetSalesPrice(string articuloID, bool precioConIVA, string listprecioID, string presentacion, string vendedorID,
            decimal cantidadpres, string codigo);

        decimal GetCantEmbalaje(articulo articulo, decimal cantidad);
    }
}
