using System.ComponentModel.DataAnnotations.Schema;

namespace ERP.Entities
{
    public partial class promocion
    {
        /// <summary>The condition that made the promotion valid for the current document; not a column.</summary>
        [NotMapped]
        public condicionpromo CondicionDefinitiva { get; private set; }

        public void SEtCondicionDefinitiva(condicionpromo condicion)
        {
            CondicionDefinitiva = condicion;
        }
    }
}
