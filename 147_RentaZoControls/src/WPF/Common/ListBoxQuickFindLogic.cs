/*
 * Gives a list box type-ahead search: each key pressed over it is turned into a character, and the
 * item whose FilterString (or ToString) starts with the typed text is selected and scrolled into
 * view. A one-second timer sets the typing window, so keys pressed within it extend the search
 * text and a pause starts a new one. Suspend and Resume switch the behaviour off and on without
 * detaching, while Cleanup detaches the handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace RentaZo.Controls.WPF.Common
{
	/// <summary>
	/// Implements quick find behavior for a list box not incorporating the base RentaZo ListBox functionality,
	/// presumably derived from it and controlling this logic itself.
	/// </summary>
	internal class ListBoxQuickFindLogic
	{
		private readonly ListBox listBox;

		private bool isSuspended;

		private string searchString = string.Empty;

		private DispatcherTimer searchTimer;

		public ListBoxQuickFindLogic(ListBox listBox)
		{
			if (listBox == null)
				throw new ArgumentNullException("listBox");

			this.listBox = listBox;

			searchTimer = new DispatcherTimer();
			// A key pressed within one second of the previous key extends the search text.
			searchTimer.Interval = TimeSpan.FromSeconds(1.0);
			searchTimer.Tick += onTimerTick;

			listBox.PreviewKeyDown += onPreviewKeyDown;
		}

		public bool IsSuspended
		{
			get
			{
				return isSuspended;
			}
		}

		public void Cleanup()
		{
			searchTimer.Stop();
			searchTimer.Tick -= onTimerTick;
			searchTimer = null;

			listBox.PreviewKeyDown -= onPreviewKeyDown;
		}

		public void Resume()
		{
			isSuspended = false;
		}

		public void Suspend()
		{
			isSuspended = true;
		}

		private void onTimerTick(object sender, EventArgs e)
		{
			// Stopping the timer ends the typing window, so IsEnabled is false when the next key
			// arrives.
			searchTimer.Stop();
		}

		private void onPreviewKeyDown(object sender, KeyEventArgs e)
		{
			char c = KeyEventUtility.GetCharFromKey(e.Key);
			handleKeyDown(c);
		}

		private void handleKeyDown(char keyChar)
		{
			if (isSuspended)
				return; // abort - this control can get quick find behavior momentarily suspended

			// The running timer is restarted after each key, so the window counts from the latest
			// key.
			if (searchTimer.IsEnabled)
			{
				searchTimer.Stop();
				searchString += keyChar.ToString();
			}
			else
				searchString = keyChar.ToString();

			jumpToItemWithName(searchString);
			searchTimer.Start();
		}

		private void jumpToItemWithName(string name)
		{
			List<object> matchingItems = searchForItemsWithName(name);
			if (matchingItems.Count() > 0)
			{
				selectNextMatchingItem(matchingItems);
				scrollSelectedIntoView();
			}
			else
			{
				// For example, "aaa" matches nothing, so the search is retried with "a"; each
				// retry moves to the next "a" match, so repeated presses cycle through those
				// items.
				if (areAllLettersTheSame(name))
					jumpToItemWithName(name.Substring(0, 1));
			}
		}

		private List<object> searchForItemsWithName(string name)
		{
			// Searches the default view so matches follow the displayed order; Items is used when
			// no view is returned.
			ICollectionView defaultView = CollectionViewSource.GetDefaultView(listBox.ItemsSource) ?? listBox.Items;

			IEnumerable<object> matchingItems = from item in defaultView.Cast<object>()
												select new
												{
													item = item,
													filterableItem = (item as IFilterableItem)?.FilterString ?? item.ToString()
												}
													into a
													where a.filterableItem.StartsWith(name, StringComparison.InvariantCultureIgnoreCase)
													select a.item;
			return matchingItems.ToList();
		}

		private void selectNextMatchingItem(List<object> matchingItems)
		{
			object interestingItem = getInterestingItemAfterSelection(matchingItems);
			// With no selection, or with the selection on the last match or on no match, the first
			// match is chosen, which makes the cycle wrap around.
			listBox.SelectedItem = interestingItem ?? matchingItems.First();
		}

		private object getInterestingItemAfterSelection(List<object> interestingItems)
		{
			bool wasLastItemASelection = false;
			if (listBox.SelectedItem == null)
				return null;

			foreach (object item in interestingItems)
			{
				if (wasLastItemASelection)
					return item;

				// This is a reference comparison on object.
				if (item == listBox.SelectedItem)
					wasLastItemASelection = true;
			}
			return null;
		}

		private void scrollSelectedIntoView()
		{
			if (listBox.SelectedItem != null)
				listBox.ScrollIntoView(listBox.SelectedItem);
		}

		private bool areAllLettersTheSame(string name)
		{
			// Single-character text returns false, which stops the retry above from recursing
			// forever.
			if (name.Length < 2)
				return false;

			char firstLetter = name.First();
			return name.All((c) => c == firstLetter);
		}
	}
}
