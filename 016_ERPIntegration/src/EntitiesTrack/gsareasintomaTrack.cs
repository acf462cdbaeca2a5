/*
 * Derives from the gsareasintoma entity and adds no members of its own.
 */
using ERP.Entities;

namespace ERP.Integration.EntitiesTrack
{
    public class gsareasintomaTrack : gsareasintoma
    {
    }
}
