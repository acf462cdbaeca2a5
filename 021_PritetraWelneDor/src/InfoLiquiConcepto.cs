/*
 * Plain property holders with no behaviour. InfoLiquiConcepto bundles a concept result, a
 * contract, the employee fund list, a novelty concept with optional start and end dates, and a
 * Cada count, Base amount, Id and Nota. InfoLiquiConceptoAjusteMensual pairs a concept id and
 * optional contract with nullable historical value and base amounts.
 */
using ERP.Entities;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.Results.Payroll;
using ERP.Utilities;
using System;
using System.Collections.Generic;

namespace Pritetra.WelneDor
{
    public class InfoLiquiConcepto
    {
        public ConceptonominaResult ConceptoNomiDTO { get; set; }
        public ContratoDTO ContratoDTO { get; set; }
        public List<FondoEmpleadoDTO> FondosEmpleadosTodoDTO { get; set; }
        public ConceptoNovDTO ConcepNovDTO { get; set; }
        public DateTime? FechaIniNov { get; set; }
        public DateTime? FechaFinNov { get; set; }
        public int Cada { get; set; }
        public decimal Base { get; set; }
        public int Id { get; set; }
        public string Nota { get; set; }
    }

    public class InfoLiquiConceptoAjusteMensual
    {
        public string conceptoID { get; set; }
        public decimal? _valorhisto { get; set; }
        public decimal? _basehist { get; set; }
        public int? contratoID { get; set; }
    }
}
