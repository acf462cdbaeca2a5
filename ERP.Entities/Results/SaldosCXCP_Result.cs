/*
 * Holds a balance row: account, document type and number, branch and third-party names, mora, and
 * a nullable saldo.
 */
namespace ERP.Entities.Results;

public partial class SaldosCXCP_Result
{
    public string cuentaID { get; set; }
    public int? mora { get; set; }
    public string nomsucursal { get; set; }
    public string nomter { get; set; }
    public string numdocr { get; set; }
    public decimal? saldo { get; set; }
    public string tdr { get; set; }
}
