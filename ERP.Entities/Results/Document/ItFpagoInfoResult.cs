/*
 * One payment line: fpagoID, cuentaID, ccostoID, terceroID and num strings, the int id and
 * DocumentoID, and the decimal vrfpago amount.
 */
namespace ERP.Entities.Results.Document;

public partial class ItFpagoInfoResult
{
    public string ccostoID { get; set; }
    public string cuentaID { get; set; }
    public string fpagoID { get; set; }
    public int id { get; set; }
    public int DocumentoID { get; set; }
    public string num { get; set; }
    public string terceroID { get; set; }
    public decimal vrfpago { get; set; }
}
