/*
 * Contract for a popup that can be shown and hidden.
 */
namespace Fennetix.Common.Core
{
    public interface IPopupWrapper
    {
        void Show();
        void Hide();
    }
}
