/*
 * Describes an AppVersion row for Entity Framework mapping and DataAnnotations validation. It has
 * an int key, a required Version string of at most 50 characters, the owning ApplicationId, and
 * the UserAccountResourceAppVersion rows that point at it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Fennetix.Licensing.Entities.Validations;

namespace Fennetix.Licensing.Entities
{
    public class AppVersion
    {
        /// <summary>
        /// Starts the collection empty, so a new version can take child rows through Add before it
        /// is ever saved or loaded.
        /// </summary>
        public AppVersion()
        {
            UserAccountResourceAppVersions = new List<UserAccountResourceAppVersion>();
        }

        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "AppVersion_Id")]
        public int	 Id { get; set; }

        [MaxLength(50)]        
		[StringLength(50)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "AppVersion_Version")]
        public string Version { get; set; }

        /// <summary>
        /// An int is never null, so Required could not catch a 0 here; the value is checked by
        /// FKValueZeroNotAllowed instead, which reports through that resource message.
        /// </summary>
        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "AppVersion_ApplicationId")]
        public int	 ApplicationId { get; set; }

        public virtual ICollection<UserAccountResourceAppVersion>  UserAccountResourceAppVersions { get; set; }
    }
}
