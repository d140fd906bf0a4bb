/*
 * Async blob access keyed by file name: an existence check, a whole-blob load as bytes, and a save
 * that reports success.
 */
using System.Threading.Tasks;

namespace Alvoro.Interfaces
{
    public interface ICloudBlobManager
    {
        Task<bool> BlobExistsInCloud(string fileName);
       
        Task<byte[]> LoadBlobFromCloud(string fileName);

        Task<bool> SaveBlobToCloud(string fileName,
                                   byte[] blobData);
    }
}
