/*
 * Declares an empty class whose parameterless constructor performs no work at all.
 */
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;

namespace Pritetra.WelneDor.DesUso
{
    public class conceptonovRepositorio
    {
        public conceptonovRepositorio()
        {
        }

    }
}
