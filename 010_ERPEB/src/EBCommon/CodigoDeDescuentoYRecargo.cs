/*
 * Holds the string codes "00" to "03" for unconditioned and conditioned discounts (Descuento) and
 * surcharges (Recargo), as constants only.
 */
using ERP.Constants;

namespace ERP.EB.EBCommon
{
    public sealed class CodigoDeDescuentoYRecargo
    {
        public const string DescuentoNoCondicionado = "00";
        public const string DescuentoCondicionado = "01";
        public const string RecargoNoCondicionado = "02";
        public const string RecargoCondicionado = "03";

    }
}
