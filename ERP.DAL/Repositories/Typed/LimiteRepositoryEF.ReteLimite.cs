using ERP.Entities.Results.Payroll;

namespace ERP.DAL
{
    public partial class LimiteRepositoryEF
    {
        /// <summary>
        /// The value of the withholding limit keyed by a class and a subclass of the withholding
        /// concepts (the codes of conceptoretecod): the limit whose class equals claseid and whose
        /// subclass equals subclaseid, a null code standing for a limit without that code (so
        /// (11, null) and (null, 11) are two different limits). 0 when the table has no such limit,
        /// which the callers read as "no limit".
        /// </summary>
        public decimal fnReteLimite(List<LimiteResult> limites, int? claseid, int? subclaseid)
        {
            if (limites == null)
                return decimal.Zero;
            var limite = limites.FirstOrDefault(l => l.claseid == claseid && l.subclaseid == subclaseid);
            return limite?.valor ?? decimal.Zero;
        }
    }
}
