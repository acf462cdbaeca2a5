/*
 * Application ids for the global platform, PlatformId 1, are numbered in the 100s.
 */
namespace Fennetix.Licensing.Constants
{
    public enum GlobalPlatformApplicationIds
    {
        LicensingAndSupport = 110,
        CloudCenter         = 120,
    }
}
