/*
 * View model contract exposing its wrapped item of type T as It.
 */
namespace Fennetix.Common.MVVM
{
    public interface IItemViewModel<T>
    {
        T It { get; }
    }
}
