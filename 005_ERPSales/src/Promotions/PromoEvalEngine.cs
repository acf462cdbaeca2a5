using ERP.Sales.Core.Configuration;
using System.Threading.Tasks;

namespace ERP.Sales.Promotions {
    /// <summary>
    /// Motor de evaluacion de promociones.
    /// </summary>
    public class PromoEvalEngine {
        public bool IsActivated { get; set; }
        /// <summary>
        /// isActivated is not stored, so IsActivated stays false.
        /// </summary>
        public PromoEvalEngine(bool isActivated) {

        }

        public async Task ApplyPromotions() {
        }
    }
}
