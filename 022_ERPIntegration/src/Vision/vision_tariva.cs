/*
 * Reads a tax rate row of three trimmed text columns followed by a decimal percentage, all
 * separated by pipes.
 */
using System;
using FileHelpers;
using Fennetix.Common.DataIO.FileHelpersConverter;


namespace ERP.Integration.Vision
{
    [DelimitedRecord("|")]
 public class vision_tariva {
	[FieldTrim(TrimMode.Both)]
	public string clase;

	[FieldTrim(TrimMode.Both)]
	public string tipo;

	[FieldTrim(TrimMode.Both)]
	public string nombre;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal porcentaje;
}
}
