namespace ERP.Entities
{
    public partial class articulo
    {
        /// <summary>
        /// Units per package: the factor of the article's packaging presentation (esembalaje), or 0
        /// when it has none. Needs presentaciones loaded.
        /// </summary>
        public decimal GetFactorEmbalaje()
        {
            var embalaje = presentaciones?.FirstOrDefault(p => p.esembalaje);
            return embalaje?.factor ?? 0;
        }

        /// <summary>
        /// The quantity expressed in packages (for example 30 units with packages of 12 give 2.5);
        /// 0 when the article has no packaging presentation.
        /// </summary>
        public decimal GetCantEmbalaje(decimal cantidad)
        {
            var factor = GetFactorEmbalaje();
            return factor != 0 ? cantidad / factor : 0;
        }
    }
}
