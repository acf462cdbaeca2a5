using System;

namespace ERP.Entities
{
    /// <summary>Row of table reteporcefijo of the ERP database (payroll schema), mapped in ERPContext; the payroll
    /// repositories read it into their result rows.</summary>
    public partial class reteporcefijo
    {
        public int id { get; set; }
        public decimal vrdesde { get; set; }
        public decimal? vrhasta { get; set; }
        public decimal tasa { get; set; }
        public decimal deduccion { get; set; }
        public decimal adicion { get; set; }
    }
}
