/*
 * Defines an entity whose long key groups many Tercero records; the constructor starts the
 * collection empty so children can be added to a new instance before it is saved.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fennetix.Licensing.Entities
{
    public class Tercerobase
    {
        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))]
        [Display(Name = "tercerobase_id")]
        public long Id { get; set; }


        public virtual ICollection<Tercero> Terceroes { get; set; }

        public Tercerobase()
        {
            this.Terceroes = new List<Tercero>();
        }
    }
}
