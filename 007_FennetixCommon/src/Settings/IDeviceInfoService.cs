/*
 * Supplies the device's name and an ID string.
 */
namespace Fennetix.Common.Settings
{
    public interface IDeviceInfoService
    {
        string DeviceName { get; }

        string ID { get; }
    }
}
