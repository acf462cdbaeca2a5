using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table enviodocumentopendiente of the ERP database: documents waiting to be sent electronically.</summary>
    public partial class enviodocumentopendiente
    {
        public int id { get; set; }
        public int documentID { get; set; }
    }
}
