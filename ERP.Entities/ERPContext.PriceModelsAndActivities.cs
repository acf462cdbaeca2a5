using Microsoft.EntityFrameworkCore;
using ERP.Entities;

namespace ERP.DAL.Core
{
    /// <summary>Price-model tables the price generation reads (models and the articles they apply to), the CRM activities and the application versions of the licence resources.</summary>
    public partial class ERPContext
    {
        public virtual DbSet<actividad> actividad { get; set; }
        public virtual DbSet<modeloprecio> modeloprecio { get; set; }
        public virtual DbSet<artsmodelopre> artsmodelopre { get; set; }
        public virtual DbSet<licrecursoversionaplicacion> licrecursoversionaplicacion { get; set; }
    }
}
