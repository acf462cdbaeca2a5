/*
 * Records a module enabled for an account resource, with optional configuration text of any
 * length. Both the resource id and the module id must be non-zero, but only the resource has a
 * navigation property; the module is held as a bare number.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Fennetix.Licensing.Entities.Validations;

namespace Fennetix.Licensing.Entities
{
    public class UserAccountResourceModule
    {
        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountResourceModule_Id")]
        public int Id { get; set; }

        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountResourceModule_UserAccountResourceId")]
        public int UserAccountResourceId { get; set; }

        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountResourceModule_ModuleId")]
        public int ModuleId { get; set; }

        /// <summary>
        /// No length or Required attribute, so null and text of any length pass validation.
        /// </summary>
        [Display(Name = "UserAccountResourceModule_ConfigData")]
        public string ConfigData { get; set; }


        public virtual UserAccountResource UserAccountResource { get; set; }
    }
}
