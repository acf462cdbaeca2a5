using Fennetix.EDocuments.Constants;
using ERP.Constants;
using System;

namespace ERP.EB.EBCommon
{
    /// <summary>
    /// Contiene métodos comunes a numerosos tipos de comprobantes respecto a la integración con facturacion electrónica.
    /// </summary>
    public sealed class CommonElements
    {
        private const string MSG_NO_TIENE_EQUIVALENTE = "no tiene un equivalente en la integración con 'FACTURACIÓN ELECTRÓNICA DE '.";

        /// <summary>
        /// Retorna el tipo del identificación de acuerdo a el tipo de documento
        /// </summary>
        /// <param name="claseid"></param>
        /// <param name="documentType"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public static IdentificationType EDocumentClaseidToTipoidentificacion(string claseid, Fennetix.EDocuments.Constants.DianUbl.DocumentType documentType)
        {

            // Sales and export invoices report every buyer as NIT except foreign NIT and foreign
            // ID card holders, which fall through to the checks below. Other document types never
            // take this shortcut.
            if (documentType == Fennetix.EDocuments.Constants.DianUbl.DocumentType.FacturaDeVenta
                || documentType == Fennetix.EDocuments.Constants.DianUbl.DocumentType.FacturaDeExportacion)
            {
                // Because of this check, a CedulaCiudadania or Pasaporte on an invoice still maps
                // to NIT, not to its own code.
                if (claseid != TiposIdTercero.NitExtranjeria.Codigo && claseid != TiposIdTercero.CedulaExtranjeria.Codigo)
                    return IdentificationType.NIT;
            }

            if (claseid == TiposIdTercero.RegistroCivilNacimiento.Codigo)
                return IdentificationType.RegistroCivil;

            if (claseid == TiposIdTercero.TarjetaIdentidad.Codigo)
                return IdentificationType.TarjetaDeIdentidad;

            if (claseid == TiposIdTercero.CedulaCiudadania.Codigo)
                return IdentificationType.CedulaDeCiudadania;

            // The checks run in order and the first match wins; the same code tested again
            // further down gives the same NITDeOtroPais result.
            if (claseid == TiposIdTercero.Soc1ExtranjeroSintNitEnColombia.Codigo)
                return IdentificationType.NITDeOtroPais;

            if (claseid == TiposIdTercero.CedulaExtranjeria.Codigo)
                return IdentificationType.CedulaDeExtranjeria;

            if (claseid == TiposIdTercero.Nit.Codigo)
                return IdentificationType.NIT;

            if (claseid == TiposIdTercero.Pasaporte.Codigo)
                return IdentificationType.Pasaporte;

            if (claseid == TiposIdTercero.NitExtranjeria.Codigo)
                return IdentificationType.DocumentoDeIdentificacionExtranjero;

            // PermisoProteccionTemporal shares DocExtranjero with NitExtranjeria; the two cannot
            // be told apart in the output.
            if (claseid == TiposIdTercero.PermisoProteccionTemporal.Codigo)
                return IdentificationType.DocumentoDeIdentificacionExtranjero;

            if (claseid == TiposIdTercero.Soc1ExtranjeroSintNitEnColombia.Codigo)
                return IdentificationType.NITDeOtroPais;

            if (claseid == TiposIdTercero.Nuip.Codigo)
                return IdentificationType.NUIP;

            // CodigoInterno has no identification code of its own and is reported as NIT.
            if (claseid == TiposIdTercero.CodigoInterno.Codigo)
                return IdentificationType.NIT;

            // Any unlisted code, including null or an empty string, ends here and throws instead
            // of falling back to a default.
            throw new ArgumentException("El tipo de identificación '" + claseid + "' " + MSG_NO_TIENE_EQUIVALENTE + "", "claseid");
        }

        /// <summary>
        /// Retorna el tipo de identificación de acuerdo a la DIAN
        /// </summary>
        /// <param name="claseid"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public static int ClaseidToTipoidentificacion(string claseid)
        {
            // The same mapping as above but returning the numeric codes in TipoIdentificacion,
            // with no document-type shortcut. PermisoProteccionTemporal is not handled here and
            // throws.
            if (claseid == TiposIdTercero.RegistroCivilNacimiento.Codigo)
                return TipoIdentificacion.REGISTRO_CIVIL;

            if (claseid == TiposIdTercero.TarjetaIdentidad.Codigo)
                return TipoIdentificacion.TARJETA_DE_IDENTIDAD;

            if (claseid == TiposIdTercero.CedulaCiudadania.Codigo)
                return TipoIdentificacion.CEDULA_DE_CIUDADANIA;

            if (claseid == TiposIdTercero.Soc1ExtranjeroSintNitEnColombia.Codigo)
                return TipoIdentificacion.NIT_OTRO_PAIS;

            if (claseid == TiposIdTercero.CedulaExtranjeria.Codigo)
                return TipoIdentificacion.CEDULA_DE_EXTRANJERIA;

            if (claseid == TiposIdTercero.Nit.Codigo)
                return TipoIdentificacion.NIT;

            if (claseid == TiposIdTercero.Pasaporte.Codigo)
                return TipoIdentificacion.PASAPORTE;

            if (claseid == TiposIdTercero.NitExtranjeria.Codigo)
                return TipoIdentificacion.DOCUMENTO_DE_IDENTIFICACION_EXTRANJERO;

            // This repeats the earlier check on the same code, which already returns NIT_OTRO_PAIS.
            if (claseid == TiposIdTercero.Soc1ExtranjeroSintNitEnColombia.Codigo)
                return TipoIdentificacion.NIT_OTRO_PAIS;

            if (claseid == TiposIdTercero.Nuip.Codigo)
                return TipoIdentificacion.NUIP;

            if (claseid == TiposIdTercero.CodigoInterno.Codigo)
                return TipoIdentificacion.NIT;

            throw new ArgumentException("El tipo de identificación '" + claseid + "' " + MSG_NO_TIENE_EQUIVALENTE + "", "claseid");
        }

        /// <summary>
        /// Retorna el tipo de persona.
        /// </summary>
        /// <param name="esperjuridic">True si la persona es juridica.</param>
        /// <returns></returns>
        public static string EsperjuridicToTipoPersona(bool esperjuridic)
        {
            if (esperjuridic)
                return TipoPersona.PERSONA_JURIDICA;

            return TipoPersona.PERSONA_NATURAL;
        }

        /// <summary>
        /// Retorna el método o cultura de pago de acuerdo a la DIAN
        /// </summary>
        /// <param name="tipoFormaPago"></param>
        /// <param name="tipopago"></param>
        /// <returns></returns>
        public static string MetodosPago(TipoFormaPago tipoFormaPago, TipoPago? tipopago)
        {
            // Credit sales always map to CuentasPorCobrar ("ZZZ") whatever tipopago holds, so the
            // payment type is only looked at for cash sales.
            if (tipoFormaPago == TipoFormaPago.Credito)
                return MedioPago.CuentasPorCobrar.Codigo;

            if (tipopago != null)
            {
                switch (tipopago)
                {
                    case TipoPago.Efectivo:
                        return MedioPago.Efectivo.Codigo;
                    case TipoPago.ChequesAbonarse:
                    case TipoPago.ChequeRecibido:
                        return MedioPago.Cheque.Codigo;
                    case TipoPago.TransferenciaBancaria:
                        return MedioPago.TransferenciaBancaria.Codigo;

                    case TipoPago.TarjetaCredito:
                        return MedioPago.TarjetaCredito.Codigo;
                    case TipoPago.TarjetaDebito:
                        return MedioPago.TarjetaDebito.Codigo;


                    default:
                        break;
                }

            }
            // A null tipopago, or a type with no case above, is reported as cash ("10") instead of
            // throwing.
            return MedioPago.Efectivo.Codigo; // Por defecto
        }

        /// <summary>
        /// Maps the note reason 1 to 4 onto ConceptoNotaDebito. The numbers happen to match one to
        /// one, but they are translated case by case so that a change on either side fails here
        /// instead of passing silently. Anything else throws.
        /// </summary>
        public static object ConceptoNotaToConceptoDebito(int nota)
        {
            switch (nota)
            {
                case 1: return ConceptoNotaDebito.INTERESES;
                case 2: return ConceptoNotaDebito.GASTOS_POR_COBRAR;
                case 3: return ConceptoNotaDebito.CAMBIO_DEL_VALOR;
                case 4: return ConceptoNotaDebito.OTRO;
                default: throw new ArgumentException("La clase'" + nota + "' " + MSG_NO_TIENE_EQUIVALENTE + " ", "nota");
            }
        }

        /// <summary>
        /// Retorna el concepto de la nota de credito de acuerdo a la DIAN
        /// </summary>
        /// <param name="nota"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public static object ConceptoNotaToConceptoCredito(int nota)
        {
            // Reasons 1 to 6 map one to one onto ConceptoNotaCredito; any other value throws.
            switch (nota)
            {
                case 1: return ConceptoNotaCredito.DEVOLUCION_BIENES;
                case 2: return ConceptoNotaCredito.ANULACION_FACTURA_ELECTRONICA;
                case 3: return ConceptoNotaCredito.REBAJA_TOTAL_APLICADA;
                case 4: return ConceptoNotaCredito.DESCUENTO_TOTAL_APLICADO;
                case 5: return ConceptoNotaCredito.RESCISION_NULIDAD_FALTA_REQUISITO;
                case 6: return ConceptoNotaCredito.OTROS;
                default: throw new ArgumentException("La clase  '" + nota + "' " + MSG_NO_TIENE_EQUIVALENTE + " ", "nota");
            }
        }

        /// <summary>
        /// <para>Para el tipo de comprobante enviado por el sistema, puede ser uno de los siguientes:</para>
        /// <list type="table">
        /// <listheader>
        /// <term>Valor enviado por quien integra</term>
        /// <description>Descripcion</description>
        /// </listheader>
        /// <item>
        /// <term>01</term>
        /// <description>Factura de Venta</description>
        /// </item>
        /// <item>
        /// <term>02</term>
        /// <description>Factura de Exportación</description>
        /// </item>
        /// <item>
        /// <term>03</term>
        /// <description>Factura de Contingencia</description>
        /// </item>
        /// <item>
        /// <term>04</term>
        /// <description>Factura de Importación</description>
        /// </item>
        /// </list>
        /// </summary>
        /// <param name="clase"></param>
        /// <returns>El tipo de documento para, por ejemplo, "FacturaDeVenta".</returns>
        public static string ClaseDocumentoToTipodocumento(string clase)
        {
            // Only sales invoices, returns on sales and sales debit notes can be resolved. The
            // "???" branches below never equal a real class code, so export, contingency and
            // import always reach the exception.
            if (clase == ClasesComprobante.FacturaDeVenta.Codigo)
                return TipoDocumento.FACTURA_DE_VENTA;

            if (clase == "???")
                return "02";  // Factura de exportación

            if (clase == "???")
                return "03"; // Factura de contingencia

            if (clase == "???")
                return "04"; // Factura de importación

            // Returns on sales are sent as credit notes ("91") and sales debit notes as debit
            // notes ("92").
            if (clase == ClasesComprobante.DevolucionesEnVenta.Codigo)
                return TipoDocumento.NOTA_CREDITO;

            if (clase == ClasesComprobante.NotaDebitoVenta.Codigo)
                return TipoDocumento.NOTA_DEBITO;

            throw new ArgumentException("La clase de documento '" + clase + "' " + MSG_NO_TIENE_EQUIVALENTE + " ", "clase");
        }

        /// <summary>
        /// Retorna el regimen fiscal de la DIAN
        /// </summary>
        /// <param name="regimen"></param>
        /// <returns></returns>
        /// <exception cref="ApplicationException"></exception>
        public static string GetEquivalentRegimenFiscalDIAN(string regimen)
        {
            // The returned value is the enum number as text, for example ImpuestoSobreVentasIva
            // gives "48" and NoResponsableIva gives "49".
            if (regimen == ERP.Constants.ClasesRegimen.Comun.Codigo)
                return ((int)RegimenFiscal.ImpuestoSobreVentasIva).ToString();
            if (regimen == ERP.Constants.ClasesRegimen.Simplificado.Codigo)
                return ((int)RegimenFiscal.NoResponsableIva).ToString();
            // Any other regime, including null, throws ApplicationException rather than
            // ArgumentException, unlike the other mappings in this class.
            throw new ApplicationException("El regimen fiscal: " + regimen + " configurado en el catalogo de terceros o en la empresa no es válido.");
        }
    }
}
