/*
 * Derives from ERP.Entities.gsitreparapedidoservicio under the same name, so the base must be
 * fully qualified.
 */
using ERP.Entities;

namespace ERP.Integration.EntitiesTrack
{
    public class gsitreparapedidoservicio : ERP.Entities.gsitreparapedidoservicio
    {

    }
}
