namespace ERP.Entities.Results;

public partial class SaldosCXCPTer_Result
{
    public int? areadatosID { get; set; }
    public int cuentaID { get; set; }
    public decimal cuotadocr { get; set; }
    public int docrelaID { get; set; }
    public DateTime? fecha { get; set; }
    public string nomcopropiedad { get; set; }
    public string numdocr { get; set; }
    public string numexterno { get; set; }
    public decimal? saldo { get; set; }
    public string tdr { get; set; }
    public int terceroID { get; set; }
    public int vendedorID { get; set; }
}
