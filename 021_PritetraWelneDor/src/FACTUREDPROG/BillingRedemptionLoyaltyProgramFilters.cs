using ERP.Constants;
using ERP.Entities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pritetra.WelneDor.FACTUREDPROG
{
    /// <summary>
    /// The filter of one billing view of a loyalty-programme operation (stored as JSON in
    /// billredemptionloyaltyprogram.filtros): the document types it takes, and the amount
    /// condition and programmes HashQueryGeneratorPedidoLealtad applies.
    /// </summary>
    public class BillingRedemptionLoyaltyProgramFilter
    {
        public BillingRedemptionLoyaltyProgramStatusView BillingRedemptionLoyaltyProgramStatusView { get; set; }
        public TipodocIDsFilter TipodocIDs { get; set; } = new TipodocIDsFilter();
        public string OperadorMatematico { get; set; }
        public decimal? Valor { get; set; }
        public List<int> SelectedFidePrograms { get; set; } = new List<int>();
    }

    /// <summary>A document type chosen in a filter, possibly marked as excluded.</summary>
    public class TipodocSeleccion
    {
        public TipodocRef tipodoc { get; set; } = new TipodocRef();
        public bool? tipodocID_Excluded { get; set; }
    }

    public class TipodocRef
    {
        /// <summary>tipodoc.codigo</summary>
        public string id { get; set; }
    }

    /// <summary>The document types chosen in a filter.</summary>
    public class TipodocIDsFilter : List<TipodocSeleccion>
    {
        /// <summary>The choice checked against the admitted types.</summary>
        public TipodocFilter Fill(List<TipodocSeleccion> tiposDocAdmitidos)
            => new TipodocFilter { TiposDocAdmitidos = tiposDocAdmitidos ?? new List<TipodocSeleccion>(), Seleccion = this };
    }

    /// <summary>Admitted document types (none listed: any type is admitted) and a choice evaluated against them.</summary>
    public class TipodocFilter
    {
        public List<TipodocSeleccion> TiposDocAdmitidos { get; set; } = new List<TipodocSeleccion>();

        public List<string> TiposDocAdmitidosIDs => TiposDocAdmitidos.Select(t => t.tipodoc?.id).Where(id => id != null).ToList();

        [JsonIgnore]
        public List<TipodocSeleccion> Seleccion { get; set; } = new List<TipodocSeleccion>();

        /// <summary>The chosen types that are admitted (by the ids admitidos gives) and not excluded.</summary>
        public IEnumerable<TipodocSeleccion> Evaluate(Func<TipodocFilter, List<string>> admitidos, Func<TipodocSeleccion, bool> excluido)
        {
            var ids = admitidos(this) ?? new List<string>();
            return Seleccion.Where(s => s.tipodoc?.id != null && (ids.Count == 0 || ids.Contains(s.tipodoc.id)) && !excluido(s));
        }
    }

    public static class BillingRedemptionLoyaltyProgramFilterExtensions
    {
        extension(billredemptionloyaltyprogram programa)
        {
            /// <summary>The view filters stored in filtros (none when empty).</summary>
            public List<BillingRedemptionLoyaltyProgramFilter> BillingRedemptionLoyaltyProgramFilters
                => string.IsNullOrWhiteSpace(programa.filtros) ? new List<BillingRedemptionLoyaltyProgramFilter>()
                    : JsonConvert.DeserializeObject<List<BillingRedemptionLoyaltyProgramFilter>>(programa.filtros);
        }
    }
}
