/*
 * Resolves storage paths. For AppStorageType.Custom the file name comes back unchanged, GetPath
 * gives "", and no service is needed. For any other type the directory comes from
 * IAppStoragePathService, which must not be null, and is joined to the file name with
 * Path.Combine.
 */
using System;
using System.IO;

namespace Fennetix.Common.Storage
{
    public class AppStorageHelper
    {
        public static string GetPath(AppStorageType storageType, IAppStoragePathService appStoragePathService)
        {
            if (storageType == AppStorageType.Custom) {
                return "";
            }

            if (appStoragePathService == null) {
                throw new ArgumentNullException(nameof(appStoragePathService));
            }

            return appStoragePathService.GetPath(storageType);
        }

        public static string GetFilePath(string fileName, AppStorageType storageType, IAppStoragePathService appStoragePathService)
        {
            if (storageType == AppStorageType.Custom) {
                return fileName;
            }

            return Path.Combine(GetPath(storageType, appStoragePathService), fileName);
        }
    }
}
