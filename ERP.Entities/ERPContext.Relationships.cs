using Microsoft.EntityFrameworkCore;
using ERP.Entities;

namespace ERP.DAL.Core
{
    /// <summary>Payroll and commission relationships the 021 code walks (a concept's accounts, a rule's groups, a benefit entry's document).</summary>
    public partial class ERPContext
    {
        partial void OnModelCreatingPartial(ModelBuilder modelBuilder)
        {
            // A concept names its formula (and a formula knows its concepts); fixed and novelty items name their concept and period.
            modelBuilder.Entity<conceptonomina>().HasOne(e => e.formula).WithMany(e => e.conceptonominas).HasForeignKey(e => e.formulaID);
            modelBuilder.Entity<conceptofijo>().HasOne(e => e.conceptonomina).WithMany().HasForeignKey(e => e.conceptonominaID);
            modelBuilder.Entity<conceptonov>().HasOne(e => e.conceptonomina).WithMany().HasForeignKey(e => e.conceptonominaID);
            modelBuilder.Entity<conceptonov>().HasOne(e => e.periodonomi).WithMany().HasForeignKey(e => e.periodonomiID);
            modelBuilder.Entity<contrato>().HasOne(e => e.cargo).WithMany().HasForeignKey(e => e.cargoID);
            modelBuilder.Entity<ctasconceptonomi>().HasOne(e => e.conceptonomina).WithMany(e => e.ctasconceptonomis).HasForeignKey(e => e.conceptonominaID);
            // A commission rule names its seller group and its third-party group (both grupoter rows, whose members are tergrupo rows).
            modelBuilder.Entity<regla>().HasOne(e => e.grupovendedor).WithMany().HasForeignKey(e => e.grupovendID);
            modelBuilder.Entity<regla>().HasOne(e => e.grupoter).WithMany().HasForeignKey(e => e.grupoterID);
            modelBuilder.Entity<regla>().HasOne(e => e.tertransfer).WithMany().HasForeignKey(e => e.tertransferID);
            modelBuilder.Entity<itprestacionsocial>().HasOne(e => e.documento).WithMany().HasForeignKey(e => e.documentID);
            modelBuilder.Entity<grupoter>().HasMany(e => e.tergrupos).WithOne().HasForeignKey(e => e.grupoterID);
        }
    }
}
