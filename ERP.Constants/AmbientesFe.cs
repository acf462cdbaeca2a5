namespace ERP.Constants;

/// <summary>Ambiente de facturación electrónica (código DIAN: 1 producción, 2 pruebas).</summary>
public enum AmbientesFe
{
    Pruebas = 2,
}
