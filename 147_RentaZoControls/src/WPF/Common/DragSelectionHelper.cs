/*
 * Adds drag selection to WPF ListBoxes through attached properties. Enabling it stores the list's
 * selection mode in a static table, switches the list to Multiple selection and hooks mouse and
 * key handlers. A left press on the items area starts a drag; each item whose IsDragSelecting
 * changes then either becomes the anchor or selects the range between the anchor and itself. Mouse
 * up, lost capture or a double click end the drag. Holding Ctrl or Shift switches to Extended mode
 * until the key is released.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;

namespace RentaZo.Controls.WPF.Common
{
	public class DragSelectionHelper : DependencyObject
	{
		private class ListBoxDragSettings
		{
			public SelectionMode OriginalSelectionMode;
			public bool IsCtrlPressed;
			public bool IsShiftPressed;
		}

		/// <summary>
		/// One entry per enabled ListBox, added when the feature is enabled and removed by
		/// RemoveAttached; the key handlers index it directly and rely on that entry being there.
		/// </summary>
		private static Dictionary<ListBox, ListBoxDragSettings> dragSettings = new Dictionary<ListBox, ListBoxDragSettings>();

		public static readonly DependencyProperty IsDragClickStartedProperty =
			DependencyProperty.RegisterAttached("IsDragClickStarted",
				typeof(bool),
				typeof(DragSelectionHelper),
				new UIPropertyMetadata(false, IsDragClickStartedPropertyChanged));

		public static readonly DependencyProperty IsDragSelectionEnabledProperty =
			DependencyProperty.RegisterAttached("IsDragSelectionEnabled",
				typeof(bool),
				typeof(DragSelectionHelper),
				new UIPropertyMetadata(false, IsDragSelectionEnabledPropertyChanged));

		public static readonly DependencyProperty IsDragSelectingProperty =
			DependencyProperty.RegisterAttached("IsDragSelecting",
				typeof(bool),
				typeof(DragSelectionHelper),
				new UIPropertyMetadata(false, IsDragSelectingPropertyChanged));

		public static readonly DependencyProperty FirstSelectedItemProperty =
			DependencyProperty.RegisterAttached("FirstSelectedItem",
				typeof(ListBoxItem),
				typeof(DragSelectionHelper));

		public static bool GetIsDragClickStarted(DependencyObject dependencyObject)
		{
			// Null, for instance when an item has no owning list, counts as no drag in progress.
			if (dependencyObject == null)
			{
				return false;
			}

			return (bool)dependencyObject.GetValue(IsDragClickStartedProperty);
		}

		public static void SetIsDragClickStarted(DependencyObject dependencyObject, bool value)
		{
			dependencyObject.SetValue(IsDragClickStartedProperty, value);
		}

		public static void IsDragClickStartedPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			ListBox listBox = dependencyObject as ListBox;
			if (listBox == null)
			{
				return;
			}

			bool started = GetIsDragClickStarted(listBox);
			if (started)
			{
				// Starting a drag clears the selection and the anchor, so the next item that
				// reports IsDragSelecting becomes the new anchor.
				listBox.SelectedItems.Clear();
				SetFirstSelectedItem(listBox, null);
			}
		}

		public static bool GetIsDragSelectionEnabled(DependencyObject dependencyObject)
		{
			return (bool)dependencyObject.GetValue(IsDragSelectionEnabledProperty);
		}

		public static void SetIsDragSelectionEnabled(DependencyObject dependencyObject, bool value)
		{
			dependencyObject.SetValue(IsDragSelectionEnabledProperty, value);
		}

		public static void IsDragSelectionEnabledPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
		{
			ListBox listBox = dependencyObject as ListBox;
			if (listBox == null)
			{
				return;
			}

			bool enabled = GetIsDragSelectionEnabled(listBox);
			if (enabled)
			{
				if (!dragSettings.ContainsKey(listBox))
				{
					dragSettings[listBox] = new ListBoxDragSettings();
				}

				// The mode is stored before it is replaced, so RemoveAttached can restore it.
				dragSettings[listBox].OriginalSelectionMode = listBox.SelectionMode;
				listBox.SelectionMode = SelectionMode.Multiple;
				listBox.LostMouseCapture += new MouseEventHandler(onLostMouseCapture);
				listBox.MouseDoubleClick += new MouseButtonEventHandler(onMouseDoubleClick);
				listBox.MouseLeftButtonUp += new MouseButtonEventHandler(onMouseLeftButtonUp);
				listBox.PreviewKeyDown += new KeyEventHandler(onPreviewKeyDown);
				listBox.PreviewKeyUp += new KeyEventHandler(onPreviewKeyUp);
				listBox.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(onPreviewMouseLeftButtonDown);
				listBox.PreviewMouseRightButtonDown += new MouseButtonEventHandler(onPreviewMouseRightButtonDown);
				// Loaded and Unloaded are removed before being added so that enabling again does
				// not attach them twice; RemoveAttached leaves them attached, which lets a
				// reloaded list restore itself.
				listBox.Loaded -= new RoutedEventHandler(onLoaded);
				listBox.Loaded += new RoutedEventHandler(onLoaded);
				listBox.Unloaded -= new RoutedEventHandler(onUnloaded);
				listBox.Unloaded += new RoutedEventHandler(onUnloaded);
			}
			else
			{
				RemoveAttached(listBox);
			}
		}

		private static void onLoaded(object sender, RoutedEventArgs e)
		{
			ListBox listBox = sender as ListBox;
			if (listBox != null && GetIsDragSelectionEnabled(listBox) && !dragSettings.ContainsKey(listBox))
			{
				// Runs the enable path again after an unload removed the table entry; default
				// event arguments work because the handler reads the property itself.
				IsDragSelectionEnabledPropertyChanged(listBox, default(DependencyPropertyChangedEventArgs));
			}
		}

		private static void onUnloaded(object sender, RoutedEventArgs e)
		{
			ListBox listBox = sender as ListBox;
			if (listBox != null)
			{
				RemoveAttached(listBox);
			}
		}

		public static void RemoveAttached(ListBox listBox)
		{
			ListBoxDragSettings settings;
			if (dragSettings.TryGetValue(listBox, out settings))
			{
				listBox.SelectionMode = settings.OriginalSelectionMode;
				dragSettings.Remove(listBox);
			}

			listBox.LostMouseCapture -= new MouseEventHandler(onLostMouseCapture);
			listBox.MouseDoubleClick -= new MouseButtonEventHandler(onMouseDoubleClick);
			listBox.MouseLeftButtonUp -= new MouseButtonEventHandler(onMouseLeftButtonUp);
			listBox.PreviewKeyDown -= new KeyEventHandler(onPreviewKeyDown);
			listBox.PreviewKeyUp -= new KeyEventHandler(onPreviewKeyUp);
			listBox.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(onPreviewMouseLeftButtonDown);
			listBox.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(onPreviewMouseRightButtonDown);
		}

		public static bool GetIsDragSelecting(DependencyObject dependencyObject)
		{
			return (bool)dependencyObject.GetValue(IsDragSelectingProperty);
		}

		public static void SetIsDragSelecting(DependencyObject dependencyObject, bool value)
		{
			dependencyObject.SetValue(IsDragSelectingProperty, value);
		}

		public static void IsDragSelectingPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
		{
			// Items are mapped to their owning ListBox, whose drag state and anchor decide what
			// happens.
			var item = dependencyObject as ListBoxItem;
			var listBox = System.Windows.Controls.ItemsControl.ItemsControlFromItemContainer(item);

			bool isStart = GetIsDragClickStarted(listBox);
			if (!isStart)
			{
				return;
			}

			var firstItem = GetFirstSelectedItem(listBox);
			if (firstItem == null)
			{
				SetFirstSelectedItem(listBox, item);
				return;
			}

			bool isDragging = GetIsDragSelecting(item);
			if (isDragging)
			{
				if (item == firstItem)
				{
					// Dragging back onto the anchor leaves only the anchor selected.
					for (int i = 0; i < listBox.Items.Count; ++i)
					{
						var subItem = listBox.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
						if (subItem != null)
						{
							subItem.IsSelected = false;
						}
					}
					item.IsSelected = true;
				}
				else
				{
					bool selectOn = false;

					// selectOn is switched at both the anchor and the current item, so everything
					// between them is selected whichever comes first. E.g. anchor at index 1 and
					// current at 4 select 1 to 4 and clear 0 and 5. Items without a generated
					// container are skipped.
					for (int i = 0; i < listBox.Items.Count; ++i)
					{
						var subItem = listBox.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
						if (subItem != null)
						{
							subItem.IsSelected = false;
							if (subItem == item || subItem == firstItem)
							{
								subItem.IsSelected = true;
								selectOn = !selectOn;
							}
							else
							{
								if (selectOn == true)
								{
									subItem.IsSelected = true;
								}
							}
						}
					}
				}
			}
		}

		public static ListBoxItem GetFirstSelectedItem(DependencyObject dependencyObject)
		{
			return dependencyObject.GetValue(FirstSelectedItemProperty) as ListBoxItem;
		}

		public static void SetFirstSelectedItem(DependencyObject dependencyObject, ListBoxItem value)
		{
			dependencyObject.SetValue(FirstSelectedItemProperty, value);
		}

		private static void onLostMouseCapture(object sender, MouseEventArgs e)
		{
			SetIsDragClickStarted(sender as DependencyObject, false);
		}

		private static void onMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			SetIsDragClickStarted(sender as DependencyObject, false);
		}

		private static void onMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			SetIsDragClickStarted(sender as DependencyObject, false);
		}

		private static void onPreviewKeyDown(object sender, KeyEventArgs e)
		{
			ListBox listBox = sender as ListBox;
			if (listBox == null)
			{
				return;
			}

			//Use ctrl to enter MultiSelect mode
			if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
			{
				listBox.SelectionMode = SelectionMode.Extended;
				dragSettings[listBox].IsCtrlPressed = true;
			}
			//Use shift to enter MultiSelect mode
			else if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
			{
				listBox.SelectionMode = SelectionMode.Extended;
				dragSettings[listBox].IsShiftPressed = true;
			}
			//Disable ctrl+Up/Home, ctrl+Down/End so user can't move inner item
			else if (e.Key == Key.Down || e.Key == Key.Up)
			{
				for (int i = 0; i < listBox.Items.Count; ++i)
				{
					ListBoxItem item = listBox.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
					if (item != null && item.IsFocused)
					{
						if (e.Key == Key.Down)
						{
							if (selectItem(listBox, i + 1))
							{
								break;
							}
							else
							{
								e.Handled = true;
								return;
							}
						}
						else
						{
							if (selectItem(listBox, i - 1))
							{
								break;
							}
							else
							{
								e.Handled = true;
								return;
							}
						}
					}
				}
			}
		}

		private static void onPreviewKeyUp(object sender, KeyEventArgs e)
		{
			ListBox listBox = sender as ListBox;
			if (listBox == null)
			{
				return;
			}

			if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
			{
				// The flag makes sure only a release after a press seen here switches back to
				// Multiple mode.
				if (dragSettings[listBox].IsCtrlPressed)
				{
					listBox.SelectionMode = SelectionMode.Multiple;
					dragSettings[listBox].IsCtrlPressed = false;
				}
			}
			else if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
			{
				if (dragSettings[listBox].IsShiftPressed)
				{
					listBox.SelectionMode = SelectionMode.Multiple;
					dragSettings[listBox].IsShiftPressed = false;
				}
			}

			//Due to change the Mode from MuliSelect to ExtendSelect, we have to manual change the indices selected by using shift key.
			if (e.Key == Key.End || e.Key == Key.Home || e.Key == Key.PageDown || e.Key == Key.PageUp)
			{
				if (!dragSettings[listBox].IsShiftPressed)
				{
					listBox.SelectedItems.Clear();
				}

				for (int i = 0; i < listBox.Items.Count; ++i)
				{
					ListBoxItem item = listBox.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
					if (item != null && item.IsFocused)
					{
						item.IsSelected = true;
						break;
					}
				}
			}
		}

		private static void onPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Only a press whose source is exactly the ItemsPresenter starts a drag, and only
			// without Ctrl or Shift held.
			if (e.Source.GetType() == typeof(ItemsPresenter))
			{
				ListBox listBox = sender as ListBox;
				if (listBox == null)
				{
					return;
				}

				if (!dragSettings[listBox].IsCtrlPressed && !dragSettings[listBox].IsShiftPressed)
				{
					SetIsDragClickStarted(listBox, true);
				}
			}
		}

		private static void onPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			ListBox listBox = sender as ListBox;
			// A multi-item selection is kept by marking the right click handled; otherwise the
			// selection is cleared before the click goes on.
			if (listBox == null || listBox.SelectedItems.Count > 1)
			{
				e.Handled = true;
			}
			else
			{
				listBox.SelectedItems.Clear();
			}
		}

		private static bool selectItem(ListBox listBox, int index)
		{
			// Returns false only for an index out of range; an index without a generated container
			// still returns true, and nothing is selected.
			if (listBox.Items.Count <= index || index < 0)
			{
				return false;
			}

			ListBoxItem item = listBox.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
			if (item != null)
			{
				if (!dragSettings[listBox].IsCtrlPressed && !dragSettings[listBox].IsShiftPressed)
				{
					listBox.SelectedItems.Clear();
				}

				item.IsSelected = true;
			}

			return true;
		}
	}
}
