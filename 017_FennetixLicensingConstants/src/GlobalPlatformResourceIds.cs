/*
 * Kinds of licensable resource, in steps of five, where the platform entries equal their
 * PlatformId values.
 */
namespace Fennetix.Licensing.Constants
{
    public enum GlobalPlatformResourceIds
    {
        ERP5Platform = 10,
        ERPCloudPlatform = 15,
        EDocumentsPlatform = 20,
        VirtualMachine  = 25,
        CloudDatabase = 30,
        CloudStorage = 35,
        MessagingService = 40

        
    }
}
