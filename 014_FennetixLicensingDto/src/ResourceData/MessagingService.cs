/*
 * Resource data for a messaging service, holding its message count as text.
 */
namespace Fennetix.Licensing.Dto.ResourceData
{
    public class MessagingService : ResourceBase
    {
        public MessagingService()
        {
            Type = GetType().FullName;
        }

        public string NumberOfMessages { get; set; }
    }
}
