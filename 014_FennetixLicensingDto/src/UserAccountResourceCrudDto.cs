/*
 * Groups what a resource create or edit works with: the resource, tenant and company entity
 * models, chosen modules, and country and language lists.
 */
using System.Collections.Generic;
using Fennetix.Licensing.Entities;

namespace Fennetix.Licensing.Dto
{
    public class UserAccountResourceCrudDto
    {
        public UserAccountResource UserAccountResourceDataModel { get; set; }
        public IEnumerable<UserAccountResourceModuleDto> UserAccountResourceModuleDtos { get; set; }
        public Tenant TenantDataModel { get; set; }
        public UserAccountResourceCompany UserAccountResourceCompanyDataModel { get; set; }
        public IList<CountryDto> CountryDtos { get; set; }
        public IList<LanguageDto> LanguageDtos { get; set; }

        /// <summary>
        /// Country and language lists start empty; the entity models and the module sequence stay
        /// null until set.
        /// </summary>
        public UserAccountResourceCrudDto()
        {
            CountryDtos = new List<CountryDto>();
            LanguageDtos = new List<LanguageDto>();
        }
    }
}
