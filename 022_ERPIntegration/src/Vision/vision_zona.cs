/*
 * Reads a zone as two trimmed, pipe-separated columns, code then name.
 */
using FileHelpers;
using Fennetix.Common.DataIO.FileHelpersConverter;


namespace ERP.Integration.Vision
{
    [DelimitedRecord("|")]
 public class vision_zona {
	[FieldTrim(TrimMode.Both)]
	public string codigo;

	[FieldTrim(TrimMode.Both)]
	public string nombre;
}
}
