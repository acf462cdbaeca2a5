/*
 * Lists one user account resource with its resource and state names, sharing flags, tenant company
 * details and the applications under it, each of which carries its own modules.
 */
using System.Collections.Generic;
using Fennetix.Licensing.Constants;

namespace Fennetix.Licensing.Dto
{
    public class UserAccountResourceAppTenantDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public GlobalPlatformResourceIds ResourceId { get; set; }
        public string ResourceName { get; set; }
        public string ResourceTradeName { get; set; }
        public byte State { get; set; }
        public string StateName { get; set; }
        public int UserAccountId { get; set; }
        public bool SharedWithYou { get; set; }
        public bool SharedByUser { get; set; }
        public List<ApplicationDto> ApplicationDtos { get; set; }
        public TenantCompanyInformationDto TenantCompanyInformationDto { get; set; }

        /// <summary>
        /// Only the application list starts empty; TenantCompanyInformationDto stays null until
        /// set.
        /// </summary>
        public UserAccountResourceAppTenantDto()
        {
            ApplicationDtos = new List<ApplicationDto>();
        }
    }
}
