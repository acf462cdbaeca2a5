using System.Collections.Generic;

namespace ERP.EB.OblelorIntegration
{
    /// <summary>
    /// Groups one header with its item, tax, note, discount and payment records; only Encabezado is
    /// created up front, and the others start null.
    /// </summary>
    public sealed class FacturaOblelor
    {
        public Encabezado Encabezado { get; set; } = new Encabezado();
        public DetalleItems[] ItemFactura { get; set; }
        public Impuestos[] Impuestos { get; set; }
        public Nota Nota { get; set; }
        public List<NotaDescuento> Descuentos { get; set; }
        public List<NotaFormaDePago> FormasDePago { get; set; }
    }
}
