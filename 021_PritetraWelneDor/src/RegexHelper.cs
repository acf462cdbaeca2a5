/*
 * Holds the regular expressions used for formula text. One identifies words that start with a
 * letter or ñ, followed by letters, digits, ñ or underscore. Others check signed and unsigned
 * integers and decimals. Each pattern has a static Regex, compiled with IgnoreCase, that is built
 * on first access and reused afterwards. ReemplazarPalabra builds a fresh, case-sensitive Regex
 * for the given word on every call.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Pritetra.WelneDor
{
    public sealed class RegexHelper
    {
        /// <summary>
        /// Unanchored, so it matches inside longer text; PalabraCompleta adds ^ and $ to require
        /// the whole string.
        /// </summary>
        public const string Palabra = "[A-Za-zñ][A-Za-z0-9ñ_]*";
        public const string PalabraCompleta = "^[A-Za-zñ][A-Za-z0-9ñ_]*$";
        private static Regex _palabraCompletaRex;

        /// <summary>
        /// \b limits matches to whole words: in "2x+abc" only "abc" matches, since x follows a
        /// digit.
        /// </summary>
        public const string PalabraAislada = @"\b[A-Za-zñ][A-Za-z0-9ñ_]*\b";
        private static Regex _PalabraAislada;

        /// <summary>
        /// Optional + or - followed by digits only, e.g. "-42" matches and "4.2" does not.
        /// </summary>
        public const string NumeroEnteroConSignoCompleto = @"^(?:\+|-)?\d+$";
        private static Regex _NumeroEnteroConSignoCompleto;

        public const string NumeroEnteroCompleto = @"^\d+$";
        private static Regex _NumeroEnteroCompleto;

        /// <summary>
        /// Digits are required on both sides of the point: "1.5" matches, while "1." and ".5" do
        /// not.
        /// </summary>
        public const string NumeroDecimalCompleto = @"^(?:\+|-)?\d+\.\d+$";
        private static Regex _NumeroDecimalCompleto;

        public static Regex PalabraCompletaRex
        {
            get
            {
                if (_palabraCompletaRex == null)
                {
                    // Built on first access and returned unchanged afterwards.
                    _palabraCompletaRex = new Regex(PalabraCompleta,RegexOptions.Compiled | RegexOptions.IgnoreCase);
                }
                return _palabraCompletaRex;
            }
        }

        public static Regex PalabraAisladaRex
        {
            get
            {
                if(_PalabraAislada==null)
                { 
                    _PalabraAislada = new Regex(PalabraAislada,RegexOptions.Compiled | RegexOptions.IgnoreCase);
                }
                return _PalabraAislada;
            }
        }
        public static Regex GetPalabraAisladaRegex(string palabra)
        {
            // Unlike the cached expressions, this one is neither compiled nor case-insensitive;
            // palabra is inserted as pattern text.
            return new Regex(string.Concat(@"\b",palabra,@"\b"));
        }

        public static Object ReemplazarPalabra(string from, string palabra, string reemplazo)
        {
            return GetPalabraAisladaRegex(palabra).Replace(from, reemplazo);
        }

        public static Regex NumeroEnteroConSignoCompletoRex
        {
            get
            {
                if (_NumeroEnteroConSignoCompleto == null)
                {
                    _NumeroEnteroConSignoCompleto = new Regex(NumeroEnteroConSignoCompleto, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                }
                return _NumeroEnteroConSignoCompleto;
            }
        }

        public static Regex NumeroEnteroCompletoRex
        {
            get
            {
                if (_NumeroEnteroCompleto == null)
                {
                    _NumeroEnteroCompleto = new Regex(NumeroEnteroCompleto, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                }
                return _NumeroEnteroCompleto;
            }
        }

        public static Regex NumeroDecimalCompletoRex
        {
            get
            {
                if (_NumeroDecimalCompleto == null)
                {
                    _NumeroDecimalCompleto = new Regex(NumeroDecimalCompleto, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                }
                return _NumeroDecimalCompleto;
            }
        }
    }
}
