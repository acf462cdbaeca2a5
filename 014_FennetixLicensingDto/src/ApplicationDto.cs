/*
 * Describes one application tied to a user account resource, with its name, trade name,
 * ApplicationType and the modules picked for it.
 */
using System.Collections.Generic;
using Fennetix.Licensing.Constants;

namespace Fennetix.Licensing.Dto
{
    public class ApplicationDto
    {
        public int ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public string ApplicationTradeName { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public int UserAccountResourceId { get; set; }
        public List<UserAccountResourceModuleDto> UserAccountResourceModuleDtos { get; set; }

        /// <summary>
        /// Starts the module list empty, so callers can add to it without a null check.
        /// </summary>
        public ApplicationDto()
        {
            UserAccountResourceModuleDtos = new List<UserAccountResourceModuleDto>();
        }
    }
}
