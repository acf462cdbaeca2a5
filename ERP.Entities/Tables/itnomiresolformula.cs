using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itnomiresolformula of the ERP database.</summary>
    public partial class itnomiresolformula
    {
        public int id { get; set; }
        public byte[] resolucionformula { get; set; }
    }
}
