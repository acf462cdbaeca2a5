namespace ERP.Entities
{
    /// <summary>Column of table conceptofijo: the amount lent in a loan paid by installments (its balance is this less the payroll lines of the loan).</summary>
    public partial class conceptofijo
    {
        public decimal valorcredito { get; set; }
    }
}
