/*
 * Holds an open balance row by third party: account, document type, number, instalment and ID,
 * external number, date, seller, area, copropiedad name and balance.
 */
namespace ERP.Entities.Results;

public partial class SaldosCXCPTer_Result
{
    public int? areadatosID { get; set; }
    public string cuentaID { get; set; }
    public string cuotadocr { get; set; }
    public int docrelaID { get; set; }
    public DateTime? fecha { get; set; }
    public string nomcopropiedad { get; set; }
    public string numdocr { get; set; }
    public string numexterno { get; set; }
    /// <summary>
    /// saldo and fecha are nullable, while docrelaID is not.
    /// </summary>
    public decimal? saldo { get; set; }
    public string tdr { get; set; }
    public string terceroID { get; set; }
    public string vendedorID { get; set; }
}
