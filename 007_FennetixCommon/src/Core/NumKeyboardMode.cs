/*
 * Entry modes for a numeric keyboard: number, calculator or text.
 */
namespace Fennetix.Common.Core
{
    public enum NumKeyboardMode
    {
        Number, 
        Calculator,
        Text
    }
}
