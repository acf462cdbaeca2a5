/*
 * Row shape holding two decimal amounts, their name strings and pcumplimiento for each vendedorID.
 */
namespace ERP.Entities.Mobile.Results;

public partial class objvenresultado_Result
{
    public int id { get; set; }
    public string nombrecumplido { get; set; }
    public string nombreobjetivo { get; set; }
    /// <summary>
    /// pcumplimiento is a string, not a decimal, so it is not computed from vrcumplido and
    /// vrobjetivo here.
    /// </summary>
    public string pcumplimiento { get; set; }
    public string tipomedida { get; set; }
    public string vendedorID { get; set; }
    public decimal vrcumplido { get; set; }
    public decimal vrobjetivo { get; set; }
}
