namespace Pritetra.WelneDor
{
    /// <summary>
    /// Tipo de dato para las variables.
    /// </summary>
    public enum TipoDatoVar
    {
        NumDecimal,
        Booleano,
        Cadena
    }

    public enum TipoVarComision //130514
    {
        FormuLibre,
        FuncionSistema
    }

    /// <summary>
    /// Tipo de fórmula para el calculo de variables y conceptos.
    /// </summary>
    public enum TipoVarNomi
    {
        FormulaLibre = 0,
        FormulaConcepto,
        FuncionSistema
    }

    /// <summary>
    /// Explicit values suggest these are stored as numbers, so they should not be renumbered.
    /// </summary>
    public enum TipoCaja
    {
        Normal = 0,
        Independiente = 1,
        Indeterminado = 2
    }

    /// <summary>
    /// Shows which side of the entries is larger when debits and credits do not balance.
    /// </summary>
    public enum TipoDiferenciaItcontabEnum
    {
        SumasIguales = 0,
        TotalDebito = 1,
        TotalCredito = 2
    }
}
