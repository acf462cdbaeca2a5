namespace ERP.DAL.Repositories
{
    // Repositories of the item-requirement interface tables used by the Dynamics AX integration (part 022);
    // the base UnitOfWork creates them like the other named repositories.
    public partial class UnitOfWorkEF
    {
        public CSRFWInterfacesItemRequirementHeaderRepositoryEF CSRFWInterfacesItemRequirementHeaderRepository { get; set; }
        public InterfazItemRequirementHeaderWMSRepositoryEF InterfazItemRequirementHeaderWMSRepository { get; set; }
    }
}
