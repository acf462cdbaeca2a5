/*
 * Result for a document with its revisado flag and three lists of lines. The lists are typed as
 * object and each is created empty, so readers must cast every element to the type they expect.
 */
namespace ERP.Entities.Results;

public partial class DocumentRevisedResult
{
    public string clasedoc { get; set; }
    public string estado { get; set; }
    public int id { get; set; }
    public List<object> Itarts { get; set; } = new List<object>();
    public List<object> Itcontabs { get; set; } = new List<object>();
    public List<object> Itfpagos { get; set; } = new List<object>();
    public string numero { get; set; }
    public bool revisado { get; set; }
    public string tipo { get; set; }
}
