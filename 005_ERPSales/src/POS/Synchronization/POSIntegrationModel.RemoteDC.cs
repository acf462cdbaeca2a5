namespace ERP.Sales.POS.Synchronization;

/// <summary>
/// The base class's generic fetches (GetRemoteGenerics, GetIdsForDelete) read the central database of this model.
/// </summary>
public partial class POSIntegrationModel
{
    protected override ERP.DAL.Core.ERPContext RemoteDC => RemoteUoW.DC;
}
