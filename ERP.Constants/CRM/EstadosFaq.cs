namespace ERP.Constants.CRM;

/// <summary>Estados de una pregunta frecuente (faq.estado).</summary>
public static class EstadosFaq
{

    /// <summary>Todos los valores, en el orden de declaración; el indexador busca por código.</summary>
    public static readonly CodNomCollec Coleccion = new CodNomCollec {  };
}
