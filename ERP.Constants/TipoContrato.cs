namespace ERP.Constants;

/// <summary>Tipo de contrato; el nombre del valor es el texto guardado en contrato.tipocontrato.</summary>
public enum TipoContrato
{
    PrestacionServicios = 0,
    Aprendizaje = 1,
    TemporalAgencias = 2,
    IntegralAprendiz = 3,
}
