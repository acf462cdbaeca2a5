namespace ERP.Entities
{
    public partial class documento
    {
        /// <summary>CUFE: the unique code of an electronic invoice once the tax authority accepted it (null until sent).</summary>
        public string cufe { get; set; }
    }
}
