using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Accounting;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.DTO.Sales.Prices;
using ERP.Entities.Results;
using ERP.Entities.Results.Article;
using ERP.Entities.Results.CEDI;
using ERP.Entities.Results.CRM;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Integration.Vision;
using ERP.Entities.Results.Inventory;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;
using ERP.Entities.Results.Sales.Route;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    public partial class ConceptoNovRepositoryEF : QueryRepositoryEF
    {
        public ConceptoNovRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The payroll novelties (table conceptonov, ordered by id), each with its concept (conceptonomina) and
        /// period (periodonomi) loaded, the class of its concept (claseconceptonomina), the employee of its contract
        /// (empleadoID: contrato.terceroID), the related document's voided flag, data area, third party and total
        /// (anuladodocrela, areadatosdocrelaID, tercerodocrelaID, vrtotaldocrela: documento row docrelaID; false, 0,
        /// null, null when there is none) and the concepts that depend on its concept (ConceptosDependientes: the
        /// conceptonomina rows of the codes listed in conceptonomina.conceptosdependientes, separated by commas or
        /// semicolons; null when it lists none).
        /// Each filter applies only when given: <paramref name="terceroID"/> keeps the novelties of that employee's
        /// contracts; <paramref name="idperiodonomi"/> those of that payroll period; <paramref name="fechainicio"/>
        /// and <paramref name="fechafin"/> (named after the period's columns, and passed by the callers as the
        /// period's own dates) keep the novelties whose period starts on or after fechainicio and ends on or before
        /// fechafin; the novelty's own dates (fechadesde/fechahasta) are not filtered on, as no caller implies a rule
        /// for them. <paramref name="soloPrestamos"/> true keeps the loan novelties only (concept class Prestamos or
        /// PrestamosPorCuotas), of any period; false or null keeps every class.
        /// </summary>
        public List<ConceptoNovDTO> GetConceptosNovDTO(string terceroID = null, int? idperiodonomi = null, DateTime? fechainicio = null, DateTime? fechafin = null, bool? soloPrestamos = null)
        {
            IQueryable<conceptonov> novedades = DC.conceptonov.AsNoTracking();
            if (idperiodonomi != null)
                novedades = novedades.Where(n => n.periodonomiID == idperiodonomi);
            if (fechainicio != null)
                novedades = novedades.Where(n => n.periodonomi.fechainicio >= fechainicio);
            if (fechafin != null)
                novedades = novedades.Where(n => n.periodonomi.fechafin <= fechafin);
            if (soloPrestamos == true)
            {
                var clasesPrestamo = new[] { ERP.Constants.ClaseConceptoNomina.Prestamos.Codigo, ERP.Constants.ClaseConceptoNomina.PrestamosPorCuotas.Codigo };
                novedades = novedades.Where(n => clasesPrestamo.Contains(n.conceptonomina.clase));
            }

            var query = from n in novedades
                        join ct in DC.contrato on n.contratoID equals ct.id into contratos
                        from ct in contratos.DefaultIfEmpty()
                        join d in DC.documento on n.docrelaID equals (int?)d.id into docs
                        from d in docs.DefaultIfEmpty()
                        select new
                        {
                            n,
                            n.conceptonomina,
                            n.periodonomi,
                            empleadoID = ct.terceroID,
                            anuladodocrela = (bool?)d.anulado,
                            areadatosdocrelaID = d.areadatosID,
                            tercerodocrelaID = d.terceroID,
                            vrtotaldocrela = (decimal?)d.vrtotal
                        };
            if (terceroID != null)
                query = query.Where(r => r.empleadoID == terceroID);
            var rows = query.OrderBy(r => r.n.id).ToList();

            var codigos = rows.Where(r => r.conceptonomina != null).SelectMany(r => ConceptoNominaRepositoryEF.CodigosDependientes(r.conceptonomina.conceptosdependientes)).Distinct().ToList();
            var dependientes = codigos.Count == 0 ? new List<conceptonomina>() : DC.conceptonomina.AsNoTracking().Where(c => codigos.Contains(c.codigo)).ToList();

            return rows.Select(r =>
            {
                r.n.conceptonomina = r.conceptonomina;
                r.n.periodonomi = r.periodonomi;
                var codigosDep = ConceptoNominaRepositoryEF.CodigosDependientes(r.conceptonomina?.conceptosdependientes).ToList();
                return new ConceptoNovDTO
                {
                    conceptonov = r.n,
                    claseconceptonomina = r.conceptonomina?.clase,
                    empleadoID = r.empleadoID,
                    docrelaID = r.n.docrelaID ?? 0,
                    anuladodocrela = r.anuladodocrela ?? false,
                    areadatosdocrelaID = r.areadatosdocrelaID ?? 0,
                    tercerodocrelaID = r.tercerodocrelaID,
                    vrtotaldocrela = r.vrtotaldocrela,
                    ConceptosDependientes = codigosDep.Count == 0 ? null
                        : codigosDep.Select(cod => dependientes.FirstOrDefault(c => c.codigo == cod)).Where(c => c != null).ToList()
                };
            }).ToList();
        }
    }
}
