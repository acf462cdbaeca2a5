/*
 * A join row placing one GuestUser in one UserGroup. It is keyed by its own Id rather than by the
 * pair, so nothing here stops the same pair from appearing twice.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Fennetix.Licensing.Entities.Validations;

namespace Fennetix.Licensing.Entities
{
    /// <summary>
    /// There is no constructor, so both references start null until they are set or loaded by EF.
    /// </summary>
    public class GuestUserGroup
    {        
        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "GuestUserGroup_Id")]
        public int	 Id { get; set; }

        /// <summary>
        /// Both ids use FKValueZeroNotAllowed, because Required cannot reject 0 on an int.
        /// </summary>
        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "GuestUserGroup_UserGroupId")]
        public int	 UserGroupId { get; set; }

        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "GuestUserGroup_GuestUserId")]
        public int	 GuestUserId { get; set; }
        public virtual GuestUser  GuestUser { get; set; }
        public virtual UserGroup  UserGroup { get; set; }
    }
}
