using System;

namespace ERP.Entities
{
    /// <summary>Row of table retededucmensual of the ERP database (payroll schema), mapped in ERPContext; the payroll
    /// repositories read it into their result rows.</summary>
    public partial class retededucmensual
    {
        public int id { get; set; }
        public string terceroID { get; set; }
        public int clase { get; set; }
        public int subclase { get; set; }
        public DateTime fechaini { get; set; }
        public DateTime fechafin { get; set; }
        public decimal valor { get; set; }
    }
}
