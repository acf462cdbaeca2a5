/*
 * Reads the employees' fund memberships from fondoempleado without tracking, keeps those still in
 * force from an optional date, and returns them as FondoEmpleadoDTO rows carrying the fund's name.
 */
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
    public partial class FondoEmpleadoRepositoryEF : RepositoryEF<fondoempleado>
    {
        public FondoEmpleadoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The employees' fund memberships (health, pension ...) in force on or after the date (all when null), with
        /// the fund's name; FechaIniContrato is left for the caller.
        /// </summary>
        public List<FondoEmpleadoDTO> GetFondosempleadoDTO(DateTime? fechaInicioCalculo)
        {
            // A null date keeps every membership; otherwise a membership is kept when its fhasta
            // falls on or after the date, so one ending on that very day still counts. The fund's
            // name is read through tercerofondo inside the projection, so the database query does
            // that join.
            return DC.fondoempleado.AsNoTracking()
                .Where(f => fechaInicioCalculo == null || f.fhasta >= fechaInicioCalculo)
                .Select(f => new FondoEmpleadoDTO { terceroID = f.terceroID, tipo = f.tipo, fondoID = f.fondoID, nomfondo = f.tercerofondo.nombre, fhasta = f.fhasta })
                .ToList();
        }
    }
}
