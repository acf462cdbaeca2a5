/*
 * Declares an internal class with no members, state or behavior.
 */
namespace Fennetix.EDocuments.Constants;

internal class EDocumentEvent
{
}
