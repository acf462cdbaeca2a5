/*
 * Holds just an empty constructor and has no synchronizer base class.
 */
using ERP.DAL.Repositories;
using ERP.Entities;

namespace ERP.Integration
{
    public class inventsum_synchronizer
    {

        public inventsum_synchronizer() : base()
        {
        }

    }
}
