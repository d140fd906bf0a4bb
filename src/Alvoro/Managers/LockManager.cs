using Alvoro.Enumerations;
using Alvoro.Interfaces;
using System;
using System.Threading.Tasks;
using static Alvoro.Enumerations.EngagementEnumerations;

namespace Alvoro.Managers
{
	public class LockManager : ILockManager
	{
		/// <summary>
		/// Timeout in seconds for Engage.
		/// </summary>
		private const int EngagementTimeout = 10;

		private readonly object _engageGate = new object();

		private bool IsBusy { get; set; }
		private bool IsBusySyncing { get; set; }
		private bool IsSyncingAllowed { get; set; }

		public LockManager()
		{
			IsSyncingAllowed = true;
		}
		
		public void Disengage()
		{
			IsBusy = false;
		}
		
		/// <summary>
		/// The busy check and set are made under one lock, so of two threads that find the lock free
		/// only one engages.
		/// </summary>
		public EngageResult Engage()
		{
			//	If this object is not busy, then we are free to use it
			lock (_engageGate)
			{
				if (!IsBusy)
				{
					IsBusy = true;
					return EngageResult.Successful;
				}
			}

			//	This object is busy, we need to test it continously until it is available
			DateTime startTime = DateTime.Now;
			while (true)
			{
				//	Thread.Sleep would produce the same effect, however this is more battery friendly
				Task.Delay(50).Wait();

				//	Test if the object has become free in the meantime
				lock (_engageGate)
				{
					if (!IsBusy)
					{
						IsBusy = true;
						return EngageResult.Successful;
					}
				}

				//	The object has not become free in the meantime, test for the time out condition
				int totalSecondsElapsed = (DateTime.Now - startTime).Seconds;
				if (totalSecondsElapsed > EngagementTimeout)
				{
					return EngageResult.TimeOut;
				}
			}
		}

		public bool IsBusySynchronising()
		{
			return IsBusySyncing;
		}

		public bool IsLocked()
		{
			return IsBusy;
		}
		
		public void SetSynchingIsAllowed(bool flag)
		{
			IsSyncingAllowed = flag;
		}

		public void SetSynchronisationFlag(bool flag)
		{
			IsBusySyncing = flag;
		}

		public bool SyncingIsAllowed()
		{
			return IsSyncingAllowed;
		}

		/// <summary>
		/// Blocks the calling thread with no timeout until the sync flag is cleared elsewhere.
		/// </summary>
		public void WaitForOfflineSyncIfNecessary()
		{
			while (true)
			{
				//  Only proceed if the synchronisation has finished
				if (!IsBusySyncing)
					break;
				//Be Battery Friendly - Thread.Sleep would produce the same effect, however this is more battery friendly
				Task.Delay(50).Wait();
			}
		}
	}
}
