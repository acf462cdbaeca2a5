/*
 * Declares a memberless class; its constructor runs no code and keeps no state.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.DAL.Core;

namespace Pritetra.WelneDor.DesUso
{
    public class marcaRepositorio
    {
        public marcaRepositorio()
        {
        }

    }
}
