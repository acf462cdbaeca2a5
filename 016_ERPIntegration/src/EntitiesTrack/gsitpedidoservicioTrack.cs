/*
 * Extends gsitpedidoservicio with a link to its parent gspedidoservicioTrack, and setting that
 * link also registers this item in the parent's gsitpedidoserviciosTrack collection.
 */
using ERP.Entities;

namespace ERP.Integration.EntitiesTrack
{
    public class gsitpedidoservicioTrack : gsitpedidoservicio
    {
        private gspedidoservicioTrack _gspedidoservicioTrack;

        public virtual gspedidoservicioTrack gspedidoservicioTrack
        {
            get { return _gspedidoservicioTrack; }
            set
            {
                _gspedidoservicioTrack = value;
                // Setting null only clears the link, and the Contains check keeps repeated sets to
                // the same parent from adding this item twice.
                if (_gspedidoservicioTrack != null && !_gspedidoservicioTrack.gsitpedidoserviciosTrack.Contains(this))
                {
                    _gspedidoservicioTrack.gsitpedidoserviciosTrack.Add(this);
                }
            }
        }
    }
}
