/*
 * Describes one pipe-delimited line of article relation data; FileHelpers fills the fields in
 * declaration order, so reordering them changes which column each one reads.
 */
using System;
using FileHelpers;
using Fennetix.Common.DataIO.FileHelpersConverter;


namespace ERP.Integration.Vision
{
    [DelimitedRecord("|")]
 public class vision_articulorelacion {
	[FieldTrim(TrimMode.Both)]
	public string articuloCodigo2_1ID;

	[FieldTrim(TrimMode.Both)]
	public string articuloCodigo2_2ID;

	[FieldTrim(TrimMode.Both)]
	public string articulo2ID;

	[FieldTrim(TrimMode.Both)]
	public string detalle;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal valorventa1;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal valorventa2;
}
}
