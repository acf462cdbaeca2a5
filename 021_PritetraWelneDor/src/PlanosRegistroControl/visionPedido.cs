using System;

namespace Pritetra.WelneDor.PlanosRegistroControl
{
    /// <summary>
    /// One flat-file order line. Property names are the file's field names, so renaming them breaks
    /// the layout mapping.
    /// </summary>
    public class visionPedido
    {
        public string IFCLIENTE { get; set; } //cliente
        public string IFBODEGA { get; set; } //cbodega
        public string IFFACT { get; set; } //RefOrd
        public string IFARTIC { get; set; } //cadena sql de articulo
        /// <summary>
        /// Position of the line within its order, so several rows share the same IFFACT.
        /// </summary>
        public int IFNUMERO { get; set; } //orden dentro del pedido
        public string IFEAN { get; set; } //codigo de articulo de barras
        public string IFNOMBRE { get; set; } //nombre del articulo
        public string IFUNIMED { get; set; } //unidad de medida
        public decimal IFCANT { get; set; } //cantidad solicitada
        public decimal IFVLRUNI { get; set; } //valor unitario
        public decimal IFVLRBRU { get; set; } //valor bruto
        /// <summary>
        /// IFTIMP is text while IFPORIVA holds the numeric rate; both describe tax for the line.
        /// </summary>
        public string IFTIMP { get; set; } //tasa de impuestos
        public decimal IFPORIVA { get; set; } //iva del articulo
        public decimal IFVLRIVA { get; set; } //valor del iva
        public decimal IFVLRNET { get; set; } //valor neto
        public DateTime IFFECHA { get; set; } //fecha de cargue
        public string IFVENDED { get; set; } //cadena sql de codigo del vendedor
        public string IFTIPINV { get; set; } //cadena sql de tipo de acrticulo
        public string IFLISTA { get; set; } //cadena sql de la lista de precios
    }
}
