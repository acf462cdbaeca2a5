/*
 * Carries a Message about a PedidoId and, optionally, an ItemId that may be null.
 */
namespace ERP.Integration.Model.ExternalERPs.Pellarel
{
    public class PellarelProblemDetail
    {
        public long PedidoId { get; set; }
        public int? ItemId { get; set; }
        public string Message { get; set; }
    }
}
