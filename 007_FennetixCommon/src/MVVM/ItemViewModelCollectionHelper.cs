/*
 * Finds the view models in a collection whose It property refers to a given item. Because TItem is
 * constrained to a class, == compares references, not values.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Fennetix.Common.MVVM
{
    public class ItemViewModelCollectionHelper
    {
        public static bool ContainsIt<TItem, TVM>(ObservableCollection<TVM> col, TItem itInside)
        where TItem : class
        where TVM : IItemViewModel<TItem>
        {
            return col.Where(itVM => itVM.It == itInside).Any();
        }


        public static TVM GetViewModelByIt<TItem, TVM>(ObservableCollection<TVM> col, TItem itInside)
        where TItem : class
        where TVM : IItemViewModel<TItem>
        {
            return col.Where(itVM => itVM.It == itInside).FirstOrDefault();
        }

    }

}
