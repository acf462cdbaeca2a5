/*
 * Declares an internal class that has no members.
 */
namespace ERP.Integration.Model.ExternalERPs.SiigoPyme.IOExcel
{
    internal class MovContabGenIOExcelService
    {
    }
}
