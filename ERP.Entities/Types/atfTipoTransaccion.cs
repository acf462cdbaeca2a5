using System.ComponentModel;

namespace ERP.Entities
{
    /// <summary>
    /// Kind of a fixed-asset transaction line (ittranactivo.tipotransac): acquisition, accumulated
    /// depreciation, addition, modification. The numbers are not confirmed by a schema.
    /// </summary>
    public enum atfTipoTransaccion
    {
        [Description("Adquisición")]
        Adquisicion = 1,
        [Description("Depreciación acumulada")]
        DepreciacionAcumulada = 2,
        [Description("Adición")]
        Adicion = 3,
        [Description("Modificación")]
        Modificacion = 4,
    }
}
