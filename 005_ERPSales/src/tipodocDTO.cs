/*
 * Plain data holder for a document type's code, class and name.
 */
namespace ERP.Sales
{
    public class tipodocDTO
    {
        public string codigo { get; set; }
        public string clasedoc { get; set; }
        public string nombre { get; set; }

        public tipodocDTO()
        {

        }
    }
}
