/*
 * Declares a class with no members and a constructor that does nothing.
 */
using ERP.DAL.Repositories;
using ERP.Entities;

namespace Pritetra.WelneDor.DesUso
{
    public class conceptonomiRepositorio
    {
        public conceptonomiRepositorio()
        {
        }
    }
}
