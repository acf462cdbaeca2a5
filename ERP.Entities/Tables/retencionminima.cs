namespace ERP.Entities
{
    /// <summary>Table retencionminima of the ERP database (payroll schema): the least withholding of a year.</summary>
    public partial class retencionminima
    {
        public int id { get; set; }
        public int año { get; set; }
        public decimal valor { get; set; }
    }
}
