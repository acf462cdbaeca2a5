/*
 * Holds SHA-384 scheme name strings for CUFE, CUDE and CUDS identifiers.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public static class EncryptionAlgorithmType
{
    public const string CufeSha384 = "CUFE-SHA384";
    public const string CudeSha384 = "CUDE-SHA384";
    public const string CdsSha384 = "CUDS-SHA384";
}
