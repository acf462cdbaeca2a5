/*
 * Abstract base for the general-information blocks of invoices and notes, holding the currency and
 * its symbol, an exchange rate with an optional date, and a note.
 */
namespace Fennetix.EDocuments.Entities.Client;

public abstract class BaseDocumentGeneralInformation
{
    public string Currency { get; set; }
    public string CurrencySymbol { get; set; }
    public decimal ExchangeRate { get; set; }
    public DateTime? ExchangeRateDate { get; set; }
    public string Note { get; set; }
}
