/*
 * Describes a company record with a required identification number, name and phone. It links to
 * exactly one Country and one Language through CountryId and LanguageId, and lists the
 * UserAccountResourceCompany rows that refer to it. Country and Language each hold a
 * CompanyInformations collection, which gives both sides of those links.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Fennetix.Licensing.Entities.Validations;

namespace Fennetix.Licensing.Entities
{
    public class CompanyInformation
    {
        /// <summary>
        /// Only the collection is initialized; the Country and Language references start null until
        /// they are set or loaded.
        /// </summary>
        public CompanyInformation()
        {
            UserAccountResourceCompanies = new List<UserAccountResourceCompany>();
        }

        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "CompanyInformation_Id")]
        public int	 Id { get; set; }

        [MaxLength(50)]        
		[StringLength(50)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "CompanyInformation_IdentificationNumber")]
        public string IdentificationNumber { get; set; }

        /// <summary>
        /// CompanyName allows up to 200 characters, four times the 50 allowed for
        /// IdentificationNumber and PhoneNumber.
        /// </summary>
        [MaxLength(200)]        
		[StringLength(200)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "CompanyInformation_CompanyName")]
        public string CompanyName { get; set; }

        [MaxLength(50)]        
		[StringLength(50)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "CompanyInformation_PhoneNumber")]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// By EF naming convention, CountryId pairs with the Country navigation and LanguageId with
        /// Language, each forming one foreign key.
        /// </summary>
        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "CompanyInformation_CountryId")]
        public int	 CountryId { get; set; }

        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "CompanyInformation_LanguageId")]
        public int	 LanguageId { get; set; }

        public virtual ICollection<UserAccountResourceCompany>  UserAccountResourceCompanies { get; set; }
        public virtual Country  Country { get; set; }
        public virtual Language  Language { get; set; }
    }
}
