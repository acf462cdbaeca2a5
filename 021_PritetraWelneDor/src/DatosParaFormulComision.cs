/*
 * Carries the inputs for evaluating one commission rule: the rule (whose nombre and formula are
 * evaluated), goals, sales and collection results, article groups and a vendor id, plus a cache of
 * computed values. One instance is passed through the whole recursive evaluation in
 * FormulaComisionUtil and is handed to FuncionComi.GetValor for system functions.
 */
using System.Collections.Generic;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.DAL;
using ERP.DAL.Core;

namespace Pritetra.WelneDor
{
    public class DatosParaFormulComision
    {
        public  ERPContext OC { get; set; }

        public regla Regla { get; set; }

        public decimal Meta { get; set; }
        public List<reglaart> ReglaartMetas { get; set; }
        public List<KeyValuePair<string,string>> ProveedoresArt { get; set; }
        public VentasComi_Result Venta { get; set; }
        public RecaudoComi_Result Recaudo { get; set; }

        public List<VentasComi_Result> ListadoVentasVendedor { get; set; }
        public List<VentasComi_Result> ListadoVentasEmpresa { get; set; }
        public List<RecaudoComi_Result> ListadoRecaudosVendedor { get; set; }
        public List<RecaudoComi_Result> ListadoRecaudosEmpresa { get; set; }
        public List<ERP.Entities.Results.Article.GrupoResult> Grupos { get; set; }

        public List<string> GruposHijos { get; set; }
        public decimal VentaGlobal { get; set; }
        public bool CalcularComisionesMesVencido { get; set; }
        public decimal MetaVentaGlobal { get; set; }
        public decimal PCumplimiento { get; set; }
        public decimal pTopeCalVta { get; set; }
        /// <summary>
        /// Maps each variable name to its computed value; starts empty and fills during evaluation,
        /// so reusing one instance for several rules reuses these values.
        /// </summary>
        public Dictionary<string, object> VariablesCalculadas { get; set; } = new Dictionary<string, object>();

        public string vendedorID { get; set; }
    }
}
