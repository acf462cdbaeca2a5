/*
 * Derives from the pais entity and adds no members of its own.
 */
using ERP.Entities;

namespace ERP.Integration.EntitiesTrack
{
    public class paisTrack : pais
    {
    }
}
