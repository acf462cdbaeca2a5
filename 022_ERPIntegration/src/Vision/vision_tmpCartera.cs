/*
 * Reads receivable portfolio rows of customer, document number, dates, totals, seller and four
 * early-payment day and discount pairs, one pipe-separated column per field in declaration order.
 */
using System;
using FileHelpers;
using Fennetix.Common.DataIO.FileHelpersConverter;


namespace ERP.Integration.Vision
{
    [DelimitedRecord("|")]
 public class vision_tmpCartera {

	[FieldTrim(TrimMode.Both)]
	public string clienteID;

	[FieldTrim(TrimMode.Both)]
	public string numero;

	/// <summary>
	/// Both dates stay as trimmed text, and nothing here parses or checks their format.
	/// </summary>
	[FieldTrim(TrimMode.Both)]
	public string fecha;

	[FieldTrim(TrimMode.Both)]
	public string fechaven;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal vrtotal;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal vrsubtotal;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal vriva;

	[FieldTrim(TrimMode.Both)]
	public string vendedorID;

	[FieldTrim(TrimMode.Both)]
	public string nomvendedor;

	/// <summary>
	/// Days and discount values alternate, so the four pairs fill columns 10 to 17 of the 17-column
	/// row.
	/// </summary>
	[FieldConverter(ConverterKind.Decimal)]
	public decimal dias1sipagaAntesDe;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal vrDto1sipagaAntesDe;

	public decimal dias2sipagaAntesDe;
	[FieldConverter(ConverterKind.Decimal)]
	public decimal vrDto2sipagaAntesDe;

	public decimal dias3sipagaAntesDe;
	[FieldConverter(ConverterKind.Decimal)]
	public decimal vrDto3sipagaAntesDe;

	public decimal dias4sipagaAntesDe;
	[FieldConverter(ConverterKind.Decimal)]
	public decimal vrDto4sipagaAntesDe;
}
}
