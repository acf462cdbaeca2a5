using System;

namespace ERP.Entities
{
    /// <summary>Row of table resulcomi of the ERP database (payroll schema), as the payroll procedures return it inside their result
    /// rows; 021 reads it there only, so it is not mapped in ERPContext.</summary>
    public partial class resulcomi
    {
        public int id { get; set; }
        public string terceroID { get; set; }
        public DateTime fechaini { get; set; }
        public DateTime fechafin { get; set; }
        public decimal vrcomision { get; set; }
    }
}
