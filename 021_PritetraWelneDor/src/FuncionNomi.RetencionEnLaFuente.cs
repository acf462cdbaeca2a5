/*
 * Returns a suggested withholding amount for one contract's payroll period. The policy is the
 * payroll-wide setting unless the contract's third party has its own policy entry. Policy 1 is
 * computed over the year bounds of the period start, and every other policy gives zero.
 */
using Fennetix.Common.Core.Extensions;
using ERP.Constants;
using ERP.Entities.Comboboxes;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;
using ERP.Entities.Results.TercerosEmpresas.Clientes;
using ERP.Entities.Views.Payroll.Causaciones;
using ERP.Entities.Views.TercerosEmpresas.TercerosGenerales;
using ERP.Sales.Utilities.Constants;
using ERP.Sales.Utilities.Helpers;
using System;
using System.Linq;

namespace Pritetra.WelneDor
{
    public partial class FuncionNomi
    {

        //Funcion para calcular la retencion en la fuente para un empleado

        public static decimal FnRetencionEnLaFuente(DatosFNomi info)
        {
            DateTime fechaPrimera = info.periodonomiDTO.fechainicio.FechaPrimerDiaDelAño();
            DateTime fechaultima = info.periodonomiDTO.fechainicio.FechaUltimoDiaDelAño();

            decimal reteSugerida = default(decimal);

            // Value throws if the payroll setting is empty, even when an employee policy would
            // override it.
            int politica = info.PayRollSettings.PoliticaAplicacionReteFteEmpleados.Value;

            // If several entries match, the one with the latest start date wins.
            RetePoliticaAplicaResult politicaEmpleado = info.retepoliticaaplicaDTO.Where(r => r.terceroID == info.ContratoDTO.TerceroID).OrderByDescending(r => r.fechainicio).FirstOrDefault();

            if (politicaEmpleado != null)
            {
                politica = politicaEmpleado.procedimiento;
            }

            switch (politica)
            {
                case 1:
                    reteSugerida = Convert.ToDecimal(RetencionEnLaFuenteProcedimiento1(info, fechaPrimera, fechaultima, 1));
                    break;

                case 2:
                    reteSugerida = default(decimal);
                    break;

                // Unknown policies keep the initial zero.
                default:
                    break;
            }

            return reteSugerida;
        }
    }
}
