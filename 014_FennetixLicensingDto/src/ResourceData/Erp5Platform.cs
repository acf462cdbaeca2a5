/*
 * Erp5Platform resource data, adding no fields to ResourceBase and setting Type to its own full
 * name.
 */
namespace Fennetix.Licensing.Dto.ResourceData
{
    public class Erp5Platform : ResourceBase
    {
        public Erp5Platform()
        {
            Type = GetType().FullName;
        }
    }
}
