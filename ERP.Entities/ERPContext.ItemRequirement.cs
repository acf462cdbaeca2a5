using Microsoft.EntityFrameworkCore;
using ERP.Entities;

namespace ERP.DAL.Core
{
    // Tables of the item-requirement interface that the Dynamics AX integration (part 022) reads and updates;
    // keys (ID, id) and the link (interfazitemrequirementheaderwmsID) follow EF's naming conventions.
    public partial class ERPContext
    {
        public virtual DbSet<interfazitemrequirementheaderwms> interfazitemrequirementheaderwms { get; set; }
        public virtual DbSet<csrfwinterfacesitemrequirementheader> csrfwinterfacesitemrequirementheader { get; set; }
    }
}
