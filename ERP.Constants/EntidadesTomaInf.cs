namespace ERP.Constants;

/// <summary>Entidades de las que se toma información.</summary>
public static class EntidadesTomaInf
{
    /// <summary>Tipo de entidad de un dato extra (DatosExtra.TipoId).</summary>
    public static class TipoEntidad
    {
        /// <summary>Datos fiscales del tercero (ERP.Core TerceroFiscales, TipoId 1).</summary>
        public const int TIPOTERCERO = 1;
    }
}
