/*
 * Holds one company's connection settings, a main server and an optional POS server, each with an
 * optional port. It works out from the company code which licence environment the company belongs
 * to, and maps that environment to a pair of display colours. The derived values are computed on
 * every read; nothing is cached. The POS group can be checked for completeness and cleared as a
 * unit.
 */
using ERP.Constants;
using System;
using System.Linq;

namespace Pritetra.WelneDor
{
    public class DatosEmpresa
    {
        private string _codigoempresa;
        /// <summary>
        /// Backed by _codigoempresa; AmbienteCodigo derives the environment from this value.
        /// </summary>
        public string Empresa
        {
            get { return _codigoempresa; }
            set { _codigoempresa = value; }
        }

        private string _DescripcionEmpresa;
        public string DescripcionEmpresa
        {
            get { return _DescripcionEmpresa; }
            set { _DescripcionEmpresa = value; }
        }

        private string _servidor;
        public string Servidor
        {
            get { return _servidor; }
            set { _servidor = value; }
        }
        public string ServidorConPuerto
        {
            // Appends the port after a comma only when one is set, e.g. Servidor "srv" and Puerto
            // "1500" give "srv,1500", and an empty port gives just "srv".
            get { return _servidor + (!string.IsNullOrEmpty(Puerto) ? "," + Puerto : ""); }
        }
        private string _puerto;
        public string Puerto
        {
            get { return _puerto; }
            set { _puerto = value; }
        }

        public string AmbienteCodigo
        {
            get
            {
                // An empty or null company code can't be classified, so it returns NoDefinido
                // instead of the Produccion default.
                if (string.IsNullOrEmpty(Empresa))
                {
                    return AmbienteLicencia.NoDefinido.Codigo;
                }

                string ambientecalculado = AmbienteLicencia.Produccion.Codigo;

                // The match is case-insensitive and looks for substrings, so "EMP_DEV" and
                // "empdev01" both count as development.
                string bdcomparar = Empresa.ToLower();

                // The checks run in a fixed order and the first hit wins: "pruebadev" contains
                // both "dev" and "prueba" and gives Desarrollo. A code with none of the markers
                // stays Produccion.
                if (bdcomparar.Contains("dev"))
                {
                    ambientecalculado = ERP.Constants.AmbienteLicencia.Desarrollo.Codigo;
                }
                else if (bdcomparar.Contains("prueba"))
                {
                    ambientecalculado = ERP.Constants.AmbienteLicencia.Pruebas.Codigo;
                }
                else if (bdcomparar.Contains("stage"))
                {
                    ambientecalculado = ERP.Constants.AmbienteLicencia.Stage.Codigo;
                }
                return ambientecalculado;
            }
        }
        public string Ambiente
        {
            get
            {
                // Looks the computed code up in AmbienteLicencia.Coleccion and returns that
                // entry's code. The colour properties below compare against this value.
                return ERP.Constants.AmbienteLicencia.Coleccion[AmbienteCodigo].Codigo;
            }
        }
        public System.Drawing.Color AmbienteBackColor
        {
            get
            {
                // NoDefinido matches none of the branches and falls through to Transparent, as
                // does any other code.
                if (Ambiente == ERP.Constants.AmbienteLicencia.Desarrollo.Codigo)
                {
                    return System.Drawing.Color.BlueViolet;
                }
                else if (Ambiente == ERP.Constants.AmbienteLicencia.Pruebas.Codigo)
                {
                    return System.Drawing.Color.Magenta;
                }
                else if (Ambiente == ERP.Constants.AmbienteLicencia.Stage.Codigo)
                {
                    return System.Drawing.Color.LightBlue;
                }
                else if (Ambiente == ERP.Constants.AmbienteLicencia.Produccion.Codigo)
                {
                    return System.Drawing.Color.Green;
                }
                return System.Drawing.Color.Transparent;
            }
        }
        public System.Drawing.Color AmbienteForeColor
        {
            get
            {
                // Paired with AmbienteBackColor so text stays readable, e.g. white on BlueViolet
                // for development; unmatched codes get Black.
                if (Ambiente == ERP.Constants.AmbienteLicencia.Desarrollo.Codigo)
                {
                    return System.Drawing.Color.White;
                }
                else if (Ambiente == ERP.Constants.AmbienteLicencia.Pruebas.Codigo)
                {
                    return System.Drawing.Color.White;
                }
                else if (Ambiente == ERP.Constants.AmbienteLicencia.Stage.Codigo)
                {
                    return System.Drawing.Color.Green;
                }
                else if (Ambiente == ERP.Constants.AmbienteLicencia.Produccion.Codigo)
                {
                    return System.Drawing.Color.White;
                }
                return System.Drawing.Color.Black;
            }
        }

        private DateTime _FechaCreacion;
        public DateTime FechaCreacion
        {
            set { _FechaCreacion = value; }
            get { return _FechaCreacion; }
        }

        /// <summary>
        /// Starts as Indeterminado rather than the enum's default value, so an unset object can be
        /// told apart.
        /// </summary>
        private TipoCaja _CajaIndependiente = TipoCaja.Indeterminado;
        public TipoCaja CajaIndependiente
        {
            get { return _CajaIndependiente; }
            set { _CajaIndependiente = value; }
        }

        private string _EmpresaPOS;
        public string EmpresaPOS
        {
            get { return _EmpresaPOS; }
            set { _EmpresaPOS = value; }
        }
        private string _ServidorPOS;
        public string ServidorPOS
        {
            get { return _ServidorPOS; }
            set { _ServidorPOS = value; }
        }
        public string ServidorPOSConPuerto
        {
            // Builds the same "server,port" form as ServidorConPuerto, but from the POS fields.
            get { return _ServidorPOS + (!string.IsNullOrEmpty(PuertoPOS) ? "," + PuertoPOS : ""); }
        }
        private string _PuertoPOS;
        public string PuertoPOS
        {
            get { return _PuertoPOS; }
            set { _PuertoPOS = value; }
        }
        private bool _SeguridadIntegradaPOS;
        public bool SeguridadIntegradaPOS
        {
            get { return _SeguridadIntegradaPOS; }
            set { _SeguridadIntegradaPOS = value; }
        }
        private string _UsuarioPOS;
        public string UsuarioPOS
        {
            get { return _UsuarioPOS; }
            set { _UsuarioPOS = value; }
        }
        private string _ContrasenaPOS;
        public string ContrasenaPOS
        {
            get { return _ContrasenaPOS; }
            set { _ContrasenaPOS = value; }
        }

        /// <summary>
        /// Server and company are always required. User and password are required only when
        /// integrated security is off, so with SeguridadIntegradaPOS true both may be empty and the
        /// result is still true.
        /// </summary>
        public bool ConexionPOSConfigurada()
        {
            if (string.IsNullOrEmpty(ServidorPOS)) { return false; }
            if (string.IsNullOrEmpty(EmpresaPOS)) { return false; }
            if (!SeguridadIntegradaPOS)
            {
                if (string.IsNullOrEmpty(UsuarioPOS)) { return false; }
                if (string.IsNullOrEmpty(ContrasenaPOS)) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Clears every POS field, so ConexionPOSConfigurada returns false afterwards.
        /// </summary>
        public void BorrarDatosPOS()
        {
            EmpresaPOS = null;
            ServidorPOS = null;
            PuertoPOS = null;
            SeguridadIntegradaPOS = false;
            UsuarioPOS = null;
            ContrasenaPOS = null;
        }
    }
}
