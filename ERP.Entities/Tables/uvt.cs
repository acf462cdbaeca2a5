using System;

namespace ERP.Entities
{
    /// <summary>Row of table uvt of the ERP database (payroll schema), mapped in ERPContext; the payroll
    /// repositories read it into their result rows.</summary>
    public partial class uvt
    {
        public int id { get; set; }
        public int año { get; set; }
        public decimal valor { get; set; }
    }
}
