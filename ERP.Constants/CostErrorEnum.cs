namespace ERP.Constants;

public enum CostErrorEnum
{
    NegativeStock = 0,
}
