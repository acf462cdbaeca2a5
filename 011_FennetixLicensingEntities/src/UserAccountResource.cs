/*
 * Models a resource held by a user account, identified by a platform resource id, with a required
 * state byte and a required Data string. It owns collections of permissions, app-version links and
 * module entries, which the constructor creates empty. It also has single references to a tenant,
 * a company link and the owning account.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Fennetix.Licensing.Constants;
using Fennetix.Licensing.Entities.Validations;

namespace Fennetix.Licensing.Entities
{
    public class UserAccountResource
    {
        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountResource_Id")]
        public int Id { get; set; }

        /// <summary>
        /// The owning account id must not be 0; validation fails for it, as it does for ResourceId
        /// below.
        /// </summary>
        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountResource_UserAccountId")]
        public int UserAccountId { get; set; }

        [MaxLength(50), StringLength(50)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountResource_Name")]
        public string Name { get; set; }

        /// <summary>
        /// The enum value goes through the same zero check as the int ids, which unboxes it as an
        /// int before comparing.
        /// </summary>
        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountResource_ResourceId")]
        public GlobalPlatformResourceIds ResourceId { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountResource_State")]
        public byte State { get; set; }
        
        /// <summary>
        /// Data has no length limit here, unlike Name, which caps at 50 characters.
        /// </summary>
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountResource_Data")]
        public string Data { get; set; }


        public virtual ICollection<UserAccountPermission> UserAccountPermissions { get; set; }
        public virtual ICollection<UserAccountResourceAppVersion> UserAccountResourceAppVersions { get; set; }
        public virtual ICollection<UserAccountResourceModule> UserAccountResourceModules { get; set; }
        /// <summary>
        /// Tenant and UserAccountResourceCompany have no id property in this class and are not
        /// created by the constructor, so they stay null until assigned or loaded.
        /// </summary>
        public virtual Tenant Tenant { get; set; }
        public virtual UserAccountResourceCompany UserAccountResourceCompany { get; set; }
        public virtual UserAccount UserAccount { get; set; }

        public UserAccountResource()
        {
            this.UserAccountPermissions = new List<UserAccountPermission>();
            this.UserAccountResourceAppVersions = new List<UserAccountResourceAppVersion>();
            this.UserAccountResourceModules = new List<UserAccountResourceModule>();
        }
    }
}
