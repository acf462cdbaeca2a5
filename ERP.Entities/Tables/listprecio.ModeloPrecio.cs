namespace ERP.Entities
{
    public partial class listprecio
    {
        /// <summary>The pricing model that generates this list's prices (null: prices are kept by hand).</summary>
        public int? modeloprecioID { get; set; }
    }
}
