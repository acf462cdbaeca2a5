/*
 * Encrypts and decrypts with Rijndael, either on raw bytes with a caller-supplied key and IV, or
 * on text with a password. The text methods derive a 32-byte key and a 16-byte IV from the
 * password with PasswordDeriveBytes and the same constant salt. They then call the byte overloads,
 * encoding the plain text as UTF-16 (Encoding.Unicode) and carrying the cipher text as Base64.
 * Encrypt and Decrypt must derive in the same order and with the same salt, or the keys won't
 * match. Both text methods return an empty string instead of throwing when any step fails.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace Pritetra.WelneDor
{
    public class CriptoBPMCOHelper
    {
        /// <summary>
        /// Feeds the cipher bytes through a decrypting CryptoStream that writes into memory. Key
        /// and IV must have lengths Rijndael accepts, here 32 and 16 bytes from the text overload.
        /// </summary>
        public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms,
            alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            // Closing flushes the final block and strips the padding; calling ToArray before Close
            // would lose the last block.
            cs.Close();
            return ms.ToArray();
        }

        public static string Decrypt(string cipherText, string Password)
        {
            string pPlano = "";
            try
            {
                // Spaces are turned back into '+' because Base64 text that has passed through a
                // URL query string can arrive with '+' decoded as a space.
                byte[] cipherBytes =
                Convert.FromBase64String(cipherText.Replace(" ", "+"));
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password,
                System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));
                // GetBytes continues from where the previous call stopped, so the key is the first
                // 32 derived bytes and the IV the next 16; swapping the two calls would give
                // different values.
                byte[] decryptedData = Decrypt(cipherBytes,
                pdb.GetBytes(32), pdb.GetBytes(16));
                // Must match the Encoding.Unicode used in Encrypt, or the recovered text is
                // garbled.
                pPlano = System.Text.Encoding.Unicode.GetString(decryptedData);
            }
            catch (Exception) { }
            // Stays empty when the input isn't valid Base64 or the password is wrong (a padding
            // failure).
            return pPlano;
        }
        public static string Encrypt(string clearText, string Password)
        {
            string EncryptedData = "";
            try
            {
                byte[] clearBytes =
                  System.Text.Encoding.Unicode.GetBytes(clearText);
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password,
                    System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));
                // Uses the same derivation order as Decrypt, so a password gives the same key and
                // IV on both sides.
                EncryptedData = Convert.ToBase64String(Encrypt(clearBytes,
                         pdb.GetBytes(32), pdb.GetBytes(16)));
            }
            catch (Exception) { }
            return EncryptedData;
        }
        /// <summary>
        /// Mirror of the byte Decrypt: writes the clear bytes through an encrypting stream, and
        /// Close adds the final padded block before ToArray.
        /// </summary>
        public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms,
            alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            cs.Close();
            return ms.ToArray();
        }
    }
}
