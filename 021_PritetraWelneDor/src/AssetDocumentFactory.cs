using ERP.Entities;
using ERP.DAL.Repositories;
using System;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Factoery para crear la fixture necesaria para un documento de AF, para garantizar que
    /// siempre le llegue los parámetros necesarios
    /// </summary>
    public class AssetDocumentFactory
    {
        #region Private Methods

        /// <summary>
        /// Asigna y ajusta propiedades en el documento entregado
        /// </summary>
        /// <param name="AssetDocument">documento tipo asset al que se le aplicará configuración necesaria para
        /// su funcionamiento</param>
        private static void ConfigureAssetDocument(AssetDocument assetDocument)
        {
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Crea una nueva fixture del tipo AssetDocument a partir de un documento existente y la configura
        /// para ser usada inmediatamente
        /// </summary>
        /// <param name="UoW">repositorio de trabajo entidad con la transacción para realizar el proceso</param>
        /// <param name="doc">documento nuevo o existente sobre el que trabajará la fixture</param>
        /// <param name="delegateCreateUoW" type="System.Func<UnitOfWorkEF">delegado que creará un uow compatible
        /// con el carrito en caso de ser necesario y se trabaje en forma multi-transacción</param>
        /// <returns>AssetDocument configurado y listo para usar</returns>
        /// <exception cref = "Exception">Excepción si no se puede crear o configurar correctamente enla fixture
        /// </exception>
        public static AssetDocument Create(UnitOfWorkEF UoW, documento doc, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            // Builds the fixture over an existing or new documento within the given unit of work;
            // the delegate is kept for the case where a separate unit of work compatible with the
            // cart has to be created.
            AssetDocument result = new AssetDocument(UoW, doc, delegateCreateUoW);
            // Configuration runs after construction so every fixture leaves the factory through
            // the same setup path, even though that step currently sets nothing.
            ConfigureAssetDocument(result);
            // The caller owns the returned fixture and the unit of work it was built on.
            return result;
        }

        /// <summary>
        /// Crea una nueva fixture del tipo AssetDocument a partir de un tipodoc y hace todo lo necesario
        /// para generar un nuevo documento y lo configura 
        /// para ser usada inmediatamente
        /// </summary>
        /// <param name="UoW">repositorio de trabajo entidad con la transacción para realizar el proceso</param>
        /// <param name="tipodocID">id de un tipo de documento con los datos requeridos para CREAR 
        /// un  nuevo documento al estilo del tipo dcoumento en la empresa actual</param>
        /// <param name="machineName">maquina local de donde se llamó el método</param>
        /// <param name="delegateCreateUoW">delegado que creará un uow compatible
        /// con el carrito en caso de ser necesario y se trabaje en forma multi-transacción</param>
        /// <returns>AssetDocument configurado y listo para usar</returns>
        /// <exception cref = "Exception">Excepción si no se puede crear o configurar correctamente enla fixture
        /// </exception>
        public static AssetDocument Create(UnitOfWorkEF UoW, string tipodocID, string machineName, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            // Here the constructor itself generates a new document from the document type id for
            // the current company, recording machineName as the calling machine.
            AssetDocument result = new AssetDocument(UoW, tipodocID, machineName, delegateCreateUoW);
            // Applies the same setup as the overload that takes a document, so both entry points
            // yield identically configured fixtures.
            ConfigureAssetDocument(result);
            return result;
        } 
        #endregion
    }
}
