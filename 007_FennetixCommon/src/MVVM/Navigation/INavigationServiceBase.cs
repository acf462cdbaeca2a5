/*
 * Navigation by a page index of type TPageIndex, plus going back.
 */
namespace Fennetix.Common.MVVM.Navigation
{
    public interface INavigationServiceBase<TPageIndex>
    {
        void GoBack();

        bool Navigate(TPageIndex pageIndex, params string[] data);
    }
}
