using System.ComponentModel.DataAnnotations;

namespace ERP.Entities
{
    /// <summary>Table banco of the ERP database: the banks that cheques are drawn on (cheque.bancoID).</summary>
    public partial class banco
    {
        [Key]
        public string codigo { get; set; }
    }
}
