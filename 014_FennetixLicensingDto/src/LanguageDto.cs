/*
 * Holds a language's id, name and its ISO 639-1 code text.
 */
namespace Fennetix.Licensing.Dto
{
    public class LanguageDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string CodeIso6391 { get; set; }
    }
}
