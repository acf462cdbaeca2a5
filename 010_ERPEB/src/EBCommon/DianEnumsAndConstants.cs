using ERP.Constants;

namespace ERP.EB.EBCommon
{
    /// <summary>
    /// Tipo de identificación de acuerdo a la resolución de la DIAN  https://dian.gov.co/atencionciudadano/formulariosyrequisitos/Paginas/Tipos-de-documento.aspx
    /// Códigos DIAN identificación.
    /// Su uso ha sido extendido para los fines del negocio y no están usados específicamente para los efectos para los que fueron diseñados.
    /// </summary>
    public sealed class TipoIdentificacion
    {
        /// <summary>
        /// Código DIAN identificación.
        /// Su uso ha sido extendido para los fines del negocio y no están usados específicamente para los efectos para los que fueron diseñados.
        /// Menores de 7 años.
        /// </summary>
        public const int REGISTRO_CIVIL = 11;
        /// <summary>
        /// Código DIAN identificación.
        /// Su uso ha sido extendido para los fines del negocio y no están usados específicamente para los efectos para los que fueron diseñados.
        /// Entre 7 y 17 años. 
        /// </summary>
        public const int TARJETA_DE_IDENTIDAD = 12;

        /// <summary>
        /// Código DIAN identificación.
        /// Su uso ha sido extendido para los fines del negocio y no están usados específicamente para los efectos para los que fueron diseñados.
        /// Colombianos mayores de 18 años.
        /// </summary>
        public const int CEDULA_DE_CIUDADANIA = 13;

        /// <summary>
        /// Código DIAN identificación.
        /// Su uso ha sido extendido para los fines del negocio y no están usados específicamente para los efectos para los que fueron diseñados.
        /// Ex-pasaporte. 
        /// </summary>
        public const int TARJETA_DE_EXTRANJERIA = 21;

        /// <summary>
        /// Código DIAN identificación.
        /// Su uso ha sido extendido para los fines del negocio y no están usados específicamente para los efectos para los que fueron diseñados.
        /// Extranjeros residentes.
        /// </summary>
        public const int CEDULA_DE_EXTRANJERIA = 22;

        /// <summary>
        /// Código DIAN identificación.
        /// Su uso ha sido extendido para los fines del negocio y no están usados específicamente para los efectos para los que fueron diseñados.
        /// Empresas.
        /// </summary>
        public const int NIT = 31;
        
        /// <summary>
        /// Código DIAN identificación.
        /// Su uso ha sido extendido para los fines del negocio y no están usados específicamente para los efectos para los que fueron diseñados.
        /// Colombianos y extranjeros. 
        /// </summary>
        public const int PASAPORTE = 41;

        /// <summary>
        /// Código DIAN identificación.
        /// Su uso ha sido extendido para los fines del negocio y no están usados específicamente para los efectos para los que fueron diseñados.
        /// Colombianos y extranjeros.
        /// </summary>
        public const int DOCUMENTO_DE_IDENTIFICACION_EXTRANJERO = 42;

        /// <summary>
        /// Código DIAN identificación.
        /// Su uso ha sido extendido para los fines del negocio y no están usados específicamente para los efectos para los que fueron diseñados.
        /// PEP. 
        /// </summary>
        public const int NIT_OTRO_PAIS = 50;

        /// <summary>
        /// Código DIAN identificación.
        /// Su uso ha sido extendido para los fines del negocio y no están usados específicamente para los efectos para los que fueron diseñados.
        /// Permiso de especial permanencia. 
        /// </summary>
        public const int NUIP  = 91;
    }

    /// <summary>
    /// Assignan el tipo de persona que será Juridica o Natural
    /// </summary>
    public sealed class TipoPersona
    {
        /// <summary>
        /// Es una persona juridica?
        ///     True es persona juridica
        ///     False es persona natural
        /// </summary>
        public const string PERSONA_JURIDICA = "1";
        /// <summary>
        /// Es una persona natural?
        ///     True es persona natural
        ///     False es persona juridica
        /// </summary>
        public const string PERSONA_NATURAL = "2";
    }
    /// <summary>
    /// Forma de pago.
    /// </summary>
    public class FormaPago
    {
        /// <summary>
        /// Es un pago de contado.
        /// </summary>
        public const string CONTADO = "1";
        /// <summary>
        /// Es un pago a credito.
        /// </summary>
        public const string CREDITO = "2";
    }

    /// <summary>
    /// Conceptos de notas de crédito.
    /// </summary>
    public class ConceptoNotaCredito
    {
        /// <summary>
        /// These values line up with the reason numbers handled by ConceptoNotaToConceptoCredito,
        /// so renumbering one list without the other changes what is reported.
        /// </summary>
        public const int DEVOLUCION_BIENES = 1;
        public const int ANULACION_FACTURA_ELECTRONICA = 2;
        public const int REBAJA_TOTAL_APLICADA = 3;
        public const int DESCUENTO_TOTAL_APLICADO = 4;
        public const int RESCISION_NULIDAD_FALTA_REQUISITO = 5;
        public const int OTROS = 6;
    }

    /// <summary>
    /// Códigos de impuestos de la DIAN, tenemos dos diccionarios de códigos el  del SFE usado en el request del servicio y el de la DIAN usado en el UBL.
    /// https://dian.gov.co/atencionciudadano/herramientasdesarrollo/SolRecFac/Documents/Anexo%20Tecnico_TipoTributo.pdf
    /// </summary>
    public sealed class CodigosDeImpuestos
    {
        /// <summary>
        /// El IVA para la DIAN.
        /// </summary>
        public const string IVA = "01";
        /// <summary>
        /// Impuesto al consumo para la DIAN.
        /// </summary>
        public const string IMPUESTO_AL_CONSUMO = "02";
        /// <summary>
        /// ICA para la DIAN.
        /// </summary>
        public const string ICA = "03";
        /// <summary>
        /// Impuesto nacional al consumo para la DIAN.
        /// </summary>
        public const string IMPUESTO_NACIONAL_AL_CONSUMO = "04";
        /// <summary>
        /// Retención en la fuente por el IVA para la DIAN.
        /// </summary>
        public const string RETENCION_EN_LA_FUENTE_POR_IVA = "05";
        /// <summary>
        /// Retención en la fuente por la renta para la DIAN.
        /// </summary>
        public const string RETENCION_EN_LA_FUENTE_POR_RENTA = "06";
        /// <summary>
        /// Retención en la fuente por el ICA para la DIAN.
        /// </summary>
        public const string RETENCION_EN_LA_FUENTE_POR_ICA = "07";
        /// <summary>
        /// Otros impuestos reservados para parafiscales para DIAN.
        /// </summary>
        public const string OTROS_RESERVADOS_DIRECCIONIMPUESTOS = "09";
        /// <summary>
        /// Impuesto al consumo de bolsas plásticas para DIAN.
        /// </summary>
        public const string IMPUESTO_AL_CONSUMO_DE_BOLSAS_PLASTICAS = "22";
    }

    /// <summary>
    /// Conceptos de notas débito.
    /// </summary>
    public sealed class ConceptoNotaDebito
    {
        /// <summary>
        /// These values line up with the reason numbers handled by ConceptoNotaToConceptoDebito.
        /// </summary>
        public const int INTERESES = 1;
        public const int GASTOS_POR_COBRAR = 2;
        public const int CAMBIO_DEL_VALOR = 3;
        public const int OTRO = 4;
    }

    /// <summary>
    /// Constantes para cuando se envía un documento factura de venta.
    /// </summary>
    public sealed class TipoDocumento
    {
        /// <summary>
        /// La factura de venta.
        /// </summary>
        public const string FACTURA_DE_VENTA = "01";
        /// <summary>
        /// ClaseDocumentoToTipodocumento returns these codes as literals, not through these
        /// constants, so changing a value here does not change what it returns.
        /// </summary>
        public const string FACTURA_DE_EXPORTACION = "02";
        public const string FACTURA_DE_CONTINGENCIA = "03";
        public const string FACTURA_DE_IMPORTANCION = "04";
        /// <summary>
        /// Credit and debit notes use codes in the 90s, separate from the invoice codes 01 to 04.
        /// </summary>
        public const string NOTA_CREDITO = "91";
        public const string NOTA_DEBITO = "92";
    }

    /// <summary>
    /// Responsababilidades fiscales.
    /// </summary>
    public sealed class ResponsabilidadFiscal
    {
        /// <summary>
        /// These are text codes such as "O-13", not numbers; the letter prefix and the hyphens are
        /// part of the value.
        /// </summary>
        public const string GranContribuyente = "O-13";
        public const string Autorretenedor = "O-15";
        public const string AgenteRetencionIVA = "O-23";
        public const string RegimenSimpleTributacion = "O-47";
        public const string NoResponsable = "R-99-PN";


    }

    /// <summary>
    /// Códigos DIAN Tipo de operación para Documentos Soporte y Notas de ajuste de Facturas.
    /// </summary>
    public sealed class DocumentInvoiceOperationTypes
    {
        /// <summary>
        /// Estandar "10" and AIU "09" have the same values as TipoOperacion.Estándar and
        /// ServiciosAIU; the two classes are separate lists that share codes.
        /// </summary>
        public const string Estandar = "10";
        public const string AIU = "09";
        public const string Mandatos = "11";
        public const string Transporte = "12";
        public const string Cambiario = "13";
    }

    /// <summary>
    /// Códigos DIAN Tipo de operación para Documentos Soporte y Notas de ajuste de Facturas.
    /// </summary>
    public sealed class DocumentCreditNoteAndDebitNoteOperationTypes
    {
        /// <summary>
        /// In these codes the 20s belong to credit notes and the 30s to debit notes, and adding 2
        /// marks a note that does not refer to an invoice.
        /// </summary>
        public const string NotaCreditoQueEeferenciaUnaFacturaElectronica = "20";
        public const string NotaCreditoSinReferenciaAFacturas = "22";
        public const string NotaDebitoQueReferenciaUnaFacturaElectronica = "30";
        public const string NotaDebitoSinReferenciaAFacturas = "32";
    }

    /// <summary>
    /// Códigos DIAN Documentos Especiales para Documentos Soporte
    /// </summary>
    public sealed class DocumentTypeCode
    {
        /// <summary>
        /// Unlike the numeric type codes these are letter codes, and FacturaTalonarioPorComputador
        /// has four characters instead of three.
        /// </summary>
        public const string FacturaTalonarioContingencia = "FTC";
        public const string FacturaTalonarioPapel = "FTP";
        public const string FacturaTalonarioPorComputador = "FTPC";
    }

    /// <summary>
    /// Medios de pago.
    /// </summary>
    public sealed class MedioPago
    {
        /// <summary>
        /// Filled once by the static constructor. Every property returns the same shared CodNom
        /// instance, so a change made through one caller is seen by all the others.
        /// </summary>
        private static CodNomCollec _col;
        
        
        
        private static CodNom _efectivo;
        private static CodNom _transferenciaBancaria;
        private static CodNom _tarjetaCredito;
        private static CodNom _tarjetaDebito;
        private static CodNom _cheque;
        private static CodNom _consignacionBancaria;
        private static CodNom _cuentasPorCobras;
       
        
        static MedioPago()
        {
           
            _col = new CodNomCollec();
            _efectivo = new CodNom("10", "Efectivo", null, null);
            _transferenciaBancaria = new CodNom("47", "Tranferencia Bancaria", null, null);
            _tarjetaCredito = new CodNom("48", "Tarjeta Credito", null, null);
            _tarjetaDebito = new CodNom("49", "Tarjeta Debito", null, null);
            _cheque = new CodNom("20", "Cheque", null, null);
            _consignacionBancaria = new CodNom("42", "Consignacion Bancaria", null, null);
            // The CuentasPorCobrar field holds the "ZZZ" mutual-agreement code, and MetodosPago
            // returns that code for every credit sale.
            _cuentasPorCobras = new CodNom("ZZZ", "Acuerdo mutuo", null, null);

            // The collection is in insertion order, not sorted by code, so code that walks
            // Coleccion sees debit card last.
            _col.Add(_efectivo);
            _col.Add(_tarjetaCredito);
            _col.Add(_cheque);
            _col.Add(_transferenciaBancaria);
            _col.Add(_consignacionBancaria);
            _col.Add(_cuentasPorCobras);
            _col.Add(_tarjetaDebito);
        }

        /// <summary>
        /// Todos los medios de pago.
        /// </summary>
        public static CodNomCollec Coleccion
        {
            get { return _col; }
        }

        /// <summary>
        /// Efectivo.
        /// </summary>
        public static CodNom Efectivo
        {
            get { return _efectivo; }
        }
        /// <summary>
        /// Transferencia bancaria.
        /// </summary>
        public static CodNom TransferenciaBancaria
        {
            get { return _transferenciaBancaria; }
        }
        /// <summary>
        /// Tarjeta de credito
        /// </summary>
        public static CodNom TarjetaCredito
        {
            get { return _tarjetaCredito; }
        }

        /// <summary>
        ///  Tarjeta de debito
        /// </summary>
        public static CodNom TarjetaDebito
        {
            get { return _tarjetaDebito; }
        }
        /// <summary>
        /// Cheque
        /// </summary>
        public static CodNom Cheque
        {
            get { return _cheque; }
        }
        /// <summary>
        /// Consignación.
        /// </summary>
        public static CodNom ConsignacionBancaria
        {
            get { return _consignacionBancaria; }
        }
        /// <summary>
        /// Cuentas por cobrar.
        /// </summary>
        public static CodNom CuentasPorCobrar
        {
            get { return _cuentasPorCobras; }
        }

    }

    /// <summary>
    /// Tipo de impuestos.
    /// </summary>
    public sealed class TipoImpuesto
    {
        /// <summary>
        /// Un canje gravado.
        /// </summary>
        public const string IMPUESTO ="TR";
        /// <summary>
        /// Un canje retefuente.
        /// </summary>
        public const string RETENCION = "RE";
    }

    /// <summary>
    /// Tipo de impuestos para items, de cargo o descuento por tipo de impuesto.
    /// </summary>
    public sealed class TipoImpuestoItems
    {
        /// <summary>
        /// Hace referencia al descuento del item.
        /// </summary>
        public const string DESCUENTOS = @"\D";
        /// <summary>
        /// Hace referencia al cargo del item.
        /// </summary>
        public const string CARGOS = @"\C";
        /// <summary>
        /// Hace referencia al impuesto del item.
        /// </summary>
        public const string IMPUESTO = @"\I";
        /// <summary>
        /// Otros.
        /// </summary>
        public const string OTROS = @"\X";
    }

    /// <summary>
    /// Tipo de operación cuando se solicita la numeración de documentos.
    /// </summary>
    public sealed class TipoOperacion
    {
        /// <summary>
        /// Combustibles.
        /// </summary>
        public const string Combustibles = "01";
        /// <summary>
        /// "02" to "08" appear only in this list. "09" to "12" also appear in
        /// DocumentInvoiceOperationTypes, but "11" and "12" mean something different there
        /// (Mandatos and Transporte), so the two lists cannot be swapped for each other.
        /// </summary>
        public const string EsAutoretenedor = "02";
        public const string ExcluidosYExentos = "03";
        public const string Exportacion = "04";
        public const string Generica = "05";
        public const string GenericaPagoAnticipado = "06";
        public const string GenericaPeriodoFacturacion = "07";
        public const string Consorcio = "08";
        public const string ServiciosAIU = "09";
        /// <summary>
        /// Estándar.
        /// </summary>
        public const string Estándar = "10";
        public const string MandatosBienes = "11";
        public const string MandatosServicios = "12";
    }

    /// <summary>
    /// The numbers are the codes that are sent. GetEquivalentRegimenFiscalDIAN turns them into text
    /// with a cast, so changing a number here changes the regime that is reported.
    /// </summary>
    public enum RegimenFiscal
    {
        ImpuestoSobreVentasIva = 48,
        NoResponsableIva = 49
    };

    /// <summary>
    /// These numbers are the unit codes themselves, not positions in a list, so reordering the
    /// members is harmless but changing a value is not.
    /// </summary>
    public enum UnidadCantidad
    {
        Unidad = 94,
        Kilogramo = 58
    }
}
