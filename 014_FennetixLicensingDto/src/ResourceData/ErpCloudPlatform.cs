/*
 * ErpCloudPlatform resource data, adding no fields to ResourceBase and setting Type to its own
 * full name.
 */
namespace Fennetix.Licensing.Dto.ResourceData
{
    public class ErpCloudPlatform : ResourceBase
    {
        public ErpCloudPlatform()
        {
            Type = GetType().FullName;
        }
    }
}
