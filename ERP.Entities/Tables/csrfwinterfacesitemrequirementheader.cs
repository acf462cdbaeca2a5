namespace ERP.Entities
{
    /// <summary>
    /// Table csrfwinterfacesitemrequirementheader of the ERP database: an item requirement header of the
    /// interfaces framework, linked to the WMS interface header it comes from.
    /// </summary>
    public partial class csrfwinterfacesitemrequirementheader
    {
        public long id { get; set; }
        public long interfazitemrequirementheaderwmsID { get; set; }
        public virtual interfazitemrequirementheaderwms interfazitemrequirementheaderwms { get; set; }
    }
}
