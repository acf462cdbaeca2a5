using System.Security.Cryptography;
using System.Text;

namespace ERP.Core
{
    /// <summary>
    /// Cifra y descifra valores de configuración (por ejemplo la clave SQL de una integración guardada
    /// en los parámetros especiales) con TripleDES y la clave que pasa quien llama.
    /// Formato: clave TripleDES de dos claves = MD5 de la clave en UTF-8 (K1 K2 K1); modo ECB, relleno PKCS7;
    /// el texto en UTF-8 y el resultado en Base64.
    /// </summary>
    public static class EncriptadorTripleDES
    {
        public static string EncriptarTexto(string clave, string texto)
        {
            if (texto == null) return null;
            using var tdes = Crear(clave);
            byte[] datos = Encoding.UTF8.GetBytes(texto);
            return Convert.ToBase64String(tdes.EncryptEcb(datos, PaddingMode.PKCS7));
        }

        /// <exception cref="CryptographicException">El texto no fue cifrado con esta clave.</exception>
        /// <exception cref="FormatException">El texto no está en Base64.</exception>
        public static string DesencriptarTexto(string clave, string textoCifrado)
        {
            if (textoCifrado == null) return null;
            using var tdes = Crear(clave);
            byte[] datos = Convert.FromBase64String(textoCifrado);
            return Encoding.UTF8.GetString(tdes.DecryptEcb(datos, PaddingMode.PKCS7));
        }

        private static TripleDES Crear(string clave)
        {
            if (string.IsNullOrEmpty(clave)) throw new ArgumentException("Se requiere la clave de cifrado.", nameof(clave));
            var tdes = TripleDES.Create();
            // Two-key TripleDES (K1, K2, K1) written as a 24-byte key.
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(clave));
            byte[] key = new byte[24];
            Buffer.BlockCopy(hash, 0, key, 0, 16);
            Buffer.BlockCopy(hash, 0, key, 16, 8);
            tdes.Key = key;
            return tdes;
        }
    }
}
