namespace ERP.Integration.DynamicsAX
{
    /// <summary>
    /// A city as synchronizeDirectionLogistic (AXIntegrationModel.RowMapping.cs) matches addresses to it: the AX record id of
    /// the city (CITYRECID of an address) and the local city code the address takes. These are the
    /// members that caller reads.
    /// </summary>
    public class CiudadBL
    {
        public long id { get; set; }
        public string codigo { get; set; }
    }
}
