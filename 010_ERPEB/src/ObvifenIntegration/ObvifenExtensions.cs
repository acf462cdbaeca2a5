using ERP.Constants;
using ERP.EB.EBCommon;
using Fennetix.EDocuments.Constants;

namespace ERP.EB.ObvifenIntegration
{
    /// <summary>
    /// The CommonElements conversions in the extension form InvoiceTemp and NoteTemp call them in,
    /// giving the types of 006's documents.
    /// </summary>
    public static class ObvifenExtensions
    {
        /// <summary>The ERP identification class as 009's IdentificationType (through its DIAN code).</summary>
        public static IdentificationType ClaseidToTipoidentificacion(this string claseid)
        {
            var code = CommonElements.ClaseidToTipoidentificacion(claseid).ToString();
            foreach (IdentificationType t in Enum.GetValues(typeof(IdentificationType)))
                if (IdentificationTypeConverter.GetEquivalent(t) == code)
                    return t;
            throw new ArgumentException($"El código de identificación DIAN '{code}' no tiene equivalente.", nameof(claseid));
        }

        /// <summary>"1" legal person, "2" natural person.</summary>
        public static string EsperjuridicToTipoPersona(this bool esperjuridic) => CommonElements.EsperjuridicToTipoPersona(esperjuridic);

        /// <summary>DIAN payment means code of a form of payment.</summary>
        public static string MetodosPago(this TipoFormaPago tipoFormaPago, TipoPago? tipopago = null) => CommonElements.MetodosPago(tipoFormaPago, tipopago);
    }
}
