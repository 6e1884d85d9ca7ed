/*
 * Shows ItemName with end ellipsis, or, when ShowFullPath is set, Path trimmed on the left to fit
 * its parent's width, recomputed each time that parent changes size. The parent is captured as the
 * container on the first Loaded event. Until then no path trimming is computed, because updatePath
 * returns while no container is set. In path mode the built-in trimming and cached automatic
 * tooltip are switched off, and the full path becomes the tooltip whenever trimming shortened it;
 * item mode restores both.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.WPF
{
	/// <summary>
	/// Specialized <see cref="TextBlock"/> that trims string from the left if too short to display the whole path.
	/// </summary>
	/// <example>
	/// Given a path "C:\Something\Interesting\Path\File.memoqtb", will be trimmed to "...File.memoqtb".
	/// </example>
	/// <remarks>
	/// <para>
	/// This control must be put in a container such as a Grid that will define the space available to display
	/// the text. Example from LSA:
	/// </para>
	/// <code>
	/// &lt;Grid x:Name="ProjectNameGrid">
	///		&lt;Grid.Style>
	///			&lt;Style TargetType="Grid">
	///				&lt;Setter Property="ToolTip" Value="{Binding ElementName=FullNameTextBlock, Path=ToolTip}"/>
	///			&lt;/Style>
	///		&lt;/Grid.Style>
	///		&lt;controls:PathTrimmingTextBlock x:Name="FullNameTextBlock"
	///			ItemName="{Binding Account.LongName}" Path="{Binding Project.Name}" ShowFullPath="{Binding TbModel.ShowProjectNameFull}"/>
	///	&lt;/Grid>
	/// </code>
	/// <para>
	/// This control uses cached tooltips.
	/// </para>
	/// </remarks>
	public class PathTrimmingTextBlock : TextBlock
	{
		public PathTrimmingTextBlock()
		{
			this.Loaded += onPathTrimmingTextBlockLoaded;
		}

		#region ItemName
		public static readonly DependencyProperty ItemNameProperty = DependencyProperty.Register("ItemName",
			typeof(string), typeof(PathTrimmingTextBlock),
			new PropertyMetadata(string.Empty, new PropertyChangedCallback(onItemNameChanged)));

		public string ItemName
		{
			get { return (string)GetValue(ItemNameProperty); }
			set { SetValue(ItemNameProperty, value); }
		}

		/// <summary>
		/// ItemName is shown only in item mode; in path mode a new name waits until ShowFullPath
		/// turns false, which copies it into Text.
		/// </summary>
		private static void onItemNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PathTrimmingTextBlock thisTextBlock = d as PathTrimmingTextBlock;
			if ((thisTextBlock != null) && !thisTextBlock.ShowFullPath)
			{
				thisTextBlock.Text = thisTextBlock.ItemName;
			}
		}
		#endregion ItemName

		#region Path
		public static readonly DependencyProperty PathProperty = DependencyProperty.Register("Path", 
			typeof(string), typeof(PathTrimmingTextBlock), 
			new UIPropertyMetadata(string.Empty, new PropertyChangedCallback(onPathChanged)));

		public string Path
		{
			get { return (string)GetValue(PathProperty); }
			set { SetValue(PathProperty, value); }
		}


		/// <summary>
		/// Path matters only in path mode; in item mode it is stored and used the next time
		/// ShowFullPath turns true.
		/// </summary>
		private static void onPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PathTrimmingTextBlock thisTextBlock = d as PathTrimmingTextBlock;
			if ((thisTextBlock != null) && (thisTextBlock.ShowFullPath))
			{
				thisTextBlock.updatePath();
			}
		}
		#endregion Path

		#region ShowFullPath
		
		public static readonly DependencyProperty ShowFullPathProperty = DependencyProperty.Register("ShowFullPath", 
			typeof(bool), typeof(PathTrimmingTextBlock), 
			new PropertyMetadata(false, new PropertyChangedCallback(onShowFullPathChanged)));

		public bool ShowFullPath
		{
			get { return (bool)GetValue(ShowFullPathProperty); }
			set { SetValue(ShowFullPathProperty, value); }
		}

		private static void onShowFullPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PathTrimmingTextBlock thisTextBlock = d as PathTrimmingTextBlock;
			if (thisTextBlock != null)
			{
				if ((bool)e.NewValue)
				{
					// Before Loaded there is no container, and the Loaded handler subscribes
					// instead, so the size handler is attached once per switch to path mode.
					if (thisTextBlock.container != null)
					{
						thisTextBlock.container.SizeChanged += thisTextBlock.onContainerSizeChanged;
					}
					TextBlockHelper.SetIsCachedAutoToolTipEnabled(thisTextBlock, false);
					thisTextBlock.TextTrimming = TextTrimming.None;
					thisTextBlock.updatePath();
				}
				else
				{
					if (thisTextBlock.container != null)
					{
						thisTextBlock.container.SizeChanged -= thisTextBlock.onContainerSizeChanged;
					}
					thisTextBlock.Text = thisTextBlock.ItemName;
					thisTextBlock.TextTrimming = TextTrimming.CharacterEllipsis;
					TextBlockHelper.SetIsCachedAutoToolTipEnabled(thisTextBlock, true);
				}
			}
		}
		#endregion ShowFullPath

		FrameworkElement container;

		private void onPathTrimmingTextBlockLoaded(object sender, RoutedEventArgs e)
		{
			// Parent is the logical parent, whose ActualWidth becomes the space available for the
			// path.
			if (this.Parent == null)
			{
				throw new InvalidOperationException("PathTrimmingTextBlock must have a container such as a Grid.");
			}

			// The handler detaches itself, so later Loaded events keep the first container.
			this.Loaded -= onPathTrimmingTextBlockLoaded;
			container = (FrameworkElement)this.Parent;

			if (ShowFullPath)
			{
				container.SizeChanged += onContainerSizeChanged;
				updatePath();
			}
			else
			{
				TextBlockHelper.SetIsCachedAutoToolTipEnabled(this, true);
				TextTrimming = TextTrimming.CharacterEllipsis;
				Text = ItemName;
			}
		}

		private void onContainerSizeChanged(object sender, SizeChangedEventArgs e)
		{
			updatePath();
		}

		private void updatePath()
		{
			if (container == null)
			{
				return;
			}

			// The available width is the container's ActualWidth minus this block's left and right
			// padding. The lambda measures a candidate string in this block's current font, size
			// and brush, and GetTrimmedPath uses that measure to pick the text.
			string trimmedPath = PathTrimming.GetTrimmedPath(Path,
				container.ActualWidth - Padding.Left - Padding.Right,
				(t) => new FormattedText(t,
					System.Globalization.CultureInfo.CurrentCulture,
					FlowDirection.LeftToRight, 
					new Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
					FontSize, Foreground).Width);
			Text = trimmedPath;
			// The tooltip carries the full path only when the text was shortened, and is cleared
			// when the whole path fits.
			ToolTip = trimmedPath != Path ? Path : null;
		}
	}
}
