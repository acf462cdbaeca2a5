/*
 * Links one account resource to one app version. Both foreign key ids must be non-zero under the
 * custom validation attribute, and each side has a matching virtual navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Fennetix.Licensing.Entities.Validations;

namespace Fennetix.Licensing.Entities
{
    public class UserAccountResourceAppVersion
    {
        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountResourceAppVersion_Id")]
        public int Id { get; set; }

        /// <summary>
        /// A value of 0 for either id makes validation fail with the FKValueZeroNotAllowed resource
        /// message; any other value, such as 3, passes.
        /// </summary>
        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountResourceAppVersion_UserAccountResourceId")]
        public int UserAccountResourceId { get; set; }

        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountResourceAppVersion_AppVersionId")]
        public int AppVersionId { get; set; }


        public virtual AppVersion AppVersion { get; set; }
        public virtual UserAccountResource UserAccountResource { get; set; }
    }
}
