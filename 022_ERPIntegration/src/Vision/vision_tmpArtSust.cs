/*
 * Reads article substitution rows of article code, substitute code, SKU, name and two decimal sale
 * values, pipe-separated in this order.
 */
using System;
using FileHelpers;
using Fennetix.Common.DataIO.FileHelpersConverter;


namespace ERP.Integration.Vision
{
    [DelimitedRecord("|")]
 public class vision_tmpArtSust {
	[FieldTrim(TrimMode.Both)]
	public string articuloID;

	[FieldTrim(TrimMode.Both)]
	public string sustitutoID;

	/// <summary>
	/// Parsed as Int16, so only SKU values from -32768 to 32767 fit.
	/// </summary>
	[FieldConverter(ConverterKind.Int16)]
	public short sku;

	[FieldTrim(TrimMode.Both)]
	public string nombre;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal valorventa1;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal valorventa2;
}
}
