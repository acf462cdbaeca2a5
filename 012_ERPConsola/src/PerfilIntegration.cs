/*
 * Lists the integration profiles that Program parses from the first command-line argument.
 */
namespace ERP.Consola
{
    public enum PerfilIntegration
    {
        DynamicsAX2012R3, 
        SAP, 
        BellezaExpress,
        Vision,
        Woocommerce,
        Cafe,
        Pellarel,
        Oceanic, 
        Siesa

    }
}
