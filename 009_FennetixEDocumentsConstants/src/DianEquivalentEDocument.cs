/*
 * Holds Spanish text keys for extra fields on equivalent electronic documents. The fields fall
 * into three groups by prefix: manufacturer software, buyer benefits and point of sale. Because
 * these are const strings, their values are compiled into the code that uses them.
 */
namespace Fennetix.EDocuments.Constants
{
    public static class DianEquivalentEDocument
    {
        public const string ManufacturerSoftwareFirstNameLastName = "NombreApellido";
        public const string ManufacturerSoftwareReasonSocial = "RazonSocial";
        public const string ManufacturerSoftwareSoftwareName = "NombreSoftware";
        public const string BenefitsBuyerCode = "Codigo";
        public const string BenefitsBuyerNamesAndSurnames = "NombresApellidos";
        public const string BenefitsBuyerPoints = "Puntos";
        public const string PointSalePlateBox = "PlacaCaja";
        /// <summary>
        /// This key and PointSaleSalesCode contain accented letters, so an ordinal match needs the
        /// exact accented form. For example, "UbicacionCaja" is not equal to "UbicaciónCaja".
        /// </summary>
        public const string PointSaleLocationBox = "UbicaciónCaja";
        public const string PointSaleCashier = "Cajero";
        public const string PointSaleBoxType = "TipoCaja";
        public const string PointSaleSalesCode = "CódigoVenta";
        public const string PointSaleSubtotal = "SubTotal";
    }
}
