/*
 * Derives from tercero with no added members, as terceroVendedorTrack does.
 */
using ERP.Entities;
namespace ERP.Integration.EntitiesTrack
{
    public class terceroCarteraTrack : tercero
    {
    }
}
