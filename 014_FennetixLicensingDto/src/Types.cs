/*
 * A value with a description, used for EDocumentsPlatform's country and language.
 */
namespace Fennetix.Licensing.Dto
{
    public class Types
    {
        public string Value { get; set; }
        public string Description { get; set; }
    }
}
