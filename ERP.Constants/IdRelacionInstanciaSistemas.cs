namespace ERP.Constants;

/// <summary>Tipo de relación de instancia de un producto en Dynamics AX (InstanceRelationType).</summary>
public enum IdRelacionInstanciaSistemas : long
{
    AX_STANDALONE = 0,
    AX_MASTER = 1,
    AX_VARIANT = 2,
}
