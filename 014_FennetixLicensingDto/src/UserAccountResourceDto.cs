/*
 * Stores a user account resource: its owner, name, resource id, state byte, its data as plain
 * text, and tenant company details.
 */
using Fennetix.Licensing.Constants;
using Fennetix.Licensing.Dto.ResourceData;

namespace Fennetix.Licensing.Dto
{
    public class UserAccountResourceDto
    {
        public int Id { get; set; }
        public int UserAccountId { get; set; }
        public string Name { get; set; }
        public GlobalPlatformResourceIds ResourceId { get; set; }
        public byte State { get; set; }
        /// <summary>
        /// Kept as a string; this class does no parsing of it into a ResourceData type.
        /// </summary>
        public string Data { get; set; }
        public TenantCompanyInformationDto TenantCompanyInformationDto { get; set; }
    }
}
