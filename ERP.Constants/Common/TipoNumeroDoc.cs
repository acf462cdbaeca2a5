namespace ERP.Constants;

/// <summary>Tipo y número de un documento generado (ERP.Core PediProvDatosExtra.DocsGenerados).</summary>
public class TipoNumeroDoc
{
    public string TipoDoc { get; set; }

    public string NumDoc { get; set; }
}
