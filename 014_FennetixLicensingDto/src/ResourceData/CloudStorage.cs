/*
 * Resource data for cloud storage, holding its size in kilobytes as text.
 */
namespace Fennetix.Licensing.Dto.ResourceData
{
    public class CloudStorage : ResourceBase
    {
        public CloudStorage()
        {
            Type = GetType().FullName;
        }

        public string SizeKB { get; set; }
    }
}
