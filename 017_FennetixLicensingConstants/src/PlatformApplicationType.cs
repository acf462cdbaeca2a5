/*
 * Kinds of application client: Desktop is 0, Web is 1 and App is 2, by declaration order.
 */
namespace Fennetix.Licensing.Constants
{
    public enum PlatformApplicationType
    {
        Desktop,

        Web,
        
        App
    }
}
