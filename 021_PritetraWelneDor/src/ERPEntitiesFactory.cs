/*
 * Builds ERPContext instances from a name or connection string. Each creation overwrites
 * GlobalVariablesTemp.ConnectionString with the context's resolved connection string. Create is a
 * blocking wrapper around CreateAsync.
 */
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Core;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Threading.Tasks;

namespace Pritetra.WelneDor
{
    public class ERPEntitiesFactory
    {
        public static async Task<ERPContext> CreateAsync(string NameOrConnectionstring, bool IsFirtsInstance = false)
        {         
            ERPContext OC = DCUtil.CrearOC(NameOrConnectionstring, false, false);
            //Guardar la cadena de conexión
            GlobalVariablesTemp.ConnectionString = OC.Database.GetDbConnection().ConnectionString;  
                                                                                                               
            // When set, a query reads the first empresa id and discards it, so the context has
            // made one database round trip before it is returned.
            if (IsFirtsInstance)
            {
                await Task.Run(async () =>
                {                   
                        await OC.empresa.Select(emp => emp.id).FirstOrDefaultAsync();                  
                });
            }           

            return OC;
        }

        public static ERPContext Create(string NameOrConnectionstring)
        {           
            // Runs CreateAsync on the thread pool and blocks. IsFirtsInstance stays false, and any
            // failure surfaces from Wait as an AggregateException.
            var task = Task.Run(async () => { return await CreateAsync(NameOrConnectionstring); });
            task.Wait();
            return task.Result;
        }
    }
}
