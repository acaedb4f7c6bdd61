using FTM.Shared.TreeVault;

namespace Sync.JALTALOR
{
	/// <summary>
	/// Keeps whether a tree's media sync is suspended because the cloud storage limit was reached.
	/// A size-limit error suspends it; it resumes once a check finds the media fits again.
	/// </summary>
	internal class MediaSyncErrorManager
	{
		private volatile bool _isMediaSyncSuspended;

		/// <param name="statusMessageProvider">The host's tree vault status messages.</param>
		/// <param name="isMediaSyncSuspended">True when the tree still holds media rows refused for
		/// the size limit, so media sync starts suspended.</param>
		public MediaSyncErrorManager(ITreeVaultStatusMessageProvider statusMessageProvider, bool isMediaSyncSuspended)
		{
			_isMediaSyncSuspended = isMediaSyncSuspended;
		}

		public bool IsMediaSyncSuspended => _isMediaSyncSuspended;

		/// <summary>
		/// Resumes media sync when the check found the size limit no longer exceeded; otherwise it
		/// stays suspended.
		/// </summary>
		public void ValidateMediaSizeLimitNOTExceeded(bool isSizeLimitNotExceeded)
		{
			if (isSizeLimitNotExceeded)
				_isMediaSyncSuspended = false;
		}

		/// <summary>
		/// A size-limit error from the cloud (the dead limit too) suspends media sync.
		/// </summary>
		public void OnMediaSyncSizeError(bool deadLimitSizeReached)
		{
			_isMediaSyncSuspended = true;
		}
	}
}
