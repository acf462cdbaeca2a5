/*
 * Compresses text or bytes into GZip format and restores them, using only in-memory streams. The
 * string overloads encode their input as UTF-8 and forward to the byte-array methods. The
 * string-returning variants decode the resulting bytes as UTF-8.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Fennetix.Common.Serialization
{
    public class GZipCompression
    {
        public static byte[] Compress(string data)
        {
            return Compress(Encoding.UTF8.GetBytes(data));
        }

        public static byte[] Compress(byte[] data)
        {
            var uncompressedDataStream = data;
            byte[] compressedData = null;
            using var compressedDataStream = new MemoryStream();
            // The GZip stream closes at the end of this block, before ToArray runs, so the last
            // compressed data and the GZip trailer are flushed into the buffer.
            // MemoryStream.ToArray still works after the stream has been disposed.
            using (var gZipStream = new GZipStream(compressedDataStream, CompressionMode.Compress))
            {
                using var stream = new MemoryStream(uncompressedDataStream);
                stream.CopyTo(gZipStream);
            }
            compressedData = compressedDataStream.ToArray();
            return compressedData;
        }

        public static string CompressAsString(string data)
        {
            return CompressAsString(Encoding.UTF8.GetBytes(data));
        }

        public static string CompressAsString(byte[] data)
        {
            var compressedData = Compress(data);
            return Encoding.UTF8.GetString(compressedData, 0, compressedData.Length);
        }

        public static byte[]? Decompress(byte[] data)
        {
            var compressedDataStream = data;
            byte[]? decompressedData = null;
            using (var zipDataStream = new MemoryStream(compressedDataStream))
            {
                using var gZipStream = new GZipStream(zipDataStream, CompressionMode.Decompress);
                using var outputStream = new MemoryStream();
                // Reads until the end of the GZip data. Input that is not valid GZip makes this
                // copy throw InvalidDataException.
                gZipStream.CopyTo(outputStream);
                decompressedData = outputStream.ToArray();
            }
            return decompressedData;
        }

        public static string DecompressAsString(byte[] data)
        {
            var decompressedData = Decompress(data);
            return Encoding.UTF8.GetString(decompressedData, 0, decompressedData.Length);
        }

    }
}
