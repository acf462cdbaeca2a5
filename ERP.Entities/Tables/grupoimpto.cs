/*
 * Holds a grupoimpto row and owns a collection of grupoimptodetalle rows; the constructor sets it
 * to an empty set so details can be added to a new instance at once.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table grupoimpto of the ERP database.</summary>
    public partial class grupoimpto
    {
        public grupoimpto()
        {
            grupoimptodetalles = new HashSet<grupoimptodetalle>();
        }

        public int Id { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public string nombre { get; set; }
        public virtual ICollection<grupoimptodetalle> grupoimptodetalles { get; set; }
    }
}
