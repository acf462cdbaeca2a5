/*
 * Holds a balance row with foreign-currency data: account, account type, document, instalment,
 * third party and area, the local saldo, the foreign balance, the exchange rate, and vrajuste.
 */
namespace ERP.Entities.Results;

public partial class SaldosCXCP_TRM_Result
{
    public int? areadatosID { get; set; }
    public string cuentaID { get; set; }
    public string cuotadocr { get; set; }
    public int? docrelaID { get; set; }
    public string nomtipocta { get; set; }
    public string numdocr { get; set; }
    /// <summary>
    /// Unlike in the sibling balance results, saldo is non-nullable here, while the
    /// foreign-currency fields stay nullable.
    /// </summary>
    public decimal saldo { get; set; }
    public decimal? saldoextranjero { get; set; }
    public decimal? tasacambiof { get; set; }
    public string tdr { get; set; }
    public string terceroID { get; set; }
    public string tipocuentaEnum { get; set; }
    public decimal? vrajuste { get; set; }
}
