using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    /// <summary>Repository of the presentations (packaging units) of the articles.</summary>
    public partial class PresentacionRepositoryEF : RepositoryEF<presentacion>
    {
        public PresentacionRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The presentation for a line of the article: the one given when it belongs to the article,
        /// else null (the line goes in base units).
        /// </summary>
        public static presentacion ObtenerPresentacionItem(articulo art, presentacion presentacion)
        {
            if (art == null || presentacion == null)
                return null;
            return presentacion.articuloID == null || presentacion.articuloID == art.id ? presentacion : null;
        }

        /// <summary>Units of the article in the presentation; 1 without a presentation.</summary>
        public static int ObtenerFactorPresentacion(presentacion presentacion)
        {
            return presentacion?.factor == null || presentacion.factor <= 0 ? 1 : (int)presentacion.factor.Value;
        }

        /// <summary>Units of the article in the presentation with that id; 1 when there is none.</summary>
        public int ObtenerFactorPresentacion(int? presentacionID)
        {
            if (presentacionID == null)
                return 1;
            return ObtenerFactorPresentacion(DbSet.AsNoTracking().FirstOrDefault(p => p.id == presentacionID));
        }
    }
}
