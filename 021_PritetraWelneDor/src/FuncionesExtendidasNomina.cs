/*
 * Declares an empty class whose parameterless constructor does nothing, so an instance holds no
 * state.
 */
using ERP.Entities.DTO.Payroll;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;

namespace Pritetra.WelneDor
{
    public class FuncionesExtendidasNomina
    {
        
        public FuncionesExtendidasNomina()
        {
            
        }
        
    }
}
