/*
 * Holds one ctasconceptonomi row holding the accounts used for a conceptonomina, optionally per
 * contrato and areacosto.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table ctasconceptonomi of the ERP database.</summary>
    public partial class ctasconceptonomi
    {
        public int id { get; set; }
        public string areacostoID { get; set; }
        public string conceptonominaID { get; set; }
        /// <summary>
        /// contrato is a string and contratoID a nullable int, so both forms can be stored at once.
        /// </summary>
        public string contrato { get; set; }
        public int? contratoID { get; set; }
        public string ctaAjuCE { get; set; }
        public string ctaAjuIC { get; set; }
        public string ctaAjuPR { get; set; }
        public string ctaAjuVA { get; set; }
        public int ctacesantiapagarID { get; set; }
        /// <summary>
        /// ctacreditoID and ctadebitoID are strings, the same type as cuenta.codigo, while the
        /// ctaprov and pagar fields below are non-nullable ints that read 0 when unset.
        /// </summary>
        public string ctacreditoID { get; set; }
        public string ctadebitoID { get; set; }
        public int ctainterescesantiapagarID { get; set; }
        public int ctaprimapagarID { get; set; }
        public int ctaprovceID { get; set; }
        public int ctaprovicID { get; set; }
        public int ctaprovprID { get; set; }
        public int ctaprovvaID { get; set; }
        public int ctavacacionpagarID { get; set; }
        /// <summary>
        /// The reverse side of conceptonomina.ctasconceptonomis.
        /// </summary>
        public virtual conceptonomina conceptonomina { get; set; }
        /// <summary>
        /// Nullable bool, so null is a third state apart from true and false.
        /// </summary>
        public bool? ajuste { get; set; }
    }
}
