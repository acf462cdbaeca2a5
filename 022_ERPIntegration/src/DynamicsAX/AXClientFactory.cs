using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ERP.Integration.DynamicsAX
{
    /// <summary>
    /// Builds WCF clients that authenticate with Windows credentials. Each client is created with
    /// the binding of its generated endpoint name (AxServiceEndpoints) and the service address set
    /// below (the console reads them from appsettings.json: .NET reads no app.config).
    /// </summary>
    public class AXClientFactory
    {
        public static string QueryServiceAddress { get; set; }
        public static string SMAServiceOrderAddress { get; set; }
        public static string SRFSMAOrderServiceAddress { get; set; }
        // The Windows identity used where a caller passes null; the console reads it from
        // appsettings.json (DynamicsAX: Domain, UserName, Password).
        public static string Domain { get; set; }
        public static string UserName { get; set; }
        public static string Password { get; set; }

        public static DynamicsAXQueryServiceReference.QueryServiceClient GetQueryServiceClient(string domain, string username, string password)
        {

            DynamicsAXQueryServiceReference.QueryServiceClient queryServClient = new DynamicsAXQueryServiceReference.QueryServiceClient("NetTcpBinding_QueryService", QueryServiceAddress);

            // A null argument is replaced by the identity set above, but an empty string is kept as
            // given.
            queryServClient.ClientCredentials.Windows.ClientCredential.Domain = domain ?? Domain;
            queryServClient.ClientCredentials.Windows.ClientCredential.UserName = username ?? UserName;
            queryServClient.ClientCredentials.Windows.ClientCredential.Password = password ?? Password;

            return queryServClient;
        }

        public static SMAServiceReference.SMAServiceOrderQServiceClient GetSMAServiceOrderClient(string domain, string username, string password)
        {

            SMAServiceReference.SMAServiceOrderQServiceClient queryServClient = new SMAServiceReference.SMAServiceOrderQServiceClient("NetTcpBinding_SMAServiceOrderQService", SMAServiceOrderAddress);

            // Same null-to-default credential rule as the query client, so all three clients sign
            // in with the same identity when they are given the same arguments.
            queryServClient.ClientCredentials.Windows.ClientCredential.Domain = domain ?? Domain;
            queryServClient.ClientCredentials.Windows.ClientCredential.UserName = username ?? UserName;
            queryServClient.ClientCredentials.Windows.ClientCredential.Password = password ?? Password;

            return queryServClient;
        }

        public static SRFSMAServicesReference.SRFSMAOrderServicesClient GetSRFSMAOrderServiceClient(string domain, string username, string password)
        {

            SRFSMAServicesReference.SRFSMAOrderServicesClient queryServClient = new SRFSMAServicesReference.SRFSMAOrderServicesClient("NetTcpBinding_SRFSMAOrderServices", SRFSMAOrderServiceAddress);

            // Same null-to-default credential rule as the other two factory methods.
            queryServClient.ClientCredentials.Windows.ClientCredential.Domain = domain ?? Domain;
            queryServClient.ClientCredentials.Windows.ClientCredential.UserName = username ?? UserName;
            queryServClient.ClientCredentials.Windows.ClientCredential.Password = password ?? Password;

            return queryServClient;
        }
    }
}
