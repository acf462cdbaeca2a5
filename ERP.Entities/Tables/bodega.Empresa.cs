namespace ERP.Entities
{
    public partial class bodega
    {
        /// <summary>The company (empresa) the warehouse belongs to: 021 ProcessDocument re-costs a line's article in its warehouse's company.</summary>
        public int empresaID { get; set; }
    }
}
