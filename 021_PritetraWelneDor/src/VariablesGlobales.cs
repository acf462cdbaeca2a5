using ERP.Constants;
using System.Threading;


namespace Pritetra.WelneDor
{
    public sealed class VariablesGlobales
    {
        /// <summary>
        /// Indicador que aplica busquedas en mayus.
        /// </summary>
        public static bool AplicaMayus { get; set; } = false;
        /// <summary>
        /// Formato para valor de dinero a 2 decimales
        /// </summary>
        public static string FormatoDinero2D
        {
            get
            {
                if (string.IsNullOrEmpty(_FormatoTot))
                {
                    _FormatoTot = "$ #,0.##";
                }
                return _FormatoTot;
            }
        }   
    
        /// <summary>
        /// Formato para valores numericos flotantes
        /// </summary>
        public static string FormatoNumerico2D
        {
            get
            {
                if (string.IsNullOrEmpty(_FormatoCantidad))
                {
                    _FormatoCantidad = " #,0.##";
                }
                return _FormatoCantidad;
            }
        }
        /// <summary>
        /// Formato para valores numericos flotantes 3 decimales
        /// </summary>
        public static string FormatoNumerico3D
        {
            get
            {
                if (string.IsNullOrEmpty(_Formato3DCantidad))
                {
                    _Formato3DCantidad = " #,0.###";
                }
                return _Formato3DCantidad;
            }
        }
        /// <summary>
        /// Formato para valores numericos flotantes 4 decimales
        /// </summary>
        public static string FormatoNumerico4D
        {
            get
            {
                if (string.IsNullOrEmpty(_FormatoCantidad4D))
                {
                    _FormatoCantidad4D = " #,0.####";
                }
                return _FormatoCantidad4D;
            }
        }
        /// <summary>
        /// Color para identificar informacion de otros costos.
        /// </summary>
        public static System.Drawing.Color ColorOtrosCostos
        {
            get
            {
                return System.Drawing.Color.BlueViolet;
            }
        }
        public static System.Drawing.Color ColorItartEspecial
        {
            get
            {
                return System.Drawing.Color.Gray;
            }
        }
        public static System.Drawing.Color TendPrecioSubeColor = System.Drawing.Color.OrangeRed;

        public static System.Drawing.Color TendPrecioBajaColor = System.Drawing.Color.Blue;

        public static System.Drawing.Color TendPrecioEstableColor = System.Drawing.Color.Black;

        public static System.Drawing.Color TendPrecioNuevoColor = System.Drawing.Color.Green;

        private static string _FormatoTot = null;
        private static string _FormatoCantidad = null;
        private static string _Formato3DCantidad = null;
        private static string _FormatoCantidad4D = null;

        public enum TipoServidorEnum
        {
            Primario,
            Secundario,
            Desconocido
        }
        /// <summary>
        /// Indica los servidores de configuracuión para informes cargados según configuración.
        /// </summary>
        public static TipoServidorEnum ServiInformesActual = TipoServidorEnum.Desconocido;
        /// <summary>
        /// Indica los servidores OLAP cargados según configuración.
        /// </summary>
        public static TipoServidorEnum ServiOLAPActual = TipoServidorEnum.Desconocido;

        public const string MsgPermiso = "El usuario no tiene permisos suficientes para realizar esta operación";
        public const string ErrorMsgSeguridad = "Error verificando permisos";

        public static bool AppComunicaPrisaLix = false;
    }
}
