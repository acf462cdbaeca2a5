namespace ERP.Entities
{
    public partial class documento
    {
        /// <summary>The document's costs are calculated (021 contabUtil.MarcarDocComoImputado sets it with the posting, Costeo clears it when it recosts).</summary>
        public bool? costeado { get; set; }
        /// <summary>Sum of the debits of the document's ledger lines (021 contabUtil.CalcularSumasIguales).</summary>
        public decimal vrtotaldebito { get; set; }
        /// <summary>Sum of the credits of the document's ledger lines (021 contabUtil.CalcularSumasIguales).</summary>
        public decimal vrtotalcredito { get; set; }
    }
}
