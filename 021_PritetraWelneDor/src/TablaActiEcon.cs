/*
 * Holds an economic activity's code and name as two plain read-write properties.
 */
namespace Pritetra.WelneDor
{
    public class TablaActiEcon
    {
        private string _codigo;
        private string _nombre;

        public string Codigo
        {
            get { return _codigo; }
            set { _codigo = value; }
        }
        public string Nombre
        {
            get { return _nombre; }
            set { _nombre = value; }
        }
    }
}
