/*
 * Represents a permission row that names a user account and may also point at a group, guest user
 * or account resource. Optional module and operation identifiers are short strings, and each link
 * pairs an id property with a virtual navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Fennetix.Licensing.Entities.Validations;

namespace Fennetix.Licensing.Entities
{
    public class UserAccountPermission
    {
        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountPermission_Id")]
        public int Id { get; set; }

        /// <summary>
        /// Zero is rejected by the custom attribute, so a default of 0 fails validation.
        /// </summary>
        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountPermission_UserAccountId")]
        public int UserAccountId { get; set; }

        /// <summary>
        /// Null here means the permission has no group link; the same holds for the guest user and
        /// resource ids below.
        /// </summary>
        [Display(Name = "UserAccountPermission_UserGroupId")]
        public int? UserGroupId { get; set; }

        [Display(Name = "UserAccountPermission_GuestUserId")]
        public int? GuestUserId { get; set; }

        [Display(Name = "UserAccountPermission_UserAccountResourceId")]
        public int? UserAccountResourceId { get; set; }

        [MaxLength(50), StringLength(50)]
        [Display(Name = "UserAccountPermission_ModuleId")]
        public string ModuleId { get; set; }

        [MaxLength(50), StringLength(50)]
        [Display(Name = "UserAccountPermission_OperationId")]
        public string OperationId { get; set; }


        public virtual GuestUser GuestUser { get; set; }
        public virtual UserAccount UserAccount { get; set; }
        public virtual UserAccountResource UserAccountResource { get; set; }
        public virtual UserGroup UserGroup { get; set; }
    }
}
