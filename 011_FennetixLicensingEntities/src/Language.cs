/*
 * Describes a language with a Name, a two-character ISO 639-1 code and a concurrency row version.
 * Country and CompanyInformation rows both point to it, and it holds a collection of each.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Fennetix.Licensing.Entities.Validations;

namespace Fennetix.Licensing.Entities
{
    public class Language
    {
        /// <summary>
        /// Both collections start empty, so a new language can gather countries and companies
        /// before it is saved.
        /// </summary>
        public Language()
        {
            CompanyInformations = new List<CompanyInformation>();
            Countries = new List<Country>();
        }

        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "Language_Id")]
        public int	 Id { get; set; }

        [MaxLength(100)]        
		[StringLength(100)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "Language_Name")]
        public string Name { get; set; }

        /// <summary>
        /// ISO 639-1 codes are two letters, which matches this limit exactly; Required still
        /// rejects an empty string.
        /// </summary>
        [MaxLength(2)]        
		[StringLength(2)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "Language_CodeISO6391")]
        public string CodeIso6391 { get; set; }

        /// <summary>
        /// Uses the same concurrency scheme as Country.RowVersion: a save fails when the stored
        /// value no longer matches the one that was read.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [MaxLength(8)]        
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "Language_RowVersion")]
        public byte[] RowVersion { get; set; }

        public virtual ICollection<CompanyInformation>  CompanyInformations { get; set; }
        public virtual ICollection<Country>  Countries { get; set; }
    }
}
