using Microsoft.EntityFrameworkCore;
using ERP.Entities;

namespace ERP.DAL.Core
{
    // Payroll tables that ERP.DAL reads with LINQ: the contracts' salary history (histosalario) and the sellers'
    // commission results (resulcomi); each is keyed by its id column.
    public partial class ERPContext
    {
        public virtual DbSet<histosalario> histosalario { get; set; }
        public virtual DbSet<resulcomi> resulcomi { get; set; }
    }
}
