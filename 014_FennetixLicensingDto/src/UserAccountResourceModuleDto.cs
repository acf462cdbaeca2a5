/*
 * Links a module to its application and user account resource by id, with trade and application
 * names and a Selected flag.
 */
namespace Fennetix.Licensing.Dto
{
    public class UserAccountResourceModuleDto
    {
        public bool Selected { get; set; }
        public int Id { get; set; }
        public int ModuleId { get; set; }
        public string ModuleTradeName { get; set; }
        public int ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public int UserAccountResourceId { get; set; }
    }
}
