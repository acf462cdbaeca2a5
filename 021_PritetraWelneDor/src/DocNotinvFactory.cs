using ERP.Entities;
using ERP.DAL.Repositories;
using System;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Factoery para crear la fixture necesaria para un documento de notas de inventario, para garantizar que
    /// siempre le llegue los parámetros necesarios
    /// </summary>
    public class DocNotinvFactory
    {
        #region Private Methods

        /// <summary>
        /// Asigna y ajusta propiedades en el documento entregado
        /// </summary>
        /// <param name="DocNotinv">documento tipo Notinv al que se le aplicará configuración necesaria para
        /// su funcionamiento</param>
        private static void ConfigureNotinv(DocNotinv docNotinv)
        {
            // Totals are recalculated whenever lines change on an inventory note.
            docNotinv.Totalizar = true;

            // Indica si la factura debe calcular el iva al consumo
            docNotinv.CalcIvaConsu = docNotinv.Documento.tipodoc.ivaconsumo;
            //En conteo se permite cantidad 0 en cualquier item sea nuevo o modificado, hubiera sido false si se calcula c0:=1
            docNotinv.PermiteCantidadCero = true;

            //25-Nov-2011: Cuando es nota es de consignacion a fabrica , entonces para calcular el costo se debe aplicar el factor del 
            //precio de la referencia Prese, para historia y promedio
            docNotinv.CalcularCostoPorFactorPres = true;
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Crea una nueva fixture del tipo Notinv a partir de un documento existente y la configura
        /// para ser usada inmediatamente
        /// </summary>
        /// <param name="UoW">repositorio de trabajo entidad con la transacción para realizar el proceso</param>
        /// <param name="doc">documento nuevo o existente sobre el que trabajará la fixture</param>
        /// <param name="delegateCreateUoW" type="System.Func<UnitOfWorkEF">delegado que creará un uow compatible
        /// con el carrito en caso de ser necesario y se trabaje en forma multi-transacción</param>
        /// <returns>DocNotinv configurado y listo para usar</returns>
        /// <exception cref = "Exception">Excepción si no se puede crear o configurar correctamente enla fixture
        /// </exception>
        public static DocNotinv Create(documento doc, UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            // The local alias points at the same entity; no copy is made.
            documento docent = doc;
            // The constructor takes the unit of work first here, unlike DocRecaudo and DocNomina.
            DocNotinv result = new DocNotinv(UoW, docent, delegateCreateUoW);
            // Configuration runs after construction, since it reads the document's tipodoc to set
            // the consumption tax flag.
            ConfigureNotinv(result);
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
        /// <returns>DocNotinv configurado y listo para usar</returns>
        /// <exception cref = "Exception">Excepción si no se puede crear o configurar correctamente enla fixture
        /// </exception>
        public static DocNotinv Create(UnitOfWorkEF UoW, string tipodocID, string machineName, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            // A new note is generated from the document type id for the current company;
            // machineName identifies the calling machine.
            DocNotinv result = new DocNotinv(UoW, tipodocID, machineName, delegateCreateUoW);
            // Same setup as the overload that takes an existing document, so both kinds of fixture
            // behave the same on totals, zero quantities and cost.
            ConfigureNotinv(result);
            return result;
        } 
        #endregion
    }
}
