using System.ComponentModel.DataAnnotations.Schema;

namespace ERP.Entities
{
    public partial class artspromo
    {
        /// <summary>
        /// Cache of "the rule covers every article" kept on the row by the sales extensions; not a
        /// column. debeReconstruirTodosArts starts true so the first read computes it.
        /// </summary>
        [NotMapped]
        public bool _TodosLosArts { get; set; }

        [NotMapped]
        public bool debeReconstruirTodosArts { get; set; } = true;
    }
}
