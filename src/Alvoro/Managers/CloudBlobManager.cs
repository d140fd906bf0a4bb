using Alvoro.Constants;
using Alvoro.Interfaces;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Alvoro.Managers
{
	public class CloudBlobManager : ICloudBlobManager
	{
		private readonly CloudBlobContainer _container;
		private readonly INetworkManager _networkManager;		

		/// <summary>
		/// An empty SAS leaves the container null, which makes every operation below return its
		/// failure value.
		/// </summary>
		public CloudBlobManager(string sas, INetworkManager networkManager)
		{
			if (!string.IsNullOrEmpty(sas))
				_container = new CloudBlobContainer(new Uri(sas));
			_networkManager = networkManager;
		}

		/*
		 *		This method checks if a blob already exists for a given file name 
		 */
		public async Task<bool> BlobExistsInCloud(string fileName)
		{
			//	The credentials are not provided if the user is has not logged in yet, in which case the process should eventually exit gracefully
			if (_container == null)
				return false;

			//	This object is not created in the unit testing framework, the test should still pass however
			if (_networkManager == null)
				return false;

			//	If the device has no network access, then there is nothing else we can do, return
			if (!_networkManager.NetworkAvailability())
				return false;

			try
			{
				//  Create a reference to a blob by the name of the supplied file name
				CloudBlockBlob blob = _container.GetBlockBlobReference(fileName);

				//  If the blob exists, check its length attribute
				if (await blob.ExistsAsync())
				{
					await blob.FetchAttributesAsync();
					// A blob counts as existing only when it is within the photo size limit, the
					// largest photo the app stores; larger blobs report false.
					if (blob.Properties.Length <= ClientConstants.MaxPhotoSizeInBytes)
					{
						return true;
					}
				}
			}
			catch
			{
				return false;
			}
			return false;
		}

		/*
		 *		This method loads a blob from the Cloud Blob Storage that correlates to the supplied file name, as a byte array
		 */
		public async Task<byte[]> LoadBlobFromCloud(string fileName)
		{			
			//	The credentials are not provided if the user is has not logged in yet, in which case the process should eventually exit gracefully
			if (_container == null)
				return null;

			//	This object is not created in the unit testing framework, the test should still pass however
			if (_networkManager == null)
				return null;

			//	If the device has no network access, then there is nothing else we can do, return
			if (!_networkManager.NetworkAvailability())
				return null;

			try
			{
				//  Create a reference to a blob by the name of the supplied file name and stream it to a byte array
				CloudBlockBlob blob = _container.GetBlockBlobReference(fileName);
				await blob.FetchAttributesAsync();
				long fileByteLength = blob.Properties.Length;
				// The buffer is sized from the fetched length so the whole blob fits in one
				// download call.
				byte[] Blob = new byte[fileByteLength];

				await blob.DownloadToByteArrayAsync(Blob, 0);
				return Blob;
			}
			catch
			{
				// Null signals every failure, including no container, no network and a download
				// error.
				return null;
			}
		}

		/*
		 *		This method takes a byte array and saves it to the Cloud Blob Storage using the supplied file name
		 */
		public async Task<bool> SaveBlobToCloud(string fileName, byte[] blobData)
		{
			//	The credentials are not provided if the user is has not logged in yet, in which case the process should eventually exit gracefully
			if (_container == null)
				return false;

			//	This object is not created in the unit testing framework, the test should still pass however
			if (_networkManager == null)
				return false;

			//	If the device has no network access, then there is nothing else we can do, return
			if (!_networkManager.NetworkAvailability())
				return false;

			try
			{				
				CloudBlockBlob blob = _container.GetBlockBlobReference(fileName);
				await blob.UploadFromByteArrayAsync(blobData, 0, blobData.Length);
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
