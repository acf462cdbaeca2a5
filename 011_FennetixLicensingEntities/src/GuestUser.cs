/*
 * Links a user account to a guest user account, with an optional free-text Description. It gathers
 * the GuestUserGroup memberships and UserAccountPermission rows tied to that link.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Fennetix.Licensing.Entities.Validations;

namespace Fennetix.Licensing.Entities
{
    public class GuestUser
    {
        public GuestUser()
        {
            // Both collections start empty, so memberships and permissions can be added before the
            // guest link is saved.
            GuestUserGroups = new List<GuestUserGroup>();
            UserAccountPermissions = new List<UserAccountPermission>();
        }

        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "GuestUser_Id")]
        public int	 Id { get; set; }

        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "GuestUser_UserAccountId")]
        public int	 UserAccountId { get; set; }

        /// <summary>
        /// GuestUserAccountId and GuestUserAccount share a name stem; UserAccountId has no
        /// navigation with a matching name.
        /// </summary>
        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "GuestUser_GuestUserAccountId")]
        public int	 GuestUserAccountId { get; set; }

        /// <summary>
        /// No length attribute applies, so neither validation nor a column length limit caps
        /// Description.
        /// </summary>
        [Display(Name = "GuestUser_Description")]
        public string Description { get; set; }

        public virtual ICollection<GuestUserGroup>  GuestUserGroups { get; set; }
        public virtual ICollection<UserAccountPermission>  UserAccountPermissions { get; set; }
        public virtual UserAccount  GuestUserAccount { get; set; }
        public virtual UserAccount  UserAccount_UserAccountId { get; set; }
    }
}
