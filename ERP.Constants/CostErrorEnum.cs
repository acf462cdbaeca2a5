namespace ERP.Constants;

/// <summary>Error de costeo.</summary>
public enum CostErrorEnum
{
    NegativeStock = 0,
}
