namespace ERP.DAL.Core
{
    /// <summary>
    /// One row of the social benefit balances or accruals of a contract (severance and interest,
    /// bonus, vacations) at a date, as the benefit procedures return it.
    /// </summary>
    public class PrestacionSocialResult
    {
        public int DocumentID { get; set; }
        public int ContratoID { get; set; }
        public int EmpresaID { get; set; }
        public DateTime Fecha { get; set; }
        public string Claseconcepto { get; set; }
        public string Subtipodoc { get; set; }
        public decimal Valor { get; set; }
        public decimal Dias { get; set; }
        public decimal Diasfiscal { get; set; }

        private int? _ano;
        /// <summary>Year the balance row belongs to (a column of the balance procedures; the year of Fecha when the row has none).</summary>
        public int Ano { get => _ano ?? Fecha.Year; set => _ano = value; }
    }
}
