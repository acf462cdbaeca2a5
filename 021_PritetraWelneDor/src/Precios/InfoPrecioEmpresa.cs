/*
 * Plain settings object for a company's pricing options: profit-based calculation, automatic
 * rounding with its factor and formula, and the POS default.
 */
namespace Pritetra.WelneDor.Precios
{
    public class InfoPrecioEmpresa
    {
        public bool CalcPrecioConRentabilidad { get; set; }
        public bool RedondeoPrecioAuto { get; set; }
        public int FactorRedondPrecio { get; set; }
        public string FormulaRedondPrecios { get; set; }
        public bool PredetPreciosPOS { get; set; }
    }
}
