using Microsoft.EntityFrameworkCore;
using ERP.Entities;

namespace ERP.DAL.Core
{
    /// <summary>Payroll relationships whose inverse collections the payroll code walks (021 ImpuNomina loads a concept's accounts).</summary>
    public partial class ERPContext
    {
        partial void OnModelCreatingPartial(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<ctasconceptonomi>().HasOne(e => e.conceptonomina).WithMany(e => e.ctasconceptonomis).HasForeignKey(e => e.conceptonominaID);
        }
    }
}
