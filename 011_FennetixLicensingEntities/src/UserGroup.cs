/*
 * Defines a named group owned by one user account, typed by an integer GroupType, and holding
 * guest-user memberships and permissions. The constructor creates both collections empty, while
 * the owning UserAccount navigation is left null until it is set or loaded.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Fennetix.Licensing.Entities.Validations;

namespace Fennetix.Licensing.Entities
{
    public class UserGroup
    {
        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserGroup_Id")]
        public int Id { get; set; }

        /// <summary>
        /// The owner id must be non-zero; 0 fails validation.
        /// </summary>
        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserGroup_UserAccountId")]
        public int UserAccountId { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserGroup_GroupType")]
        public int GroupType { get; set; }

        /// <summary>
        /// Name is required and at most 50 characters, while Description below has neither a limit
        /// nor a requirement.
        /// </summary>
        [MaxLength(50), StringLength(50)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserGroup_Name")]
        public string Name { get; set; }

        [Display(Name = "UserGroup_Description")]
        public string Description { get; set; }


        public virtual ICollection<GuestUserGroup> GuestUserGroups { get; set; }
        /// <summary>
        /// Permissions that name this group through their nullable UserGroupId appear here.
        /// </summary>
        public virtual ICollection<UserAccountPermission> UserAccountPermissions { get; set; }
        public virtual UserAccount UserAccount { get; set; }

        public UserGroup()
        {
            this.GuestUserGroups = new List<GuestUserGroup>();
            this.UserAccountPermissions = new List<UserAccountPermission>();
        }
    }
}
