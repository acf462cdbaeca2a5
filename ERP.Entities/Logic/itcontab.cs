namespace ERP.Entities
{
    public partial class itcontab
    {
        /// <summary>
        /// Copy of this accounting line as a new, unsaved line (id 0) with the same values and
        /// references; used to split a line that carries both a debit and a credit.
        /// </summary>
        public itcontab Clone()
        {
            var copy = (itcontab)MemberwiseClone();
            copy.id = 0;
            return copy;
        }
    }
}
