using Fennetix.Common.Core;

namespace Pritetra.WelneDor.ViewModels
{
    /// <summary>
    /// Clase para manejar la tabla itcontab
    /// </summary>
    public class ItcontabViewModel : BindableBase
    {
        /// <summary>
        /// One accounting entry line; each line carries either a debit or a credit amount, both as
        /// decimal to avoid rounding on money.
        /// </summary>
        public int id { get; set; }

        // campo de selección en la búsqueda
        public bool sel { get; set; }

        // fk encabezado
        public int documentID { get; set; }

        // campos de la tabla

        public int areadatos { get; set; }
        public string cuentaID { get; set; }
        public string detalle { get; set; }
        public decimal cantidad { get; set; }
        public decimal debito { get; set; }
        public decimal credito { get; set; }
        public string terceroID { get; set; }

        //segundo nivel
        public int? docrelaID { get; set; }
        public string cuotadocr { get; set; }

    }
}
