/*
 * Declares an empty class that has no members and no base type.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Enums;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class inventalmacen_synchronizer
    {
        
    }

}
