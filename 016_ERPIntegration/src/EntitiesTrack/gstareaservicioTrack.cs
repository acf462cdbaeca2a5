/*
 * Derives from the gstareaservicio entity and adds no members of its own.
 */
using ERP.Entities;

namespace ERP.Integration.EntitiesTrack
{
    public class gstareaservicioTrack : gstareaservicio
    {
    }
}
