using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ERP.Integration.DynamicsAX
{
    /// <summary>
    /// Builds WCF clients that authenticate with Windows credentials. Each client is created with
    /// its default generated endpoint configuration.
    /// </summary>
    public class AXClientFactory
    {
        public static DynamicsAXQueryServiceReference.QueryServiceClient GetQueryServiceClient(string domain, string username, string password)
        {

            DynamicsAXQueryServiceReference.QueryServiceClient queryServClient = new DynamicsAXQueryServiceReference.QueryServiceClient();

            // A null argument is replaced by the built-in default, but an empty string is kept as
            // given. Only the credential is set here, and the endpoint comes from configuration.
            queryServClient.ClientCredentials.Windows.ClientCredential.Domain = domain ?? "EXAMPLEDOMAIN";
            queryServClient.ClientCredentials.Windows.ClientCredential.UserName = username ?? "demo-user";
            queryServClient.ClientCredentials.Windows.ClientCredential.Password = password ?? "<password>";

            return queryServClient;
        }

        public static SMAServiceReference.SMAServiceOrderQServiceClient GetSMAServiceOrderClient(string domain, string username, string password)
        {

            SMAServiceReference.SMAServiceOrderQServiceClient queryServClient = new SMAServiceReference.SMAServiceOrderQServiceClient();

            // Same null-to-default credential rule as the query client, so all three clients sign
            // in with the same identity when they are given the same arguments.
            queryServClient.ClientCredentials.Windows.ClientCredential.Domain = domain ?? "EXAMPLEDOMAIN";
            queryServClient.ClientCredentials.Windows.ClientCredential.UserName = username ?? "demo-user";
            queryServClient.ClientCredentials.Windows.ClientCredential.Password = password ?? "<password>";

            return queryServClient;
        }

        public static SRFSMAServicesReference.SRFSMAOrderServicesClient GetSRFSMAOrderServiceClient(string domain, string username, string password)
        {

            SRFSMAServicesReference.SRFSMAOrderServicesClient queryServClient = new SRFSMAServicesReference.SRFSMAOrderServicesClient();

            // Same null-to-default credential rule as the other two factory methods.
            queryServClient.ClientCredentials.Windows.ClientCredential.Domain = domain ?? "EXAMPLEDOMAIN";
            queryServClient.ClientCredentials.Windows.ClientCredential.UserName = username ?? "demo-user";
            queryServClient.ClientCredentials.Windows.ClientCredential.Password = password ?? "<password>";

            return queryServClient;
        }
    }
}
