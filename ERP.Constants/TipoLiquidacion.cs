namespace ERP.Constants;

/// <summary>Tipo de liquidación del contrato (contrato.tipoliquidacion, leído como número). 1 = salario variable (PILA marca VST cuando tipoliquidacion es 1).</summary>
public enum TipoLiquidacion
{
    FijoNoIntegral = 0,
    Variable = 1,
    Salario_Basico_Devengado = 0,
    Valor_Variable = 1,
}
