/*
 * Tracks part-based progress of a TreeVault queue and raises ReportProgress with the state,
 * action, percentage and counts. Each event is dispatched through the beginInvoke delegate given
 * at construction, so handlers run wherever that delegate schedules them. With no delegate, no
 * events are raised.
 */
using System;
using FTM.Shared.Interfaces;
using FTM.Shared.TreeVault;
using FTM.Shared.TreeVault.ArgsEvent;
using Sync.JALTALOR.CloudServices;

namespace Sync.JALTALOR.CloudServices
{
	public class TVNotificationProgress : IProgressNotificationTV, IUIProgressNotificationTV
	{
		private long _count;
		private long _loaded;
		private readonly object _sync = new object();
		private readonly Func<Delegate, IAsyncResult> _beginInvoke;
		public TVNotificationProgress(Func<Delegate, IAsyncResult> beginInvoke)
		{
			_beginInvoke = beginInvoke;
		}

		public void Begin()
		{
			OnRiseProgressReport(ProgressState.StartedQueue, 0);
		}

		public void ResetIteration()
		{
			// Nothing has been loaded yet, so there is nothing to reset and no event is raised.
			if (_loaded == 0)
			{
				return;
			}
			_count = 0;
			_loaded = 0;
			OnRiseProgressReport(ProgressState.ResetIteration, _count);
		}

		public void Commit()
		{
			OnRiseProgressReport(ProgressState.Commit, 0);
		}

		public void Committed()
		{
			OnRiseProgressReport(ProgressState.Committed, 0);
		}

		public void ContinueLoad(ProgressAction action)
		{
			CalcPartOfComplete(action, 0);
		}

		public void PartOfComplete(ProgressAction action, int count)
		{
			// Parts are ignored until SetNumberOfParts has set a positive total.
			if (_count <=0)
			{
				return;
			}
			CalcPartOfComplete(action, count);
		}

		public void SetNumberOfParts(long count)
		{
			_count = count;
			_loaded = 0;
			OnRiseProgressReport(ProgressState.SetNumberOfPart, 0);
		}

		public void End()
		{
			OnRiseProgressReport(ProgressState.FinishedQueue, 0);
		}

		public event EventHandler<UploadProgressReportArgs> ReportProgress;

		private void OnRiseProgressReport(ProgressState state, double percent, ProgressAction uploadAction = ProgressAction.Publication)
		{
			try
			{
				_beginInvoke?.Invoke(new Action(() =>
				{
					// The closure reads _count and _loaded when the dispatched delegate runs, not
					// when it was queued.
					var progressArgs = new UploadProgressReportArgs(state, uploadAction, percent, _count, _loaded);
					ReportProgress?.Invoke(this, progressArgs);
				}));
			}
			catch
			{
				// ignored
			}
		}

		private void CalcPartOfComplete(ProgressAction action, int count)
		{
			lock (_sync)
			{
				// With _count 4, two calls with count 1 give _loaded 2 and report 50 percent.
				_loaded = count + _loaded;

				var baseValue = (double)_loaded / _count;

				OnRiseProgressReport(ProgressState.Work, baseValue * 100, action);
			}
		}

	}
}
