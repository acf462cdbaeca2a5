/*
 * Contract that supplies an application's version, name and store URL as strings.
 */
using System;

namespace Fennetix.Common.Applications
{
    public interface IAppInfoService
    {
        string GetVersion();
        string GetName();
        String GetAppURLInStore();
    }
}
