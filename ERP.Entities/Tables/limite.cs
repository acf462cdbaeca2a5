namespace ERP.Entities
{
    /// <summary>Table limite of the ERP database (payroll schema): a withholding limit of a year for a class and/or subclass of the withholding concepts.</summary>
    public partial class limite
    {
        public int id { get; set; }
        public int año { get; set; }
        public int? claseid { get; set; }
        public int? subclaseid { get; set; }
        public decimal valor { get; set; }
    }
}
