using System;

namespace ERP.Entities
{
    /// <summary>Row of table uvt of the ERP database (payroll schema), as the payroll procedures return it inside their result
    /// rows; 021 reads it there only, so it is not mapped in ERPContext.</summary>
    public partial class uvt
    {
        public int id { get; set; }
        public int año { get; set; }
        public decimal valor { get; set; }
    }
}
