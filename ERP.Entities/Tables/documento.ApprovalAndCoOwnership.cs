namespace ERP.Entities
{
    public partial class documento
    {
        /// <summary>Message that asks for a commercial approval of the order (an order carrying one is not approved automatically).</summary>
        public string msjreqaprobcomer { get; set; }

        /// <summary>Co-ownership (copropiedad) the invoice bills, set by the mass billing of co-ownership contracts.</summary>
        public int? copropiedadID { get; set; }
    }
}
