/*
 * Builds a sales document for point-of-sale testing. The constructor stores the context and builds
 * a unit of work from it. CreatePOSTest passes that unit of work to the document factory, along
 * with the test document type and its consecutive number.
 */
using System.Linq;
using System.Threading.Tasks;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Sales;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor.Funciones.AAGeneral
{
    public class PosTestGenerator
    {
        public ERPContext DC { get; set; }

        public ERP.DAL.Repositories.UnitOfWorkEF UoWEF { get; set; }

        public PosTestGenerator(ERPContext DC)
        {
            this.DC = DC;
            this.UoWEF = ERP.DAL.Repositories.UnitOfWorkEFFactory.Create(DC);
        }

        public async Task CreatePOSTest()
        {
            string tipdocTestID = "FPTY"; // aqui se define el tipdoc para pruebas

            // Single throws unless exactly one document type has this code.
            var tipdocTest = DC.tipodoc.Single(t => t.codigo == tipdocTestID);
            // The number is the type's consec left-padded with zeros to ten characters, so 42
            // becomes "0000000042".
            SalesDocument doc = SalesDocumentFactory.Create(new documento { tipo = tipdocTestID, numero = tipdocTest.consec.ToString().PadLeft(10, '0') }, UoWEF, ERPApplication.Current.DelegateCreateNewUnitOfworkWithERPContext, DC.IsLocalPOS);
            doc.SetCliente("222222222");
            doc.SetVendedor("900618398");
            doc.SetListPrecioDoc("005");
        }
    }
}
