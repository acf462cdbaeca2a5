/*
 * Result row for a document: its number, type, date and anulado flag, plus the periodonomi and
 * tipodoc entities, which are null until assigned.
 */
namespace ERP.Entities.Results;

public partial class DocumentNominaInfoResult
{
    public bool anulado { get; set; }
    public string clasedoc { get; set; }
    public int documentID { get; set; }
    public DateTime fecha { get; set; }
    public string numero { get; set; }
    public string observac { get; set; }
    public periodonomi periodonomi { get; set; }
    public string subtipodoc { get; set; }
    public string tipo { get; set; }
    public tipodoc Tipodoc { get; set; }
}
