/*
 * Builds the electronic-invoice payload for one stored sales document, sends it to the provider's
 * SOAP web service and stores the returned CUFE. SendDocument loads a
 * DocumentElectronicBillingResult by id, rejects incomplete customer data, then GetFacturaOblelor
 * maps it into a FacturaOblelor holding header, item lines, taxes, discounts, a related-document
 * note and payment notes, throwing ApplicationException on resolution or numbering problems.
 * GetTextPlainToOblelor serializes that object with FileHelpers into marker-delimited text, which
 * SendDocument posts, logs, parses and records in the documento row. The unit of work, repository,
 * connection and settings built in the constructor are shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ERP.EB.OblelorIntegration;
using System.Xml;
using System.IO;
using ERP.Entities.Results.Document;
using ERP.Constants;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.EB.EBCommon;
using ERP.Core;
using ERP.Core.Exceptions;
using ERP.DAL.Core.Helpers;
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.Core;
using Microsoft.EntityFrameworkCore;

namespace ERP.EB.OblelorIntegration
{
    //Clase que maneja información del documento retorando
    public class DocumentLoader
    {
        /// <summary>
        /// Suffix appended after the document class in the ArgumentException that
        /// ClaseDocumentoToTipodocumento throws when a class has no mapping.
        /// </summary>
        const string MSG_NO_TIENE_EQUIVALENTE = "no tiene un equivalente en la integración con 'FACTURACIÓN ELECTRÓNICA DE OBLELOR'.";

        /// <summary>
        /// Unit of work used by all methods: it supplies the company record, paramconfig rows and
        /// repositories, and SendDocument writes the CUFE result through its DC database context.
        /// </summary>
        private UnitOfWorkEF UoW;
        /// <summary>
        /// Repository taken from the unit of work and cast in the constructor; SendDocument uses it
        /// to load the billing projection of one document.
        /// </summary>
        private DocumentRepositoryEF DocRep;
        /// <summary>
        /// Web service connection data: URL, credentials, issuer id and Ambiente, which
        /// GetFacturaOblelor compares with AmbientesFe.Pruebas to enforce an extra prefix rule.
        /// </summary>
        private ElectronicInvoicingConnection ElectronicConnection;

        /// <summary>
        /// Fiscal settings built once from the paramconfig dictionary; GetFacturaOblelor reads
        /// RegimenSimpleTributacion from it when choosing the issuer regime code.
        /// </summary>
        protected ERP.Core.FiscalSettings ParametrosFiscales { get; set; }
        /// <summary>
        /// Company settings built from the same dictionary;
        /// RecibirCorreoConCopiaDeLaFacturaElectronica decides whether the company email is added
        /// to the recipient list.
        /// </summary>
        protected ERP.Core.SpecialCompanySettings SpecialSettings { get; set; }

        /// <summary>
        /// The TipoCFD codes that ClaseDocumentoToTipodocumento returns for its non-note classes; a
        /// credit or debit note whose referenced document maps to any other code is rejected.
        /// </summary>
        private readonly string[] FacturaVentaDocumentTypes = new string[] { "01", "02", "03", "04" };

        #region constructores        
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="uow"></param>
        /// <param name="electronicConnection"></param>
        public DocumentLoader(UnitOfWorkEF uow, ERP.Core.ElectronicInvoicingConnection electronicConnection)
        {
            // Every method depends on these fields and on the settings built below, so the
            // constructor must complete before anything else is called.
            UoW = uow;
            // The cast throws InvalidCastException if the unit of work exposes a different
            // repository type, so this class only works with the EF implementation.
            DocRep = (DocumentRepositoryEF)uow.DocumentoRepo;
            ElectronicConnection = electronicConnection;

            #region InitParamConfig
            // This id is filtered out in the query itself, so its row never enters the settings
            // dictionary.
            string[] IdsParamConfigToExclude = { "DatosPedidosRedencionAIntegrar" };
            // GetQuery filters on the database side and ToList loads all remaining rows once, here
            // in the constructor.
            var paramConfigs = ((RepositoryEF<ERP.Entities.paramconfig>)uow.paramconfigRepo).GetQuery(t => !IdsParamConfigToExclude.Contains(t.id)).ToList();
            var paramConfigsDictionary = new Dictionary<string, string>();
            foreach (var paramConfig in paramConfigs)
            {
                // Dictionary.Add throws ArgumentException on a repeated key, so two paramconfig
                // rows with the same id make construction fail.
                paramConfigsDictionary.Add(paramConfig.id, paramConfig.valor);
            }

            // Both settings objects receive the same dictionary and unit of work;
            // GetFacturaOblelor reads them only through these two properties.
            ParametrosFiscales = new ERP.Core.FiscalSettings(uow, paramConfigsDictionary);
            SpecialSettings = new ERP.Core.SpecialCompanySettings(uow, paramConfigsDictionary);
            #endregion
        }
        #endregion constructores
        /// <summary>
        /// estructura del contenido de texto que utiliza oblelor para la generación del archivo xml
        /// </summary>
        /// <param name="docDTO"></param>
        /// <returns></returns>
        private FacturaOblelor GetFacturaOblelor(DocumentElectronicBillingResult docDTO)
        {
            // Rate written on consumption-tax entries and then used to filter and group
            // ListImpuestosIC; the percentage reported for those entries is this fixed value, not
            // the item's PIva.
            const int REGIMEN_CONTRIBUTIVO_SIN_DEVOLUCION_IVA_PARA_EL_CODIGOSA_ESAS_0161 = 8;
            // Header fields are filled top to bottom and several are assigned again later for
            // exports, notes, bag lines and consumption-tax groups, so the last assignment is what
            // gets sent.
            var factura = new FacturaOblelor();

            // Issuer name, NIT, address and phone come from the company record, while the issuer's
            // city, department and country codes come from docDTO.
            var empresa = UoW.EmpresaRepo.GetEmpresa();
            // Created without a settings dictionary; only EmitirFEConNombreFpagoPersonalizada is
            // read from it, inside the payment loop.
            var salesSettings = new SalesCompanySettings(UoW, null);

            // Leading zeros are dropped: "000123" becomes "123", and an all-zero number becomes an
            // empty string.
            factura.Encabezado.Folio = docDTO.Numero.TrimStart('0');
            factura.Encabezado.Nombre_Emisor = Convert.ToString(empresa.nombre).Trim(' ');
            // Removes hyphens, dots, slashes and spaces, so "900.000.001-2" is sent as
            // "9000000012".
            factura.Encabezado.NIT_Emisor = Regex.Replace(empresa.nit, "[-./ ]", "");
            factura.Encabezado.Dom_Emisor_Direccion = Convert.ToString(empresa.direccion).Trim(' ');
            factura.Encabezado.Dom_Emisor_Cuidad = docDTO.EmpresaNomCiudad.Trim(' '); ;
            factura.Encabezado.Dom_LugarExpide_Ciudad = docDTO.EmpresaNomCiudad.Trim(' '); ;
            factura.Encabezado.Dom_Emisor_Cod_Dpto = docDTO.EmpresaCodDpto.Trim(' ');
            factura.Encabezado.Dom_Emisor_Cod_Municipio = docDTO.EmpresaCodCiudad.Trim(' ');
            factura.Encabezado.Dom_Emisor_Departamento = docDTO.EmpresaNomDpto.Trim(' ');
            factura.Encabezado.Dom_LugarExpide_Direccion = Convert.ToString(empresa.direccion).Trim(' ');
            factura.Encabezado.Dom_Emisor_pais = docDTO.EmpresaCodPais;
            // Takes the landline when present, otherwise the mobile, then strips separators:
            // "(601) 555-0100" becomes "6015550100". Regex.Replace throws ArgumentNullException if
            // both are null.
            factura.Encabezado.Tel_Emisor = Regex.Replace(empresa.telefono1 != null ? empresa.telefono1 : empresa.telmovil, "[-./() ]", "");
            factura.Encabezado.Dom_Emisor_codigoPostal = "111071";
            // Conditions are tested top-down and the first match wins: a self-withholder gets
            // "O-15" even if also a large taxpayer; large taxpayer alone gives "O-13", large
            // taxpayer plus withholding agent "O-23", then the simple-regime setting "O-47", else
            // "R-99-PN".
            if (empresa.autorete == true)
            {
                factura.Encabezado.Regimen_Emisor = "O-15";
            }
            else if (empresa.grancontr == true && empresa.agenret == false)
            {
                factura.Encabezado.Regimen_Emisor = "O-13";
            }
            else if (empresa.agenret == true && empresa.grancontr == true)
            {
                factura.Encabezado.Regimen_Emisor = "O-23";
            }
            else if (ParametrosFiscales.RegimenSimpleTributacion.Value)
            {
                factura.Encabezado.Regimen_Emisor = "O-47";
            }
            else
            {
                factura.Encabezado.Regimen_Emisor = "R-99-PN";
            }
            // Misc38 and Misc39 carry the issuer and customer regimes as translated by
            // CommonElements.GetEquivalentRegimenFiscalDIAN.
            factura.Encabezado.Misc38 = CommonElements.GetEquivalentRegimenFiscalDIAN(empresa.regimen);
            factura.Encabezado.Misc39 = CommonElements.GetEquivalentRegimenFiscalDIAN(docDTO.TerceroRegimen);
            factura.Encabezado.Misc40 = "";
            factura.Encabezado.Dom_LugarExpide_Cod_Depto = docDTO.EmpresaCodDpto.Trim(' '); ;
            factura.Encabezado.Dom_LugarExpide_municipio = docDTO.EmpresaCodCiudad.Trim(' '); ;
            factura.Encabezado.Dom_LugarExpide_Departamento = docDTO.EmpresaNomDpto.Trim(' ');
            factura.Encabezado.Dom_LugarExpide_codigoPostal = "111071";
            factura.Encabezado.Dom_LugarExpide_pais = "CO";
            // Formatting to yyyy-MM-dd and parsing back removes the time of day; Fecha.Value
            // throws InvalidOperationException if the document has no date.
            factura.Encabezado.Fecha = Convert.ToDateTime(docDTO.Fecha.Value.ToString("yyyy-MM-dd"));
            // The time comes from the creation log when one exists, otherwise from the document
            // date, so the header date and time can come from different values.
            factura.Encabezado.Hora = docDTO.LogFeCreoDocumento == null ? string.Format("{0:HH:mm:ss}", docDTO.Fecha) : string.Format("{0:HH:mm:ss}", docDTO.LogFeCreoDocumento);
            // For person type "2" the name is built from surnames and first name: surname1 "X",
            // surname2 "Y", name "Z" and trade name "T" give "X Y Z-T", and a branch trade name
            // "S" gives "X Y Z - S" instead. Trim only touches the ends, so an empty middle part
            // leaves a double space.
            if (CommonElements.EsperjuridicToTipoPersona(docDTO.TerceroPerjuridic) == "2")
            {
                if (string.IsNullOrEmpty(docDTO.TerceroSucursalNomComercial))
                {
                    factura.Encabezado.Nombre_Receptor = string.Concat(string.Concat(docDTO.TerceroApellido1, " ", docDTO.TerceroApellido2, " ", docDTO.TerceroNombre1).Trim(' '), !string.IsNullOrEmpty(docDTO.TerceroNomComercial) ? "-" + docDTO.TerceroNomComercial : string.Empty);
                }
                else
                {
                    factura.Encabezado.Nombre_Receptor = string.Concat(string.Concat(docDTO.TerceroApellido1, " ", docDTO.TerceroApellido2, " ", docDTO.TerceroNombre1).Trim(' '), " - ", docDTO.TerceroSucursalNomComercial.Trim(' '));
                }
            }
            else
            {
                // Other person types use TerceroNombre1 alone, plus " - " and the branch trade
                // name when one exists.
                factura.Encabezado.Nombre_Receptor = docDTO.TerceroNombre1.Trim(' ') + (!string.IsNullOrEmpty(docDTO.TerceroSucursalNomComercial) ? " - " + docDTO.TerceroSucursalNomComercial.Trim(' ') : string.Empty);
            }
            factura.Encabezado.Dom_Receptor_codigoPostal = docDTO.TerceroCodCiudad;
            factura.Encabezado.NIT_Receptor = docDTO.TerceroID1;
            // The " - " separator is written in every case, so an address with no second line ends
            // in " - ".
            factura.Encabezado.Dom_Receptor_Direccion = docDTO.TerceroDireccion.Trim(' ') + " - " + (!string.IsNullOrEmpty(docDTO.TerceroDireccion2) ? docDTO.TerceroDireccion2.Trim(' ') : string.Empty);
            factura.Encabezado.Dom_Rececptor_Cuidad = docDTO.TerceroNomCiudad;
            factura.Encabezado.Dom_Receptor_Cod_Dpto = docDTO.TerceroCodDpto;
            factura.Encabezado.Dom_Receptor_Cod_Municipio = docDTO.TerceroCodCiudad;
            factura.Encabezado.Dom_Receptor_Departamento = docDTO.TerceroNomDpto;
            factura.Encabezado.Dom_Receptor_pais = docDTO.TerceroCodPais;
            // Same first-match order as for the issuer, except that a withholding agent gets
            // "O-23" here whether or not it is also a large taxpayer, and the simple regime comes
            // from the customer record.
            if (docDTO.TerceroAutoRete == true)
            {
                factura.Encabezado.Regimen_Receptor = "O-15";
            }
            else if (docDTO.TerceroGranContr == true && docDTO.TerceroAgenRet == false)
            {
                factura.Encabezado.Regimen_Receptor = "O-13";
            }
            else if (docDTO.TerceroAgenRet == true)
            {
                factura.Encabezado.Regimen_Receptor = "O-23";
            }
            else if (docDTO.TerceroRegimenSimpleTributacion == true)
            {
                factura.Encabezado.Regimen_Receptor = "O-47";
            }
            else
            {
                factura.Encabezado.Regimen_Receptor = "R-99-PN";
            }
            // Misc06 starts as "10"; notes whose referenced document has no CUFE replace it with a
            // discrepancy code further down.
            factura.Encabezado.Misc06 = "10";
            factura.Encabezado.Misc34 = docDTO.TerceroID1;
            factura.Encabezado.Misc39 = "48";
            factura.Encabezado.Dom_Receptor_Cod_Municipio = docDTO.TerceroCodCiudad;
            // For a gift invoice the subtotal is zero while the tax base is the sum of the item
            // totals, so the goods still form a taxable base.
            factura.Encabezado.Monto_SubTotal = !docDTO.EsFacturaDeObsequio ? docDTO.VrSubtotal : 0;
            factura.Encabezado.Monto_Base_Impuestos = (!docDTO.EsFacturaDeObsequio ? docDTO.VrSubtotal : docDTO.ItartForElectronicBillingResult.Sum(t => t.VrTotal));
            // Total adds subtotal, the global discount as stored, IVA, bag tax and consumption
            // tax, e.g. 1000 + (-100) + 171 + 50 + 0 = 1121. A gift invoice reports only its IVA.
            factura.Encabezado.Monto_Total = !docDTO.EsFacturaDeObsequio ? docDTO.VrSubtotal + docDTO.VrDtoGlobal + docDTO.ImptoForElectronicBillingResult.VrIva + docDTO.VrImpuestoBolsas
                + docDTO.ImptoForElectronicBillingResult.VrIco : docDTO.ImptoForElectronicBillingResult.VrIva;
            // Convert.ToInt32 rounds to the nearest integer with ties to even, so a discount of
            // 100.5 becomes 100 and 101.5 becomes 102.
            factura.Encabezado.Monto_Descuento = Convert.ToInt32(Math.Abs(docDTO.VrDtoGlobal));
            // Net sale starts from the same sum and then subtracts withholdings; VrRetef is
            // subtracted only when the company is not a self-withholder. With 1121 above and
            // VrRetef 25, VrReteI 10, VrReteIc 5 and VrBomberil 0 the net is 1081.
            factura.Encabezado.Monto_TotalVentaNeta = (docDTO.VrSubtotal + docDTO.VrDtoGlobal + docDTO.ImptoForElectronicBillingResult.VrIva + docDTO.VrImpuestoBolsas
                + docDTO.ImptoForElectronicBillingResult.VrIco);
            if (empresa.autorete == false) factura.Encabezado.Monto_TotalVentaNeta = factura.Encabezado.Monto_TotalVentaNeta - docDTO.ImptoForElectronicBillingResult.VrRetef;
            factura.Encabezado.Monto_TotalVentaNeta = factura.Encabezado.Monto_TotalVentaNeta - docDTO.ImptoForElectronicBillingResult.VrReteI;
            factura.Encabezado.Monto_TotalVentaNeta = factura.Encabezado.Monto_TotalVentaNeta - docDTO.ImptoForElectronicBillingResult.VrReteIc;
            factura.Encabezado.Monto_TotalVentaNeta = factura.Encabezado.Monto_TotalVentaNeta - docDTO.ImptoForElectronicBillingResult.VrBomberil;
            // A gift invoice has its net sale reset to zero here; only the consumption-tax groups
            // added later can raise it again.
            if (docDTO.EsFacturaDeObsequio) factura.Encabezado.Monto_TotalVentaNeta = 0;
            // Other taxes add VrReteI, VrBomberil, VrImpBolsa, VrRetef and VrReteIc; Misc13 is the
            // same sum plus IVA, sent as text.
            factura.Encabezado.Monto_OtrosImp = (docDTO.ImptoForElectronicBillingResult.VrReteI + docDTO.ImptoForElectronicBillingResult.VrBomberil +
                                               docDTO.ImptoForElectronicBillingResult.VrImpBolsa + docDTO.ImptoForElectronicBillingResult.VrRetef + docDTO.ImptoForElectronicBillingResult.VrReteIc);
            factura.Encabezado.Misc13 = (docDTO.ImptoForElectronicBillingResult.VrReteI + docDTO.ImptoForElectronicBillingResult.VrBomberil +
                                        docDTO.ImptoForElectronicBillingResult.VrImpBolsa + docDTO.ImptoForElectronicBillingResult.VrRetef + docDTO.ImptoForElectronicBillingResult.VrReteIc + docDTO.ImptoForElectronicBillingResult.VrIva).ToString();
            // Only the customer's email is sent unless the copy setting is on, in which case both
            // addresses are joined with ";".
            if (!SpecialSettings.RecibirCorreoConCopiaDeLaFacturaElectronica.Value)
            {
                factura.Encabezado.Misc15 = docDTO.TerceroEmail;
            }
            else
            {
                factura.Encabezado.Misc15 = docDTO.TerceroEmail + ";" + empresa.email;
            }
            // Currency starts as COP; the export branch below switches Misc28 and, after the
            // payments, Cod_Moneda to USD.
            factura.Encabezado.Misc28 = MonedasExtranjeras.COP.Codigo;
            // int.Parse drops leading zeros, so company nit "900000001", prefix "FE" and number
            // "000123" give "900000001FE123"; a non-numeric number throws FormatException.
            factura.Encabezado.Misc30 = empresa.nit + docDTO.TipodocPrefijResol + int.Parse(docDTO.Numero);
            factura.Encabezado.Misc32 = empresa.digver;
            factura.Encabezado.Misc34 = docDTO.TerceroID1DigVer;
            factura.Encabezado.Desc_Moneda = "pesos";
            factura.Encabezado.Misc09 = "1";
            factura.Encabezado.Numero_OrdenCompra = docDTO.NumeroOrdenCompra;
            // Export documents use type "02", USD and the foreign total, overwriting the peso
            // amounts set above, and also carry the stored Cufe in Misc41.
            if (docDTO.TipodocExportacion)
            {
                factura.Encabezado.TipoCFD = "02";
                factura.Encabezado.Misc41 = docDTO.Cufe;
                factura.Encabezado.Misc28 = MonedasExtranjeras.USD.Codigo;
                factura.Encabezado.Desc_Moneda = "dolares";
                factura.Encabezado.Monto_SubTotal = docDTO.VrTotalExtranjero;
                factura.Encabezado.Monto_Base_Impuestos = docDTO.VrTotalExtranjero;
                factura.Encabezado.Monto_Total = docDTO.VrTotalExtranjero + docDTO.VrDtoGlobal + docDTO.ImptoForElectronicBillingResult.VrIva;
                factura.Encabezado.Monto_Descuento = Convert.ToInt32(Math.Abs(docDTO.VrDtoGlobal));
                factura.Encabezado.Monto_TotalVentaNeta = docDTO.VrTotalExtranjero;
            }
            else
            {
                // Non-export types come from ClaseDocumentoToTipodocumento, which throws
                // ArgumentException for an unmapped class; a contingency invoice maps to "03".
                factura.Encabezado.TipoCFD = ClaseDocumentoToTipodocumento(docDTO.ClaseDoc, docDTO.TipodocContingenciaFE);
                if (docDTO.TipodocContingenciaFE)
                {
                    // Contingency invoices carry prefix plus number without leading zeros, e.g.
                    // "FC" and "0007" give "FC7", with Misc24 fixed to "FTC".
                    factura.Encabezado.Misc23 = docDTO.TipodocPrefijResol + int.Parse(docDTO.Numero);
                    factura.Encabezado.Misc24 = "FTC";
                }
            }
            factura.Encabezado.Monto_ImpConsumo = 0;

            // The document's own numbering range is used when both ends are present; otherwise the
            // related document's range is used, and if that is also incomplete the build stops.
            // The value is written as "desde;hasta", e.g. "1;5000".
            if (string.IsNullOrEmpty(docDTO.NumResolDesde) | string.IsNullOrEmpty(docDTO.NumResolHasta))
            {
                if (string.IsNullOrEmpty(docDTO.DocRela1NumResolDesde) | string.IsNullOrEmpty(docDTO.DocRela1NumResolHasta))
                {
                    throw new ApplicationException("El tipo de documento " + docDTO.Tipo + " tiene vacío el numero de resolución. Si es una nota debito o credito, debe indicar un rango de numeración interno");
                }
                factura.Encabezado.Rango_Numeracion = (docDTO.DocRela1NumResolDesde + ";" + docDTO.DocRela1NumResolHasta);
            }
            else
            {
                factura.Encabezado.Rango_Numeracion = (docDTO.NumResolDesde + ";" + docDTO.NumResolHasta);
            }

            // Resolution dates follow the same fallback order and are written as
            // "yyyy-MM-dd;yyyy-MM-dd"; with neither pair complete an ApplicationException stops
            // the build.
            if (docDTO.FechaResolDesde != null & docDTO.FechaResolHasta != null)
            {
                factura.Encabezado.FechaResolucion = docDTO.FechaResolDesde.Value.ToString("yyyy-MM-dd") + ";" + docDTO.FechaResolHasta.Value.ToString("yyyy-MM-dd");
            }
            else if (docDTO.DocRela1FechaResolDesde != null & docDTO.DocRela1FechaResolHasta != null)
            {
                factura.Encabezado.FechaResolucion = docDTO.DocRela1FechaResolDesde.Value.ToString("yyyy-MM-dd") + ";" + docDTO.DocRela1FechaResolHasta.Value.ToString("yyyy-MM-dd");
            }
            else
            {
                throw new ApplicationException("No se pudo determinar un rango valido de fecha autorizado por la entidad fiscal. Fecha de resolución desde-hasta");
            }

            // The consecutive must lie inside the document's resolution range, inclusive at both
            // ends: for 1 to 5000, "5000" passes and "5001" is rejected. Convert.ToInt32 throws
            // FormatException on non-numeric text.
            if (Convert.ToInt32(docDTO.Numero) < Convert.ToInt32(docDTO.NumResolDesde) || Convert.ToInt32(docDTO.Numero) > Convert.ToInt32(docDTO.NumResolHasta))
            {
                throw new ApplicationException($"El documento {docDTO.Tipo}-{docDTO.Numero} tiene un consecutivo que no esta entre el rango de la resolución vigente asociada al comprobante");
            }
            // Lifted comparisons on nullable dates return false when either side is null, so this
            // check only rejects a document when the dates compared are present.
            if (docDTO.Fecha < docDTO.FechaResolDesde || docDTO.Fecha > docDTO.FechaResolHasta)
            {
                throw new ApplicationException($"La fecha del documento {docDTO.Tipo}-{docDTO.Numero} no esta entre el rango de fechas de la resolución vigente asociada al comprobante");
            }

            // The technical key falls back to the related document's key, and the build stops when
            // both are empty.
            factura.Encabezado.CITec = !String.IsNullOrEmpty(docDTO.ClaveTecResol) ? docDTO.ClaveTecResol : docDTO.DocRela1ClaveTecResol;
            if (string.IsNullOrEmpty(factura.Encabezado.CITec))
            {
                throw new ApplicationException("La clave técnica no es válida para este tipo de documento");
            }

            // Only in the test environment, debit notes and sales returns must use a resolution
            // prefix equal to their document type code.
            if (ElectronicConnection.Ambiente == (int)AmbientesFe.Pruebas)
            {
                if (docDTO.ClaseDoc == ERP.Constants.ClasesComprobante.NotaDebitoVenta.Codigo || docDTO.ClaseDoc == ERP.Constants.ClasesComprobante.DevolucionesEnVenta.Codigo)
                {
                    if (docDTO.TipodocPrefijResol != docDTO.Tipo)
                    {
                        throw new ApplicationException("El tipo de documento " + docDTO.Tipo + " tiene un prefijo de resolución erroneo. El prefijo debe ser igual al codigo del documento");
                    }
                }
            }

            // Serie_Comprobante is the resolution prefix; notes with an empty prefix take the
            // document type code instead, in the note block below.
            factura.Encabezado.Serie_Comprobante = docDTO.TipodocPrefijResol;
            // The approval number falls back to the related document's resolution; unlike the
            // range and dates, no error is raised if both are empty.
            if (!string.IsNullOrEmpty(docDTO.TipodocResol))
            {
                factura.Encabezado.Numero_Aprobacion = docDTO.TipodocResol;
            }
            else
            {
                factura.Encabezado.Numero_Aprobacion = docDTO.DocRela1TipodocResol;
            }

            // The version text and the zero-valued service and goods totals are fixed strings sent
            // with every document.
            factura.Encabezado.Version = "DIAN 2.1";
            factura.Encabezado.Monto_TotalSerGrav = "0.0";
            factura.Encabezado.Monto_TotalSerExen = "0.0";
            factura.Encabezado.Monto_TotalMerExen = "0.0";
            // The issuer is always identified as NIT, and its person type comes from the company's
            // perjuridica flag.
            factura.Encabezado.TipoDocId_Emisor = ((int)ERP.Constants.TipoDocIdTercero.NIT).ToString();
            factura.Encabezado.TipoPersona_Emisor = CommonElements.EsperjuridicToTipoPersona(empresa.perjuridica);

            factura.Encabezado.TipoDocId_Receptor = CommonElements.ClaseidToTipoidentificacion(docDTO.TerceroClaseID).ToString();
            // A customer whose identification maps to NIT must have a check digit, because Misc34
            // carries that digit.
            if (factura.Encabezado.TipoDocId_Receptor == ((int)ERP.Constants.TipoDocIdTercero.NIT).ToString() && string.IsNullOrEmpty(docDTO.TerceroID1DigVer))
            {
                throw new System.ApplicationException($"El tercero {docDTO.NomTercero} no tiene un dígito de verificación de NIT.");
            }

            factura.Encabezado.Porc_IVA = Convert.ToDecimal("0.0");
            factura.Encabezado.Monto_Total_Recargos = "0.0";
            factura.Encabezado.Monto_TotalGravado = "0.0";
            factura.Encabezado.Monto_TotalExento = "0.0";
            // The base is subtotal plus IVA, bag tax and consumption tax, or the foreign total for
            // exports; a gift invoice replaces it with its IVA, and notes and bag lines adjust it
            // again further down.
            factura.Encabezado.Monto_Base_ApIVA = docDTO.TipodocExportacion ? docDTO.VrTotalExtranjero : docDTO.VrSubtotal + docDTO.ImptoForElectronicBillingResult.VrIva + docDTO.VrImpuestoBolsas + docDTO.ImptoForElectronicBillingResult.VrIco;
            if (docDTO.EsFacturaDeObsequio)
            {
                factura.Encabezado.Monto_Base_ApIVA = docDTO.ImptoForElectronicBillingResult.VrIva;
            }
            if (!docDTO.EsFacturaDeObsequio)
            {
                // Amount in words: exports use the foreign total rounded to two decimals, other
                // documents the document total, and a gift invoice only its IVA.
                factura.Encabezado.Letras_Monto_Total = docDTO.TipodocExportacion ? NumTex.ConvertirNumeroUSD(Math.Round(docDTO.VrTotalExtranjero, 2).ToString())
                    : NumTex.ConvertirNumeroCOP(docDTO.VrTotal.ToString());
            }
            else
            {
                factura.Encabezado.Letras_Monto_Total = NumTex.ConvertirNumeroCOP(docDTO.ImptoForElectronicBillingResult.VrIva.ToString());
            }

            if (!string.IsNullOrEmpty(docDTO.Observac))
            {
                // An observation over 250 characters with no header text is split by passing 250
                // and Length - 250 to StringHelper.Left and Right, so a 300-character text gives
                // counts of 250 and 50. Otherwise Notas gets the observation and Notas02 the
                // header text.
                if (docDTO.Observac.Length > 250 && string.IsNullOrEmpty(docDTO.Encabezado))
                {
                    factura.Encabezado.Notas = StringHelper.Left(docDTO.Observac, 250);
                    factura.Encabezado.Notas02 = StringHelper.Right(docDTO.Observac, docDTO.Observac.Length - 250);
                }
                else
                {
                    factura.Encabezado.Notas = docDTO.Observac?.Trim(' ');
                    factura.Encabezado.Notas02 = docDTO.Encabezado?.Trim(' ');
                }
            }
            else
            {
                factura.Encabezado.Notas02 = docDTO.Encabezado?.Trim(' ');
            }

            // Footer text goes to Notas03 trimmed; a null footer stays null.
            factura.Encabezado.Notas03 = docDTO.PieDePagina?.Trim(' ');
            factura.Encabezado.TradingPartner_Prov = "";
            factura.Encabezado.Calif_TradingPartner_Prov = "";
            factura.Encabezado.EAN_Proveedor = "";
            // Takes the landline, else the mobile; this pattern removes hyphens, dots, slashes and
            // parentheses but keeps spaces.
            factura.Encabezado.Tel_Receptor = Regex.Replace(docDTO.TerceroTelefono == null ? docDTO.TerceroMovil : docDTO.TerceroTelefono, "[-./()]", "");
            factura.Encabezado.NombreCom_Emisor = Convert.ToString(empresa.nombre).Trim(' ');
            factura.Encabezado.Dom_Emisor_Cod_Municipio = docDTO.EmpresaCodCiudad.Trim(' ');
            factura.Encabezado.Dom_Receptor_Departamento = docDTO.TerceroNomDpto;
            factura.Encabezado.Cod_Vendedor = docDTO.VendedorID;
            // The seller name is "surname;name" when a surname exists, otherwise just the name.
            factura.Encabezado.Nombre_Vendedor = string.IsNullOrEmpty(docDTO.TerceroApeVendedor) ? docDTO.TerceroNomVendedor : (docDTO.TerceroApeVendedor + ";" + docDTO.TerceroNomVendedor);
            factura.Encabezado.Numero_Factura = docDTO.Numero.TrimStart('0');
            // Consecutivo joins the prefix and the number without leading zeros, e.g. "FE" and
            // "000123" give "FE123".
            factura.Encabezado.Consecutivo = docDTO.TipodocPrefijResol + docDTO.Numero.TrimStart('0');
            factura.Encabezado.Tipo_Receptor = "03";
            factura.Encabezado.TipoPersona_Receptor = CommonElements.EsperjuridicToTipoPersona(docDTO.TerceroPerjuridic);
            // Weight is sent as text with a " Kg" suffix, e.g. "12.5 Kg".
            factura.Encabezado.Misc18 = docDTO.Peso.ToString() + " Kg";
            // Types "91" and "92" come only from sales returns and debit notes in
            // ClaseDocumentoToTipodocumento, so this block holds all note-specific fields.
            if (factura.Encabezado.TipoCFD == "91" | factura.Encabezado.TipoCFD == "92")
            {
                if (string.IsNullOrEmpty(factura.Encabezado.Serie_Comprobante))
                {
                    factura.Encabezado.Serie_Comprobante = docDTO.TipodocCodigo;
                }
                // The note concept is fixed per type: debit notes use the accounts-receivable
                // correction concept and credit notes the cancellation concept, whatever the
                // document contains.
                if (factura.Encabezado.TipoCFD == "92")
                {
                    factura.Encabezado.Efecto_Comprobante = Convert.ToString(CommonElements.ConceptoNotaToConceptoDebito(((int)ERP.Constants.ConceptoNotaDebito.CORRECCION_CUENTAS_POR_COBRAR)));
                }
                else
                {
                    factura.Encabezado.Efecto_Comprobante = Convert.ToString(CommonElements.ConceptoNotaToConceptoCredito(((int)ERP.Constants.ConceptoNotaCredito.ANULACION)));
                }

                // The referenced class is mapped with this document's contingency flag, and a
                // reference that maps to no invoice type stops the build.
                if (!string.IsNullOrEmpty(docDTO.DocRela1ClaseDoc))
                {
                    factura.Encabezado.TipoDocRef = ClaseDocumentoToTipodocumento(docDTO.DocRela1ClaseDoc, docDTO.TipodocContingenciaFE);
                    if (!FacturaVentaDocumentTypes.Contains(factura.Encabezado.TipoDocRef))
                    {
                        throw new ApplicationException("El tipo de documento refenciado no es una factura");
                    }
                }
                factura.Encabezado.Razon_Referencia = docDTO.Observac?.Trim(' ');
                // The reference date is this note's own date without time, not the referenced
                // document's date.
                factura.Encabezado.FechaDocRef = Convert.ToDateTime(docDTO.Fecha.Value.ToString("yyyy-MM-dd"));
                // Numero_Solicitud uses the same prefix-plus-number format as Consecutivo.
                factura.Encabezado.Numero_Solicitud = docDTO.TipodocPrefijResol + docDTO.Numero.TrimStart('0');

                // A note that references itself or nothing gets no reference type; the branch
                // below tests this null.
                if (docDTO.Id == docDTO.DocRela1ID || docDTO.DocRela1ID == null)
                {
                    factura.Encabezado.TipoDocRef = null;
                }

                //El siguiente if con este codigo es porque el proveedor con el web service
                //online, permite colocar manualmente el codigo de tipo disrepancia,
                //y si que hayan diferencias en la cantidad de los productos
                //o en los precios entre la nota debito o credito y el documento de venta
                if (string.IsNullOrEmpty(docDTO.DocRela1Cufe) && (factura.Encabezado.TipoDocRef == null || docDTO.DocRela1EsElectronica == false))
                {
                    // Without a referenced CUFE, the note is sent with a discrepancy code in
                    // Misc06, partial credit note for "91" and price adjustment for "92", and no
                    // related-document record.
                    if (factura.Encabezado.TipoCFD == "91")
                    {
                        factura.Encabezado.Misc06 = ((int)ERP.Constants.TipoDevoluciones.NOTA_CREDITO_PARCIAL).ToString();
                    }
                    else
                    {
                        factura.Encabezado.Misc06 = ((int)ERP.Constants.TipoDevoluciones.AJUSTE_A_LO_FACTURADO_POR_PRECIO).ToString();
                    }
                }
                else
                {
                    // With a referenced CUFE, a "*RFA" record carries the referenced number
                    // without leading zeros, its CUFE and date; GetTextPlainToOblelor turns "*RFA"
                    // into a new "RFA" line, and a non-null Nota also changes how the discount and
                    // payment sections are joined.
                    Nota NotaModel = new Nota();
                    NotaModel.TipoNota = "*RFA";
                    NotaModel.DescripcionTipoNota = "IdRelacion";
                    NotaModel.NumeroDocumentoRelacionado = docDTO.DocRela1Num.TrimStart('0');
                    NotaModel.CufeDocumentoRelacionado = docDTO.DocRela1Cufe;
                    NotaModel.FechaDocumentoRelacionado = docDTO.DocRela1Fecha;
                    factura.Nota = NotaModel;
                }

                // A note dated before its creation log is sent with the creation date instead; a
                // null log date leaves the date unchanged.
                if (docDTO.Fecha < docDTO.LogFeCreoDocumento && docDTO.LogFeCreoDocumento != null)
                {
                    factura.Encabezado.Fecha = Convert.ToDateTime(docDTO.LogFeCreoDocumento.Value.ToString("yyyy-MM-dd"));
                }
                // Notes remove bag tax from base and total, and the separate bag line below is
                // only added for types other than "91" and "92".
                if (docDTO.VrImpuestoBolsas > 0)
                {
                    factura.Encabezado.Monto_Base_ApIVA = factura.Encabezado.Monto_Base_ApIVA - docDTO.VrImpuestoBolsas;
                    factura.Encabezado.Monto_Total = factura.Encabezado.Monto_Total - docDTO.VrImpuestoBolsas;
                }
            }

            var itfpagos = docDTO.ItFpagoForElectronicBillingResults.Select(itFP => itFP).ToList();
            List<NotaFormaDePago> ListNotaFormaDePago = new List<NotaFormaDePago>();
            if (itfpagos.Count > 0)
            {
                // More than four payment rows stop the build; with zero rows FormasDePago stays
                // empty and Metodo_Pago is not appended to.
                if (itfpagos.Count > 4)
                {
                    throw new ApplicationException($"Documento {(docDTO?.Tipo)}-{(docDTO?.Numero)} contiene más de 4  formas de pago.");
                }
                var firstitfpago = itfpagos.First();
                // Only the first payment row sets the header method; += treats a null string as
                // empty, so code "10" gives "10;" and the trim after the loop leaves "10".
                factura.Encabezado.Metodo_Pago += CommonElements.MetodosPago((TipoFormaPago)(firstitfpago.tipo), (TipoPago?)firstitfpago.tipopago);
                // Es necesario agregar ';' para que el proveedor conciba que hay mas de una forma de pago
                factura.Encabezado.Metodo_Pago += ";";

                foreach (var fp in itfpagos)
                {
                    // Each payment row becomes a "PAYMENTSX" record that GetTextPlainToOblelor
                    // later rewrites to "PAY" at the start of its own line.
                    NotaFormaDePago NotaModel = new NotaFormaDePago();
                    NotaModel.TipoPago = "PAYMENTSX";
                    NotaModel.DescripcionTipoPago = "Pagos";
                    NotaModel.IdPago = "2";
                    NotaModel.PaymentMeansCode = CommonElements.MetodosPago((TipoFormaPago)(fp.tipo), (TipoPago?)(fp.tipopago));
                    NotaModel.PaymentDueDate = fp.FechaVen;
                    // The payment name comes from MedioPago.Coleccion for the mapped code, or from
                    // the row's own name when the custom-name setting is on.
                    NotaModel.PaymentID = MedioPago.Coleccion[NotaModel.PaymentMeansCode].Nombre;
                    if (salesSettings.EmitirFEConNombreFpagoPersonalizada.Value)
                    {
                        NotaModel.PaymentID = fp.nombrefpago;
                    }
                    if (docDTO.EsFacturaDeObsequio)
                    {
                        NotaModel.PaymentValue = 0;
                    }
                    else
                    {
                        // Exports use the document's foreign total for each row instead of the row
                        // amount; gift invoices send zero.
                        NotaModel.PaymentValue = (docDTO.TipodocExportacion ? docDTO.VrTotalExtranjero : fp.vrfpago);
                    }

                    ListNotaFormaDePago.Add(NotaModel);
                }
            }
            factura.FormasDePago = ListNotaFormaDePago;
            // Removes trailing ";" and NUL characters from the end of the method string.
            factura.Encabezado.Metodo_Pago = factura.Encabezado.Metodo_Pago.TrimEnd(';', '\0');
            factura.Encabezado.Cod_Moneda = (docDTO.TipodocExportacion ? MonedasExtranjeras.USD.Codigo : MonedasExtranjeras.COP.Codigo);

            // The credit row with the longest term decides payment terms. Cash, "1" with zero
            // days, applies only when there is no credit row and exactly one payment row; anything
            // else, including no rows, is sent as credit "2".
            var itFp = docDTO.ItFpagoForElectronicBillingResults.Where(itFP => itFP.tipo == (int)TipoFormaPago.Credito).OrderByDescending(itFP => itFP.Plazo).FirstOrDefault();
            if (itFp == null && factura.FormasDePago.Count == 1)
            {
                factura.Encabezado.FormaPago = "1";
                factura.Encabezado.Dias_Pago = 0;
            }
            else
            {
                factura.Encabezado.FormaPago = "2";
                factura.Encabezado.Dias_Pago = (itFp != null ? itFp.Plazo : 0);
                // For credit, Misc33 reads e.g. "Pago 30 dias" and Misc02 holds the due date as
                // yyyy-MM-dd.
                factura.Encabezado.Misc33 = itFp == null ? null : $"Pago {itFp.Plazo} dias";
                factura.Encabezado.Misc02 = itFp == null ? null : itFp.FechaVen.Value.ToString("yyyy-MM-dd");
                if (itFp != null)
                {
                    if (itFp.FechaVen != null)
                    {
                        factura.Encabezado.Fecha_Vencimiento = itFp.FechaVen;
                    }
                }
            }
            // A missing company email raises ValidationException rather than ApplicationException,
            // before any item line is built.
            if (string.IsNullOrEmpty(empresa.email)) { throw new ValidationException("Debe asignar un email para la empresa, vaya al menú configuración datos de empresa"); }
            factura.Encabezado.Email_Emisor = Convert.ToString(empresa.email)?.Trim(' ');


            // ITEM/DETALLES -----------------------------------------
            List<Impuestos> ListImpuestos = new List<Impuestos>();
            List<DetalleItems> ListDetalleItems = new List<DetalleItems>();
            List<NotaDescuento> ListNotaDescuentos = new List<NotaDescuento>();
            List<Impuestos> ListImpuestosIC = new List<Impuestos>();

            var Itart = docDTO.ItartForElectronicBillingResult.Last();

            foreach (var itart in docDTO.ItartForElectronicBillingResult)
            {
                // Units add every line's quantity rounded to two decimals, including lines skipped
                // below for zero quantity or zero value.
                factura.Encabezado.Cantidad_unidades += Math.Round(itart.Cantidad, 2);
                DetalleItems items = new DetalleItems();
                // Lines with zero quantity are dropped, and lines with a zero total are dropped
                // unless the whole invoice is a gift.
                if (itart.Cantidad != 0)
                {
                    if (itart.VrTotal != 0 || docDTO.EsFacturaDeObsequio)
                    {
                        items.Linea_Descripcion = itart.NomArticulo.Trim(' ') + (!string.IsNullOrEmpty(itart.Presentacion) ? " " + itart.Presentacion : string.Empty) + (!string.IsNullOrEmpty(itart.Detalle) ? " - " + itart.Detalle : string.Empty);
                        // When a presentation quantity exists it replaces the base quantity and
                        // also fills Linea_Piezas_Empaque.
                        if (itart.CantidadPres == 0)
                        {
                            items.Linea_Cantidad = Math.Round(itart.Cantidad, 2);
                            items.Linea_Piezas_Empaque = 0;
                        }
                        else
                        {
                            items.Linea_Cantidad = Math.Round(itart.CantidadPres, 2);
                            items.Linea_Piezas_Empaque = itart.CantidadPres;
                        }
                        // Every product line uses the UNIDAD unit code.
                        items.Linea_Unidad = ((int)ERP.Constants.UnidadEmpaqueUBL.UNIDAD).ToString();
                        // Gift lines send zero price, IVA and amount but keep the IVA percentage;
                        // their reference price goes to Linea_Misc18 further down.
                        if (docDTO.EsFacturaDeObsequio)
                        {
                            items.Linea_PrecioUnitario = 0;
                            items.Linea_Monto_IVA = 0;
                            items.Linea_Importe = 0;
                            items.Linea_Porc_IVA = itart.PIva;
                            items.Linea_Cod_Articulo = itart.ArticuloID;
                            items.Linea_NoIdentificacion = itart.ArticuloID;
                            items.Linea_Notas = itart.BodegaID;
                            items.Linea_Cant_Empaques_Fac = itart.Empaques;
                            items.Linea_Monto_Desc = Convert.ToInt32(Math.Abs(itart.VrDto)) + Convert.ToInt32(Math.Abs(itart.VrDtoGlobal.GetValueOrDefault()));
                        }
                        else
                        {
                            // When prices include IVA the tax is divided back out: 119 with PIva
                            // 19 gives 119 / 1.19 = 100.00; with PIva 0 the price is unchanged.
                            items.Linea_PrecioUnitario = (docDTO.TipodocPreConIva) ? Decimal.Round((itart.VrUnit / (1 + ((itart.PIva != 0) ? (itart.PIva / 100) : 0))), 2) : itart.VrUnit;//cambio posicion sugerida por oblelor
                            items.Linea_Cod_Articulo = itart.ArticuloID;
                            items.Linea_Porc_IVA = itart.PIva;
                            items.Linea_Monto_IVA = itart.VrIva;
                            items.Linea_Monto_Desc = Convert.ToInt32(Math.Abs(itart.VrDto)) + Convert.ToInt32(Math.Abs(itart.VrDtoGlobal.GetValueOrDefault()));
                            items.Linea_NoIdentificacion = itart.ArticuloID;
                            items.Linea_Importe = itart.VrTotal;
                            items.Linea_Notas = itart.BodegaID;
                            items.Linea_Cant_Empaques_Fac = itart.Empaques;
                        }

                        // Exports overwrite the price and amount set above with their
                        // foreign-currency values.
                        if (docDTO.TipodocExportacion)
                        {
                            items.Linea_PrecioUnitario = itart.VrUnitExtranjero;
                            items.Linea_Importe = itart.VrTotalExtranjero;

                        }
                        // Ordinary IVA: Misc04 "01" marks the line for the IVA grouping after the
                        // loop, which uses Misc01 as base and Variacion_Porc as rate.
                        if (!string.IsNullOrEmpty(itart.TarIvaID) & itart.TarIvaEsImpoconsumo == false)
                        {
                            items.Variacion_Modo = "\\I";
                            items.Variacion_Tipo = "TR";
                            items.Variacion_Tipo = "TR";
                            items.Variacion_Monto = itart.VrIva;
                            items.Variacion_Misc01 = docDTO.TipodocExportacion ? Math.Round(itart.VrTotalExtranjero.Value, 2) : itart.VrTotal;
                            items.Variacion_Misc04 = "01";
                            items.Variacion_Misc05 = " ";
                            items.Variacion_Porc = itart.PIva;
                        }
                        // Consumption tax: the amount is VrTotal times PIva/100, so 1000 at 8
                        // gives 80, while the reported rate is fixed; a matching entry is also
                        // queued in ListImpuestosIC for grouping.
                        if (itart.TarIvaEsImpoconsumo == true)
                        {
                            items.Variacion_Modo = "\\I";
                            items.Variacion_Tipo = "TR";
                            items.Variacion_Porc = 8;
                            items.Variacion_Monto = itart.VrTotal * (itart.PIva / 100);
                            items.Variacion_Misc01 = itart.VrTotal;
                            items.Variacion_Misc04 = "04";
                            items.Variacion_Misc05 = " ";
                            Impuestos impuestos = new Impuestos();
                            impuestos.Impuesto_TipoImpuesto = "TR";
                            impuestos.Impuesto_Descripcion = "04";
                            impuestos.Impuesto_Monto_Importe = itart.VrTotal * (itart.PIva / 100);
                            impuestos.Impuesto_Tasa = REGIMEN_CONTRIBUTIVO_SIN_DEVOLUCION_IVA_PARA_EL_CODIGOSA_ESAS_0161;
                            impuestos.Impuesto_TaxableAmount = itart.VrTotal;
                            impuestos.Impuesto_Monto_TaxTotal = itart.VrTotal * (itart.PIva / 100);
                            ListImpuestosIC.Add(impuestos);
                        }
                        // Runs after the two blocks above and overwrites their mode, type, code,
                        // base and amount for lines with IVA withholding; Misc01 takes the
                        // document's TareteIVAporcen.
                        if (itart.VrReteIva > 0)
                        {
                            items.Variacion_Modo = "\\I";
                            items.Variacion_Tipo = "TR";
                            items.Variacion_Misc04 = "06";
                            items.Variacion_Misc01 = docDTO.ImptoForElectronicBillingResult.TareteIVAporcen;
                            items.Variacion_Monto = itart.VrIva;
                        }
                        if (docDTO.EsFacturaDeObsequio)
                        {
                            // The gift reference price uses the same IVA-removal formula as normal
                            // lines, with currency "COP" and code "02".
                            items.Linea_Misc18 = ((docDTO.TipodocPreConIva) ? Decimal.Round((itart.VrUnit / (1 + ((itart.PIva != 0) ? (itart.PIva / 100) : 0))), 2) : itart.VrUnit).ToString();
                            items.Linea_Misc19 = "COP";
                            items.Linea_Misc20 = "02";
                        }

                        // Per-unit consumption tax uses the separate _IC fields, so it can sit
                        // beside IVA fields on the same line; Misc02_IC is the line quantity and
                        // Misc03_IC the unit tax.
                        if (itart.VrIco > 0)
                        {
                            items.Variacion_Modo_IC = "\\I";
                            items.Variacion_Tipo_IC = "TR";
                            items.Variacion_Tipo_IC = "TR";
                            items.Variacion_Monto_IC = itart.VrIco;
                            items.Variacion_Misc01_IC = itart.VrIco;
                            items.Variacion_Misc02_IC = items.Linea_Cantidad.ToString();
                            items.Variacion_Misc04_IC = "02";
                            items.Variacion_Misc03_IC = itart.VrIcoUnit.ToString();
                            items.Variacion_Misc05_IC = ((int)ERP.Constants.UnidadEmpaqueUBL.UNIDAD).ToString();
                        }


                        ListDetalleItems.Add(items);
                    }
                }
            }
            //Facturar la bolsa plastica como articulo/detalle independiente hasta que oblelor brinde solucion 
            if (docDTO.Bolsas > 0 && factura.Encabezado.TipoCFD != "91" && factura.Encabezado.TipoCFD != "92")
            {
                factura.Encabezado.Monto_SubTotal = (factura.Encabezado.Monto_SubTotal + docDTO.VrImpuestoBolsas);
                factura.Encabezado.Monto_Base_Impuestos = factura.Encabezado.Monto_Base_Impuestos + docDTO.VrImpuestoBolsas;
                factura.Encabezado.Monto_Total = factura.Encabezado.Monto_Total + docDTO.VrImpuestoBolsas;
                factura.Encabezado.Monto_Base_ApIVA = factura.Encabezado.Monto_Base_ApIVA + docDTO.VrImpuestoBolsas;

                var itemBolsa = new DetalleItems();
                itemBolsa.Linea_Descripcion = "Bolsa";
                itemBolsa.Linea_Unidad = $"{(int)ERP.Constants.UnidadEmpaqueUBL.UNIDAD}";
                itemBolsa.Linea_Cantidad = (decimal)docDTO.Bolsas;
                itemBolsa.Linea_PrecioUnitario = (docDTO.VrImpuestoBolsas / (decimal)docDTO.Bolsas);
                itemBolsa.Linea_Cod_Articulo = "BOLSA";
                itemBolsa.Linea_Porc_IVA = 0;
                itemBolsa.Linea_Monto_IVA = 0;
                itemBolsa.Linea_Monto_Desc = 0;
                itemBolsa.Linea_NoIdentificacion = "BOLSA";
                itemBolsa.Linea_Importe = docDTO.VrImpuestoBolsas;
                itemBolsa.Linea_Notas = "";
                itemBolsa.Variacion_Modo = "\\I";
                itemBolsa.Variacion_Tipo = "TR";
                itemBolsa.Variacion_Tipo = "TR";
                itemBolsa.Variacion_Monto = docDTO.VrImpuestoBolsas;
                itemBolsa.Variacion_Misc01 = docDTO.VrImpuestoBolsas;
                itemBolsa.Variacion_Misc02 = itemBolsa.Linea_Cantidad.ToString();
                itemBolsa.Variacion_Misc04 = "22";
                itemBolsa.Variacion_Misc03 = (docDTO.VrImpuestoBolsas / (decimal)docDTO.Bolsas).ToString();
                itemBolsa.Variacion_Misc05 = $"{(int)UnidadEmpaqueUBL.UNIDAD}";

                ListDetalleItems.Add(itemBolsa);

                // A matching code "22" entry goes into the tax list so the bag amount also appears
                // among the taxes.
                var itemImpBolsa = new Impuestos();
                itemImpBolsa.Impuesto_TipoImpuesto = "TR";
                itemImpBolsa.Impuesto_Descripcion = "22";
                itemImpBolsa.Impuesto_Monto_Importe = docDTO.VrImpuestoBolsas;
                itemImpBolsa.Impuesto_BaseUnitMeasure = "1";
                itemImpBolsa.Impuesto_PerUnitAmount = docDTO.VrImpuestoBolsas;
                itemImpBolsa.Impuesto_UnitCode = $"{(int)UnidadEmpaqueUBL.UNIDAD}"; ;
                itemImpBolsa.Impuesto_Monto_TaxTotal = docDTO.VrImpuestoBolsas;

                ListImpuestos.Add(itemImpBolsa);
            }
            // A non-zero global discount becomes one discount record with its absolute amount and
            // the subtotal as base.
            if (docDTO.VrDtoGlobal != 0)
            {
                NotaDescuento NotaModel = new NotaDescuento();
                if (factura.Nota != null)
                {
                    // When a related-document note is present, this discount marker starts with a
                    // line break; the final rewrite in GetTextPlainToOblelor turns
                    // "[@@CRLF]DESCUENTOGLOBX" into "¬*DES" either way.
                    NotaModel.TipoDescuento = "[@@CRLF]DESCUENTOGLOBX";
                }
                else
                {
                    NotaModel.TipoDescuento = "DESCUENTOGLOBX";
                }
                NotaModel.DescripcionTipoDescuento = "Descuentos";
                NotaModel.IdDescuento = "2";
                NotaModel.ChargeIndicator = "FALSE";
                NotaModel.AllowanceChargeCode = "00";
                NotaModel.AllowanceCharge = "Descuento Comercial";
                NotaModel.MultiplierFactorNumeric = 0;
                NotaModel.Amount = Math.Abs(docDTO.VrDtoGlobal);
                NotaModel.BaseAmount = docDTO.VrSubtotal;
                ListNotaDescuentos.Add(NotaModel);
            }
            // The line count covers only the lines kept in the loop plus the bag line.
            factura.ItemFactura = ListDetalleItems.ToArray();
            factura.Descuentos = ListNotaDescuentos;
            factura.Encabezado.Cantidad_LineasFactura = ListDetalleItems.Count();
            // IMPUESTOS -----------------------------------------
            var groupIvas = ListDetalleItems
                       .Where(it => it.Variacion_Misc04 == "01")
                       .GroupBy(it => it.Variacion_Porc)
                       .Select(g => new { g, Key = g.Key })
                       .Select(g => new { g, VrIva = g.g.Sum(it => it.Variacion_Monto) })
                       .Select(g => new { g, vrTotalBase = g.g.g.Sum(it => it.Variacion_Misc01) })
                       .Select(g => new { Variacion_Porc = g.g.g.Key, g.g.VrIva, g.vrTotalBase });
            // IVA lines are grouped by rate: two 19% lines with IVA 19 and 38 on bases 100 and 200
            // give one entry of 57 on 300. Each entry's TaxTotal is the document-wide IVA, not its
            // group sum.
            foreach (var groupIva in groupIvas)
            {
                Impuestos Impuesto = new Impuestos();
                Impuesto.Impuesto_TipoImpuesto = "TR";
                Impuesto.Impuesto_Descripcion = "01";
                Impuesto.Impuesto_Monto_Importe = groupIva.VrIva;
                Impuesto.Impuesto_Tasa = groupIva.Variacion_Porc;
                Impuesto.Impuesto_TaxableAmount = groupIva.vrTotalBase;
                Impuesto.Impuesto_Monto_TaxTotal = docDTO.ImptoForElectronicBillingResult.VrIva;
                ListImpuestos.Add(Impuesto);
            }
            // Consumption tax from the document totals is added as one code "02" entry whose
            // amount and per-unit value are equal.
            if (docDTO.ImptoForElectronicBillingResult.VrIco > 0)
            {
                Impuestos impuesto = new Impuestos();
                impuesto.Impuesto_TipoImpuesto = "TR";
                impuesto.Impuesto_Descripcion = "02";
                impuesto.Impuesto_Monto_Importe = docDTO.ImptoForElectronicBillingResult.VrIco;
                impuesto.Impuesto_BaseUnitMeasure = "1";
                impuesto.Impuesto_PerUnitAmount = docDTO.ImptoForElectronicBillingResult.VrIco;
                impuesto.Impuesto_UnitCode = $"{(int)UnidadEmpaqueUBL.UNIDAD}";
                impuesto.Impuesto_Monto_TaxTotal = impuesto.Impuesto_Monto_Importe;

                ListImpuestos.Add(impuesto);
            }
            if (ListImpuestosIC.Count > 0)
            {
                // All queued entries carry the fixed rate, so this yields one group; lines of 1000
                // and 500 at PIva 8 give 120 tax on 1500.
                var groupImpuestosIc = ListImpuestosIC
                        .Where(it => it.Impuesto_Tasa == REGIMEN_CONTRIBUTIVO_SIN_DEVOLUCION_IVA_PARA_EL_CODIGOSA_ESAS_0161)
                        .GroupBy(it => it.Impuesto_Tasa)
                        .Select(g => new { g, Key = g.Key })
                        .Select(g => new { g, VrIva = g.g.Sum(it => it.Impuesto_Monto_Importe) })
                        .Select(g => new { g, vrTotalBase = g.g.g.Sum(it => it.Impuesto_TaxableAmount) })
                        .Select(g => new { Variacion_Porc = g.g.g.Key, g.g.VrIva, g.vrTotalBase });
                // Each consumption-tax group also raises net sale, base amount and total, on top
                // of the values set from the document totals.
                foreach (var group in groupImpuestosIc)
                {
                    Impuestos Impuesto = new Impuestos();
                    Impuesto.Impuesto_TipoImpuesto = "TR";
                    Impuesto.Impuesto_Descripcion = "04";
                    Impuesto.Impuesto_Monto_Importe = group.VrIva;
                    Impuesto.Impuesto_Tasa = group.Variacion_Porc;
                    Impuesto.Impuesto_TaxableAmount = group.vrTotalBase;
                    Impuesto.Impuesto_Monto_TaxTotal = Impuesto.Impuesto_Monto_Importe;
                    ListImpuestos.Add(Impuesto);
                    //variables globales
                    factura.Encabezado.Monto_TotalVentaNeta = factura.Encabezado.Monto_TotalVentaNeta + group.VrIva;
                    factura.Encabezado.Monto_Base_ApIVA = factura.Encabezado.Monto_Base_ApIVA + group.VrIva;
                    factura.Encabezado.Monto_Total = factura.Encabezado.Monto_Total + group.VrIva;
                }
            }
            // Withholdings are type "RE" and added only when positive: VrRetef as "06", VrReteIc
            // and VrBomberil both as "03", and VrReteI as "05".
            if (docDTO.ImptoForElectronicBillingResult.VrRetef > 0)
            {
                Impuestos Impuesto = new Impuestos();
                Impuesto.Impuesto_TipoImpuesto = "RE";
                Impuesto.Impuesto_Descripcion = "06";
                Impuesto.Impuesto_Monto_Importe = docDTO.ImptoForElectronicBillingResult.VrRetef;
                // The rate is TaretePorcent as stored and the taxable amount is the subtotal.
                Impuesto.Impuesto_Tasa = docDTO.ImptoForElectronicBillingResult.TaretePorcent;
                Impuesto.Impuesto_TaxableAmount = docDTO.VrSubtotal;
                Impuesto.Impuesto_Monto_TaxTotal = docDTO.ImptoForElectronicBillingResult.VrRetef;
                ListImpuestos.Add(Impuesto);
            }
            if (docDTO.ImptoForElectronicBillingResult.VrReteIc > 0)
            {
                Impuestos impuesto = new Impuestos();
                impuesto.Impuesto_TipoImpuesto = "RE";
                impuesto.Impuesto_Descripcion = "03";
                impuesto.Impuesto_Monto_Importe = docDTO.ImptoForElectronicBillingResult.VrReteIc;
                impuesto.Impuesto_Tasa = docDTO.ImptoForElectronicBillingResult.TaricaPorcent;
                impuesto.Impuesto_TaxableAmount = docDTO.VrSubtotal;
                impuesto.Impuesto_Monto_TaxTotal = docDTO.ImptoForElectronicBillingResult.VrReteIc;
                ListImpuestos.Add(impuesto);
            }
            if (docDTO.ImptoForElectronicBillingResult.VrBomberil > 0)
            {
                Impuestos impuesto = new Impuestos();
                impuesto.Impuesto_TipoImpuesto = "RE";
                impuesto.Impuesto_Descripcion = "03";
                impuesto.Impuesto_Monto_Importe = docDTO.ImptoForElectronicBillingResult.VrBomberil;
                // The rate here is VrBomberil divided by VrReteIc, e.g. 5 / 50 = 0.1.
                impuesto.Impuesto_Tasa = (docDTO.ImptoForElectronicBillingResult.VrBomberil / docDTO.ImptoForElectronicBillingResult.VrReteIc);
                impuesto.Impuesto_TaxableAmount = docDTO.VrSubtotal;
                impuesto.Impuesto_Monto_TaxTotal = docDTO.ImptoForElectronicBillingResult.VrBomberil;
                ListImpuestos.Add(impuesto);
            }
            if (docDTO.ImptoForElectronicBillingResult.VrReteI > 0)
            {
                Impuestos impuesto = new Impuestos();
                impuesto.Impuesto_TipoImpuesto = "RE";
                impuesto.Impuesto_Descripcion = "05";
                impuesto.Impuesto_Monto_Importe = docDTO.ImptoForElectronicBillingResult.VrReteI;
                impuesto.Impuesto_Tasa = docDTO.ImptoForElectronicBillingResult.TareteIVAporcen;
                // VrReteI is reported on the IVA total as taxable amount, with TareteIVAporcen as
                // rate.
                impuesto.Impuesto_TaxableAmount = docDTO.ImptoForElectronicBillingResult.VrIva;
                impuesto.Impuesto_Monto_TaxTotal = docDTO.ImptoForElectronicBillingResult.VrReteI;
                ListImpuestos.Add(impuesto);
            }
            // The result only feeds GetTextPlainToOblelor; nothing is saved here.
            factura.Impuestos = ListImpuestos.ToArray();
            return factura;
        }

        /// <summary>
        /// Este metodo tiene el proposito de adecuar el texto plano a lo requerido por oblelor
        /// </summary>
        /// <param name="facturaOblelor"></param>
        /// <returns></returns>
        private string GetTextPlainToOblelor(FacturaOblelor facturaOblelor)
        {

            // The text is built section by section: "~" and the header, "¬", item lines, "¬",
            // taxes, then discounts, the related note and payments, with "[@@CRLF]" as line marker
            // and a final pass that renames the marker records.
            StringBuilder textplain = new StringBuilder();


            // Generar texto plano de encabezado
            var encabezadoEngine = new FileHelpers.FileHelperEngine<Encabezado>();
            // Ending the header record with "[@@CRLF]¬" puts the section separator right after it,
            // before the first item line.
            encabezadoEngine.NewLineForWrite = "[@@CRLF]¬";
            String encabezadotext = "~" + encabezadoEngine.WriteString(new List<Encabezado> { facturaOblelor.Encabezado });
            textplain.Append(encabezadotext);

            // Generar texto plano de detalles/items
            var detallesEngine = new FileHelpers.FileHelperEngine<DetalleItems>();
            detallesEngine.NewLineForWrite = "[@@CRLF]";
            // These replacements strip the empty trailing columns left by unused per-unit tax
            // fields, and the longer pattern keeps its "\I|TR" tail; RemoveEmptyEntries then drops
            // empty segments.
            var detTexts = detallesEngine.WriteString(facturaOblelor.ItemFactura)
                .Replace("  ||0|0|||||[@@CRLF]", "[@@CRLF]")
                .Replace("  ||0|0||||| ||0|0|||||[@@CRLF]", "[@@CRLF]")
                .Replace(" ||0|0|||||[@@CRLF]", "[@@CRLF]")
                .Replace("  ||0|0||||| \\I|TR", "|\\I|TR")
                .Split(new string[] { "[@@CRLF]" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var detText in detTexts)
            {
                // Each split line gets its marker back, and "|\" becomes "\", so "A|\I|TR" turns
                // into "A\I|TR".
                var detTextWithLineBreak = detText;
                detTextWithLineBreak += "[@@CRLF]";
                detTextWithLineBreak = detTextWithLineBreak.Replace("|\\", "\\"); //parche hasta que oblelor solucione la causa donde viene con pipe antes de la diagonal
                textplain.Append(detTextWithLineBreak);
            }

            // Closes the item section with the section separator.
            textplain.Append("¬");

            // Generar texto plano de impuestos
            var impuestosEngine = new FileHelpers.FileHelperEngine<Impuestos>();
            impuestosEngine.NewLineForWrite = "[@@CRLF]";
            // Tax records use the marker as line separator, like the items.
            String impuestostext = impuestosEngine.WriteString(facturaOblelor.Impuestos);
            textplain.Append(impuestostext);
            // Removes every "[@@CRLF]¬[@@CRLF]" sequence in the text built so far.
            textplain.Replace("[@@CRLF]¬[@@CRLF]", "");

            // Generar texto plano de descuentos
            if (facturaOblelor.Descuentos != null)
            {
                var descuentosEngine = new FileHelpers.FileHelperEngine<NotaDescuento>();
                // No NewLineForWrite is set here, so discount records end with
                // Environment.NewLine, which the final pass turns into a space.
                String descuentotext = descuentosEngine.WriteString(facturaOblelor.Descuentos);
                textplain.Append(descuentotext);
                if (facturaOblelor.Descuentos.Count == 0 && facturaOblelor.Impuestos == null)
                {
                    // Drops the last two characters when there are no discount records and no tax
                    // array.
                    textplain = textplain.Remove(textplain.Length - 2, 2);
                }
            }


            // Generar texto plano de NOTA
            if (facturaOblelor.Nota != null)
            {
                var notasEngine = new FileHelpers.FileHelperEngine<Nota>();
                // Without discount records the note is preceded by "¬*".
                if (facturaOblelor.Descuentos.Count == 0)
                {
                    textplain.Append("¬*");
                }
                // The note record also ends with Environment.NewLine, later turned into a space.
                String notatext = notasEngine.WriteString(new List<Nota> { facturaOblelor.Nota });
                textplain.Append(notatext);
            }


            // Generar texto plano de NOTA FORMAS DE PAGO
            if (facturaOblelor.FormasDePago != null)
            {
                var formasDePagoEngine = new FileHelpers.FileHelperEngine<NotaFormaDePago>();
                // The "¬*" prefix is added only when neither discounts nor a note precede the
                // payments.
                if (facturaOblelor.Descuentos.Count == 0 && facturaOblelor.Nota == null)
                {
                    textplain.Append("¬*");
                }
                // Payment records are separated by Environment.NewLine, which the final pass turns
                // into " PAYMENTSX" and then into "[@@CRLF]PAY".
                String formasDePagotext = formasDePagoEngine.WriteString(facturaOblelor.FormasDePago);
                textplain.Append(formasDePagotext);
            }
            else
            {
                // Reached only for a FacturaOblelor whose FormasDePago is null; GetFacturaOblelor
                // always assigns a list, even an empty one.
                textplain = textplain.Remove(textplain.Length - "[@@CRLF]".Length, "[@@CRLF]".Length);
            }


            // Final pass: newlines become spaces, payment markers become "[@@CRLF]PAY" or
            // "[@@CRLF]¬*PAY", discount markers become "¬*DES", and "*RFA" starts a new line. The
            // literal texts "& vbCr &" and "& vbLf &" become spaces, "& ChrW(31) &" is removed,
            // then stray line feeds and U+001F characters.
            var textplainFinal = Regex.Replace(Regex.Replace(Regex.Replace(
                                        textplain.ToString().Replace(Environment.NewLine, " ")
                                                .Replace("[@@CRLF]PAYMENTSX", "[@@CRLF]PAY")
                                                .Replace("[@@CRLF]¬*PAYMENTSX", "[@@CRLF]¬*PAY")
                                                .Replace(" PAYMENTSX", "[@@CRLF]PAY")
                                                .Replace("[@@CRLF]DESCUENTOGLOBX", "¬*DES")
                                                .Replace("[@@CRLF]¬*DESCUENTOGLOBX", "¬*DES")
                                                .Replace("*RFA", "[@@CRLF]RFA"), "& vbCr &", " "), "& vbLf &", " "), "& ChrW(31) &", "")
                                                .Replace("\n", "")
                                                .Replace("\u001f", "");

            // This text is what SendDocument posts and writes to the log.
            return textplainFinal;
        }

        /// <summary>
        /// Método para consultar la data a partir de un documentoID, generar el texto plano necesario para cumplir con la norma DIAN y enviar el mismo al proveedor FE
        /// </summary>
        /// <param name="documentoID"></param>
        /// <returns></returns>
        public async Task<string> SendDocument(int documentoID)
        {
            // Declared outside the try so the outer catch can name the document; it stays null if
            // loading fails, hence the null-conditional access there.
            DocumentElectronicBillingResult docDTO = null;
            try
            {
                // GetEletronicDocumentByIdResult supplies the document, company location,
                // customer, items, taxes and payments used by GetFacturaOblelor.
                docDTO = await DocRep.GetEletronicDocumentByIdResult(documentoID);
                // Customer checks collect every problem first and throw once, so all missing
                // fields appear in a single message.
                var errores = new StringBuilder();
                if (string.IsNullOrEmpty(docDTO.TerceroCodCiudad))
                {
                    errores.AppendLine($"El tercero: {docDTO.NomTercero} no tiene una ciudad asignada");
                }
                if (string.IsNullOrEmpty(docDTO.TerceroRegimen))
                {
                    errores.AppendLine($"El tercero: {docDTO.NomTercero} no tiene un regimen fiscal asociado");
                }
                if (string.IsNullOrEmpty(docDTO.TerceroDireccion))
                {
                    errores.AppendLine($"El tercero: {docDTO.NomTercero} no tiene una dirección válida");
                }
                if (string.IsNullOrEmpty(docDTO.TerceroTelefono))
                {
                    errores.AppendLine($"El tercero: {docDTO.NomTercero} no tiene un teléfono válido");
                }
                if (string.IsNullOrEmpty(docDTO.TerceroEmail))
                {
                    errores.AppendLine($"El tercero: {docDTO.NomTercero} no tiene un email válido");
                }
                // A legal person must be identified by NIT.
                if (docDTO.TerceroPerjuridic == true && docDTO.TerceroClaseID != TiposIdTercero.Nit.Codigo)
                {
                    errores.AppendLine($"El tercero: {docDTO.NomTercero} está asignado como Persona Jurídica y su tipo de identificación es diferente de Nit");
                }
                if (!string.IsNullOrEmpty(errores.ToString()))
                {
                    throw new ApplicationException(errores.ToString());
                }

                // The payload is fully built and serialized before any network call, so mapping
                // errors never reach the web service.
                var factura = GetFacturaOblelor(docDTO);
                var textplain = GetTextPlainToOblelor(factura);

                // Basic HTTPS SOAP binding with buffer and message limits raised to
                // Int32.MaxValue, so replies larger than the defaults are accepted.
                EndpointAddress ad = new EndpointAddress(ElectronicConnection.UrlWebService);
                BasicHttpsBinding bhttpb = new BasicHttpsBinding();
                bhttpb.Name = "WSCFDBuilderPlusSoap";
                bhttpb.MaxBufferPoolSize = System.Int32.MaxValue; //Default 524288;
                bhttpb.MaxReceivedMessageSize = System.Int32.MaxValue; //Default 65536;

                #region Log
                // Logs go to a FactElectronicaLog folder under the user's roaming application
                // data, created on first use.
                string ruta_log = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\FactElectronicaLog\\";
                if (!Directory.Exists(ruta_log))
                {
                    Directory.CreateDirectory(ruta_log);
                }
                #endregion
                var client = new IxmeRel.WSCFDBuilderPlusSoapClient(bhttpb, ad);
                String Outxml = null;
                try
                {
                    // Sends user, password, issuer id and the plain text; the reply is an XML
                    // string.
                    Outxml = client.procesarTextoPlano(ElectronicConnection.UserName, ElectronicConnection.Password, ElectronicConnection.NumberIdThird, textplain);
                }
                catch (Exception ex)
                {
                    // A failed call first writes the sent text to the per-document log before
                    // throwing; if that write also fails, the exception raised wraps the write
                    // error.
                    try
                    {
                        // The file is named type, number, "-", id and "-EBLOG.txt", e.g.
                        // "FE123-45-EBLOG.txt"; StreamWriter with a path overwrites any earlier
                        // log for the same document.
                        using (StreamWriter writer = new StreamWriter($"{ruta_log}{docDTO.Tipo}{docDTO.Numero}-{docDTO.Id}-EBLOG.txt"))
                        {
                            writer.Write($"{DateTime.Now}- ID -{docDTO.Id}- Tipo -{docDTO.Tipo}{Environment.NewLine}" +
                                        "-TEXTO PLANO-" + Environment.NewLine + textplain);
                            writer.Close();
                        }
                    }
                    catch (Exception newEx)
                    {
                        throw new Exception("Ocurrió un error procesando el texto plano en el web service del proveedor tecnológico, y adicional se generó otro error intentando escribir el log del textoplano", newEx);
                    }
                    throw new Exception("Error procesando texto plano en el web service del proveedor tecnológico", ex);
                }


                System.String Cffdi = null;
                DateTime FechaValidacionDoc = default(DateTime);
                DateTime fechafull = default(DateTime);
                // After a successful call the same file is rewritten with the response followed by
                // the sent text.
                using (StreamWriter writer = new StreamWriter($"{ruta_log}{docDTO.Tipo}{docDTO.Numero}-{docDTO.Id}-EBLOG.txt"))
                {
                    writer.Write($"{DateTime.Now}- ID -{docDTO.Id}- Tipo -{docDTO.Tipo}{Environment.NewLine}" +
                                $"{Outxml}{Environment.NewLine}" +
                                "-TEXTO PLANO-" + Environment.NewLine + textplain);
                    writer.Close();
                }
                var indexer = new XmlDocument();
                // Entities are decoded before parsing, and any remaining "&" is replaced with "Y"
                // so that a bare ampersand in the response cannot make LoadXml throw. As a result,
                // "&amp;" in the provider text is read as "Y", not "&".
                Outxml = Outxml.Replace("&apos;", "'").Replace("&quot;", "\"").Replace("&gt;", ">").Replace("&lt;", "<").Replace("&amp;", "Y").Replace("&", "Y");
                // LoadXml throws XmlException if the reply is still not well-formed, and the outer
                // catch wraps it.
                indexer.LoadXml(Outxml);
                // XmlNodeList returns null for an index past its end, so a reply without UUID
                // gives a null Cffdi instead of an exception.
                Cffdi = indexer.GetElementsByTagName("UUID")[0]?.InnerText;

                if (!string.IsNullOrEmpty(Cffdi))
                {
                    // Date and time come from separate cbc:IssueDate and cbc:IssueTime elements
                    // and are combined to the second; the date part of the parsed time is
                    // discarded.
                    FechaValidacionDoc = DateTime.Parse(indexer.GetElementsByTagName("cbc:IssueDate")[0].InnerText);
                    var hora = DateTime.Parse(indexer.GetElementsByTagName("cbc:IssueTime")[0].InnerText);
                    fechafull = new DateTime(FechaValidacionDoc.Year, FechaValidacionDoc.Month, FechaValidacionDoc.Day, hora.Hour, hora.Minute, hora.Second);
                }

                if (!string.IsNullOrEmpty(Cffdi))
                {
                    // Parameters bind by position: @p0 is the id, @p1 the CUFE, @p2 the combined
                    // date and time, and @p3 the Cargado_Exitoso state.
                    await UoW.DC.Database.ExecuteSqlRawAsync("UPDATE dbo.documento SET cufe=@p1, fechavalidacionfe=@p2, estadofe=@p3 WHERE id=@p0", docDTO.Id, Cffdi, fechafull, Convert.ToInt32(EstadoDocumentoFE.Cargado_Exitoso));
                    // The string "completado" is the only successful result.
                    return "completado";
                }
                else
                {
                    // CUALQUIER ERROR SERÁ TOMADO POR EL CATCH
                    string strErrorDescription = indexer.GetElementsByTagName("ErrorMessage")[0]?.InnerText;
                    // Without a UUID the provider's ErrorMessage is used, or the whole response
                    // when there is none; the outer catch wraps the resulting exception.
                    if (string.IsNullOrEmpty(strErrorDescription))
                    {
                        strErrorDescription = "Error ocasionado al parecer por una caida en la conexion del web service del pais actual: " + indexer.InnerXml;
                    }
                    throw new ApplicationException("Error al enviar el documento: " + strErrorDescription);
                }
            }
            catch (Exception ex)
            {
                // Every failure, from the customer checks to the web service errors, is rewrapped
                // with type and number, keeping the original as InnerException.
                throw new ApplicationException("Error procesando documento " + docDTO?.Tipo + "-" + docDTO?.Numero, ex);
            }
        }
        /// <summary>
        /// Cast para el tipo de documento
        /// </summary>
        /// <param name="clase"></param>
        /// <param name="contingencia"></param>
        /// <returns></returns>
        public string ClaseDocumentoToTipodocumento(string clase, bool contingencia)
        {
            // Maps a document class to its TipoCFD code: sales and monthly-service invoices give
            // "01", or "03" in contingency; exports "02"; ApoyoPlanillaRecepcionBienesServicios
            // "04"; sales returns "91"; debit notes "92". Any other class throws ArgumentException
            // built with MSG_NO_TIENE_EQUIVALENTE.
            if (clase == ClasesComprobante.FacturaDeVenta.Codigo || clase == ClasesComprobante.FacturaServiciosMensuales.Codigo)
            {
                if (!contingencia)
                {
                    return "01";
                }
                else
                {
                    return "03";
                }
            }
            else if (clase == ClasesComprobante.ExportVentaBienes.Codigo)
            {
                return "02";
            }
            else if (clase == ClasesComprobante.ApoyoPlanillaRecepcionBienesServicios.Codigo)
            {
                return "04";
            }
            else if (clase == ClasesComprobante.DevolucionesEnVenta.Codigo)
            {
                return "91";
            }
            else if (clase == ClasesComprobante.NotaDebitoVenta.Codigo)
            {
                return "92";
            }
            else
            {
                throw new ArgumentException($"La clase de documento '{clase}' {MSG_NO_TIENE_EQUIVALENTE} ", "clase");
            }
        }
    }
}
