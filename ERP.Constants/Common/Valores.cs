namespace ERP.Constants;

/// <summary>Un valor de un flujo de caja (021 FormulasFinancieras.Formula: NPV, MIRR, IRR).</summary>
public class Valores
{
    public decimal Valor { get; set; }
}

/// <summary>Tipo y número de un documento generado (ERP.Core PediProvDatosExtra.DocsGenerados).</summary>
public class TipoNumeroDoc
{
    public string TipoDoc { get; set; }

    public string NumDoc { get; set; }
}
