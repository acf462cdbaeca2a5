/*
 * Named setting with an untyped Value, a generic variant that hides it with a typed Value, and
 * load, save, reset and serialize operations plus a loaded flag.
 */
namespace Fennetix.Common.Settings
{
    public interface ICompanySetting
    {
        string Name { get; }

        object Value { get; set; }

        bool IsLoaded { get; }

        void Load(string serializedCurrentValue = null);

        void Save(bool NoSave = false);

        void Reset();

        string Serialize();
    }

    public interface ICompanySetting<T>: ICompanySetting
    {
        new T Value { get; set; }
    }
}
