using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    /// <summary>Repository of the cheques received and issued.</summary>
    public partial class ChequeRepositoryEF : RepositoryEF<cheque>
    {
        public ChequeRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Moves the cheque to the state (EstadosCheque code), with the document, return reason,
        /// note and date of the change when the table has those columns. Saved with the unit of work.
        /// </summary>
        public void CambiarEstado(cheque cheque, string estadochequeID, int documentoID = 0, string causaldevID = null,
            string observacion = null, DateTime? fecha = null)
        {
            if (cheque == null)
                return;
            var entry = DC.Entry(cheque);
            if (entry.State == EntityState.Detached)
                DbSet.Attach(cheque);
            SetIfMapped(entry, estadochequeID, "estadochequeID", "estadocheque", "estado");
            if (documentoID != 0)
                SetIfMapped(entry, documentoID, "documentoestadoID", "documentID");
            if (causaldevID != null)
                SetIfMapped(entry, causaldevID, "chequecausaldevID", "causaldevID");
            if (observacion != null)
                SetIfMapped(entry, observacion, "observacion", "observac");
            SetIfMapped(entry, fecha ?? DateTime.Now, "fechaestado");
        }

        private static void SetIfMapped(Microsoft.EntityFrameworkCore.ChangeTracking.EntityEntry<cheque> entry, object value, params string[] names)
        {
            foreach (string name in names)
            {
                var property = entry.Metadata.FindProperty(name);
                if (property != null)
                {
                    entry.Property(name).CurrentValue = value;
                    return;
                }
            }
        }
    }
}
