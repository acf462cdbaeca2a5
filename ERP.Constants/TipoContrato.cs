namespace ERP.Constants;

public enum TipoContrato
{
    PrestacionServicios = 0,
    Aprendizaje = 1,
    TemporalAgencias = 2,
    IntegralAprendiz = 3,
    Nombre = 4,
}
