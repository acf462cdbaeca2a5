/*
 * Reads inventory rows of 29 pipe-separated columns: item identity and stock balance, ten decimal
 * sale values, a tax rate code, bonus amounts with text expiry dates, discount limits, notes,
 * brand and a trailing column.
 */
using System;
using FileHelpers;
using Fennetix.Common.DataIO.FileHelpersConverter;


namespace ERP.Integration.Vision
{
    [DelimitedRecord("|")]
 public class vision_tmpInventario {
	[FieldTrim(TrimMode.Both)]
	public string codigo;

	[FieldTrim(TrimMode.Both)]
	public string sku;

	[FieldTrim(TrimMode.Both)]
	public string detalle;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal saldo;

	[FieldTrim(TrimMode.Both)]
	public string codbar;

	/// <summary>
	/// The ten price columns follow in order as columns 6 to 15, so a row must carry all ten before
	/// the tax code.
	/// </summary>
	[FieldConverter(ConverterKind.Decimal)]
	public decimal valorventa1;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal valorventa2;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal valorventa3;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal valorventa4;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal valorventa5;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal valorventa6;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal valorventa7;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal valorventa8;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal valorventa9;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal valorventa10;

	[FieldTrim(TrimMode.Both)]
	public string tarivaID;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal bonificacion1;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal bonificacion2;

	/// <summary>
	/// Expiry dates for the first two bonuses are kept as trimmed strings and are not parsed as
	/// dates.
	/// </summary>
	[FieldTrim(TrimMode.Both)]
	public string fvencimientoboni1;

	[FieldTrim(TrimMode.Both)]
	public string fvencimientoboni2;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal bonificacion3;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal porcebonificacion3;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal maxporcendtopermitido;

	[FieldTrim(TrimMode.Both)]
	public string observacion;

	[FieldTrim(TrimMode.Both)]
	public string fvenciobserva;

	/// <summary>
	/// Kept as trimmed text rather than converted to a boolean.
	/// </summary>
	[FieldTrim(TrimMode.Both)]
	public string permitemodprecio;

	[FieldTrim(TrimMode.Both)]
	public string marcaID;

	[FieldTrim(TrimMode.Both)]
	public string nommarca;

	/// <summary>
	/// This is the last of the 29 columns, and since no field is optional, FileHelpers rejects a
	/// line that has fewer columns.
	/// </summary>
	[FieldTrim(TrimMode.Both)]
	public string fill;
}
}
