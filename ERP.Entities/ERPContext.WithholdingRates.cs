using Microsoft.EntityFrameworkCore;
using ERP.Entities;

namespace ERP.DAL.Core
{
    // Withholding tables of the payroll that ERP.DAL reads with LINQ (UVT values, the fixed-rate brackets, the
    // concepts of each withholding code, the employees' monthly deductions); each is keyed by its id column.
    public partial class ERPContext
    {
        public virtual DbSet<uvt> uvt { get; set; }
        public virtual DbSet<reteporcefijo> reteporcefijo { get; set; }
        public virtual DbSet<conceptoretecod> conceptoretecod { get; set; }
        public virtual DbSet<retededucmensual> retededucmensual { get; set; }
    }
}
