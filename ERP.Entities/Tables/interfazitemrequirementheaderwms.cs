using System;

namespace ERP.Entities
{
    /// <summary>
    /// Table interfazitemrequirementheaderwms of the ERP database: the header of an item requirement
    /// handed over by the warehouse system (WMS) for Dynamics AX. state is the interface state the AX
    /// integration reads and writes (1 pending, 3 created in AX, 2 failed, 4 rejected by AX), with the
    /// time of the last change and the error message of a failure (AXIntegrationModel.CreateAllItemsRequirementsPendingInAX).
    /// </summary>
    public partial class interfazitemrequirementheaderwms
    {
        public long ID { get; set; }
        public int state { get; set; }
        public DateTime? updatedate { get; set; }
        public string message { get; set; }
    }
}
