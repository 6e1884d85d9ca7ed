/*
 * ObservableCollection whose CollectionChanged event can be switched off; AddRange adds many items
 * under one Reset instead of one event per item. Only CollectionChanged is held back, and the base
 * class still raises its Count and indexer property changes for each added item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Collections.Specialized;

namespace RentaZo.Controls.WPF
{
	public class SuspendableObservableCollection<T> : ObservableCollection<T>
	{
		private bool suspendChangeNotification;

		public bool SuspendChangeNotification
		{
			get
			{
				return suspendChangeNotification;
			}
			set
			{
				this.suspendChangeNotification = value;
				// When switching off, this Reset is swallowed by the override; when switching on,
				// it is delivered so listeners resynchronise.
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (!suspendChangeNotification)
				base.OnCollectionChanged(e);
		}

		public void AddRange(IEnumerable<T> list)
		{
			if (list == null)
				throw new ArgumentNullException("list");

			bool oldValue = SuspendChangeNotification;
			// Setting the field rather than the property avoids an extra Reset here. The previous
			// value is restored afterwards, so if notifications were already suspended, the final
			// Reset is swallowed too.
			suspendChangeNotification = true;
			foreach (var item in list)
				base.Add(item);
			suspendChangeNotification = oldValue;

			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}
	}
}
