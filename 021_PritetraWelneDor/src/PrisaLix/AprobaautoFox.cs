/*
 * Declares an empty class that has no members.
 */
namespace Pritetra.WelneDor.PrisaLix
{
    public class AprobaautoFox
    {
    }
}
