using Microsoft.EntityFrameworkCore;
using ERP.Entities;

namespace ERP.DAL.Core
{
    /// <summary>Recurring-billing schedule tables (configurations and their dated schedules).</summary>
    public partial class ERPContext
    {
        public virtual DbSet<favrecurrconfigprogramacion> favrecurrconfigprogramacion { get; set; }
        public virtual DbSet<favrecurrprogramacion> favrecurrprogramacion { get; set; }
    }
}
