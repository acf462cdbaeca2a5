/*
 * Acts as a process-wide access point that creates database contexts, units of work, SQL
 * connections and a few view models and documents. The single instance is null until Initialize
 * runs, and the protected constructor keeps other code from creating its own. Contexts are built
 * with lazy loading switched on and a longer command timeout. The view-model, document and
 * current-period helpers use the running application's current user connection and its delegate
 * for new units of work.
 */
using System;
using System.Linq;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Core;
using ERP.DAL;
using Microsoft.Data.SqlClient;
using Pritetra.WelneDor.ViewModels;
using Fennetix.Common.Core.Extensions;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor
{
   public class ERPLocator
    {
        private static ERPLocator _Current;
        /// <summary>
        /// Returns null until Initialize has been called; each Initialize call replaces the
        /// instance.
        /// </summary>
        public static ERPLocator Current
        {
            get
            {
                return _Current;
            }
        }
        protected ERPLocator()
        {
            
        }

        public static void Initialize()
        {
            _Current = new ERPLocator();
        }

        public ERPContext CreateERPContext(string NameOrConnectionstring,bool isModelOffilinePOS = false)
        {
            // The same flag is passed to context creation and also set on the change tracker, so
            // lazy loading is enabled whatever the factory does.
            bool enableLazyLoading = true;
                
            ERPContext DC = DCUtil.CrearOC(NameOrConnectionstring, enableLazyLoading, isModelOffilinePOS);
            // Allows commands up to 120 seconds before they time out.
            DC.Database.SetCommandTimeout(120);
            DC.ChangeTracker.LazyLoadingEnabled = enableLazyLoading;
            return DC;
        }

        public UnitOfWorkEF CreateUnitOfWork(ERPContext DC)
        {
            return UnitOfWorkEFFactory.Create(DC);
        }
        public SqlConnection GetSQLConnection(string server, string port, string database, string userId, string password)
        {
            return SQLUtil.GetSQLConnection(server, port, database, userId, password);
        }

        public SqlConnection GetSQLConnection(string sqlConnectionString)
        {
            return SQLUtil.GetSQLConnection(sqlConnectionString);
        }

        public SqlConnectionStringBuilder CrearSBPOS(cajapos caja)
        {
            return SQLUtil.CrearSqlCStringBuilder(caja.servidor, caja.empresabd, caja.usuario, caja.contrasena);
        }

        public DateTime GetCurrentPeriodEnterprise()
        {
            // Opens a new context on the current user's connection string rather than reusing one.
            ERPContext OC = CreateERPContext(ERPApplication.Current.CurrentUserSqlConnectionString);
            DateTime periodo = new DateTime();

            var resultPeriodo = OC.empresa.Where(e => e.id == OC.CurrentTransactionEnterpriseID)
                .Select(e => new
                {
                    ano = e.periodo.ano,
                    mes = e.periodo.mes
                })
                .FirstOrDefault();

            // Uses the company's configured period; without one, falls back to the first day of
            // today's month.
            if (resultPeriodo != null)
            {
                periodo = new DateTime(resultPeriodo.ano, resultPeriodo.mes, 1);
            }
            else
            {
                periodo = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, 1);
            }

            // The first day of the chosen month goes through FechaUltimoDia before it is returned.
            return periodo.FechaUltimoDia();
        }
        /// <summary>
        /// Devuelve un ViewModel VerificaDocsViewModel nuevo con UnitOfWork nuevo y ERPContext nuevo.
        /// </summary>
        /// <returns></returns>
        public VerificaDocsViewModel GetNewVerificaDocsViewModel(UnitOfWorkEF UoWEF = null)
        {
            // When no unit of work is given, a new context and unit of work are created, which the
            // returned view model then owns.
            UoWEF = UoWEF ?? ERPApplication.Current.CreateNewUnitOfwork(ERPApplication.Current.CreateNewERPContext());
            var DC = UoWEF.DC;
            VerificaDocsViewModel vm = new VerificaDocsViewModel(UoWEF, ERPApplication.Current.DelegateCreateNewUnitOfworkWithERPContext)
            {
                EnterpriseSettings = new EnterpriseSettings(UoWEF)
                ,
                SpecialSettings = new SpecialCompanySettings(UoWEF)
            };

            // Copies the distribution mode from the settings just loaded, so EnterpriseSettings
            // must be assigned first.
            vm.ModalidadDistrib = vm.EnterpriseSettings.ModalDistribucion.Value;
            return vm;
        }

        public DocNotinv FabricaDocNotaInven(documento doc, UnitOfWorkEF UoW)
        {
            // Passes the application's delegate so the document can create its own units of work
            // later.
            return DocNotinvFactory.Create(doc, UoW, ERPApplication.Current.DelegateCreateNewUnitOfworkWithERPContext);
        }
    }

}
