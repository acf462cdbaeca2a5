using System;

namespace ERP.Entities
{
    public partial class reteporcefijo
    {
        /// <summary>Employee (third party) the row belongs to; GetRetePorceFijoResults(terceroID) filters on it.</summary>
        public string terceroID { get; set; }
    }
}
