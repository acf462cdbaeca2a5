/*
 * Holds the data printed on one price label and derives a unit-price text from the price, the
 * presentation factor and the article weight.
 */
namespace Pritetra.WelneDor.Precios
{
    public class EtiquetaPrecio
    {
        public string ArticuloID { get; set; }
        public string NomArticulo { get; set; }
        public string CodigoArticulo { get; set; }
        public decimal Valor { get; set; }
        public string NomListPrecio { get; set; }
        public string NombrePres { get; set; }
        public string NomMarca { get; set; }
        public string NomGrupo { get; set; }
        public string Serial { get; set; }
        public string InfoAdi { get; set; }
        public int CantidadEtiquetas { get; set; }

        public int factorpres { get; set; } = 1;
        public decimal pesoarticulo { get; set; }
        decimal _PrecioPorPres;

        public string preciogr
        {
            get
            {
                // With zero weight the last computed value is reused, which is 0 until one has
                // been computed.
                if (pesoarticulo != 0)
                {
                    // For example Valor 5000, factorpres 1 and pesoarticulo 500 give 10.00, while
                    // a factorpres of 0 with a nonzero weight throws DivideByZeroException.
                    _PrecioPorPres = decimal.Round((this.Valor / ((decimal)factorpres * pesoarticulo)), 2); 
                }
                return ("PUM: " + _PrecioPorPres.ToString("C"));
            }

        }


        public bool cantpesoarticulo { get; set; }
    }
}
