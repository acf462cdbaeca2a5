using System.ComponentModel.DataAnnotations.Schema;

namespace ERP.Entities
{
    public partial class concepto
    {
        /// <summary>The ledger account of the concept (cuentaID).</summary>
        [ForeignKey(nameof(cuentaID))]
        public virtual cuenta cuenta { get; set; }
    }
}
