/*
 * Base for services that work on one ERPContext supplied from outside. The constructor wraps that
 * context in a UnitOfWorkEF and builds the CreateUoW factory, which opens a fresh context on the
 * same connection string each time it is called. Dispose releases the context and the unit of work
 * once; from construction on, this class owns them.
 */
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using Microsoft.EntityFrameworkCore;
using System;
using System.Net.Http.Headers;

namespace ERP.Services.Base
{
    /// <summary>
    /// Servicios que son basados en la utilización de <see cref="UnitOfWorkEF">UnitOfWorkEF</see> y operan directamente con la capa de datos
    /// </summary>
    public class EFBasedService : ServiceBase, IDisposable
    {
        public Func<UnitOfWorkEF> CreateUoW;

        #region Dipose
        public ERPContext OC { get; set; }

        //Esta propiedad es para todo lo que se cree con UOW y dependa de ese contexto
        public UnitOfWorkEF UOW { get; set; }

        public EFBasedService(ERPContext OC)

        {
            //Desde afuera se establece el OC
            this.OC = OC;
            this.UOW = new UnitOfWorkEF(OC);

            //Se crea la referencia que instancia del UoW del nuevo OC
            string connectionString = OC.Database.GetDbConnection().ConnectionString;
            // The lambda captures only the connection string, not OC. Units of work it creates
            // stay usable after this service is disposed, and Dispose here never releases them.
            CreateUoW = () =>
            {
                var OC = DCUtil.CrearOC(connectionString, false, false);
                var uow = UnitOfWorkEFFactory.Create(OC);
                return uow;
            };
        }

        #region Dispose Pattern
        protected virtual void Dispose(bool disposing)
        {
            // The flag turns repeated Dispose calls into no-ops. The fields are nulled even when
            // disposing is false.
            if (!disposedValue)
            {
                if (disposing)
                {
                    OC?.Dispose();
                    UOW?.Dispose();
                }
                OC = null;
                UOW = null;
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            // No cambie este código. Coloque el código de limpieza en el método "Dispose(bool disposing)".
            Dispose(true);
        }

        #region IDisposable Support

        private bool disposedValue = false; // Para detectar llamadas redundantes

        #endregion IDisposable Support

        #endregion Dispose Pattern

        #endregion Dipose
    }
}
