/*
 * Declares an empty public class with no fields, methods or behavior.
 */
using System.Data.OleDb;
namespace Pritetra.WelneDor.CEDI
{
    public class separaUtil
    {
    }

}
