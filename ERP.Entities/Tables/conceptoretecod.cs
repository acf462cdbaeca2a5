using System;

namespace ERP.Entities
{
    /// <summary>Row of table conceptoretecod of the ERP database (payroll schema), as the payroll procedures return it inside their result
    /// rows; 021 reads it there only, so it is not mapped in ERPContext.</summary>
    public partial class conceptoretecod
    {
        public int id { get; set; }
        public string conceptonominaID { get; set; }
        public int claseid { get; set; }
        public int subclaseid { get; set; }
    }
}
