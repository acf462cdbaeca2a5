/*
 * Reads SaldoPuntos results and builds a query of clients with no tarjetapuntocliente row for
 * tarjetaID. The constructor takes its context from the unit of work. GetClientesSinTarjetaView
 * reads tarjetaID, ciudad, grupoter and barrio, so those must be set before it is called.
 */
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities.Results;
using System.Collections.Generic;
using System.Linq;

namespace Pritetra.WelneDor.Servicios
{

    public class saldospuntosServicio
    {

        public saldospuntosServicio(UnitOfWorkEF UoW)
        {
            this.UoW = UoW;
            this.DC = UoW.DC;
        }

        public UnitOfWorkEF UoW { get; set; }
        public ERPContext DC { get; set; }

        public string grupoter {get; set;}

        public string barrio {get; set;}
     
        public string ciudad {get; set;}

        public int tarjetaID {get; set;}

        public List<SaldoPuntos_Result> GetSaldosPuntosView(string clienteId = null, string areadatosID = null)
        {            
            // Scoped to the context's current enterprise; ToList runs the call immediately.
            return DC.GetSaldoPuntos(clienteId, areadatosID, DC.CurrentTransactionStrEnterpriseID).Select(salpunto => salpunto).ToList();
           
        }

        public IQueryable<ERP.Entities.tercero> GetClientesSinTarjetaView()
        {
            var terPuntos = DC.tercero.Select(ter => new { ter, tieneTarjeta = DC.tarjetapuntocliente.Any(txc => txc.clienteID == ter.id && txc.tarjetaID == tarjetaID) });

            // Stays an unexecuted IQueryable: the filters below only add conditions, and nothing
            // reaches the database until the caller enumerates the result.
            IQueryable<ERP.Entities.tercero> listaClientes= terPuntos.Where(h => (h.ter.escliente == true && !h.tieneTarjeta)).Select(h => h.ter);

            #region Filtros

            if (!string.IsNullOrEmpty(ciudad))//ciudadID
            {
                listaClientes = listaClientes.Where(q0 => q0.ciudadID == ciudad);
            }
            
            if (!string.IsNullOrEmpty(grupoter))//grupoter
            {
                listaClientes = listaClientes.Join(DC.tergrupo, q0 => q0.id, tg => tg.terceroID, (q0, tg) => new { q0, tg})
                                          .Where(h => (h.tg.grupoterID == grupoter)).Select(h => h.q0);
            }

            if (!string.IsNullOrEmpty(barrio))//barrioID
            {
                // barrio is matched against the barrio's codigo, not its id, and the inner join
                // drops clients whose barrioID is null.
                listaClientes = listaClientes.Join(DC.barrio, q0 => q0.barrioID, br => (int?)br.id, (q0, br) => new { q0, br })
                                          .Where(h => (h.br.codigo == barrio)).Select(h => h.q0);
            }
			#endregion
            
            return listaClientes;
        }
    }

}
