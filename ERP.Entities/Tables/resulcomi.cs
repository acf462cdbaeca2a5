using System;

namespace ERP.Entities
{
    /// <summary>Table resulcomi of the ERP database (payroll schema): the commission a third party earned from fechaini
    /// to fechafin.</summary>
    public partial class resulcomi
    {
        public int id { get; set; }
        public string terceroID { get; set; }
        public DateTime fechaini { get; set; }
        public DateTime fechafin { get; set; }
        public decimal vrcomision { get; set; }
    }
}
