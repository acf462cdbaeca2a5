/*
 * Numeric ids for the EDocuments platform's modules and operations; each operation id extends a
 * module id, as 20001001 begins with 20001.
 */
using Fennetix.Common.Core;

namespace Fennetix.Licensing.Constants {
    public enum EDocumentsPlatformModuleIds {
        ElectronicBilling = 20001,
        ElectronicPayroll = 20002,
    }
    public enum EDocumentsPlatformOperationIds {
        DocumentsManagement = 20001001,
        CertificateManagement = 20001002,
        GestionDeArtículos = 20002001,
        ModificaciónDePrecios = 20002002,
    }
}
