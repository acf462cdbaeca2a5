/*
 * Reads sales-target results for a seller, either as direct projections from the context or as
 * period-based item results fetched through a unit of work. The constructor builds the unit of
 * work on the same context it stores, so both query paths read through one context.
 */
using Fennetix.Common.Serialization;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Mobile;
using ERP.Entities.Mobile.Results;
using ERP.Services.Base.Payloads;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.Services.Base
{
    public class BIServices
    {
        ERPContext OC;
        /// <summary>
        /// Created from the constructor's context, so repository calls and direct queries on OC
        /// share it.
        /// </summary>
        UnitOfWorkEF UoW;
        public BIServices(ERPContext OC)
        {
            this.OC = OC;
            this.UoW = new UnitOfWorkEF(OC);
        }
        public List<objvenresultado_Result> GetObjetivosVentaResultados(string vendedorID)
        {
            // Filters by seller before projecting, so only that seller's rows become result
            // objects.
            return this.OC.objvenresultado.Where(r => r.vendedorID == vendedorID).Select<ERP.Entities.objvenresultado, objvenresultado_Result>(r => new objvenresultado_Result
            {
                nombreobjetivo = r.nombreobjetivo,
                nombrecumplido = r.nombrecumplido,
                vrobjetivo = r.vrobjetivo,
                vrcumplido = r.vrcumplido,
                pcumplimiento = r.pcumplimiento,
                tipomedida = r.tipomedida,
                vendedorID = r.vendedorID,
                id = r.id
            }).ToList();
        }
        public async Task<List<MetaItemResult>> GetMetaitemResults(int? metaID = default, DateTime? fechaPeriodoDesde = default, DateTime? fechaPeriodoHasta = default, string vendedorID = default)
        {
            // With no start date, the period becomes the current month. The end is also
            // overwritten with that month's last day, even if an end date was passed. In a 30-day
            // month this gives day 1 through day 30.
            if(!fechaPeriodoDesde.HasValue)
            {
                fechaPeriodoDesde = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                fechaPeriodoHasta = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
            }

            var metaitemResults = await this.UoW.MetaItemRepo.GetMetaItemResults(metaID, fechaPeriodoDesde, fechaPeriodoHasta, negativesAreZero: false, vendedorID);
            return metaitemResults.CloneTo<MetaItemResult>().ToList();
        }
    }
}
