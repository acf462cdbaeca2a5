namespace ERP.DAL
{
    /// <summary>View of the document verification screen: what the verifier lists.</summary>
    public enum VistaVerificacionDocumento
    {
        PendientesRevisionOAnulacion = 0,
        HistorialDeNoVerificados = 1,
        InformeResumen = 2
    }

    /// <summary>Class of documents the verification screen lists.</summary>
    public enum VistaClaseDocVerificacionDocumento
    {
        todos = 0,
        TrasladosEntreBodegas = 1
    }
}
