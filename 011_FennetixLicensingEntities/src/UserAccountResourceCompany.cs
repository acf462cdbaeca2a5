/*
 * Ties an account resource to a company information record. Only the company side has an id
 * property, which must be non-zero, while the resource side is reached through its navigation
 * alone.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Fennetix.Licensing.Entities.Validations;

namespace Fennetix.Licensing.Entities
{
    public class UserAccountResourceCompany
    {
        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountResourceCompany_Id")]
        public int Id { get; set; }

        /// <summary>
        /// An id of 0 fails validation; the row's own Id carries no such check.
        /// </summary>
        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "UserAccountResourceCompany_CompanyInformationId")]
        public int CompanyInformationId { get; set; }


        public virtual CompanyInformation CompanyInformation { get; set; }
        public virtual UserAccountResource UserAccountResource { get; set; }
    }
}
