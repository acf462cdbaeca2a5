/*
 * PermissionsUtil is declared here with no members.
 */
using Fennetix.Common.Core;

namespace Fennetix.Licensing.Constants
{
    public class PermissionsUtil
    {
    }
}
