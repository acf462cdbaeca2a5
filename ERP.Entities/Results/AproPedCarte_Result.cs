/*
 * Result row with a califica text, a sel flag, and decimal diasmora, saldo, saldovence and
 * totalped values.
 */
namespace ERP.Entities.Results;

public partial class AproPedCarte_Result
{
    public string califica { get; set; }
    public decimal diasmora { get; set; }
    public decimal saldo { get; set; }
    public decimal saldovence { get; set; }
    public bool sel { get; set; }
    public decimal totalped { get; set; }
}
