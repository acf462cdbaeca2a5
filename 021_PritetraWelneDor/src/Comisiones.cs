/*
 * Loads the active commission rules for one commission type and hands per-sale rule checks and
 * goal lookups to the unit of work's repositories. ObtenerReglasAEvaluar reads through the given
 * ERPContext with eager loading. Callers can then walk grupovendedor, grupoter and tertransfer
 * without further queries, and, outside the TipoComision.Recaudo case, reglaarts with their meta
 * and metaitems too. The two instance methods keep no state of their own and only forward to
 * repositories.
 */
using ERP.Constants;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using System.Threading.Tasks;

namespace Pritetra.WelneDor
{      
    public class Comisiones
    {


        /// <summary>
        /// When loading fails, the error is shown and swallowed and an empty list is returned, not
        /// null. A non-null grupreglaId narrows the result to that one rule group.
        /// </summary>
        public static List<regla> ObtenerReglasAEvaluar(string tipocomi, ERPContext OC, DateTime fdesde, DateTime fhasta,int? grupreglaId=null)
        {
            List<regla> reglas = new List<regla>();
            try
            {
                // Only this branch leaves out reglaarts, meta and metaitems, so those navigations
                // stay unloaded for TipoComision.Recaudo rules.
                if (tipocomi == TipoComision.Recaudo.Codigo)
                {
                                          
                     reglas =  OC.regla
                        .Include(t => t.grupovendedor)
                            .ThenInclude(t2 => t2.tergrupos)
                         .Include(t => t.grupoter)
                             .ThenInclude(t2 => t2.tergrupos)
                         .Include(t=>t.tertransfer)
                         .Where(re => re.activa
                                    && re.gruporegla.tipo == TipoRegla.Comision.Codigo
                                    && re.gruporegla.tipocomision == tipocomi
                                    && (grupreglaId == null || re.gruporeglaID==grupreglaId.Value)).ToList();
                        
                }
                else
                {                    
                     reglas =  OC.regla
                        .Include(t => t.reglaarts)
                            .ThenInclude(t2 => t2.meta)
                                .ThenInclude(t3 => t3.metaitems)
                         .Include(t => t.grupovendedor)
                             .ThenInclude(t2 => t2.tergrupos)
                         .Include(t => t.grupoter)
                             .ThenInclude(t2 => t2.tergrupos)
                         .Include(t=>t.tertransfer)
                         .Where(re => re.activa
                                    && re.gruporegla.tipo == TipoRegla.Comision.Codigo
                                    && re.gruporegla.tipocomision == tipocomi
                                    && (grupreglaId == null || re.gruporeglaID == grupreglaId.Value)).ToList();
                    
                  }
            }
            catch(Exception e)
            {
                ERPApplication.Current.Messaging.ShowMsgException(e, "Error cargando reglas para el cálculo de las comisiones");
            }

            return reglas;
        }


        public bool ValidarReglaParaVenta(VentasComi_Result venta, UnitOfWorkEF UoW, regla r)
        {
            // The decision rests entirely on the repository check for this rule and sale.
            if (UoW.ReglaRepo.ReglaEsValidaComisionDocGeneral(r,venta))
            {
                return true;
            }
            return false;
        }


        public async Task<List<MetaItemResult>> GetMetas(UnitOfWorkEF UOW,int Tipo, int? metaID = null, DateTime? FechaDesde = null, DateTime? FechaHasta = null)
        {
              // Fixes the repository's two middle arguments at false and null, so callers choose
              // only the meta, the date range and Tipo.
              return await UOW.MetaItemRepo.GetMetaItemResults(metaID,FechaDesde,FechaHasta, false, null, Tipo);          
        }

    }
}
