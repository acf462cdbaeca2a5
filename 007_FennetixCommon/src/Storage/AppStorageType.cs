/*
 * Storage location kinds: default, removable or custom.
 */
namespace Fennetix.Common.Storage
{
    public enum AppStorageType
    {
        Default,
        Removable,
        Custom
    }
}
