/*
 * Describes a country with a Name, a numeric CountryCode, an Iso3166 text of up to three
 * characters, and a required link to a Language. It keeps a row version for optimistic concurrency
 * and lists the CompanyInformation rows that point to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Fennetix.Licensing.Entities.Validations;

namespace Fennetix.Licensing.Entities
{
    public class Country
    {
        public Country()
        {
            CompanyInformations = new List<CompanyInformation>();
        }

        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "Country_Id")]
        public int	 Id { get; set; }

        [MaxLength(100)]        
		[StringLength(100)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "Country_Name")]
        public string Name { get; set; }

        /// <summary>
        /// An int is never null, so Required accepts a CountryCode of 0.
        /// </summary>
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "Country_CountryCode")]
        public int	 CountryCode { get; set; }

        /// <summary>
        /// Three characters fit an ISO 3166-1 alpha-3 code; a two-letter alpha-2 code also passes,
        /// because only the upper limit is checked.
        /// </summary>
        [MaxLength(3)]        
		[StringLength(3)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "Country_ISO3166")]
        public string Iso3166 { get; set; }

        [FKValueZeroNotAllowed(ErrorMessageResourceName = "FKValueZeroNotAllowed", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "Country_LanguageId")]
        public int	 LanguageId { get; set; }

        /// <summary>
        /// Acts as the concurrency token on save: if another update changed the row after it was
        /// read, EF rejects this save rather than overwriting that change.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [MaxLength(8)]        
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "Country_RowVersion")]
        public byte[] RowVersion { get; set; }

        public virtual ICollection<CompanyInformation>  CompanyInformations { get; set; }
        public virtual Language  Language { get; set; }
    }
}
