using Alvoro.Core;
using Alvoro.Interfaces;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Alvoro.Managers
{
	public class PhotoSyncManager : IPhotoSyncManager
	{
		private readonly ICloudBlobManager _cloudBlobManager;
		private readonly IFileManager _fileManager;
		private readonly IMessageManager _messageManager;
		private readonly IPhotoManager _photoManager;

		public PhotoSyncManager(IPhotoManager photoManager, IFileManager fileManager, ICloudBlobManager cloudBlobManager, IMessageManager messageManager)
		{
			_fileManager = fileManager;
			_photoManager = photoManager;
			_cloudBlobManager = cloudBlobManager;
			_messageManager = messageManager;
		}
		
		/*
		 *		This method loads a photo from the Cloud Blob Storage
		 *		If successful, the photo is saved to the device photo directory
		 */
		public async Task LoadPhotoFromCloud(string photoGuid)
		{
			if (string.IsNullOrEmpty(photoGuid))
			{
				return;
			}

			//	If the photo does not exist on the device, then download the photo from the cloud
			//	This scenario would exist when the owner has recently logged into a new device
			if (!_photoManager.PhotoExistsOnDevice(photoGuid))
			{
				//	Check if the blob exists in the Cloud Blob storage
				bool blobExistsInCloud = await _cloudBlobManager.BlobExistsInCloud(photoGuid);

				if (blobExistsInCloud)
				{
					//	Download the blob from the Cloud Blob storage
					byte[] blob = await _cloudBlobManager.LoadBlobFromCloud(photoGuid);

					//	Save the blob onto the device
					_photoManager.SavePhotoToDevice(blob, photoGuid);
				}
			}

			// The message is sent even when the photo was not found in the cloud or the blob check
			// failed, so subscribers must handle a still-missing file.
			_messageManager.Send("PhotoDownloaded", "PhotoDownloaded", photoGuid);
		}

		/*
		 *		This method reads the photo from the device photo directory and returns a byte array
		 *		If the filename is empty, then a default profile picture is loaded
		 */

		public byte[] LoadPictureFromDevice(string photoGuid, string defaultPhoto)
		{
			//	If a photo Guid exists, try reading the photo from the device picture directory
			if (!string.IsNullOrEmpty(photoGuid))
			{
				bool photoExistsOnDevice = _photoManager.PhotoExistsOnDevice(photoGuid);
				if (photoExistsOnDevice)
				{
					return _photoManager.LoadPictureFromDevice(photoGuid, defaultPhoto);
				}
			}

			// Reached when the guid is empty or no file exists on the device; the named embedded
			// resource is returned instead.
			Assembly assembly = GetType().GetTypeInfo().Assembly;

			try
			{
				Stream stream = ResourceLoader.GetEmbeddedResourceStream(assembly, defaultPhoto);

				using (BinaryReader br = new BinaryReader(stream))
				{
					return br.ReadBytes((int)stream.Length);
				}
			}
			catch (Exception)
			{
				// Any failure reading the resource yields an empty array rather than null.
				return new byte[0];
			}
		}

		public byte[] LoadPictureFromEmbeddedResource(string photoFilename)
		{
			Assembly assembly = GetType().GetTypeInfo().Assembly;

			try
			{
				Stream stream = ResourceLoader.GetEmbeddedResourceStream(assembly, photoFilename);

				byte[] bytes;
				using (BinaryReader br = new BinaryReader(stream))
				{
					bytes = br.ReadBytes((int)stream.Length);
				}
				return bytes;
			}
			catch (Exception)
			{
				return new byte[0];
			}
		}

		/*
		 *		This method reads the photo modification file and attempts to send all photos to the Cloud Blob Storage
		 */
		public async Task PushAllModifiedPhotosToCloud()
		{
			bool allPhotosPushed = true;
			IEnumerable<string> modifiedPhotos = _fileManager.ReadPhotoModifications();
			foreach(string modifiedPhoto in modifiedPhotos)
			{
				// Each record is expected as "guid,defaultPhoto"; a record without a comma throws
				// on index 1 and stops the whole push.
				string[] modifiedPhotoRecord = modifiedPhoto.Split(',');
				if (!await SavePhotoToCloud(modifiedPhotoRecord[0], modifiedPhotoRecord[1]))
					allPhotosPushed = false;
			}
			// The modification file is only cleared when every record succeeded, so failed records
			// are all retried next time, including ones already uploaded.
			if (allPhotosPushed)
				_fileManager.ResetPhotoModificationFile();
		}

		public async Task<bool> SavePhotoToCloud(string photoGuid, string defaultPhoto)
		{
			if (string.IsNullOrEmpty(photoGuid) || string.IsNullOrEmpty(defaultPhoto))
				return false;

			//  If the photo does not exist on the device, return, because the owner must not have uploaded a photo
			bool photoExists = _photoManager.PhotoExistsOnDevice(photoGuid);
			// A photo missing on the device counts as success so its record does not block
			// clearing the modification file.
			if (!photoExists)
				return true;

			//  Check if the blob already exists in Cloud Blob storage
			bool blobExists = await _cloudBlobManager.BlobExistsInCloud(photoGuid);

			//  If the blob does not exist in Cloud Blob storage save it there
			if (!blobExists)
			{
				//  Read the bytes from the photo
				byte[] blob = LoadPictureFromDevice(photoGuid, defaultPhoto);

				//  Save the blob to the Cloud Blob storage
				return await _cloudBlobManager.SaveBlobToCloud(photoGuid, blob);
			}
			return true;
		}
	}
}
