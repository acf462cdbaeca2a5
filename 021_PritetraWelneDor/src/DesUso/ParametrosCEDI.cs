/*
 * Declares an empty class whose constructor does nothing and holds no state.
 */
using ERP.DAL.Repositories;

namespace Pritetra.WelneDor.DesUso
{
    public class ParametrosCEDI
    {
        public ParametrosCEDI()
        {
        }

    }
}
