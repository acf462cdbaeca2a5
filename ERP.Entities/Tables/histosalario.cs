using System;

namespace ERP.Entities
{
    /// <summary>Row of table histosalario of the ERP database (payroll schema), as the payroll procedures return it inside their result
    /// rows; 021 reads it there only, so it is not mapped in ERPContext.</summary>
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
