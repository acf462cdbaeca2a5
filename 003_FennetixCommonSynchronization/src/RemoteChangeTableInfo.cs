/*
 * Pairs a table name with a long numeric value.
 */
namespace Fennetix.Common.Synchronization
{
    public class RemoteChangeTableInfo
    {
        public string tablename { get; set; }
        public long ndata { get; set; }
    }
}
