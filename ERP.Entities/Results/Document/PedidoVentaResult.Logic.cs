namespace ERP.Entities.Results.Document;

public partial class PedidoVentaResult
{
    /// <summary>
    /// For a group of repeated documents read by the consecutive query: the ids of the group
    /// (<see cref="DocumentIDs"/>, separated by commas) except the first one.
    /// </summary>
    public IEnumerable<int> DocumentIDsExceptTop1
    {
        get
        {
            if (string.IsNullOrWhiteSpace(DocumentIDs))
                return Enumerable.Empty<int>();
            return DocumentIDs.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => int.Parse(s.Trim()))
                .Skip(1)
                .ToList();
        }
    }
}
