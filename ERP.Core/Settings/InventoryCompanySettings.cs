/*
 * Holds company inventory parameters: a main warehouse id, stock-control and separation flags, a
 * cutoff date and a purchase document type for receiving orders. The constructor registers each
 * one with its default and calls Initialize last.
 */
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros de inventario de la empresa.
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class InventoryCompanySettings : CompanySettingsBase
    {
        public CompanySetting<string> BodegaPrincipalID { get; }
        public CompanySetting<bool> ControlExistenciasActivado { get; }
        public CompanySetting<bool> SeparaInvenPediven { get; }
        public CompanySetting<DateTime> RegistrarInventariosConItcontabHasta { get; }
        public CompanySetting<bool> SeparaEvaluExistPorCaja { get; }
        public CompanySetting<string> TipodocCompraParaRecepcionOrdenCompra { get; }

        public InventoryCompanySettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            // BodegaPrincipalID and TipodocCompraParaRecepcionOrdenCompra default to null, so
            // readers cannot assume a warehouse or a document type is set.
            BodegaPrincipalID = Setting<string>(nameof(BodegaPrincipalID), null);
            ControlExistenciasActivado = Setting<bool>(nameof(ControlExistenciasActivado), false);
            SeparaInvenPediven = Setting<bool>(nameof(SeparaInvenPediven), false);
            // Defaults to DateTime.MinValue, the earliest representable date, so with no stored
            // value no real date falls before this cutoff.
            RegistrarInventariosConItcontabHasta = Setting<DateTime>(nameof(RegistrarInventariosConItcontabHasta), DateTime.MinValue);
            SeparaEvaluExistPorCaja = Setting<bool>(nameof(SeparaEvaluExistPorCaja), false);
            TipodocCompraParaRecepcionOrdenCompra = Setting<string>(nameof(TipodocCompraParaRecepcionOrdenCompra), null);
            Initialize();
        }
    }
}
