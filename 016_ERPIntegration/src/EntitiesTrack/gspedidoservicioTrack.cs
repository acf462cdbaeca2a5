using ERP.Entities;
using System.Collections.Generic;

namespace ERP.Integration.EntitiesTrack
{
    public class gspedidoservicioTrack : gspedidoservicio
    {
        /// <summary>
        /// Starts as an empty list so the line setter can call Add without a null check. Setting it
        /// to null makes that setter throw.
        /// </summary>
        public virtual ICollection<gsitpedidoservicioTrack> gsitpedidoserviciosTrack { get; set; } = new List<gsitpedidoservicioTrack>();

        /// <summary>
        /// Service-order type id of AX (GSTIPOPEDIDOID) as downloaded by AXIntegrationModel.GetGsPedidoServicio; "" when AX sends none.
        /// </summary>
        public string TIPOPEDIDO { get; set; }
    }    
}
