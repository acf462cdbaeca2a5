namespace ERP.Constants;

/// <summary>Cómo se totaliza el asiento de un documento.</summary>
public enum TipoTotalContable
{
    Igual = 0,
    Debito = 1,
    IgualDebito = 2,
    Credito = 3,
    IgualCredito = 4,
}
