/*
 * Reads rows of 15 pipe-separated columns keyed by codigo, holding name, address, phone, credit
 * limit, price list, seller, zone, status, location, sale condition, identification type and a
 * sales discount.
 */
using System;
using FileHelpers;
using Fennetix.Common.DataIO.FileHelpersConverter;


namespace ERP.Integration.Vision
{
    [DelimitedRecord("|")]
 public class vision_tmpTerceros {
	[FieldTrim(TrimMode.Both)]
	public string codigo;

	[FieldTrim(TrimMode.Both)]
	public string nombre;

	[FieldTrim(TrimMode.Both)]
	public string direccion;

	[FieldTrim(TrimMode.Both)]
	public string telefono;

	/// <summary>
	/// The field is nullable, so an empty column yields null rather than zero, and the same holds
	/// for diasrotacion and dtoxventa.
	/// </summary>
	[FieldConverter(ConverterKind.Decimal)]
	public decimal? cupo;

	[FieldTrim(TrimMode.Both)]
	public string listprecioID;

	[FieldTrim(TrimMode.Both)]
	public string vendedorID;

	[FieldTrim(TrimMode.Both)]
	public string zonaID;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal? diasrotacion;

	/// <summary>
	/// Status and block reason are kept as plain trimmed text.
	/// </summary>
	[FieldTrim(TrimMode.Both)]
	public string estado;

	[FieldTrim(TrimMode.Both)]
	public string motivobloqueo;

	[FieldTrim(TrimMode.Both)]
	public string departamento;

	[FieldTrim(TrimMode.Both)]
	public string ciudad;

	[FieldTrim(TrimMode.Both)]
	public string condiventa;

	[FieldTrim(TrimMode.Both)]
	public string tipoidentificacion;

	[FieldConverter(ConverterKind.Decimal)]
	public decimal? dtoxventa;
}
}
