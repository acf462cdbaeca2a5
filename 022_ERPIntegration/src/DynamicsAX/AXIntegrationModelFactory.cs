using System;
using ERP.DAL.Repositories;
using System.ServiceModel;

namespace ERP.Integration.DynamicsAX
{
    public class AXIntegrationModelFactory
    {

        /// <summary>
        /// All three clients are created with null arguments, so they use the domain, user and
        /// password set on AXClientFactory (the console reads them from its settings). The caller
        /// cannot supply credentials through this method.
        /// </summary>
        public static AXIntegrationModel GetIntegrationModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoWEFDC, string company)
        {
            var QueryClient = AXClientFactory.GetQueryServiceClient(null, null, null);
            var SMAServiceOrderServClient = AXClientFactory.GetSMAServiceOrderClient(null, null, null);
            var SRFSMAOrderServiceClient = AXClientFactory.GetSRFSMAOrderServiceClient(null, null, null);
            return new AXIntegrationModel(UoW, delegateCreateUoWEFDC, company) { QueryClient = QueryClient, SMAServiceOrderServClient = SMAServiceOrderServClient, SRFSMAOrderServiceClient = SRFSMAOrderServiceClient };
        }
    }
}
