namespace ERP.ExportTool
{
    /// <summary>Input of the general configuration parameters query: the process and the level.</summary>
    public class WSGeneralParametersIn
    {
        /// <summary>Software process whose parameters are read (e.g. ITEMS).</summary>
        public enum Proceso
        {
            ITEMS,
        }

        /// <summary>Level the parameters apply to.</summary>
        public enum Nivel
        {
            EMPRESA,
            SUCURSAL,
            USUARIO,
            PARAMETROS,
        }
    }

    /// <summary>A general configuration parameter as the API returns it.</summary>
    public class ExGeneral_Config_Params
    {
        public string CveProceso { get; set; }
        public string Nivel { get; set; }
        public string CveCompany { get; set; }
        public int NumSucursal { get; set; }
        public string CveUser { get; set; }
        public string Campo { get; set; }
        public string Valor { get; set; }
        public string LabelName { get; set; }
        public bool Visible { get; set; }
        public bool Disabled { get; set; }
        public bool Required { get; set; }
    }

    /// <summary>Value of a parameter to save.</summary>
    public class ExGeneral_Config_Params_SetEC
    {
        public string Campo { get; set; }
        public string Valor { get; set; }
    }

    /// <summary>Visibility of a field to save.</summary>
    public class ExGeneral_Config_Params_SetVF
    {
        public string Campo { get; set; }
        public bool Visible { get; set; }
    }

    /// <summary>Disabled state of a field to save.</summary>
    public class ExGeneral_Config_Params_SetDC
    {
        public string Campo { get; set; }
        public bool Disabled { get; set; }
    }

    /// <summary>Required state of a field to save.</summary>
    public class ExGeneral_Config_Params_SetRF
    {
        public string Campo { get; set; }
        public bool Required { get; set; }
    }

    /// <summary>Label (display name) of a field to save.</summary>
    public class ExGeneral_Config_Params_SetLabelNameDCT
    {
        public string Campo { get; set; }
        public string LabelName { get; set; }
    }

    /// <summary>
    /// The client platform an exported file is made for: Windows clients get CRLF line ends.
    /// Version is the client's version as the caller gives it.
    /// </summary>
    public class Windows
    {
        public Windows(double version)
        {
            Version = version;
        }

        public double Version { get; }
        public string NewLine => "\r\n";
    }
}

namespace ERP.Entities.Tools
{
    /// <summary>Export modes (read through the alias K).</summary>
    public static class Constants
    {
        public const string SIMPLE = "SIMPLE";
    }
}

namespace ERP.ResourcesURL
{
    /// <summary>Names used on the HTTP side of the exports.</summary>
    public static class HttpNames
    {
        /// <summary>Export tunnel: the file goes back in the response as an attachment.</summary>
        public const string EXPORT_TUNNEL = "EXPORT_TUNNEL";
    }
}
