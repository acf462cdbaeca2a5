/*
 * Round-trips typed rows through an in-memory workbook with ExcelFileManager. One instance writes
 * the list to a named sheet. A second instance reads the stream back into objects and fills a
 * dictionary with a problem for each cell that breaks a NotNull column attribute or a
 * DataAnnotations rule. The stream must be rewound to position 0 before each read. The second test
 * puts the header on row 3, checks that a defined name covers only the data cells, and reads the
 * same stream twice with one reader.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Fennetix.Common.DataIO.Excel;
using Fennetix.Common.DataIO.Excel.Attributes;

namespace Program.Tests;

// ExcelFileManager writes a list to a sheet and reads it back, reporting the rows that break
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
        // The writer is disposed before the stream is rewound, so the reader sees the finished
        // workbook.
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

        // Rows that fail validation are still returned with their values, so the quantity of 500
        // comes back unchanged.
        Assert.Equal(3, read.Count);
        Assert.Equal("A-01", read[0].Code);
        Assert.Equal(5, read[0].Qty);
        Assert.Equal(10.5m, read[0].Price);
        Assert.Equal(500, read[2].Qty);
        Assert.Equal(2.25m, read[2].Price);

        // Row 3 has no code (NotNull column A), row 4 a quantity outside [Range(1, 100)] (column B).
        Assert.Contains("A3.Code", problems.Keys);
        // Keys differ by rule: the NotNull problem is keyed by cell and property, while the
        // DataAnnotations one carries an Error.Cell prefix with the column and row.
        Assert.Contains("Error.CellBRow4.Qty", problems.Keys);
        Assert.Equal(2, problems.Count);
    }

    public class CodeRow
    {
        [Description("Código")]
        [ExcelFileIntegrationRangeName("Codigos")]
        public string Code { get; set; }

        [Description("Cantidad")]
        public int Qty { get; set; }
    }

    [Fact]
    public async Task HeaderBelowRowOneNamesTheDataRowsAndReadsTwice()
    {
        var rows = new List<CodeRow> { new() { Code = "A", Qty = 1 }, new() { Code = "B", Qty = 2 }, new() { Code = "C", Qty = 3 } };
        using var stream = new MemoryStream();
        // The third argument puts the header on row 3, and the reader below must be given the same
        // value.
        using (var writer = new ExcelFileManager(stream, "lista", 3))
        {
            writer.Write(rows);
        }

        // Header in row 3, so the three codes sit in A4:A6.
        stream.Position = 0;
        // ClosedXML opens the raw stream so the test can inspect the defined name directly.
        using (var book = new ClosedXML.Excel.XLWorkbook(stream))
        {
            var range = book.DefinedName("Codigos").Ranges.Single().RangeAddress;
            Assert.Equal((4, 6), (range.FirstAddress.RowNumber, range.LastAddress.RowNumber));
        }

        using var reader = new ExcelFileManager(stream, "lista", 3);
        // A second pass with the same reader must give the same rows and still no problems.
        for (int pass = 0; pass < 2; pass++)
        {
            stream.Position = 0;
            var problems = new Dictionary<string, string>();
            var read = await reader.Read<CodeRow>(problems);
            Assert.Empty(problems);
            Assert.Equal(new[] { "A:1", "B:2", "C:3" }, read.Select(r => $"{r.Code}:{r.Qty}"));
        }
    }
}
