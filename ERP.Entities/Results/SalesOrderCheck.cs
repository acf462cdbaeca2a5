/*
 * Pairs a document ID with its VersionFila bytes.
 */
namespace ERP.Entities.Results;

public partial class SalesOrderCheck
{
    public int DocumentID { get; set; }
    /// <summary>
    /// Compare these arrays with SequenceEqual, since == only compares references.
    /// </summary>
    public byte[] VersionFila { get; set; }
}
