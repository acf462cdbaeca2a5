/*
 * Derives from tercero with no added members, as terceroCarteraTrack does.
 */
using ERP.Entities;

namespace ERP.Integration.EntitiesTrack
{
    public class terceroTrack : tercero
    {
    }
}
