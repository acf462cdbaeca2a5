/*
 * Reads a group as a pipe-delimited pair, code then name, with surrounding spaces trimmed from
 * both.
 */
using FileHelpers;
using Fennetix.Common.DataIO.FileHelpersConverter;


namespace ERP.Integration.Vision
{
    [DelimitedRecord("|")]
 public class vision_grupo {
	[FieldTrim(TrimMode.Both)]
	public string codigo;

	[FieldTrim(TrimMode.Both)]
	public string nombre;
}
}
