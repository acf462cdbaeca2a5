/*
 * Describes a user account entity with validated contact and identity fields, navigation
 * collections to guest users, permissions, resources and groups, and one Tercero reference. The
 * validation attributes take their messages from the DataAnnotationLocalization resources. The
 * constructor creates every collection so a new account can be filled before it is saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fennetix.Licensing.Entities
{
    public class UserAccount
    {
        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccount_Id")]
        public int Id { get; set; }

        /// <summary>
        /// Email must be present, at most 100 characters (a 101-character value fails) and pass the
        /// EmailAddress format check.
        /// </summary>
        [MaxLength(100), StringLength(100)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccount_Email")]
        [EmailAddress(ErrorMessageResourceName = "EmailAddress_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        public string Email { get; set; }

        [MaxLength(50), StringLength(50)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccount_Name")]
        public string Name { get; set; }

        [MaxLength(250), StringLength(250)]
        [Display(Name = "UserAccount_Description")]
        public string Description { get; set; }

        [MaxLength(20), StringLength(20)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccount_ThirdPartyId")]
        public string ThirdPartyId { get; set; }

        /// <summary>
        /// Nullable, so an account may exist with no web user linked.
        /// </summary>
        [Display(Name = "UserAccount_WebUserId")]
        public Guid? WebUserId { get; set; }


        /// <summary>
        /// Kept as two collections of the same type so each relationship is mapped on its own
        /// rather than merged.
        /// </summary>
        public virtual ICollection<GuestUser> GuestUsers_GuestUserAccountId { get; set; }
        public virtual ICollection<GuestUser> GuestUsers_UserAccountId { get; set; }
        public virtual ICollection<UserAccountPermission> UserAccountPermissions { get; set; }
        public virtual ICollection<UserAccountResource> UserAccountResources { get; set; }
        public virtual ICollection<UserGroup> UserGroups { get; set; }
        public virtual Tercero Tercero { get; set; }

        /// <summary>
        /// The Tercero reference is not created here; it stays null until it is set or loaded.
        /// </summary>
        public UserAccount()
        {
            this.GuestUsers_GuestUserAccountId = new List<GuestUser>();
            this.GuestUsers_UserAccountId = new List<GuestUser>();
            this.UserAccountPermissions = new List<UserAccountPermission>();
            this.UserAccountResources = new List<UserAccountResource>();
            this.UserGroups = new List<UserGroup>();
        }
    }
}
