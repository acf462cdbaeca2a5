/*
 * Holds a unit of work, a factory for new ones, and lists of exogenous tax results, and writes
 * ExogenaDIANmov_Results to a file through TaxManagerIntegrationManager.
 */
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.MVVM;
using System;
using System.Collections.Generic;
using System.IO;

namespace Pritetra.WelneDor.ViewModels
{
    public class TaxFormatgoManagerViewModel: ViewModelBase
    {
        public readonly UnitOfWorkEF UoWEF;
        public Func<UnitOfWorkEF> CreateUoW;
        public List<ERP.Entities.Results.ExogenaDIANmov_Result> ExogenaDIANmov_Results;
        public List<ERP.Core.ExportImportData.TaxReports.Colombia.ExogenousInformation.Format2276Excel>
        RegistrosInformeTaxFormat;

        public List<ERP.Core.Exceptions.ValidationException> MessageValidationsRoutes
        {
            get; set;
        }



        public TaxFormatgoManagerViewModel(UnitOfWorkEF UoWEF, Func<UnitOfWorkEF> createUoW)
        {
            this.UoWEF = UoWEF;
            this.CreateUoW = createUoW;


            MessageValidationsRoutes = new System.Collections.Generic.List<ERP.Core.Exceptions.ValidationException>();
        }





        /// <summary>
        /// FileMode.Create overwrites an existing file. ExogenaDIANmov_Results must be filled by
        /// the caller beforehand, because nothing in this class assigns it.
        /// </summary>
        public void ExportTaxFormatToExcel(string pathFileName)
        {
            using (FileStream fileStream = new FileStream(pathFileName, FileMode.Create))
            {
                var intMngr = new ERP.Core.IntegrationIO.TaxManagerIntegrationManager(UoWEF, CreateUoW);

                intMngr.ExportFromTaxFormatResults(fileStream, ExogenaDIANmov_Results);
            }
        }
    }
}
