namespace ERP.Constants;

public enum TipoLiquidacion
{
    Salario_Basico_Devengado = 0,
    Valor_Variable = 1,
    FijoNoIntegral = 2,
    Variable = 3,
    Nombre = 4,
}
