using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Accounting;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.DTO.Sales.Prices;
using ERP.Entities.Results;
using ERP.Entities.Results.Article;
using ERP.Entities.Results.CEDI;
using ERP.Entities.Results.CRM;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Integration.Vision;
using ERP.Entities.Results.Inventory;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;
using ERP.Entities.Results.Sales.Route;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    public partial class ItartRepositoryEF : RepositoryEF<itart>
    {
        public ItartRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The lines of the parent documents a purchase line comes from, as tracked itart rows with their document and article:
        /// the sales-order lines (the only parent type, DocTypeEnum.PedidoVenta) tied to it as purchase-order line
        /// (itordcomprarelaitpedido, itpedreladoccedi) or as purchase line (itpedreladoccedi.itcompraID).
        /// </summary>
        public List<itart> GetItArtDescripcionPadreID(int itartID, int? fkDocTypeIDPadre = null)
        {
            var ids = DC.itordcomprarelaitpedido.Where(r => r.itordcompraID == itartID).Select(r => r.itpedID)
                .Concat(DC.itpedreladoccedi.Where(r => r.itordcompraID == itartID || r.itcompraID == itartID).Select(r => r.itpedID));
            return DbSet.Include(i => i.documento).Include(i => i.articulo).Where(i => ids.Contains(i.id)).ToList();
        }
    }
}
