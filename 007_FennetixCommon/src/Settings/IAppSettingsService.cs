/*
 * Typed key-value settings store with lookup, read, write and removal by key.
 */
namespace Fennetix.Common.Settings
{
    public interface IAppSettingsService
    {
        bool Contains(string key);

        T GetValue<T>(string key);

        void SetValue<T>(string key, T value);

        void Remove(string key);
    }
}
