using System.Reflection;

namespace Fennetix.Common.DataIO.Excel
{
    /// <summary>
    /// Clase que establece las configuraciones del esquema de datos
    /// con paso externo a datos que se transportarán de y hacia excel
    /// </summary>
    public class ExcelFileIntegrationFieldInfo
    {
        /// <summary>
        /// Nombre de la propiedad, por lo general coincide con el nombre de la propiedad en el DTO al que va a mapearse
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Descripción resumida del campo, que tendrá columna, por lo general es lo que mostrará un <see cref="DescriptionAttribute"/> de la columna en el DTO
        /// </summary>
        public string NameDescription { get; set; }

        /// <summary>
        /// Referencia con información adicional sobre la propiedad de origen / destino
        /// </summary>
        public PropertyInfo PropInfo { get; set; }

        /// <summary>
        /// Referencia a la propiedad que utiliza como llave foránea hacia otra tabla
        /// </summary>
        public PropertyInfo FKValuePropInfo { get; set; }

        /// <summary>
        /// Posición de la legra de la columna que tendrá en el excel
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// Formato del campo, existen ciertos formatos básicos que puede requerir por efectos de exportación a excel
        /// que deben estabilecerse de acuerdo al formato del campo
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// Comentario que se le establecerá al header de la columna en excel
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Bandera que indica si es obligatorio que la columna en excel tenga un valor
        /// </summary>
        public bool NotNull { get; set; }

        /// <summary>
        /// Bandera que indica si la columna no debe colocarse en excel (generalmente la llave primaria)
        /// </summary>
        public bool Ignore { get; set; }

        /// <summary>
        /// Nombre del rango de nombres en el libro de excel que contiene los valores válidos para el campo en cuestión
        /// </summary>
        public string RangeName { get; set; }

        /// <summary>
        /// Nombre del rango de nombres de donde debe obtenerse la lista de valores de las celdas (las válidas para este campo)
        /// </summary>
        public string ValidationListRange { get; set; }
    }
}
