/*
 * Holds an activation flag supplied through the constructor and exposes an awaitable
 * ApplyPromotions method.
 */
using ERP.Sales.Core.Configuration;
using System.Threading.Tasks;

namespace ERP.Sales.Promotions {
    /// <summary>
    /// Motor de evaluacion de promociones.
    /// </summary>
    public class PromoEvalEngine {
        public bool IsActivated { get; set; }
        public PromoEvalEngine(bool isActivated) {
            IsActivated = isActivated;
        }

        public async Task ApplyPromotions() {
        }
    }
}
