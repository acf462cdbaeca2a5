namespace ERP.Entities
{
    /// <summary>Column versionfila of table proceso (the queue's claim compares it).</summary>
    public partial class proceso
    {
        public byte[] versionfila { get; set; }
    }
}
