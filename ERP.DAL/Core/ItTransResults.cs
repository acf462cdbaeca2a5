using ERP.Entities;

namespace ERP.DAL.Core
{
    /// <summary>
    /// Fixed-asset transactions of a document summed per transaction type, asset group, data area,
    /// counter account and third party (read by GetItTransActivoResumido).
    /// </summary>
    public class ItTransActivoResumidoResult
    {
        public int tipotransac { get; set; }
        public int? grupoactivoID { get; set; }
        public int areadatosID { get; set; }
        public string cuentacontrapID { get; set; }
        public string terceroID { get; set; }
        public decimal totdebito { get; set; }
        public decimal totcredito { get; set; }
    }

    /// <summary>A transaction line of a document, as its accounting posting reads it.</summary>
    public class ItTransContableResult
    {
        public ittran ittranx { get; set; }
    }
}
