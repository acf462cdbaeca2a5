/*
 * Lifecycle status of a platform element. Each member's Display attribute names a key whose
 * display text is looked up on the ConsLocalization resource type.
 */
using System.ComponentModel.DataAnnotations;

namespace Fennetix.Licensing.Constants
{
    public enum PlatformElementStatus
    {

        /// <summary>
        /// Unknown is 0, so it is the default value of an uninitialized status field.
        /// </summary>
        [Display(Name = "PlatformElementStatus_Unknown", ResourceType = typeof(ConsLocalization))]
        Unknown,

        [Display(Name = "PlatformElementStatus_Enabled", ResourceType = typeof(ConsLocalization))]
        Enabled,

        [Display(Name = "PlatformElementStatus_Disabled", ResourceType = typeof(ConsLocalization))]
        Disabled,

        [Display(Name = "PlatformElementStatus_Proposed", ResourceType = typeof(ConsLocalization))]
        Proposed,

        [Display(Name = "PlatformElementStatus_Example", ResourceType = typeof(ConsLocalization))]
        Example,

        [Display(Name = "PlatformElementStatus_Deploying", ResourceType = typeof(ConsLocalization))]
        Deploying,

    }

}
