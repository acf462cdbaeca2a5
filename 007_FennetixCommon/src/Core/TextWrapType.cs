/*
 * Text wrapping choices: by word or simple.
 */
namespace Fennetix.Common.Core
{
    public enum TextWrapType
    {
        Word,
        Simple
    }
}
