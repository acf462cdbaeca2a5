namespace ERP.Entities
{
    public partial class pediprovdet
    {
        /// <summary>A detached copy of the supplier-order line with the same column values (for a split per warehouse).</summary>
        public pediprovdet Clone() => (pediprovdet)MemberwiseClone();
    }
}
