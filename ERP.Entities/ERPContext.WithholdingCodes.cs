using Microsoft.EntityFrameworkCore;
using ERP.Entities;

namespace ERP.DAL.Core
{
    // Withholding tables of the payroll that ERP.DAL reads with LINQ (limits, the employees' withholding procedure, the
    // withholding codes, the least withholding); each is keyed by its id column.
    public partial class ERPContext
    {
        public virtual DbSet<limite> limite { get; set; }
        public virtual DbSet<retepoliticaaplica> retepoliticaaplica { get; set; }
        public virtual DbSet<retecodigo> retecodigo { get; set; }
        public virtual DbSet<retencionminima> retencionminima { get; set; }
    }
}
