/*
 * A Tenant row whose only data beyond its key is a required link to one UserAccountResource. That
 * link appears both as UserAccountResourceId and as the UserAccountResource navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Fennetix.Licensing.Entities.Validations;

namespace Fennetix.Licensing.Entities
{
    public class Tenant
    {        
        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "Tenant_Id")]
        public int	 Id { get; set; }

        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "Tenant_UserAccountResourceId")]
        public int	 UserAccountResourceId { get; set; }
        /// <summary>
        /// Starts null on new instances, since the class has no constructor; EF fills it when
        /// loading.
        /// </summary>
        public virtual UserAccountResource  UserAccountResource { get; set; }
    }
}
