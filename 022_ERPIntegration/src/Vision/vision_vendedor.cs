/*
 * Reads seller rows of three trimmed, pipe-separated columns, identifier, name and clave, all kept
 * as plain text.
 */
using FileHelpers;
using Fennetix.Common.DataIO.FileHelpersConverter;


namespace ERP.Integration.Vision
{
    [DelimitedRecord("|")]
 public class vision_vendedor {
	[FieldTrim(TrimMode.Both)]
	public string vendedorID;

	[FieldTrim(TrimMode.Both)]
	public string nombre;

	[FieldTrim(TrimMode.Both)]
	public string clave;
}
}
