/*
 * Gives a list of DatosEmpresa its own named type, with List's behaviour unchanged.
 */
using System.Collections.Generic;

namespace Pritetra.WelneDor
{
    public class ColeccionDatosEmpresa : List<DatosEmpresa>
    {
    }
}
