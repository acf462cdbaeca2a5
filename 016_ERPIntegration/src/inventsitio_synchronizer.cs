/*
 * Declares only an empty constructor and derives from no synchronizer base.
 */
using ERP.DAL.Repositories;
using ERP.Entities;

namespace ERP.Integration
{
    public class inventsitio_synchronizer
    {
        public inventsitio_synchronizer() : base()
        {
        }
    }
}
