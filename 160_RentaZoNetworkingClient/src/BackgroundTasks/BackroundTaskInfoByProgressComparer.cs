/*
 * Orders background task display entries by their nullable float progress, in the direction fixed
 * at construction.
 */
namespace RentaZo.Networking.Client.BackgroundTasks {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using RentaZo.Common.Network.BackgroundTasks;
	using RentaZo.Utils;

	class BackroundTaskInfoByProgressComparer : IComparer<BackgroundTaskDisplayedInfo> {
		readonly ListSortDirection direction;

		public BackroundTaskInfoByProgressComparer(ListSortDirection direction) {
			this.direction = direction;
		}

		#region IComparer<TaskInfo> Members

		public int Compare(BackgroundTaskDisplayedInfo x, BackgroundTaskDisplayedInfo y) {
			// Two entries without progress count as equal in either direction.
			if(!x.ProgressFloat.HasValue && !y.ProgressFloat.HasValue) { return 0; }

			if(direction == ListSortDirection.Ascending) {
				if(x.ProgressFloat.HasValue && y.ProgressFloat.HasValue) {
					return x.ProgressFloat.Value.CompareTo(y.ProgressFloat.Value);
				}
				// In ascending order, an entry without progress sorts before one with progress;
				// for example, x at 0.5 and y without progress returns 1.
				if(x.ProgressFloat.HasValue) { return 1; }
				return -1;
			} else {
				if(x.ProgressFloat.HasValue && y.ProgressFloat.HasValue) {
					// The operands are swapped so that larger progress comes first.
					return y.ProgressFloat.Value.CompareTo(x.ProgressFloat.Value);
				}
				// Descending order also reverses the missing-progress rule, putting entries
				// without progress last.
				if(x.ProgressFloat.HasValue) { return -1; }
				return 1;
			}
		}

		#endregion
		
	}
}
