namespace ERP.Entities
{
    public partial class tipodoc
    {
        /// <summary>Technical key of the electronic-invoicing resolution of the document type (empty when it has none).</summary>
        public string resolclaveelectro { get; set; }
    }
}
