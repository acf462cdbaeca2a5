/*
 * Static helpers that delete rows from dbo.logpreciopendiente by document, by article, by price,
 * or for all deferred entries. Each runs straight against the database through the unit of work's
 * context, not at SaveChanges, and returns the number of rows deleted.
 */
using ERP.DAL.Repositories;
using Microsoft.EntityFrameworkCore;


namespace Pritetra.WelneDor.Precios
{
    public class UtilLogPrecios
    {
        public static int EliminarLogPrecioPendiente(UnitOfWorkEF UoW, int DocumentID)
        {            
            // The {0} placeholder is sent as a database parameter rather than spliced into the SQL
            // text.
            return UoW.DC.
                Database.ExecuteSqlRaw("Delete From dbo.logpreciopendiente WHERE documentID = {0}  ", DocumentID);            
        }

        /// <summary>
        /// Removes the pending logs for every price of the article by joining logpreciopendiente to
        /// precio on precioid.
        /// </summary>
        public static int EliminarLogPrecioPendiente(UnitOfWorkEF UoW, string articuloID)
        {            
            return UoW.DC.
                Database.ExecuteSqlRaw("Delete From dbo.logpreciopendiente From logpreciopendiente INNER JOIN dbo.precio on precio.id = logpreciopendiente.precioid WHERE precio.articuloID = {0}  ", articuloID);            
        }

        public static int EliminarLogPrecioPendientePrecioID(UnitOfWorkEF UoW, int precioID)
        {            
            return UoW.DC.
                Database.ExecuteSqlRaw("Delete From dbo.logpreciopendiente WHERE logpreciopendiente.precioid = {0} ", precioID);            
        }

        public static int EliminarLogPrecioPendienteAplazado(UnitOfWorkEF UoW)
        {            
            return UoW.DC.
                Database.ExecuteSqlRaw("DELETE FROM dbo.logpreciopendiente WHERE aplazado=1");            
        }
    }
}
