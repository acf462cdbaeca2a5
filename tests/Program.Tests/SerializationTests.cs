/*
 * Checks that text compressed with GZip decompresses back to the identical string.
 */
using Fennetix.Common.Serialization;

namespace Program.Tests;

public class SerializationTests
{
    [Fact]
    public void GZipRoundTrip()
    {
        var text = "hola mundo hola mundo hola mundo";
        Assert.Equal(text, GZipCompression.DecompressAsString(GZipCompression.Compress(text)));
    }
}
