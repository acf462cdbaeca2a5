/*
 * Builds in-memory lists of master-table entities (account plan, payment forms, document types,
 * tax rates, geography, payroll setup and more) by parsing XML template strings from MisPlantillas
 * with LINQ to XML. Each public Retornar…XML method picks a template and passes it to a private
 * Asign… parser that maps one XML element to one entity. The public method wraps that call in a
 * try/catch that reports any exception and returns an empty list, so a caller gets either the full
 * list or an empty one, never a partial list. Some loaders call others: ciudad loads dpto, which
 * loads pais, and the Comercial account plan also merges the ctaimpuesto template. No state is
 * kept between calls, so every call parses its template again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Data;
using System.Xml.Serialization.Advanced;
using Pritetra.WelneDor.TablasConstantes.XML;
using System.IO;
using System.Xml.Linq;
using ERP;
using ERP.Constants;
using ERP.Entities;
using ERP.DAL.Core;
using Fennetix.Common.Core;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Every member is static, so callers use TablasMaestras.RetornarXxxXML() directly; nothing is
    /// cached between calls.
    /// </summary>
    public class TablasMaestras
    {
        private static StringReader RetornarStream(string S)
        {
            TextReader R = new StringReader(S);
            return (StringReader)R;
        }


        /// <summary>
        /// Retorna la lista de cuentas del puc desde XML como objetos
        /// </summary>
        /// <returns></returns>
        public static List<cuenta> RetornarPlactasXML( TipoPuc _TipoPuc  )
        {
            // Starts as an empty list, so an unknown plan type or a parse failure returns an empty
            // list rather than null.
            List<cuenta> lstCuentas = new List<cuenta>();
            try
            {
                 // Each plan type has its own template string; for Comercial, AsignPlactas also
                 // appends the tax-account template.
                 switch (_TipoPuc)
                {
                    case TipoPuc.Comercial:
                        lstCuentas = AsignPlactas(MisPlantillas.comercial_puc, _TipoPuc);
                        break;

                    case TipoPuc.Oficial:
                        lstCuentas = AsignPlactas(MisPlantillas.oficial_puc,  _TipoPuc);
                        break;

                    case TipoPuc.Cooperativo:
                        lstCuentas = AsignPlactas(MisPlantillas.cooperativo_puc, _TipoPuc);
                        break;
                    // Any other TipoPuc value leaves the list empty and reports nothing.
                    default:
                        break;
                }               
            }
            catch (Exception Ex)
            {
                // Malformed XML, a missing required child element (Element returns null and .Value
                // then throws) or a bad boolean all end up here. The message is shown and the
                // empty list from above is returned, because ToList threw before anything was
                // assigned.
                ERPApplication.Current.Messaging.ShowMsgException(Ex, "error cargando (parseando) cuenta maestro", null);
            }
            return lstCuentas;
        }


        
        /// <summary>
        /// Maps every &lt;cuenta&gt; element at any depth (Descendants searches the whole tree) to
        /// a cuenta. codigo, nombre and nat are required: a missing one throws and aborts the whole
        /// list. The req* flags go through the TryGetAs&lt;bool&gt; extension. The ref, reciproca,
        /// corriente and inactivo flags are fixed to false for every row.
        /// </summary>
        private static List<cuenta> ObtenerPlactasXML(XDocument plactasxml)
        { 
            List<cuenta> plxlist = new List<cuenta>();
            // The query is materialized once by ToList, so each element is read a single time.
            return plactasxml.Descendants("cuenta").Select(
                cuenta => new cuenta
                {
                    codigo = cuenta.Element("codigo").Value,
                    nombre = cuenta.Element("nombre").Value,
                    nat = cuenta.Element("nat").Value,
                    reqter = cuenta.TryGetAs<bool>("reqter"),
                    reqteracum = cuenta.TryGetAs<bool>("reqteracum"),
                    reqcco = cuenta.TryGetAs<bool>("reqcco"),
                    reqccoacum = cuenta.TryGetAs<bool>("reqccoacum"),
                    reqdoc = cuenta.TryGetAs<bool>("reqdoc"),
                    reqdocacum = cuenta.TryGetAs<bool>("reqdocacum"),
                    reqcant = cuenta.TryGetAs<bool>("reqcant"),
                    reqart = cuenta.TryGetAs<bool>("reqart"),
                    reqartacum = cuenta.TryGetAs<bool>("reqartacum"),
                    // error pues quedan sin valor - pero desde aca no se puede acceder la config para chequear si esta activo reqsubcuenta
                    reqref1 = false,
                    reqref2 = false,
                    reqref3 = false,
                    reciproca = false,
                    corriente = false,
                    inactivo = false
                }
            ).ToList();
        }
        

        /// <summary>
        /// Parses the plan template and, for Comercial, appends the accounts from
        /// comercial_ctaimpuesto. A Comercial plan is therefore the base accounts followed by the
        /// tax accounts, with repeats removed by Distinct. Both parses go through
        /// ObtenerPlactasXML, so the same element rules apply to both templates.
        /// </summary>
        private static List<cuenta> AsignPlactas(string strXML,  TipoPuc _TipoPuc )
        {
            XDocument doc = new XDocument();
            // The empty XDocument is replaced at once. Parse throws XmlException on malformed
            // text, and the public caller's catch handles it.
            doc = XDocument.Parse(strXML);
            List<cuenta> ltc = new List<cuenta>();

            ltc.AddRange(ObtenerPlactasXML(doc));

            // Only Comercial has a separate tax-account template; Oficial and Cooperativo return
            // their base plan alone.
            if( _TipoPuc == TipoPuc.Comercial)
            {
                doc = XDocument.Parse(MisPlantillas.comercial_ctaimpuesto);
                ltc.AddRange(ObtenerPlactasXML(doc));
            }

            // Distinct removes entries that cuenta's equality treats as equal, so an account
            // present in both templates does not appear twice only if that equality compares
            // contents.
            return ltc.Distinct().ToList();
        }

        /// <summary>
        /// Retornar las formas de pago definidad en la plantilla de pago
        /// </summary>
        /// <returns></returns>
        public static List<fpago> RetornarFpagoXML( TipoPuc TipoPuc_ )
        {
            List<fpago> ltc = new List<fpago>();
            try
            {
                // Same plan-type dispatch as the account plan: one fpago template per plan, and
                // any other value gives an empty list.
                switch (TipoPuc_)
                {
                    case TipoPuc.Comercial:
                        ltc = AsignFpago(MisPlantillas.comercial_fpago, TipoPuc_);
                        break;
                    case TipoPuc.Oficial:
                        ltc = AsignFpago(MisPlantillas.oficial_fpago, TipoPuc_);
                        break;
                    case TipoPuc.Cooperativo:
                        ltc = AsignFpago(MisPlantillas.cooperativo_fpago, TipoPuc_);
                        break;
                    default:
                        break;
                }
                  
            }
            catch (Exception ex)
            {
                // Reached on any parse or conversion error inside AsignFpago. No partial list
                // survives.
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando formas de pago desde XML", null);
            }
            return ltc;
        }

        /// <summary>
        /// Maps each &lt;fpago&gt; element. codigo, detalle, cuenta and the five boolean flags must
        /// be present. Convert.ToBoolean accepts only "true" or "false" (any case, trimmed), so "1"
        /// or an empty element throws FormatException and empties the result.
        /// </summary>
        private static List<fpago> AsignFpago(string strXML,  TipoPuc TipoPuc_ )
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            // cuentaID comes from the child named cuenta, not cuentaID.
            return doc.Descendants("fpago").Select(
                fp => new fpago 
                {
                    codigo = fp.Element("codigo").Value,
                    detalle =  fp.Element("detalle").Value,
                    cuentaID = fp.Element("cuenta").Value,
                    enfacompra = Convert.ToBoolean(fp.Element("enfacompra").Value),
                    enfaventa = Convert.ToBoolean(fp.Element("enfaventa").Value),
                    enfapos = Convert.ToBoolean(fp.Element("enfapos").Value),
                    enrbopag = Convert.ToBoolean(fp.Element("enrbopag").Value),
                    tipopago = fp.Element("tipopago") != null ? Convert.ToInt32(fp.Element("tipopago").Value) : (int?)null,
                    encompegr = Convert.ToBoolean(fp.Element("encompegr").Value)
                }
            ).ToList();
        }

 
        /// <summary>
        /// Retornando Lista de Tipos de documentos desde el XML
        /// </summary>
        /// <returns></returns>
        public static List<tipodoc> RetornarTipoDocXML()
        {
            // A single template serves every plan type, so this loader takes no TipoPuc.
            List<tipodoc> ltc = new List<tipodoc>();
            try
            {
                ltc = AsignTipoDoc(MisPlantillas.tipodoc);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando tipos de documentos desde XML", null);
            }
            return ltc;
        }


        /// <summary>
        /// Maps each &lt;tipodoc&gt; element. consec is parsed with Convert.ToDecimal and no format
        /// provider, so it follows the current culture, unlike the tax rates below that pass
        /// InvariantCulture. bodegaID and fpagoID become null only when the element is absent; an
        /// empty element yields "".
        /// </summary>
        private static List<tipodoc> AsignTipoDoc(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            return doc.Descendants("tipodoc").Select(
                fp => new tipodoc
                {
                    codigo = fp.Element("codigo").Value,
                    nombre = fp.Element("nombre").Value,
                    consec = Convert.ToDecimal(fp.Element("consec").Value),
                    inactivo = Convert.ToBoolean(fp.Element("inactivo").Value),
                    consecman = Convert.ToBoolean(fp.Element("consecman").Value),
                    clasedoc = fp.Element("clasedoc").Value,
                    bodegaID = fp.Element("bodegaID") != null ? fp.Element("bodegaID").Value : null,
                    fpagoID = fp.Element("fpagoID") != null ? fp.Element("fpagoID").Value : null
                }
            ).ToList();
        }

         

        public static List<ctas> RetornarCtasXML()
        {
            List<ctas> ltc = new List<ctas>();
            try
            {
                // Reads the single ctas template.
                ltc = AsignCtas(MisPlantillas.ctas);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando ctas desde XML", null);
            }
            return ltc;
        }

        /// <summary>
        /// Produces one ctas per &lt;ctas&gt; element with ctasid fixed to 0 for every row;
        /// tipocuentaEnum and cuentaID are required text kept as written.
        /// </summary>
        private static List<ctas> AsignCtas(string strXML)
        {
            XDocument doc = new XDocument();
            XDocument docPlanctas = new XDocument();
            docPlanctas = XDocument.Parse(strXML);

            List<cuenta> ltc = new List<cuenta>();
            ltc = RetornarPlactasXML(TipoPuc.Comercial);

            // tipocuentaEnum is copied as raw text; any conversion to an enum happens outside this
            // method.
            List<ctas> lct = docPlanctas.Descendants("ctas").Select(
                fp => new ctas
                {
                    ctasid = 0,
                    tipocuentaEnum = fp.Element("tipocuentaEnum").Value,
                    cuentaID = fp.Element("cuentaID").Value,
                }
            ).ToList();

            ltc.Clear();
            return lct;

        }

        /// <summary>
        ///  RetornarBodegaXML
        /// </summary>
        /// <returns></returns>
        public static List<bodega> RetornarBodegaXML()
        {
            List<bodega> ltc = new List<bodega>();
            try
            {
                // Reads the single bodega template.
                ltc = AsignBodega(MisPlantillas.bodega);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando bodega desde XML", null);
            }
            return ltc;
        }


        /// <summary>
        /// Maps each &lt;bodega&gt; element to its codigo and nombre, both required and kept as raw
        /// text.
        /// </summary>
        private static List<bodega> AsignBodega(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            return doc.Descendants("bodega").Select(
                fp => new bodega
                {
                    codigo = fp.Element("codigo").Value,
                    nombre = fp.Element("nombre").Value
                }
            ).ToList();
        }

         

        /// <summary>
        ///  RetornarDistriactividadXML
        /// </summary>
        /// <returns></returns>
        public static List<distriactividad> RetornarDistriactividadXML()
        {
            List<distriactividad> ltc = new List<distriactividad>();
            try
            {
                // Reads the single distriactividad template.
                ltc = AsignDistriactividad(MisPlantillas.distriactividad);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando distriactividad desde XML", null);
            }
            return ltc;
        }


        /// <summary>
        /// id must be an integer (an empty element throws). tipo becomes null when empty, but the
        /// element itself must exist because .Value is read before the emptiness test.
        /// </summary>
        private static List<distriactividad> AsignDistriactividad(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            return doc.Descendants("distriactividad").Select(
                fp => new distriactividad
                {
                    id = Convert.ToInt32(fp.Element("id").Value),
                    nombre = fp.Element("nombre").Value,
                    tipo = !string.IsNullOrEmpty(fp.Element("tipo").Value) ? fp.Element("tipo").Value : null
                }
            ).ToList();

             }

        public static List<coddian> RetornarCoddianXML()
        {
            List<coddian> ltc = new List<coddian>();
            try
            {
                // Loads the DIAN code list; a failure shows the exogena-specific message and
                // returns an empty list.
                ltc = AsignCoddian(MisPlantillas.coddian);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando coddian - exogena desde XML.", null);
            }
            return ltc;
        }


        /// <summary>
        /// Maps each &lt;coddian&gt; element. id is an integer. formatoID becomes null when its
        /// element is empty, otherwise it is parsed as an integer; a missing formatoID element
        /// throws.
        /// </summary>
        private static List<coddian> AsignCoddian(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<coddian> ltc = new List<coddian>();

            return doc.Descendants("coddian").Select(
                fp => new coddian
                {
                    id = Convert.ToInt32(fp.Element("id").Value),
                    codigo = fp.Element("codigo").Value,
                    grupo = fp.Element("grupo").Value,
                    nombre = fp.Element("nombre").Value,
                    formatoID = string.IsNullOrEmpty(fp.Element("formatoID").Value) ? (int?)null : Convert.ToInt32(fp.Element("formatoID").Value),
                }
            ).ToList();
        }

        /// <summary>
        /// estadofludoc
        /// </summary>
        /// <returns></returns>
        public static List<estadofludoc> RetornarEstadofludocXML()
        {
            List<estadofludoc> ltc = new List<estadofludoc>();
            try
            {
                // Reads the single document-flow state template.
                ltc = AsignEstadofludoc(MisPlantillas.estadofludoc);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando estadofludoc - desde XML.", null);
            }
            return ltc;
        }


        /// <summary>
        /// enviaemail has three outcomes: an empty element gives null, "true" or "false" give that
        /// value, and any other text throws. cierradocumento is a required boolean.
        /// </summary>
        private static List<estadofludoc> AsignEstadofludoc(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<estadofludoc> ltc = new List<estadofludoc>();

            return doc.Descendants("estadofludoc").Select(
                fp => new estadofludoc
                {
                    id = Convert.ToInt32(fp.Element("id").Value),
                    nombre = fp.Element("nombre").Value,
                    cierradocumento = Convert.ToBoolean(fp.Element("cierradocumento").Value),
                    enviaemail = string.IsNullOrEmpty(fp.Element("enviaemail").Value) ? (bool?)null : Convert.ToBoolean(fp.Element("enviaemail").Value),
                }
            ).ToList();
        }

        /// <summary>
        /// formatodian
        /// </summary>
        /// <returns></returns>
        public static List<formatodian> RetornarformatodianXML()
        {
            List<formatodian> ltc = new List<formatodian>();
            try
            {
                // Reads the single formatodian template.
                ltc = Asignformatodian(MisPlantillas.formatodian);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando formatodian - desde XML.", null);
            }
            return ltc;
        }


        /// <summary>
        /// id is parsed as an integer; the text fields are read as raw text and must be present.
        /// </summary>
        private static List<formatodian> Asignformatodian(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<formatodian> ltc = new List<formatodian>();

            return doc.Descendants("formatodian").Select(
                fp => new formatodian
                {
                    id = Convert.ToInt32(fp.Element("id").Value),
                    codigo = fp.Element("nombre").Value,
                    nombre = fp.Element("nombre").Value,
                }
            ).ToList();
        }

          

        /// <summary>
        /// formdiandet
        /// </summary>
        /// <returns></returns>
        public static List<formdiandet> RetornarformdiandetXML()
        {
            List<formdiandet> ltc = new List<formdiandet>();
            try
            {
                // Reads the single formdiandet template.
                ltc = Asignformdiandet(MisPlantillas.formdiandet);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando formdiandet - desde XML.", null);
            }
            return ltc;
        }


        /// <summary>
        /// coddianID is parsed as an integer, the same type AsignCoddian gives coddian ids, while
        /// cuentaID stays text.
        /// </summary>
        private static List<formdiandet> Asignformdiandet(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<formdiandet> ltc = new List<formdiandet>();

            return doc.Descendants("formdiandet").Select(
                fp => new formdiandet
                {
                    id = Convert.ToInt32(fp.Element("id").Value),
                    coddianID = Convert.ToInt32(fp.Element("coddianID").Value),
                    cuentaID = fp.Element("cuentaID").Value,
                }
            ).ToList();
        }

          



        /// <summary>
        ///     Retornar las cuentas para retencion (TaRete) de la plantilla xml
        /// </summary>
        /// <returns></returns>
        public static List<tarete> RetornarTaReteXML( TipoPuc TipoPuc_ )
        {
            // Only the Comercial plan loads retention accounts. Other plan types return an empty
            // list without any message.
            List<tarete> ltc = new List<tarete>();
            try
            {
                if( TipoPuc_ == TipoPuc.Comercial)
                {
                    ltc = AsignTaRete(MisPlantillas.tarete, TipoPuc_);
                }
                
            }
            catch (Exception ex)
            { 
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando cuentas de retención desde XML", null); 
            }
            return ltc;
        }

        /// <summary>
        /// The switch picks which child element supplies cuentaID for the plan: Comercial reads
        /// cuentaIDcomercial, Oficial cuentaIDoficial, Cooperativo cuentaIDcoopera. For example,
        /// under Comercial a &lt;tarete&gt; with
        /// &lt;cuentaIDcomercial&gt;1234&lt;/cuentaIDcomercial&gt; gets cuentaID "1234". The public
        /// caller only passes Comercial.
        /// </summary>
        private static List<tarete> AsignTaRete(string strXML,  TipoPuc TipoPuc_ )
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            string TipoElemPuc = string.Empty;
            switch (TipoPuc_)
            {
                case TipoPuc.Comercial:
                    TipoElemPuc = "cuentaIDcomercial";
                    break;
                case TipoPuc.Oficial:
                    TipoElemPuc = "cuentaIDoficial";
                    break;
                case TipoPuc.Cooperativo:
                    TipoElemPuc = "cuentaIDcoopera";
                    break;
                default:
                    break;
            }

            // The first Select pairs each element with its nombre text, so every <tarete> needs a
            // nombre child. The second Select builds the tarete from the element.
            return doc.Descendants("tarete").Select(fp => new { fp, NombreClas = fp.Element("nombre").Value }
                ).Select(a => new tarete
                {
                    codigo = a.fp.Element("codigo").Value,
                    cuentaID = a.fp.Element(TipoElemPuc).Value,
                    nombre = a.fp.Element("nombre").Value,
                    porcentaje = Convert.ToDecimal(a.fp.Element("porcentaje").Value, CultureInfo.InvariantCulture),
                    baseminima = Convert.ToDecimal(a.fp.Element("baseminima").Value, CultureInfo.InvariantCulture),
                    claseimpuesto = string.IsNullOrEmpty(a.fp.Element("claseimpuesto").Value) ? (Int32?)null : Convert.ToInt32(a.fp.Element("claseimpuesto").Value),
                    tiporetencion = Convert.ToInt32(a.fp.Element("tiporetencion").Value),
                }
                ).ToList();
        }

       /// <summary>
       ///   Retornar las tarifas de iva de la plantilla de puc para inicializar las tarifas de la base de datos
       /// </summary>
       /// <returns></returns>
        public static List<tariva> RetornarTarivaXML()
        {
            List<tariva> ltc = new List<tariva>();
            try
            {
                // Reads comercial_tariva for all callers; there is no plan-type parameter here.
                ltc = AsignTarIva(MisPlantillas.comercial_tariva);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando tarifas de iva desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// Maps each &lt;tariva&gt; element. piva parses with InvariantCulture. Each of the four
        /// IVA account ids becomes null when its element is empty, but every element must exist.
        /// baseminima starts at 0 for every rate.
        /// </summary>
        private static List<tariva> AsignTarIva(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<tariva> ltc = new List<tariva>();

            return doc.Descendants("tariva").Select(
                fp => new tariva
                {
                    codigo = fp.Element("codigo").Value,
                    nombre = fp.Element("nombre").Value,
                    piva = Convert.ToDecimal(fp.Element("piva").Value, CultureInfo.InvariantCulture),
                    ctaivaventaID = string.IsNullOrEmpty(fp.Element("ctaivaventaID").Value) ? (string)null : fp.Element("ctaivaventaID").Value,
                    ctaivacompraID = string.IsNullOrEmpty(fp.Element("ctaivacompraID").Value) ? (string)null : fp.Element("ctaivacompraID").Value,
                    ctaivadevcompraID = string.IsNullOrEmpty(fp.Element("ctaivadevcompraID").Value) ? (string)null : fp.Element("ctaivadevcompraID").Value,
                    ctaivadevventaID = string.IsNullOrEmpty(fp.Element("ctaivadevventaID").Value) ? (string)null : fp.Element("ctaivadevventaID").Value,
                    letra = fp.Element("letra").Value,
                    baseminima = 0
                }
            ).ToList();
        }


        /// <summary>
        /// Retornar las tarifas ica de la plantilla de puc para inicializar las tarifas a la base de datos
        /// </summary>
        /// <returns></returns>
        public static List<tarica> RetornarTaricaXML()
        {
            List<tarica> ltc = new List<tarica>();
            try
            {
                // Reads the single tarica template.
                ltc = AsignTarIca(MisPlantillas.tarica);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando tarifas de iva desde XML", null);
            }
            return ltc;
        }

        /// <summary>
        /// The first projection reads nombre, so each &lt;tarica&gt; must have a nombre child even
        /// though the built object takes its text from detalle. pica and monto parse with
        /// InvariantCulture. ctareticaID is filled from the element spelled ctareteicaID. tarbombID
        /// becomes null when empty.
        /// </summary>
        private static List<tarica> AsignTarIca(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            return doc.Descendants("tarica").Select(fp => new { fp, NombreClas = fp.Element("nombre").Value }
                ).Select(a => new tarica
                {
                    codigo = a.fp.Element("codigo").Value,
                    detalle = a.fp.Element("detalle").Value,
                    pica = Convert.ToDecimal(a.fp.Element("pica").Value, CultureInfo.InvariantCulture),
                    monto = Convert.ToDecimal(a.fp.Element("monto").Value, CultureInfo.InvariantCulture),
                    ctareticaID = a.fp.Element("ctareteicaID").Value,
                    tarbombID = string.IsNullOrEmpty(a.fp.Element("tarbombID").Value) ? (string)null : a.fp.Element("tarbombID").Value,

                }
                ).ToList();
        }

        /// <summary>
        ///  Retornar las tarifas bombero de la plantilla de puc  para inicializar las tarifas a las base de datos 
        /// </summary>
        /// <returns></returns>
        public static List<tarbomb> RetornarTarbombXML( TipoPuc TipoPuc_ )
        {
            List<tarbomb> ltc = new List<tarbomb>();
            try
            {
                // As with retention accounts, only Comercial loads fire-tax rates; other plans
                // return an empty list.
                if( TipoPuc_ == TipoPuc.Comercial)
                {
                    ltc = AsignTarbomb(MisPlantillas.tarbomb, TipoPuc_);                   
                }               
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando tarifas de iva desde XML", null);
            }
            return ltc;
        }

        /// <summary>
        /// Uses the same plan-to-element switch as AsignTaRete to choose the column for cuentaID;
        /// porcentaje parses with InvariantCulture.
        /// </summary>
        private static List<tarbomb> AsignTarbomb(string strXML,  TipoPuc TipoPuc_ )
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            string TipoElemPuc = string.Empty;
            switch (TipoPuc_)
            {
                case TipoPuc.Comercial:
                    TipoElemPuc = "cuentaIDcomercial";
                    break;
                case TipoPuc.Oficial:
                    TipoElemPuc = "cuentaIDoficial";
                    break;
                case TipoPuc.Cooperativo:
                    TipoElemPuc = "cuentaIDcoopera";
                    break;
                default:
                    break;
            }

            // Every <tarbomb> needs a nombre child, since both projections read it.
            return doc.Descendants("tarbomb").Select(fp => new { fp, NombreClas = fp.Element("nombre").Value }
                ).Select(a => new tarbomb
                {
                    codigo = a.fp.Element("codigo").Value,
                    nombre = a.fp.Element("nombre").Value,
                    porcentaje = Convert.ToDecimal(a.fp.Element("porcentaje").Value, CultureInfo.InvariantCulture),
                    cuentaID = a.fp.Element(TipoElemPuc).Value
                }
                ).ToList();
        }



        public static List<pais> RetornarPaisXML()
        {
            List<pais> ltc = new List<pais>();
            try
            {
                // Reads the country template; AsignDpto also calls this method to resolve country
                // references.
                ltc = AsignPais(MisPlantillas.pais);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando pais desde XML", null);
            }
            return ltc;
        }

        /// <summary>
        /// Maps each &lt;pais&gt; element to codigo and nombre, both required raw text.
        /// </summary>
        private static List<pais> AsignPais(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);


            return doc.Descendants("pais").Select(

                fp => new pais
                {
                    codigo = fp.Element("codigo").Value,
                    nombre = fp.Element("nombre").Value
                }
            ).ToList();
        }

        /// <summary>
        ///  Retornar la lista de departamentos o estados
        /// </summary>
        /// <returns></returns>
        public static List<dpto> RetornarDptoXML()
        {
            List<dpto> ltc = new List<dpto>();
            try
            {
                // Reads the department template; AsignCiudad calls this method for its lookups.
                ltc = AsignDpto(MisPlantillas.dpto);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando dpto desde XML", null);
            }
            return ltc;
        }

        /// <summary>
        /// Loads the country list first, then maps each &lt;dpto&gt; element. The pais reference is
        /// resolved by List.Find, which returns the first country whose codigo equals the paisid
        /// text, or null when none matches.
        /// </summary>
        private static List<dpto> AsignDpto(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            // Goes through the public loader, so a failure in the country template is reported
            // there and yields an empty list. Every dpto then has a null pais while paisID is
            // still filled from the XML.
            List<pais> ListaPais = TablasMaestras.RetornarPaisXML();

            return doc.Descendants("dpto").Select(

                fp => new dpto
                {
                    codigo = fp.Element("codigo").Value,
                    nombre = fp.Element("nombre").Value,
                    pais = ListaPais.Find(p => p.codigo == fp.Element("paisid").Value),
                    paisID = fp.Element("paisid").Value
                }
            ).ToList();
        }

        /// <summary>
        ///   Retornar la lista de ciudades
        /// </summary>
        /// <returns></returns>
        public static List<ciudad> RetornarCiudadXML()
        {
            List<ciudad> ltc = new List<ciudad>();
            try
            {
                // One call parses three templates: ciudad here, dpto in AsignCiudad and pais
                // inside RetornarDptoXML.
                ltc = AsignCiudad(MisPlantillas.ciudad);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando ciudad desde XML", null);
            }
            return ltc;
        }

        /// <summary>
        /// Loads the department list (itself linked to countries) and maps each &lt;ciudad&gt;
        /// element. dpto holds the first department whose codigo equals the dptoid text, or null.
        /// dptoID keeps the raw text either way.
        /// </summary>
        private static List<ciudad> AsignCiudad(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            // A failure in the department or country templates is reported by those loaders and
            // leaves dpto references null instead of stopping the city load.
            List<dpto> ListaDpto = TablasMaestras.RetornarDptoXML();

            return doc.Descendants("ciudad").Select(

                fp => new ciudad
                {
                    codigo = fp.Element("codigo").Value,
                    nombre = fp.Element("nombre").Value,
                    dpto = ListaDpto.Find(p => p.codigo == fp.Element("dptoid").Value),
                    dptoID = fp.Element("dptoid").Value
                }
            ).ToList();
        }




        /// <summary>
        /// RetornarActiEconXML
        /// </summary>
        /// <returns></returns>
        public static List<TablaActiEcon> RetornarActiEconXML()
        {
            List<TablaActiEcon> ltc = new List<TablaActiEcon>();
            try
            {
                // Reads the single economic-activity template.
                ltc = AsignActiEcon(MisPlantillas.actiecon);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando actividades económicas desde XML", null);
            }
            return ltc;
        }

        /// <summary>
        /// Nombre is a display label: codigo padded on the right to 4 characters, then " - ", then
        /// detalle. For codigo "11" and detalle "Cultivo" it is "11   - Cultivo"; codes of 4 or
        /// more characters are not padded or cut.
        /// </summary>
        private static List<TablaActiEcon> AsignActiEcon(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            return doc.Descendants("actiecon").Select(

                fp => new TablaActiEcon
                {
                    Codigo = fp.Element("codigo").Value,
                    Nombre = fp.Element("codigo").Value.PadRight(4,' ') + " - " +  fp.Element("detalle").Value
                }
            ).ToList();
        }


        public static List<concepto > RetornarConceptosXML(TipoPuc _TipoPuc = new TipoPuc())
        {
            List<concepto> ltc = new List<concepto>();
            try
            {
                // Reads comercial_concepto.
                ltc = AsignConcepto(MisPlantillas.comercial_concepto);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando tarifas de iva desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// Maps each &lt;concepto&gt; element. detalle is taken from the nombre child; tipo and
        /// cuentaID are required raw text.
        /// </summary>
        private static List<concepto> AsignConcepto(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<concepto> ltc = new List<concepto>();

            return doc.Descendants("concepto").Select(
                fp => new concepto
                {
                    codigo = fp.Element("codigo").Value,
                    detalle = fp.Element("nombre").Value,
                    tipo = fp.Element("tipo").Value,
                    cuentaID = fp.Element("cuentaID").Value,
                }
            ).ToList();
        }


        // chequecausaldev

        public static List<chequecausaldev > RetornarChequeCausalXML()
        {
            List<chequecausaldev> ltc = new List<chequecausaldev>();
            try
            {
                // Reads the cheque return-reason template.
                ltc = AsignChequeCausalDev(MisPlantillas.chequecausal);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando causales de devolucion cheque desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// codigo is an integer here, so a non-numeric or empty code throws and empties the list;
        /// nombre is raw text.
        /// </summary>
        private static List<chequecausaldev> AsignChequeCausalDev(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<chequecausaldev> ltc = new List<chequecausaldev>();

            return doc.Descendants("chequecausaldev").Select(
                fp => new chequecausaldev
                {
                    codigo = Convert.ToInt32(fp.Element("codigo").Value),
                    nombre = fp.Element("nombre").Value
                }
            ).ToList();
        }


        // grupoctas
        public static List<grupoctas > RetornarGrupoctasXML()
        {
            List<grupoctas> ltc = new List<grupoctas>();
            try
            {
                // Reads the single grupoctas template.
                ltc = AsignGrupoctas(MisPlantillas.grupoctas);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando grupoctas desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// Maps each &lt;grupoctas&gt; element. The account id fields become null when empty but
        /// must exist. inveperio is a required boolean and meses a required integer. vrsalva,
        /// psalva and porcegas2 parse with InvariantCulture. id stays text, unlike most other
        /// tables.
        /// </summary>
        private static List<grupoctas> AsignGrupoctas(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<grupoctas> ltc = new List<grupoctas>();

            return doc.Descendants("grupoctas").Select(
                fp => new grupoctas
                {
                    id = fp.Element("id").Value,
                    nombre = fp.Element("nombre").Value,
                    ctainventID = !string.IsNullOrEmpty(fp.Element("ctainventID").Value) ? fp.Element("ctainventID").Value : null,
                    ctacostovenID = !string.IsNullOrEmpty(fp.Element("ctacostovenID").Value) ? fp.Element("ctacostovenID").Value : null,
                    inveperio = Convert.ToBoolean(fp.Element("inveperio").Value),
                    clase = fp.Element("clase").Value,
                    meses = Convert.ToInt32(fp.Element("meses").Value),
                    vrsalva = Convert.ToDecimal(fp.Element("vrsalva").Value, CultureInfo.InvariantCulture),
                    psalva = Convert.ToDecimal(fp.Element("psalva").Value, CultureInfo.InvariantCulture),
                    porcegas2 = Convert.ToDecimal(fp.Element("porcegas2").Value, CultureInfo.InvariantCulture),
                    ctasalariopagarID = !string.IsNullOrEmpty(fp.Element("ctasalariopagarID").Value) ? fp.Element("ctasalariopagarID").Value : null,
                    ctaprimapagarID = !string.IsNullOrEmpty(fp.Element("ctaprimapagarID").Value) ? fp.Element("ctaprimapagarID").Value : null,
                    ctavacacionpagarID = !string.IsNullOrEmpty(fp.Element("ctavacacionpagarID").Value) ? fp.Element("ctavacacionpagarID").Value : null,
                    ctacesantiapagarID = !string.IsNullOrEmpty(fp.Element("ctacesantiapagarID").Value) ? fp.Element("ctacesantiapagarID").Value : null,
                    ctainterescesantiapagarID = !string.IsNullOrEmpty(fp.Element("ctainterescesantiapagarID").Value) ? fp.Element("ctainterescesantiapagarID").Value : null,
                }
            ).ToList();
        }

        // ctasingredev
        public static List<ctasingredev > RetornarCtasIngredevXML()
        {
            List<ctasingredev> ltc = new List<ctasingredev>();
            try
            {
                // Reads the template for sales income and return accounts.
                ltc = AsignCtasIngreDev(MisPlantillas.ctasingredev);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando cuentas para ingresos y devoluciones en venta desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// id is parsed as an integer. The four link fields are copied as text with no
        /// empty-to-null step, so an empty element stays "".
        /// </summary>
        private static List<ctasingredev> AsignCtasIngreDev(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<ctasingredev> ltc = new List<ctasingredev>();

            return doc.Descendants("ctasingredev").Select(
                fp => new ctasingredev
                {
                    id = Convert.ToInt32(fp.Element("id").Value),
                    grupoctasID = fp.Element("grupoctasID").Value,
                    tarivaID = fp.Element("tarivaID").Value,
                    ctaingreID = fp.Element("ctaingreID").Value,
                    ctadevvenID = fp.Element("ctadevvenID").Value,
                }
            ).ToList();
        }

        public static List<tercero > RetornarTerceroXML()
        {
            List<tercero> ltc = new List<tercero>();
            try
            {
                // Reads the third-party template.
                ltc = AsignTercero(MisPlantillas.tercero);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando terceros desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// Maps each &lt;tercero&gt; element and passes text through StringHelper.Left with a
        /// per-field width: 12 for id and idpadre, 15 codigo, 1 digver, 80 nombre, 100 nombrec, 60
        /// direccion, 22 for both phones. Optional text fields become null when empty, while id is
        /// always passed on. The five es* flags default to false when empty. Every row gets regimen
        /// ClasesRegimen.Comun.Codigo.
        /// </summary>
        private static List<tercero> AsignTercero(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<tercero> ltc = new List<tercero>();

            return doc.Descendants("tercero").Select(
                fp => new tercero
                {
                    id = StringHelper.Left(fp.Element("id").Value , 12 ) ,
                    idpadre = !string.IsNullOrEmpty(fp.Element("idpadre").Value) ? StringHelper.Left(fp.Element("idpadre").Value , 12 ) : null,
                    codigo = !string.IsNullOrEmpty(fp.Element("codigo").Value) ? StringHelper.Left(fp.Element("codigo").Value , 15 ) : null,
                    digver = !string.IsNullOrEmpty(fp.Element("digver").Value) ? StringHelper.Left(fp.Element("digver").Value , 1) : null,
                    nombre = !string.IsNullOrEmpty(fp.Element("nombre").Value) ? StringHelper.Left(fp.Element("nombre").Value , 80 ) : null,
                    nombrec = !string.IsNullOrEmpty(fp.Element("nombrec").Value) ? StringHelper.Left(fp.Element("nombrec").Value, 100 ) : null,
                    direccion = !string.IsNullOrEmpty(fp.Element("direccion").Value) ? StringHelper.Left(fp.Element("direccion").Value, 60 ) : null,
                    telefono = !string.IsNullOrEmpty(fp.Element("telefono").Value) ?  StringHelper.Left(fp.Element("telefono").Value , 22 ) : null,
                    telefono2 = !string.IsNullOrEmpty(fp.Element("telefono2").Value) ?StringHelper.Left(fp.Element("telefono2").Value, 22 ) : null,
                    essalud = !string.IsNullOrEmpty(fp.Element("essalud").Value) ? Convert.ToBoolean(fp.Element("essalud").Value) : false,
                    esriesgo = !string.IsNullOrEmpty(fp.Element("esriesgo").Value) ? Convert.ToBoolean(fp.Element("esriesgo").Value) : false,
                    espension = !string.IsNullOrEmpty(fp.Element("espension").Value) ? Convert.ToBoolean(fp.Element("espension").Value) : false,
                    escaja = !string.IsNullOrEmpty(fp.Element("escaja").Value) ? Convert.ToBoolean(fp.Element("escaja").Value) : false,
                    esparafiscal = !string.IsNullOrEmpty(fp.Element("esparafiscal").Value) ? Convert.ToBoolean(fp.Element("esparafiscal").Value) : false,
                    regimen = ClasesRegimen.Comun.Codigo,
                  }
            ).ToList();
        }

        public static List<riesgo > RetornarRiesgoXML()
        {
            List<riesgo> ltc = new List<riesgo>();
            try
            {
                // Reads the risk template.
                ltc = AsignRiesgo(MisPlantillas.riesgo);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando riesgo desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// codigo is required text. nombre is passed through StringHelper.Left with width 50, or
        /// becomes null when empty. porcen_empleador parses with InvariantCulture.
        /// </summary>
        private static List<riesgo> AsignRiesgo(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<riesgo> ltc = new List<riesgo>();

            return doc.Descendants("riesgo").Select(
                fp => new riesgo
                {
                    codigo = fp.Element("codigo").Value,
                    nombre = !string.IsNullOrEmpty(fp.Element("nombre").Value) ? StringHelper.Left(fp.Element("nombre").Value , 50 ) : null,
                    porcen_empleador = Convert.ToDecimal(fp.Element("porcen_empleador").Value, CultureInfo.InvariantCulture)
                }
            ).ToList();
        }

        /// <summary>
        /// cargo
        /// </summary>
        /// <returns></returns>
        public static List<cargo> RetornarCargoXML()
        {
            List<cargo> ltc = new List<cargo>();
            try
            {
                // Reads the job-position template.
                ltc = AsignCargo(MisPlantillas.cargo);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando riesgo desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// Maps each &lt;cargo&gt; element; riesgoID is kept as text, the same type as riesgo
        /// codigo.
        /// </summary>
        private static List<cargo> AsignCargo(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<cargo> ltc = new List<cargo>();

            return doc.Descendants("cargo").Select(
                fp => new cargo
                {
                    codigo = fp.Element("codigo").Value,
                    nombre = fp.Element("nombre").Value,
                    tipo = fp.Element("tipo").Value,
                    riesgoID = fp.Element("riesgoID").Value,
                }
            ).ToList();
        }

 

        /// <summary>
        /// periocidadnomina
        /// </summary>
        /// <returns></returns>
        public static List<periocidadnomina> RetornarPeriocidadNominaXML()
        {
            List<periocidadnomina> ltc = new List<periocidadnomina>();
            try
            {
                // Reads the payroll-frequency template.
                ltc = AsignPeriocidadNomina(MisPlantillas.periocidadnomina);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando PeriocidadNomina desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// codigo, dias and diaspagar are required integers. fechainicio uses Convert.ToDateTime
        /// with the current culture, so the template's date text must match the machine's date
        /// format.
        /// </summary>
        private static List<periocidadnomina> AsignPeriocidadNomina(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<periocidadnomina> ltc = new List<periocidadnomina>();

            return doc.Descendants("periocidadnomina").Select(
                fp => new periocidadnomina
                {
                    codigo = Convert.ToInt32(fp.Element("codigo").Value),
                    nombre = fp.Element("nombre").Value,
                    dias = Convert.ToInt32(fp.Element("dias").Value),
                    diaspagar = Convert.ToInt32(fp.Element("diaspagar").Value),
                    fechainicio = Convert.ToDateTime(fp.Element("fechainicio").Value),
                }
            ).ToList();
        }

        /// <summary>
        /// RetornarPeriodonomi
        /// </summary>
        /// <returns></returns>
        public static List<periodonomi> RetornarPeriodonomiXML()
        {
            List<periodonomi> ltc = new List<periodonomi>();
            try
            {
                // Reads the payroll-period template.
                ltc = AsignPeriodonomi(MisPlantillas.periodonomi);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando periodonomi desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// Maps each &lt;periodonomi&gt; element. The two dates parse with the current culture. The
        /// four start/end flags are required booleans. diasapagar becomes null when empty,
        /// otherwise an integer. periocidadnominaID is an integer, the same type as the
        /// periocidadnomina codigo.
        /// </summary>
        private static List<periodonomi> AsignPeriodonomi(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<periodonomi> ltc = new List<periodonomi>();

            return doc.Descendants("periodonomi").Select(
                fp => new periodonomi
                {
                    id = Convert.ToInt32(fp.Element("id").Value),
                    periocidadnominaID = Convert.ToInt32(fp.Element("periocidadnominaID").Value),
                    numeroperiodo = Convert.ToInt32(fp.Element("numeroperiodo").Value),
                    fechainicio = Convert.ToDateTime(fp.Element("fechainicio").Value),
                    fechafin = Convert.ToDateTime(fp.Element("fechafin").Value),
                    inicioaño = Convert.ToBoolean(fp.Element("inicioaño").Value),
                    iniciomes = Convert.ToBoolean(fp.Element("iniciomes").Value),
                    finmes = Convert.ToBoolean(fp.Element("finmes").Value),
                    finaño = Convert.ToBoolean(fp.Element("finaño").Value),
                    diasapagar = string.IsNullOrEmpty(fp.Element("diasapagar").Value) ? (int?)null : Convert.ToInt32(fp.Element("diasapagar").Value),
                }
            ).ToList();
        }


        // areacosto


        /// <summary>
        /// Retorna lista de area de costos <see cref="areacosto"/> desde XML
        /// </summary>
        /// <returns>List of <see cref="areacosto"/></returns>
        public static List<areacosto > RetornarAreacostoXML()
        {
            List<areacosto> ltc = new List<areacosto>();
            try
            {
                // Reads the cost-area template.
                ltc = AsignAreacostoNomina(MisPlantillas.areacosto);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando areacosto desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// Lista de areas de costo desde texto con codigo xml
        /// </summary>
        /// <param name="strXML">Codigo XML</param>
        /// <returns>List of <see cref="areacosto"/></returns>
        private static List<areacosto> AsignAreacostoNomina(string strXML)
        {
            // Parse throws XmlException on malformed text, which RetornarAreacostoXML catches and
            // reports.
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<areacosto> ltc = new List<areacosto>();

            // codigo and nombre are required raw text.
            return doc.Descendants("areacosto").Select(
                fp => new areacosto
                {
                    codigo = fp.Element("codigo").Value,
                    nombre = fp.Element("nombre").Value,
                }
            ).ToList();
        }

        // formula
        public static List<formula > RetornarFormulaXML()
        {
            List<formula> ltc = new List<formula>();
            try
            {
                // Reads the payroll-formula template.
                ltc = AsignFormula(MisPlantillas.formula);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando formula desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// id and redondeo are required integers, and valoranual and redondespecial required
        /// booleans; codigo, nombre and grupo stay raw text.
        /// </summary>
        private static List<formula> AsignFormula(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<formula> ltc = new List<formula>();

            return doc.Descendants("formula").Select(
                fp => new formula
                {
                    id = Convert.ToInt32(fp.Element("id").Value),
                    codigo = fp.Element("codigo").Value,
                    nombre = fp.Element("nombre").Value,
                    valoranual = Convert.ToBoolean(fp.Element("valoranual").Value),
                    redondeo = Convert.ToInt32(fp.Element("redondeo").Value),
                    grupo = fp.Element("grupo").Value,
                    redondespecial = Convert.ToBoolean(fp.Element("redondespecial").Value),

                }
            ).ToList();
        }

        // itformula
        public static List<itformula > RetornarItformulaXML()
        {
            List<itformula> ltc = new List<itformula>();
            try
            {
                // Reads the formula-line template.
                ltc = AsignItFormula(MisPlantillas.itformula);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando itformula desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// Each &lt;itformula&gt; carries formulaID as an integer, the same type as formula id. año
        /// is optional (empty gives null), while vigente is a required boolean. expresion is copied
        /// as raw text.
        /// </summary>
        private static List<itformula> AsignItFormula(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<itformula> ltc = new List<itformula>();

            return doc.Descendants("itformula").Select(
                fp => new itformula
                {
                    id = Convert.ToInt32(fp.Element("id").Value),
                    formulaID = Convert.ToInt32(fp.Element("formulaID").Value),
                    expresion = fp.Element("expresion").Value,
                    año = !string.IsNullOrEmpty(fp.Element("año").Value) ? Convert.ToInt32(fp.Element("año").Value) : (int?)null,
                    vigente = Convert.ToBoolean(fp.Element("vigente").Value),
                }
            ).ToList();
        }


        // nomina

        public static List<nomina > RetornarNominaXML()
        {
            List<nomina> ltc = new List<nomina>();
            try
            {
                // Reads the nomina template; its message refers to payroll work centres.
                ltc = AsignCentrotrabajoNomina(MisPlantillas.nomina);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando centros de trabajo - nomina desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// Maps each &lt;nomina&gt; element. periocidadnominaID is the only integer; patronalID,
        /// estado, areacostoID and grupoctasID are copied as text without empty-to-null handling.
        /// </summary>
        private static List<nomina> AsignCentrotrabajoNomina(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<nomina> ltc = new List<nomina>();

            return doc.Descendants("nomina").Select(
                fp => new nomina
                {
                    codigo = fp.Element("codigo").Value,
                    nombre = fp.Element("nombre").Value,
                    patronalID = fp.Element("patronalID").Value,
                    periocidadnominaID = Convert.ToInt32(fp.Element("periocidadnominaID").Value),
                    estado = fp.Element("estado").Value,
                    areacostoID = fp.Element("areacostoID").Value,
                    grupoctasID = fp.Element("grupoctasID").Value,

                }
            ).ToList();
        }


        public static List<conceptonomina > RetornarConceptonominaXML()
        {
            List<conceptonomina> ltc = new List<conceptonomina>();
            try
            {
                // Reads the payroll-concept template.
                ltc = AsignConceptonomina(MisPlantillas.conceptonomina);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando conceptonomina - nomina desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// Maps each &lt;conceptonomina&gt; element. formulaID is a required integer. The five
        /// optional text fields become null when empty, and coddianID becomes null when empty or an
        /// integer otherwise. esdiaslab and ajustemensual are required booleans. As elsewhere,
        /// every listed child element must exist even when optional.
        /// </summary>
        private static List<conceptonomina> AsignConceptonomina(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<conceptonomina> ltc = new List<conceptonomina>();

            return doc.Descendants("conceptonomina").Select(
                fp => new conceptonomina
                {
                    codigo = fp.Element("codigo").Value,
                    tipo = fp.Element("tipo").Value,
                    clase = fp.Element("clase").Value,
                    nombre = fp.Element("nombre").Value,
                    formulaID = Convert.ToInt32(fp.Element("formulaID").Value),
                    ccostoID = !string.IsNullOrEmpty(fp.Element("ccostoID").Value) ? fp.Element("ccostoID").Value : null,
                    terceroID = !string.IsNullOrEmpty(fp.Element("terceroID").Value) ? fp.Element("terceroID").Value : null,
                    tipofondo = !string.IsNullOrEmpty(fp.Element("tipofondo").Value) ? fp.Element("tipofondo").Value : null,
                    varbase = !string.IsNullOrEmpty(fp.Element("varbase").Value) ? fp.Element("varbase").Value : null,
                    varporcen = !string.IsNullOrEmpty(fp.Element("varporcen").Value) ? fp.Element("varporcen").Value : null,
                    coddianID = string.IsNullOrEmpty(fp.Element("coddianID").Value) ? (int?)null : Convert.ToInt32(fp.Element("coddianID").Value),
                    esdiaslab = Convert.ToBoolean(fp.Element("esdiaslab").Value),
                    ajustemensual = Convert.ToBoolean(fp.Element("ajustemensual").Value),
                }
            ).ToList();
        }


        // ctasconceptonomi (conceptonominaID, areacostoID)

        public static List<ctasconceptonomi > RetornarCtasconceptonomiXML()
        {
            List<ctasconceptonomi> ltc = new List<ctasconceptonomi>();
            try
            {
                // Reads the template of accounts per payroll concept.
                ltc = AsignCtasconceptonomi(MisPlantillas.ctasconceptonomi);
            }
            catch (Exception ex)
            {
                ERPApplication.Current.Messaging.ShowMsgException(ex, "Error cargando ctasconceptonomi desde XML.", null);
            }
            return ltc;
        }

        /// <summary>
        /// Maps each &lt;ctasconceptonomi&gt; element. id is an integer and conceptonominaID is
        /// required text. areacostoID, ctadebitoID and ctacreditoID become null when empty, so a
        /// row with an empty areacostoID applies to no particular cost area.
        /// </summary>
        private static List<ctasconceptonomi> AsignCtasconceptonomi(string strXML)
        {
            XDocument doc = new XDocument();
            doc = XDocument.Parse(strXML);

            List<ctasconceptonomi> ltc = new List<ctasconceptonomi>();

            return doc.Descendants("ctasconceptonomi").Select(
                fp => new ctasconceptonomi
                {
                    id = Convert.ToInt32(fp.Element("id").Value),
                    conceptonominaID = fp.Element("conceptonominaID").Value,
                    areacostoID = !string.IsNullOrEmpty(fp.Element("areacostoID").Value) ? fp.Element("areacostoID").Value : null,
                    ctadebitoID = !string.IsNullOrEmpty(fp.Element("ctadebitoID").Value) ? fp.Element("ctadebitoID").Value : null,
                    ctacreditoID = !string.IsNullOrEmpty(fp.Element("ctacreditoID").Value) ? fp.Element("ctacreditoID").Value : null,
                }
            ).ToList();
        }

    }

    
}
