/*
 * Resolves a path for each AppStorageType and reports mobile-app and external-storage
 * availability.
 */
namespace Fennetix.Common.Storage
{
    public interface IAppStoragePathService
    {
        bool IsMobileApp { get; }

        bool HasExternalStorage();

        string GetPath(AppStorageType storageType);
    }
}
