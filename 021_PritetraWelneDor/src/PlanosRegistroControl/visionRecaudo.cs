namespace Pritetra.WelneDor.PlanosRegistroControl
{
    /// <summary>
    /// One flat-file collection movement; the names are fixed by the file layout.
    /// </summary>
    public class visionRecaudo
    {
        public string CCODIGO { get; set; }	//cliente
        public string MCENTRY { get; set; }	//pertenece a un documento diferente
        public string MCTIPO { get; set; }	//D credito o C debito
        /// <summary>
        /// Dates are held as integers, not DateTime, and MCFCHVEN may be absent.
        /// </summary>
        public int MCFECHA { get; set; }	//fecha
        public string MCDOCUM { get; set; }	//documento de principal
        public string MCDOCAFE { get; set; }	//numero de referencia / origen
        public decimal? MCVLRBRU { get; set; }	//valor bruto
        public decimal? MCVLRDES { get; set; }	//descuentos
        public decimal? MCVALOR { get; set; }	//valor
        public int? MCFCHVEN { get; set; }	//fecha de vencimiento
        public string MCVENDED { get; set; }	//vendedor
        public string MCCONCP { get; set; }	//concepto
        /// <summary>
        /// The three code and amount pairs go together: code N describes amount N.
        /// </summary>
        public string MCODRET1 { get; set; }	//codigo de retenciones
        public decimal? MCRETEN1 { get; set; }	//monto de retenciones
        public string MCODRET2 { get; set; }	// codigo de retenciones
        public decimal? MCRETEN2 { get; set; }	//monto de retenciones
        public string MCODRET3 { get; set; }	//codigo de retenciones
        public decimal? MCRETEN3 { get; set; }	//monto de retenciones
    }
}
