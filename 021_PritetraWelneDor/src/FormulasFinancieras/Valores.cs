namespace Pritetra.WelneDor.FormulasFinancieras
{
    /// <summary>
    /// One value of a cash-flow series handed to the financial formulas (NPV, IRR, MIRR in
    /// Formula), which read it as a double.
    /// </summary>
    public class Valores
    {
        public decimal Valor { get; set; }
    }
}
