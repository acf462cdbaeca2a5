using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Fennetix.Common.DataIO.Excel;
using Fennetix.Common.DataIO.Excel.Attributes;

namespace Program.Tests;

// L1: ExcelFileManager writes a list to a sheet and reads it back, reporting the rows that break
// the column rules (NotNull) and the DTO's DataAnnotations.
public class LibExcelTests
{
    public class ArticleRow
    {
        [Description("Código")]
        [ExcelFileIntegrationNotNull]
        public string Code { get; set; }

        [Description("Cantidad")]
        [Range(1, 100)]
        public int Qty { get; set; }

        [Description("Precio")]
        public decimal Price { get; set; }
    }

    [Fact]
    public async Task WrittenSheetReadsBackWithValidationProblems()
    {
        var rows = new List<ArticleRow>
        {
            new() { Code = "A-01", Qty = 5, Price = 10.5m },
            new() { Code = null, Qty = 3, Price = 1m },
            new() { Code = "C-03", Qty = 500, Price = 2.25m },
        };
        using var stream = new MemoryStream();
        using (var writer = new ExcelFileManager(stream, "articulos"))
        {
            writer.Write(rows);
        }

        stream.Position = 0;
        var problems = new Dictionary<string, string>();
        List<ArticleRow> read;
        using (var reader = new ExcelFileManager(stream, "articulos"))
        {
            read = await reader.Read<ArticleRow>(problems);
        }

        Assert.Equal(3, read.Count);
        Assert.Equal("A-01", read[0].Code);
        Assert.Equal(5, read[0].Qty);
        Assert.Equal(10.5m, read[0].Price);
        Assert.Equal(500, read[2].Qty);
        Assert.Equal(2.25m, read[2].Price);

        // Row 3 has no code (NotNull column A), row 4 a quantity outside [Range(1, 100)] (column B).
        Assert.Contains("A3.Code", problems.Keys);
        Assert.Contains("Error.CellBRow4.Qty", problems.Keys);
        Assert.Equal(2, problems.Count);
    }
}
