using System.ComponentModel.DataAnnotations.Schema;

namespace ERP.Entities
{
    public partial class itart
    {
        /// <summary>Stock of the line's article in its warehouse, in the line's presentation; not a column.</summary>
        [NotMapped]
        public decimal _SaldoBod { get; set; }

        /// <summary>Overall stock of the line's article, in the line's presentation; not a column.</summary>
        [NotMapped]
        public decimal _saldoG { get; set; }

        /// <summary>
        /// Total cost of the line: unit cost times the quantity in the line's presentation, rounded
        /// to 2 places. With a zero quantity, when the document allows zero quantities (cost
        /// levelling notes), the total already on the line is kept.
        /// </summary>
        public decimal CalcularVrCostoTotal(bool permiteCantidadCero)
        {
            if (cantidadpres == 0 && permiteCantidadCero)
            {
                return vrcostototal;
            }

            return Math.Round(vrcosto * cantidadpres, 2);
        }
        
        /// <summary>Gross total of the line: the total plus the line discount (before the discount); not a column.</summary>
        [NotMapped]
        public decimal vrtotalBruto => vrtotal + vrdto;
    }
}
