/*
 * Reads delivery sheets: it looks up one header by its external number, and it returns the ordered
 * lines of a sheet with each line's stored id list parsed from JSON.
 */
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
    public partial class PlaniEntregaRepositoryEF : RepositoryEF<planientrega>
    {
        public PlaniEntregaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The delivery sheet with that external number.</summary>
        public planientrega BuscarPorNumExterno(string numexterno)
        {
            // This lookup is tracked, so the returned entity can be changed and saved through the
            // same context. It returns null when no sheet has that number, and when several do,
            // whichever one is found first, in no set order.
            return DC.planientrega.FirstOrDefault(p => p.numexterno == numexterno);
        }

        /// <summary>The lines of a delivery sheet (planientregadt), in their order; ItartsContieneIds is the stored JSON list of item ids.</summary>
        public List<PlaniEntregaDetResult> GetPlaniEntregaDtResults(int planientregaID)
        {
            // Ordering by orden and then by id fixes the order of lines that share an orden value.
            // The list is loaded before deserialising, because JSON parsing cannot run in SQL.
            var lineas = DC.planientregadt.AsNoTracking().Where(d => d.planientregaID == planientregaID).OrderBy(d => d.orden).ThenBy(d => d.id).ToList();
            // A null or empty itartidscontiene becomes an empty list, and text such as [4,9]
            // becomes the ids 4 and 9. Malformed JSON makes JsonSerializer throw, which ends the
            // whole call.
            return lineas.Select(d => new PlaniEntregaDetResult
            {
                id = d.id,
                documentID = d.documentID,
                itartcontieneidscad = d.itartidscontiene,
                ItartsContieneIds = string.IsNullOrEmpty(d.itartidscontiene) ? new List<int>() : System.Text.Json.JsonSerializer.Deserialize<List<int>>(d.itartidscontiene),
                observac = d.observac,
                serviciotransporte = d.serviciotransporte,
                tipoempaque = d.tipoempaque,
                orden = d.orden,
                pesodoc = d.pesodoc,
                vrtotaldoc = d.vrtotaldoc,
            }).ToList();
        }
    }
}
