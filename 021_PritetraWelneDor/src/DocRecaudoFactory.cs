using ERP.Entities;
using ERP.DAL.Repositories;
using System;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Factoery para crear la fixture necesaria para un documento de recaudo, para garantizar que
    /// siempre le llegue los parámetros necesarios
    /// </summary>
    public class DocRecaudoFactory
    {
        #region Private Methods

        /// <summary>
        /// Asigna y ajusta propiedades en el documento entregado
        /// </summary>
        /// <param name="DocRecaudo">documento tipo Notinv al que se le aplicará configuración necesaria para
        /// su funcionamiento</param>
        private static void ConfigureNotinv(DocRecaudo docRecaudo)
        {
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Crea una nueva fixture del tipo Notinv a partir de un documento existente y la configura
        /// para ser usada inmediatamente
        /// </summary>
        /// <param name="UoW">repositorio de trabajo entidad con la transacción para realizar el proceso</param>
        /// <param name="doc">documento nuevo o existente sobre el que trabajará la fixture</param>
        /// <param name="delegateCreateUoW" type="System.Func<UnitOfWorkEF>delegado que creará un uow compatible
        /// con el carrito en caso de ser necesario y se trabaje en forma multi-transacción</param>
        /// <returns>DocNotinv configurado y listo para usar</returns>
        /// <exception cref = "Exception">Excepción si no se puede crear o configurar correctamente enla fixture
        /// </exception>
        public static DocRecaudo Create(documento doc, UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            // Builds the collection fixture over an existing or new documento; the delegate covers
            // work that needs a second, cart-compatible unit of work.
            DocRecaudo result = new DocRecaudo(doc, UoW, delegateCreateUoW);
            // The shared configuration step is applied to collections too, though it currently
            // sets nothing.
            ConfigureNotinv(result);
            // The caller owns the fixture and the unit of work passed in.
            return result;
        }

        /// <summary>
        /// Crea una nueva fixture del tipo Notinv a partir de un tipodoc y hace todo lo necesario
        /// para generar un nuevo documento y lo configura 
        /// para ser usada inmediatamente
        /// </summary>
        /// <param name="UoW">repositorio de trabajo entidad con la transacción para realizar el proceso</param>
        /// <param name="tipodocID">id de un tipo de documento con los datos requeridos para CREAR 
        /// un  nuevo documento al estilo del tipo dcoumento en la empresa actual</param>
        /// <param name="machineName">maquina local de donde se llamó el método</param>
        /// <param name="delegateCreateUoW">delegado que creará un uow compatible
        /// con el carrito en caso de ser necesario y se trabaje en forma multi-transacción</param>
        /// <returns>DocRecaudo configurado y listo para usar</returns>
        /// <exception cref = "Exception">Excepción si no se puede crear o configurar correctamente enla fixture
        /// </exception>
        public static DocRecaudo Create(UnitOfWorkEF UoW, string tipodocID, string machineName, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            // Generates a new collection document from the type id for the current company,
            // recording machineName as the origin machine.
            DocRecaudo result = new DocRecaudo(UoW, tipodocID, machineName, delegateCreateUoW);
            // Same setup path as the overload that takes a document, so both produce equally
            // configured fixtures.
            ConfigureNotinv(result);
            return result;
        } 
        #endregion
    }
}
