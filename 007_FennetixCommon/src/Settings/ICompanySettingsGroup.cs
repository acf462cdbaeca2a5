/*
 * Observable group of company settings with lookup by name, async loading of all or selected
 * settings, async saving, and reset of all or selected settings.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Fennetix.Common.Settings
{
    public interface ICompanySettingsGroup
    {
        ObservableCollection<ICompanySetting> Collection { get; }

        ICompanySetting Get(string name);

        Task LoadAsync(params ICompanySetting[] settings);

        Task LoadAsync();

        Task SaveAsync();

        void Reset(params ICompanySetting[] settings);

        void Reset();
    }
}
