/*
 * Describes a Cliente row keyed by a string Id of up to 20 characters, with a reference to one
 * Tercero. It holds fields such as Plazo, Cupo, Cupo2, ListprecioId, ZonaId, CanalventaId,
 * OrigencontactoId and CampanaId, along with several bool flags. The constructor gives each
 * non-nullable numeric and bool field 0 or false, while the nullable dates and ids start as null.
 * Validation messages come from the shared DataAnnotationLocalization resources.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Fennetix.Licensing.Entities
{
    public class Cliente
    {
        /// <summary>
        /// Required on int, decimal and bool can never fail, because these types are never null, so
        /// the defaults set here are what gets saved when a caller assigns nothing.
        /// </summary>
        public Cliente()
        {
            Plazo = 0;
            Cupo = 0M;
            // Cupo2 is an int defaulting to 0, while Cupo is a decimal defaulting to 0M; the two
            // fields have different types.
            Cupo2 = 0;
            Cambiaprecio = false;
            Permcartvencidatmp = false;
            Nodeseado = false;
            EmpresaId = 0;
            Pdtoccial = 0M;
            Aplicafactorprecio = false;
        }

        /// <summary>
        /// The string key gets no constructor default, so a new Cliente has a null Id and fails the
        /// Required check until one is assigned.
        /// </summary>
        [Key]
        [Column(Order = 1)]
        [MaxLength(20)]        
		[StringLength(20)]
        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "cliente_id")]
        public string Id { get; set; }

        [MaxLength(3)]        
		[StringLength(3)]
        [Display(Name = "cliente_zonaID")]
        public string ZonaId { get; set; }

        [MaxLength(6)]        
		[StringLength(6)]
        [Display(Name = "cliente_listprecioID")]
        public string ListprecioId { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "cliente_plazo")]
        public int Plazo { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "cliente_cupo")]
        public decimal Cupo { get; set; }

        /// <summary>
        /// Califica holds at most one character; both MaxLength and StringLength reject longer
        /// text.
        /// </summary>
        [MaxLength(1)]        
		[StringLength(1)]
        [Display(Name = "cliente_califica")]
        public string Califica { get; set; }

        /// <summary>
        /// Ultventa, like the other nullable dates here, is not set by the constructor and stays
        /// null until assigned.
        /// </summary>
        [Display(Name = "cliente_ultventa")]
        public DateTime? Ultventa { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "cliente_cupo2")]
        public int Cupo2 { get; set; }

        [MaxLength(2)]        
		[StringLength(2)]
        [Display(Name = "cliente_canalventaID")]
        public string CanalventaId { get; set; }

        [Display(Name = "cliente_fupdate")]
        public DateTime? Fupdate { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "cliente_cambiaprecio")]
        public bool Cambiaprecio { get; set; }

        [Display(Name = "cliente_expiracupo")]
        public DateTime? Expiracupo { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "cliente_permcartvencidatmp")]
        public bool Permcartvencidatmp { get; set; }

        [MaxLength(15)]        
		[StringLength(15)]
        [Display(Name = "cliente_saludo")]
        public string Saludo { get; set; }

        /// <summary>
        /// OrigencontactoId and CampanaId are nullable ints with no FKValueZeroNotAllowed check, so
        /// both null and 0 pass validation.
        /// </summary>
        [Display(Name = "cliente_origencontactoID")]
        public int? OrigencontactoId { get; set; }

        [MaxLength(150)]        
		[StringLength(150)]
        [Display(Name = "cliente_referidopor")]
        public string Referidopor { get; set; }

        [Display(Name = "cliente_campanaID")]
        public int? CampanaId { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "cliente_nodeseado")]
        public bool Nodeseado { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "cliente_empresaID")]
        public int EmpresaId { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "cliente_pdtoccial")]
        public decimal Pdtoccial { get; set; }

        [Required(ErrorMessageResourceName = "Required_Field", ErrorMessageResourceType = typeof(Resources.DataAnnotationLocalization))] 
        [Display(Name = "cliente_aplicafactorprecio")]
        public bool Aplicafactorprecio { get; set; }
        /// <summary>
        /// The only navigation on the class; it is virtual so EF can override it for lazy loading.
        /// </summary>
        public virtual Tercero Tercero { get; set; }
    }
}
