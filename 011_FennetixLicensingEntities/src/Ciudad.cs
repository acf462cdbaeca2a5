/*
 * Describes a Ciudad row keyed by the Codigo string of up to eight characters. It carries Nombre,
 * DptoId, Habitantes, Factoflete, creation and update audit fields, and a row version for
 * optimistic concurrency. It also has a self-typed Ciudad_CiudadId reference plus Ciudads and
 * Terceroes collections. The constructor fills defaults, so a new instance starts with zeros,
 * false, a creation stamp and empty collections rather than nulls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fennetix.Licensing.Entities
{
    public class Ciudad
    {
        public Ciudad()
        {
            // Habitantes, Inactiva and Factoflete are nullable, but new instances begin at 0 or
            // false; they hold null only if a caller assigns it.
            Habitantes = 0M;
            Inactiva = false;
            Factoflete = 0M;
            // This is literal text assigned in C#, and its 13 characters fit the 25-character
            // limit on Creadopor.
            Creadopor = "suser_sname()";
            // Records the local machine time when the object is constructed, not when it is saved;
            // a row built now and saved later keeps the earlier moment.
            Fcreo = DateTime.Now;
            Posicion = 0;
            EmpresaId = 0;
            // Id is required but is not the key, and a long is never null, so Required accepts
            // this default of 0.
            Id = 0L;
            Ciudads = new List<Ciudad>();
            Terceroes = new List<Tercero>();
        }

        [Key]
        [Column(Order = 1)]
        [MaxLength(8)]        
		[StringLength(8)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "ciudad_codigo")]
        public string Codigo { get; set; }

        [MaxLength(50)]        
		[StringLength(50)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "ciudad_nombre")]
        public string Nombre { get; set; }

        [MaxLength(5)]        
		[StringLength(5)]
        [Display(Name = "ciudad_dptoID")]
        public string DptoId { get; set; }

        [Display(Name = "ciudad_habitantes")]
        public decimal? Habitantes { get; set; }

        [Display(Name = "ciudad_inactiva")]
        public bool? Inactiva { get; set; }

        [Display(Name = "ciudad_factoflete")]
        public decimal? Factoflete { get; set; }

        /// <summary>
        /// EF treats this as a database-generated row version. Updates and deletes compare it with
        /// the value read earlier, and if the row changed in between, the save fails with a
        /// concurrency error instead of overwriting.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [MaxLength(8)]        
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "ciudad_versionfila")]
        public byte[] Versionfila { get; set; }

        [MaxLength(25)]        
		[StringLength(25)]
        [Display(Name = "ciudad_creadopor")]
        public string Creadopor { get; set; }

        [Display(Name = "ciudad_fcreo")]
        public DateTime? Fcreo { get; set; }

        [MaxLength(25)]        
		[StringLength(25)]
        [Display(Name = "ciudad_modifipor")]
        public string Modifipor { get; set; }

        [Display(Name = "ciudad_fupdate")]
        public DateTime? Fupdate { get; set; }

        /// <summary>
        /// Has the same 8-character limit as the Codigo key, so any Codigo value fits here.
        /// </summary>
        [MaxLength(8)]        
		[StringLength(8)]
        [Display(Name = "ciudad_ciudadID")]
        public string CiudadId { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "ciudad_posicion")]
        public int Posicion { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "ciudad_empresaID")]
        public int EmpresaId { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "ciudad_id")]
        public long Id { get; set; }
        public virtual ICollection<Ciudad> Ciudads { get; set; }
        public virtual ICollection<Tercero> Terceroes { get; set; }
        /// <summary>
        /// A single reference to another Ciudad, alongside the Ciudads collection of the same type.
        /// </summary>
        public virtual Ciudad Ciudad_CiudadId { get; set; }
    }
}
