/*
 * Derives from the tmpcodbar entity and adds no members of its own.
 */
using ERP.Entities;

namespace ERP.Integration.EntitiesTrack
{
    public class tmpcodbarTrack : tmpcodbar
    {
    }
}
