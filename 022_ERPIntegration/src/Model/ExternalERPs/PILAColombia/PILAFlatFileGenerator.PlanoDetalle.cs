/*
 * Builds the detail rows of the PILA contributions flat file and renders them as text.
 * GetDatosParaPlanoAportes loads the period's payroll data, fills a list with regular rows and
 * then novelty rows, and numbers them. GetTextPlanoDetalle writes the PlanoDetalle rows out with a
 * FileHelpers engine.
 */
using ERP.Entities.Results.Payroll.PILAColombia;
using ERP.Integration.Dtos.PILAColombia;
using FileHelpers;
using System.Collections.Generic;
using System.Linq;
using ERP.Integration.Core;
using ERP.BussinesEntities;
using ERP.Entities.Results.Payroll.Compact;

namespace ERP.Integration.Model.ExternalERPs.PILAColombia
{
    public partial class PILAFlatFileGenerator
    {
        private string GetTextPlanoDetalle()
        {
            // Returns null instead of text when cancellation has been requested.
            if (IsCancelRequest())
                return null;

            List<Plano_nomiaportes_detalles> l = new List<Plano_nomiaportes_detalles>();
            foreach (var item in PlanoDetalle)
            {
                l.Add(item);
            }
            // The engine lays out each row from the FileHelpers record attributes on
            // Plano_nomiaportes_detalles.
            return new FileHelperEngine<Plano_nomiaportes_detalles>().WriteString(l);
        }

        /// <summary>
        /// Any periodicity code other than the monthly one is loaded as fortnightly.
        /// </summary>
        public List<Plano_nomiaportes_detalles> GetDatosParaPlanoAportes(string periodicidadNomina)
        {
            //PERIODICIDAD MENSUAL
            if (periodicidadNomina == Constants.PeriocidadNominax.Mensual.Codigo)
                CargarDatosParaElPlanoMensual(Perini, Perfin, Comprobantes);
            //PERIODICIDAD QUINCENAL
            else CargarDatosParaElPlanoQuincenal(Perini, Perfin, Comprobantes);

            // Both passes append to this list. The first pass covers every record and gets the
            // salary novelties; the second covers only the EsNovedad records, as novelty rows.
            var l = new List<Plano_nomiaportes_detalles>();
            // Both calls below receive 0 for contador.
            contador = 0;

            //PROCESO PARA REGISTROS DE DETALLE
            ProcesoGenerarPlano(false, PlanoDetalleResumido, DatosParaElPlano.ToList(), l, DatosParaElPlanoNovedadesSalariales,
                Perini, Perfin, NomCiudad, ExoneradoSENA_SALUD_ICBF, CodigoARL, contador, periodicidadNomina);

            //PROCESO PARA REGISTROS DE NOVEDADES
            ProcesoGenerarPlano(true, PlanoDetalleResumido, DatosParaElPlano.Where(t => t.EsNovedad).ToList(), l, null,
                Perini, Perfin, NomCiudad, ExoneradoSENA_SALUD_ICBF, CodigoARL, contador, periodicidadNomina);

            contador = 0;
            // OrderBy only decides the numbering, and l keeps its append order. For example, IDs
            // 30, 10, 20 get Secuencia 3, 1, 2.
            foreach (var det in l.OrderBy(t => t.NIdentificacionCotizante))
            {
                contador++;
                det.Secuencia = contador;
            }

            return l;
        }
    }
}
