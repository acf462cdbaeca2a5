/*
 * Price type codes kept as two-digit const strings with leading zeros.
 */
namespace Fennetix.EDocuments.Constants
{
    public static class PriceTypeCodes
    {
        public const string ValorComercial = "01";
        public const string ValorEnInventario = "02";
        public const string OtroValor = "03";
    }
}
