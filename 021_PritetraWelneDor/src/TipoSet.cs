namespace Pritetra.WelneDor
{
    /// <summary>
    /// Order sets the implicit values 0 to 3; inserting a member shifts the ones after it.
    /// </summary>
    public enum TipoSet
    {
        ProcesoEspecifico = 0, // establece fechas particulares
        ProcesoGenera,// genera los cálculos, nada más
        Ninguno,
        AmbosProcesos
    }
}
