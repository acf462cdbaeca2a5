using System;

namespace ERP.Entities
{
    /// <summary>Table histosalario of the ERP database (payroll schema): a contract's basic salary (and non-salary benefit)
    /// from fechadesde to fechahasta.</summary>
    public partial class histosalario
    {
        public int id { get; set; }
        public int contratoID { get; set; }
        public DateTime fechadesde { get; set; }
        public DateTime fechahasta { get; set; }
        public decimal salariobasico { get; set; }
        public decimal beneficionosalarial { get; set; }
    }
}
