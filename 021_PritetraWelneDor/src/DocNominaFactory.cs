using ERP.Entities;
using ERP.DAL.Repositories;
using System;
using ERP.Core;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Factoery para crear la fixture necesaria para un documento de Nomina, para garantizar que
    /// siempre le llegue los parámetros necesarios
    /// </summary>
    public class DocNominaFactory
    {
        /// <summary>
        /// Crea una nueva fixture del tipo DocNomina a partir de un documento existente y la configura
        /// para ser usada inmediatamente
        /// </summary>
        /// <param name="UoW">repositorio de trabajo entidad con la transacción para realizar el proceso</param>
        /// <param name="doc">documento nuevo o existente sobre el que trabajará la fixture</param>
        /// <param name="delegateCreateUoW" type="System.Func<UnitOfWorkEF>delegado que creará un uow compatible
        /// con el carrito en caso de ser necesario y se trabaje en forma multi-transacción</param>
        /// <param name="PeriodoID">id del periodo si el doc es nuevo para que cargue en si todo lo necesario</param>
        /// <returns>DocNotinv configurado y listo para usar</returns>
        /// <exception cref = "Exception">Excepción si no se puede crear o configurar correctamente enla fixture
        /// </exception>
        public static DocNomina Create(documento doc, UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, int? periodonomiID = null)
        {
            // The document and unit of work are passed in the order the DocNomina constructor
            // expects, which differs from the other factories.
            DocNomina result = new DocNomina(doc, UoW, delegateCreateUoW);

            // Only a new document loads the period and its employees; an existing one keeps what
            // it already holds, and periodonomiID is ignored.
            if (result.IsNewDocument)
            {
                //se cargan periodo funcionario
                result.SetPeriodoNomi(periodonomiID.Value);
            }

            // Settings are read through the same unit of work so they share its transaction.
            ERP.Core.PayRollSettings payRollSettings = new PayRollSettings(UoW);
            // Settings are assigned before CargarEntornoNomina so that loading the payroll
            // environment can rely on them.
            result.PayRollSettings = payRollSettings;
            result.CargarEntornoNomina();

            return result;
        }
    }
}
