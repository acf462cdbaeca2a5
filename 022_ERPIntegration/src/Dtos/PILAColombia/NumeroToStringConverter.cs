/*
 * FileHelpers converter for optional numbers in the fixed-width header record. A null is written
 * as the header's NumeroToString_NULL blank text, and that text or an empty string reads back as
 * null.
 */
using FileHelpers;


namespace ERP.Integration.Dtos.PILAColombia
{
    public class NumeroToStringConverter : ConverterBase
    {

        /// <summary>
        /// Returning true makes FileHelpers pass null values to FieldToString instead of applying
        /// its own null handling.
        /// </summary>
        protected override bool CustomNullHandling
        {
            get { return true; }
        }



        public override object StringToField(string from)
        {
            if (from == plano_nomiaportes_encabezado.NumeroToString_NULL)
                return null;

            if (string.IsNullOrEmpty(from))
                return null;

            return from;
        }

        public override string FieldToString(object from)
        {

            if (from == null)
                return plano_nomiaportes_encabezado.NumeroToString_NULL;


            return from.ToString();
        }
    }
}
