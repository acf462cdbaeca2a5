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
    public partial class PrecioRepositoryEF : RepositoryEF<precio>
    {
        public PrecioRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The prices of the article (only those in force when asked).</summary>
        public List<precio> GetPreciosArtResults(string articuloID, int? areadatosID, bool soloVigentes)
        {
            DateTime hoy = DateTime.Today;
            return DC.precio.Where(p => p.articuloID == articuloID && (!soloVigentes || (p.vigenciaInicial <= hoy && p.vigenciaFinal >= hoy))).ToList();
        }

        /// <summary>The prices of the articles in the price lists.</summary>
        public List<PrecioDTO> GetPreciosDTOs(List<string> articulos = null, List<string> listas = null)
        {
            return DC.ExecuteProcedure<PrecioDTO>("GetPreciosDTOs", ("articulos", articulos == null ? null : string.Join(",", articulos)), ("listas", listas == null ? null : string.Join(",", listas)));
        }
    }
}
