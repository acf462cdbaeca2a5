/*
 * A plain class with six string properties and no behaviour.
 */
namespace Fennetix.Common.Mock
{
    public class SampleObject
    {
        public string Member1 { get; set; }

        public string Member2 { get; set; }

        public string Member3 { get; set; }

        public string Member4 { get; set; }

        public string Member5 { get; set; }

        public string Member6 { get; set; }
    }
}
