/*
 * Holds one item record: reference, type, description, brand line, group, weight, EAN, factor, and
 * tax and account-group identifiers, all as settable properties.
 */
namespace ERP.Integration.Results
{
    public class ProductoSiesa
    {
        public int Id_item { get; set; }
        public string Referencia { get; set; }
        public int Tipo { get; set; }
        public string Descripcion { get; set; }
        public string Codigo_Linea_Marca { get; set; }
        public string Nombre_Linea_Marca { get; set; }
        public string Codigo_grupo { get; set; }
        public string Nombre_Grupo { get; set; }
        /// <summary>
        /// Peso is nullable, so a missing weight stays null instead of becoming zero.
        /// </summary>
        public decimal? Peso { get; set; }
        public string EAN { get; set; }
        public decimal Factor { get; set; }
        public string TarivaID { get; set; }
        public string GrupoCtasID { get; set; }
    }
}
