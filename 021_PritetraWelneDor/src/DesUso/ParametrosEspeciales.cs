/*
 * Declares an empty class with a do-nothing constructor and no members.
 */
using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Core;

namespace Pritetra.WelneDor.DesUso
{
    public class ParametrosEspeciales
    {
        public ParametrosEspeciales()
        {
        }
    }
}
