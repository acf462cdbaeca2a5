/*
 * Empty common base class from which EFBasedService derives.
 */
namespace ERP.Services.Base
{
    public class ServiceBase
    {
        public ServiceBase()
        { }
    }

}
