/*
 * Copies taxonomy reference data, fetched through ModeloLicencias, into the database via the unit
 * of work. YaExisteTaxonomias reports whether any component rows are already stored.
 * ImportarTaxonomias fetches components, xbrlc records and taxonomies, stages all of them, links
 * each taxonomy to its component object, then persists everything in one bulk save.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Pritetra.WelneDor.ServiciosW;

namespace Pritetra.WelneDor
{
    public class GestorTaxonomias
    {
        private ERPContext OC;
        private UnitOfWorkEF UoW;

        public GestorTaxonomias(UnitOfWorkEF UoW)
        {
            this.UoW = UoW;
            this.OC = UoW.DC;
        }

        public bool YaExisteTaxonomias()
        {
            return UoW.NiifTaxoComponenteRepo.Count(null) > 0;
        }

        public async Task ImportarTaxonomias()
        {
            var cli = new ModeloLicencias();
            var taxocomponentesList = await cli.GetComponentes();
            var xbrlcList = await cli.GetXbrlc();
            var taxonomiaList = await cli.GetTaxonomia();


            //Agregar componentes
            foreach (var comp in taxocomponentesList)
            {
                UoW.NiifTaxoComponenteRepo.Add(comp);
            }


            // Agregar xbrlc
            foreach (var x in xbrlcList)
            {
                UoW.NiifXBRLcRepo.Add(x);
            }


            // Asociar la taxonomia a un componente
            foreach (var taxo in taxonomiaList)
            {
                // Single throws unless exactly one fetched component has this taxocomponenteID, so
                // a dangling or duplicated reference aborts the import before anything is saved.
                niiftaxocomponente compAsociado = taxocomponentesList.Single(t => t.id == taxo.taxocomponenteID);
                // Points at the component instance staged above, so the link is to that staged
                // object.
                taxo.niiftaxocomponente = compAsociado;
                OC.niiftaxonomia.Add(taxo);
            }

            try
            {
                // Nothing is written before this call, so a failure in any fetch or lookup above
                // leaves the database untouched.
                await UoW.BulkSaveChangesAsync(false);

            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
