/*
 * Summary row for a user account resource: names, state, sharing flags, tenant company details,
 * its modules and a ShowDetails flag.
 */
using System.Collections.Generic;
using Fennetix.Licensing.Constants;

namespace Fennetix.Licensing.Dto
{
    public class UserAccountResourceOverviewDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public GlobalPlatformResourceIds ResourceId { get; set; }
        public string ResourceName { get; set; }
        public string ResourceTradeName { get; set; }
        public byte State { get; set; }
        public string StateName { get; set; }
        public bool SharedWithYou { get; set; }
        public bool SharedByUser { get; set; }
        public TenantCompanyInformationDto TenantCompanyInformationDto { get; set; }
        /// <summary>
        /// Unlike the list in UserAccountResourceAppTenantDto, this sequence has no constructor
        /// default and is null until set.
        /// </summary>
        public IEnumerable<UserAccountResourceModuleDto> UserAccountResourceModuleDtos { get; set; }
        public bool ShowDetails { get; set; }
    }
}
