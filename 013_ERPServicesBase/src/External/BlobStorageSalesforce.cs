/*
 * Uploads files to Azure Blob Storage and deletes them, through one BlobServiceClient built in the
 * constructor from a fixed connection string. Both methods fall back to a default container name
 * when none is given and prefix names of three characters or fewer with "0000", so uploads and
 * deletes resolve to the same container. UploadFile stores a file under a folder taken from the
 * record's category and returns its URL. Failures are reported as false or null results instead of
 * exceptions.
 */
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Blobs.Specialized;
using ERP.Entities.Mobile;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ERP.Services.Base.External
{
    public class BlobStorageSalesforce
    {
        private string connectionBlob = "DefaultEndpointsProtocol=https;AccountName=<storage-account-name>;AccountKey=<storage-account-key>;EndpointSuffix=core.windows.net";

        private readonly BlobServiceClient _blobServiceClient;

        public BlobStorageSalesforce()
        {

                if (_blobServiceClient is null)
                {
                    // Each instance builds its own client here, and both UploadFile and DeleteFile
                    // reuse it.
                    _blobServiceClient = new BlobServiceClient(connectionBlob);
                }
        }

        /// <summary>
        /// Supplies "another" when the caller passes a null or empty container name.
        /// </summary>
        private string GetDefaultBlobContainerName()
        {
            var cliid = "another";

            return cliid;
        }

        public async Task<(bool, string)> UploadFile(refarchivo refarchivo, byte[] file, string blobContainerName = default)
        {

            if (string.IsNullOrEmpty(blobContainerName))
            {
                blobContainerName = GetDefaultBlobContainerName();
            }

            // The folder is the second segment of the category; for example "docs/facturas/x"
            // gives "facturas", while "docs" or "docs/" falls back to "desconocido".
            var splitted = refarchivo.categoria.Split('/');
            var categoryFolder = "desconocido";
            if (splitted.Length > 1 && !string.IsNullOrEmpty(splitted[1]))
            {
                categoryFolder = splitted[1];
            }

            // For example, "ab" becomes "0000ab"; the default "another" has seven characters and
            // is left unchanged.
            if (blobContainerName.Length <= 3)
            {
                blobContainerName = "0000" + blobContainerName;
            }

            try
            {
                BlobContainerClient containerClient = _blobServiceClient.GetBlobContainerClient(blobContainerName);
                // A missing container is created with public blob access, so uploaded blobs can be
                // read by their URL.
                await containerClient.CreateIfNotExistsAsync(PublicAccessType.Blob).ConfigureAwait(true);

                // tipo is appended to nombre with nothing between them; for example, nombre "f001"
                // with tipo ".pdf" in folder "facturas" gives "facturas/f001.pdf".
                var blockBlob = containerClient.GetBlockBlobClient(categoryFolder + "/" + refarchivo.nombre + refarchivo.tipo);

                MemoryStream ms = new MemoryStream();
                ms.Write(file, 0, file.Length);
                // The stream is rewound after writing; otherwise the upload would read from the
                // end and send no bytes.
                ms.Seek(0, SeekOrigin.Begin);

                // Only an HTTP 201 response counts as success, and only then is the blob's
                // absolute URI returned.
                if ((await blockBlob.UploadAsync(ms).ConfigureAwait(true)).GetRawResponse().Status == 201)
                {
                    return (true, blockBlob.Uri.AbsoluteUri);
                }
                return (false, null);
            }
            catch (Exception )
            {
                return (false, null);
            }
        }

        public async Task<bool> DeleteFile(string  blobName, string blobContainerName = default)
        {
            bool resultFlag = false;

            // As in UploadFile, a container name of three characters or fewer gets "0000" in front,
            // so a short name reaches the same container that was written to.
            if (string.IsNullOrEmpty(blobContainerName))
            {
                blobContainerName = GetDefaultBlobContainerName();
            }

            if (blobContainerName.Length <= 3)
            {
                blobContainerName = "0000" + blobContainerName;
            }

            try
            {
                // blobName must be the full name inside the container, including the folder prefix
                // that UploadFile builds.
                BlockBlobClient blob = _blobServiceClient.GetBlobContainerClient(blobContainerName).GetBlockBlobClient(blobName);

                // A blob that does not exist gives false without raising an error.
                if (blob.Exists())
                {
                    await blob.DeleteAsync(DeleteSnapshotsOption.None).ConfigureAwait(true);
                    resultFlag = true;
                }
            }
            catch (Exception )
            {
                return false;
            }
            // True only when the blob existed and the delete call completed without throwing.
            return resultFlag;
        }

    }
}
