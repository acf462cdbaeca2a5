/*
 * Maps one row of the itnomi table as auto-properties, plus virtual navigation references to
 * related entities, one of which is another itnomi. No member holds logic, and nullability is
 * carried in the types. The int? and decimal? columns may be absent, while plain int, decimal and
 * bool columns start at zero or false on a new instance. The class is partial, so other
 * declarations may add members to it.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itnomi of the ERP database.</summary>
    public partial class itnomi
    {
        public int id { get; set; }
        /// <summary>
        /// The @ prefix lets the C# keyword base serve as the property name, which is base.
        /// </summary>
        public decimal? @base { get; set; }
        public int cada { get; set; }
        public bool calculado { get; set; }
        public decimal cantdiaslab { get; set; }
        public decimal canthoraslab { get; set; }
        public int? conceptofijoID { get; set; }
        public string conceptoID { get; set; }
        public int contratoID { get; set; }
        public string cuentaID { get; set; }
        public string cuota { get; set; }
        public decimal? dias { get; set; }
        public decimal diasfiscal { get; set; }
        public decimal diasmeslaboral { get; set; }
        public int? docrelaID { get; set; }
        public int documentID { get; set; }
        public bool esnovedad { get; set; }
        /// <summary>
        /// Both dates are nullable, so a row may have neither, one or both of them set.
        /// </summary>
        public DateTime? fechafinnov { get; set; }
        public DateTime? fechaininov { get; set; }
        public decimal? horas { get; set; }
        public decimal horasfiscal { get; set; }
        public decimal horasmeslaboral { get; set; }
        public decimal horasturnolaboral { get; set; }
        public decimal horasturnolaboralapagar { get; set; }
        public int? itnomipadreID { get; set; }
        public string ncuota { get; set; }
        public string nota { get; set; }
        public int novedadID { get; set; }
        public decimal? porcen { get; set; }
        public decimal salariobasico { get; set; }
        public bool solotiempo { get; set; }
        public string tercerofondoID { get; set; }
        public decimal valor { get; set; }
        public int? itnomiresolformulaID { get; set; }
        public virtual conceptonomina conceptonomina { get; set; }
        public virtual conceptonov conceptonov { get; set; }
        public virtual contrato contrato { get; set; }
        public virtual documento docrela { get; set; }
        /// <summary>
        /// docrela and documento are both typed documento, so one row can refer to two documento
        /// rows at once.
        /// </summary>
        public virtual documento documento { get; set; }
        /// <summary>
        /// The type refers to itself, so rows can form a chain through this property.
        /// </summary>
        public virtual itnomi itnomipadre { get; set; }
        public virtual itnomiresolformula itnomiresolformula { get; set; }
        public string terceroID { get; set; }
        public virtual tercero tercero { get; set; }
    }
}
