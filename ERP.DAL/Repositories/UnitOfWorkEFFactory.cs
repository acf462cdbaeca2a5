using ERP.DAL.Core;

namespace ERP.DAL.Repositories
{
    /// <summary>Creates the unit of work of a context.</summary>
    public static class UnitOfWorkEFFactory
    {
        public static UnitOfWorkEF Create(ERPContext context)
        {
            ArgumentNullException.ThrowIfNull(context, nameof(context));
            return new UnitOfWorkEF(context);
        }
    }
}
