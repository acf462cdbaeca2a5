/*
 * Holds profile strings for each document family: the sales invoice, the support document and its
 * adjustment note, ApplicationResponse, credit and debit notes, and the POS equivalent document
 * with its credit and debit adjustment notes. Each value is exact text, including accents, letter
 * case and the trailing period on the support document profile, so comparisons against these
 * strings are character-exact.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public static class Profiles
{
    public const string Dian21 = "DIAN 2.1: Factura Electrónica de Venta";
    public const string Dian21DocumentoSoporte = "DIAN 2.1: documento soporte en adquisiciones efectuadas a no obligados a facturar.";
    public const string Dian21NotaAjusteDocumentoSoporte = "DIAN 2.1: Nota de ajuste al documento soporte en adquisiciones efectuadas a sujetos no obligados a expedir factura o documento equivalente";
    public const string Dian21ApplicationResponse = "DIAN 2.1: ApplicationResponse de la Factura Electrónica de Venta";
    public const string Dian21NotaCredito = "DIAN 2.1: Nota Crédito de Factura Electrónica de Venta";
    public const string Dian21NotaDebito = "DIAN 2.1: Nota Débito de Factura Electrónica de Venta";
    public const string Dian21DocumentoEquivalentePOS = "DIAN 2.1: Documento Equivalente POS";
    public const string Dian21NotaDeAjusteCreditoAlDocumentoEquivalente = "DIAN 2.1: Nota de ajuste crédito al documento equivalente";
    public const string Dian21NotaDeAjusteDebitoAlDocumentoEquivalente = "DIAN 2.1: Nota de ajuste debito al documento equivalente";
}
