/*
 * Pairs a country's id and name with its numeric country code.
 */
namespace Fennetix.Licensing.Dto
{
    public class CountryDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int CountryCode { get; set; }
    }
}
