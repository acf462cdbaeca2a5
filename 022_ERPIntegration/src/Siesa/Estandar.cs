/*
 * Holds plain data classes for XmlSerializer: integration settings, an import request carrying
 * data lines, and a query request with its parameters. Each root class maps to a fixed XML element
 * name, and a Consulta nests its ParametroConsulta as a Parametros element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ERP.Integration.Siesa
{
    #region Configuración
    [XmlRoot(ElementName = "integracion")]
    public class ConfiguracionIntegracionSiesa
    {
        public string Servicioweb { get; set; }

        public string NombreConexion { get; set; }

        public string IdProveedor { get; set; }

        public string IdCia { get; set; }

        public string Usuario { get; set; }

        public string Clave { get; set; }

        public string OrigenDatosSQL { get; set; }

        public string BaseDatosSQL { get; set; }

        public string UsuarioSQL { get; set; }

        public string ClaveSQL { get; set; }

        public bool IntegrarSoloCambiosCartera { get; set; }

        public bool IntegrarSoloCambiosInventarios { get; set; }
    }
    #endregion

    #region Importador
    [XmlRoot(ElementName = "Importar")]
    public class ImportadorSiesa
    {
        public string NombreConexion { get; set; }
        public string IdCia { get; set; }
        public string Usuario { get; set; }
        public string Clave { get; set; }

        /// <summary>
        /// Datos is written as one wrapping element with a Linea child per string; the initializer
        /// keeps the list non-null so lines can be added right after construction.
        /// </summary>
        [XmlArrayItem("Linea")]
        public List<string> Datos { get; set; } = new List<string>();
    }
    #endregion

    #region Consulta
    [XmlRoot(ElementName = "Consulta")]
    public class Consulta
    {
        public string NombreConexion { get; set; }
        public string IdCia { get; set; }
        public string IdProveedor { get; set; }
        public string IdConsulta { get; set; }
        public string Usuario { get; set; }
        public string Clave { get; set; }
        public ParametroConsulta Parametros { get; set; }

        /// <summary>
        /// XmlSerializer runs this constructor before reading elements, so IdProveedor keeps this
        /// default unless the XML supplies its own value.
        /// </summary>
        public Consulta()
        {
            IdProveedor = "PROVIDER_ID_PLACEHOLDER";
        }
    }

    [XmlRoot(ElementName = "Parametros", IsNullable = false)]
    public class ParametroConsulta
    {
        /// <summary>
        /// With IsNullable false, a null string is omitted instead of written as a nil element.
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string p_fecha;

        [XmlElement(IsNullable = false)]
        public string p_fecha_inicio;

        [XmlElement(IsNullable = false)]
        public string p_fecha_fin;

        [XmlElement(IsNullable = false)]
        public int pag_ini;

        /// <summary>
        /// Int fields are always written, so pag_ini and pag_fin appear even when zero.
        /// </summary>
        public int pag_fin;
    }
    #endregion
}
