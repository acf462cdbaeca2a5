using System;

namespace ERP.Entities
{
    /// <summary>Row of table reteporcefijo of the ERP database (payroll schema), as the payroll procedures return it inside their result
    /// rows; 021 reads it there only, so it is not mapped in ERPContext.</summary>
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
