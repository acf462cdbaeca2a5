namespace ERP.Entities
{
    /// <summary>Table retecodigo of the ERP database (payroll schema): a class and subclass of the withholding concepts (the codes conceptoretecod and limite use).</summary>
    public partial class retecodigo
    {
        public int id { get; set; }
        public int claseid { get; set; }
        public int? subclaseid { get; set; }
        public string nombre { get; set; }
    }
}
