using System;
using System.Collections.Generic;

namespace Pritetra.WelneDor
{
    public partial class FuncionNomi
    {
        /// <summary>
        /// Backing field for DiasProyectados. Being static, it holds one value for the whole
        /// process, so every calculation reads whatever was assigned last until someone assigns it
        /// again.
        /// </summary>
        private static decimal? _diasProyectados;
        private string _nombre;
        private string _descripcion;

        //Función para obtener el ingreso base por si para cesantias de último sueldo sin auxilio de transporte.
        


        // Funciones para Liquidacion de Prestaciones

        
        
        

        
        
        // fin Promedio salarios especiales

        //Función _Cada para ajustar redondeos.

        //Otros Ingresos Laborales Empleado.
        //Otros Ingresos Laborales del Mes Actual Empleado.
        //Otros Ingresos No Laborales Empleado.
        //Otros Ingresos No Laborales del Mes Actual Empleado.
        //Validar si es nómina de pago anticipado comisiones para mirar las comisiones segun el grupo
        //de pago
        
        // Funciones para Promediar Prestaciones Según Concepto de Liquidación de Conceptos.


        // Funciones para Promediar Prestaciones Según Concepto de Liquidación de Conceptos fin.



        /// <summary>
        /// Static list, so a single instance is shared across the whole process. Nothing in this
        /// part of the class fills it or reads it.
        /// </summary>
        private static List<FuncionNomi> _Coleccion;

        /// <summary>
        /// Nullable month boundaries that mark how far back to go when averaging variable salary.
        /// Null means no boundary has been set.
        /// </summary>
        public static DateTime? MesAtrasParaPromediarSueldoVariable { get; set; }
        public static DateTime? MesAtrasParaPromediarSueldoVariable2 { get; set; }
        /// <summary>
        /// Nullable and shared across the process. It keeps its last value between calculations
        /// until it is reset.
        /// </summary>
        public static DateTime? fvacacionespagas { get; set; }

        /// <summary>
        /// Passes straight through to the static backing field with no validation. Null is a legal
        /// value, so callers must handle a missing projection.
        /// </summary>
        public static decimal? DiasProyectados
        {
            get
            {
                return FuncionNomi._diasProyectados;
            }
            set
            {
                FuncionNomi._diasProyectados = value;
            }
        }
        /// <summary>
        /// Like every static date and counter below, this is shared state for the process. Any two
        /// calculations that run at once will see and overwrite each other's values.
        /// </summary>
        public static DateTime? FechaFinCorte { get; set; }
        /// <summary>
        /// Nullable day count. Null means "not provided", which is different from zero days.
        /// </summary>
        public static int? DiasSalario { get; set; }
        public static DateTime? FechaFinPeriodo { get; set; }
        public static DateTime? FechaFinContrato { get; set; }
        /// <summary>
        /// Non-nullable, unlike FechaFinContrato, so an unset value reads as DateTime.MinValue
        /// rather than null. Date arithmetic done before assignment will not fail; it will simply
        /// run from that minimum date.
        /// </summary>
        public static DateTime FechaIniContrato { get; set; }

        // <summary>
        // Estas variables "Año, Perinia, Perfin, fechaprima0, FechaConsol0, fechaprom0, 
        // fechavacaciones0; fechaprima, FechaConsol, fechaprom, Fechavacaciones"."
        // se agregan para basar las operaciones de fechas en variables y no llamar las funciones desde la plantilla"."
        // </summary>
        public static int? Año { get; set; }
        /// <summary>
        /// Perini and Perfin have no ordering check. Nothing here stops Perini from being later
        /// than Perfin, so a reversed pair can produce negative spans.
        /// </summary>
        public static DateTime Perini { get; set; }
        public static DateTime Perfin { get; set; }
        /// <summary>
        /// The dates ending in 0 and the ones without it sit side by side as pairs, for example
        /// fechaprima0 and fechaprima. Each one is set on its own and nothing here connects them.
        /// </summary>
        public static DateTime fechaprima0 { get; set; }
        public static DateTime FechaConsol0 { get; set; }
        public static DateTime fechaprom0 { get; set; }
        public static DateTime fechavacaciones0 { get; set; }
        /// <summary>
        /// These values are read by calculations through variables rather than by calling functions
        /// from the template, according to the summary above. Each must therefore be set before a
        /// calculation that uses it is evaluated.
        /// </summary>
        public static DateTime fechaprima { get; set; }
        public static DateTime FechaConsol { get; set; }
        public static DateTime fechaprom { get; set; }
        public static DateTime Fechavacaciones { get; set; }
    }
}
