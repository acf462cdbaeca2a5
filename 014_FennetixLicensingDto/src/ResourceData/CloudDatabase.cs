/*
 * Resource data for a cloud database: server, port and database name, all kept as text, with Type
 * set to this class's full name.
 */
namespace Fennetix.Licensing.Dto.ResourceData
{
    public class CloudDatabase: ResourceBase
    {
        public CloudDatabase()
        {
            Type = GetType().FullName;
        }

        public string Server { get; set; }
        public string Port { get; set; }
        public string DabaseName { get; set; }
    }
}
