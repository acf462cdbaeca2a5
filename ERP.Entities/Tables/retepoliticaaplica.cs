using System;

namespace ERP.Entities
{
    /// <summary>Table retepoliticaaplica of the ERP database (payroll schema): the withholding procedure an employee is under from a date.</summary>
    public partial class retepoliticaaplica
    {
        public int id { get; set; }
        public string terceroID { get; set; }
        public DateTime fechainicio { get; set; }
        public short procedimiento { get; set; }
    }
}
