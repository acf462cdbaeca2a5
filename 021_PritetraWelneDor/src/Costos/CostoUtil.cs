using ERP.DAL;
using ERP.Entities;


namespace Pritetra.WelneDor.Costos
{
    /// <summary>
    /// Utilidades para el proceso de costeo
    /// </summary>
    public class CostoUtil
    {
        /// <summary>
        /// Holds no state.
        /// </summary>
        public CostoUtil()
        {
        }
    }
}
