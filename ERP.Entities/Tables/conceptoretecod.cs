using System;

namespace ERP.Entities
{
    /// <summary>Row of table conceptoretecod of the ERP database (payroll schema), mapped in ERPContext; the payroll
    /// repositories read it into their result rows.</summary>
    public partial class conceptoretecod
    {
        public int id { get; set; }
        public string conceptonominaID { get; set; }
        public int claseid { get; set; }
        public int subclaseid { get; set; }
    }
}
