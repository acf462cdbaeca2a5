/*
 * Round-trips one sample invoice three ways: through JSON with GZip in between, through XML with
 * the default namespaces left out, and through the clone helper. The sample holds non-ASCII text,
 * a decimal, a date and a list. Each path is therefore checked for encoding, precision and
 * collection handling.
 */
using Fennetix.Common.Serialization;

namespace Program.Tests;

// JSON and GZip (004), XML and clone (007).
public class LibSerializationTests
{
    public class Invoice
    {
        public string Number { get; set; }
        public DateTime Date { get; set; }
        public decimal Total { get; set; }
        public List<string> Lines { get; set; } = new();
    }

    /// <summary>
    /// Each call returns a new instance, so no test sees changes made by another.
    /// </summary>
    private static Invoice Sample() => new()
    {
        Number = "FV-1001",
        Date = new DateTime(2024, 3, 15),
        Total = 1234.56m,
        Lines = { "Café", "Azúcar" },
    };

    [Fact]
    public void JsonRoundTripThroughGZip()
    {
        var json = JsonSerialization.Serialize(Sample());
        var back = JsonSerialization.Deserialize<Invoice>(GZipCompression.DecompressAsString(GZipCompression.Compress(json)));

        Assert.Equal("FV-1001", back.Number);
        Assert.Equal(1234.56m, back.Total);
        Assert.Equal(new DateTime(2024, 3, 15), back.Date);
        Assert.Equal(new[] { "Café", "Azúcar" }, back.Lines);
        // GetTokenAsString reads a single top-level property by name straight from the JSON
        // string.
        Assert.Equal("FV-1001", JsonSerialization.GetTokenAsString(json, "Number"));
    }

    [Fact]
    public void XmlRoundTripWithoutDefaultNamespaces()
    {
        var xml = XmlSerialization.Serialize(Sample(), excludeDefaultNamespaces: true);
        Assert.DoesNotContain("xmlns:xsi", xml);

        var back = XmlSerialization.Deserialize<Invoice>(xml);
        Assert.Equal("FV-1001", back.Number);
        Assert.Equal(1234.56m, back.Total);
        Assert.Equal(new[] { "Café", "Azúcar" }, back.Lines);
    }

    [Fact]
    public void CloneCopiesSimplePropertiesOnly()
    {
        var origin = Sample();
        // Total is excluded, so the clone leaves it at the decimal default of 0.
        var clone = CloneHelper.Clone(origin, excludedProperties: new[] { "Total" });

        Assert.NotSame(origin, clone);
        Assert.Equal("FV-1001", clone.Number);
        Assert.Equal(origin.Date, clone.Date);
        Assert.Equal(0m, clone.Total);
        // A list is not a simple type, so the clone keeps its own (empty) list.
        Assert.Empty(clone.Lines);
    }
}
