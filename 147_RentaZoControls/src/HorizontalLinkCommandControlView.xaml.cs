/*
 * Lays out link commands in three lists (left, middle, right) so that together they share the
 * control's width. On each size change, RecalcLayout counts the visible commands in the view
 * model's three lists. It shows separators based on which lists have visible commands and
 * subtracts their widths from the space it will share out. It measures each link against an even
 * share, spreads what is left equally over the visible commands, and writes the final widths onto
 * each link and its list. RecalcLayout reads the view model from DataContext, so SetViewModel has
 * to run before a layout with nonzero height.
 */
using RentaZo.Controls.WPF.Common;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls
{
	/// <summary>
	/// This class will contain 3 lists of items, this class represents the virtual group column between toolstrip items
	/// Each column will share the space based on the desired size of the content.
	/// </summary>
	[RentaZo.Utils.Gui.NonLocalized]
	public partial class HorizontalLinkCommandControlView : UserControl
	{
		public HorizontalLinkCommandControlView()
		{
			InitializeComponent();

		}

		public void SetViewModel( HorizontalLinkCommandControlViewModel model )
		{
			this.DataContext = model;
		}

		private void UserControl_SizeChanged( object sender, SizeChangedEventArgs e )
		{
			this.RecalcLayout();
		}

		public void RecalcLayout()
		{
			// Height is zero before the first layout pass, and the wrapping check below compares
			// against ActualHeight, so nothing is recalculated until the control has a height.
			if( this.ActualHeight == 0 )
				return;

			HorizontalLinkCommandControlViewModel model = this.DataContext as HorizontalLinkCommandControlViewModel;

			// Only commands with IsVisible count; these counts choose the separators and divide
			// the width.
			int leftCounter = model.ListLeft.Where( i => i.IsVisible ).Count();
			int middleCounter = model.ListMiddle.Where( i => i.IsVisible ).Count();
			int rightCounter = model.ListRight.Where( i => i.IsVisible ).Count();

			int commandCounter = leftCounter + middleCounter + rightCounter;

			separator1.Visibility = Visibility.Collapsed;
			separator2.Visibility = Visibility.Collapsed;

			double maxWidth = this.ActualWidth;
			if( leftCounter > 0 && middleCounter > 0 && rightCounter > 0 )
			{
				separator1.Visibility = Visibility.Visible;
				separator2.Visibility = Visibility.Visible;
				// Example: width 600 and a separator 2 wide with margins 4 and 4 leaves 600 - 2 *
				// 10 = 580 for the commands.
				maxWidth = Math.Max( ( this.ActualWidth - ( 2 * ( separator1.ActualWidth + separator1.Margin.Left + separator1.Margin.Right ) ) ), 0 );
			}
			else if( leftCounter > 0 && middleCounter == 0 && rightCounter == 0 )
			{
				maxWidth = this.ActualWidth;
			}
			else if( leftCounter > 0 && middleCounter > 0 && rightCounter == 0 )
			{
				separator1.Visibility = Visibility.Visible;
				separator2.Visibility = Visibility.Collapsed;
				maxWidth = Math.Max( ( this.ActualWidth - ( separator1.ActualWidth + separator1.Margin.Left + separator1.Margin.Right ) ), 0 );
			}

			// This even share is the width each link is first measured against; for example, 580
			// over 4 commands gives 145.
			double avrgWidth = maxWidth / commandCounter;

			//get the desired size of the columns, we will distribute the free space propertionaly 
			double[] lefSizes = getDesiredSizes( listViewLeft, avrgWidth );
			double[] middleSizes = getDesiredSizes( listViewMiddle, avrgWidth );
			double[] rightSizes = getDesiredSizes( listViewRight, avrgWidth );

			//calculate the free space
			double freeSpace = maxWidth - lefSizes.Sum() - middleSizes.Sum() - rightSizes.Sum();

			//calculate the avg free space
			double avrgFreeSpace = freeSpace / commandCounter;

			// All three lists get the same per-command slice; a negative slice, when desired
			// widths exceed maxWidth, shrinks the links.
			setFinalSize( listViewLeft, lefSizes, avrgFreeSpace );
			setFinalSize( listViewMiddle, middleSizes, avrgFreeSpace );
			setFinalSize( listViewRight, rightSizes, avrgFreeSpace );
		}

		/// <summary>
		/// Returns one width per item; an item without a generated container or without a
		/// LinkLabelEx keeps 0.
		/// </summary>
		private double[] getDesiredSizes( ItemsControl list, double maxwidth )
		{
			double[] sizes = new double[list.Items.Count];

			for( int i = 0; i < list.Items.Count; i++ )
			{
				var toolbarItem = list.ItemContainerGenerator.ContainerFromIndex( i ) as FrameworkElement;

				if( toolbarItem != null )
				{
					var link = toolbarItem.FindVisualChild<LinkLabelEx>();//link of this item
					if( link != null )
					{
						// Clearing the width set by the previous pass lets Measure report the
						// natural size again.
						link.Width = double.NaN; //we have to set this to recalc the desired size right
						link.Measure( new Size( maxwidth, double.PositiveInfinity ) );
						// A height above the control's means the text wrapped into too many lines;
						// the loop widens the measure width until the text fits the height or
						// reaches its single-line width.
						if( link.DesiredSize.Height > ActualHeight )
						{
							link.Measure( new Size( double.PositiveInfinity, double.PositiveInfinity ) );
							double singleLineWidth = link.DesiredSize.Width;
							link.Measure( new Size( maxwidth, double.PositiveInfinity ) );
							int incrementKey = 0;
							while( link.DesiredSize.Height >= ActualHeight && link.DesiredSize.Width < singleLineWidth )
							{
								incrementKey++;
								// The step grows by one on each pass, so the width is widened
								// faster the longer the text keeps wrapping.
								link.Measure( new Size( link.DesiredSize.Width + incrementKey, ActualHeight ) );
							}
						}
						sizes[i] = link.DesiredSize.Width;
					}
					else
					{
						sizes[i] = 0;
					}
				}
			}
			return sizes;
		}

		/// <summary>
		/// A zero size stays at width 0; any other link gets its desired width plus avgFreeSpace,
		/// never below 0.
		/// </summary>
		private void setFinalSize( ItemsControl list, double[] sizes, double avgFreeSpace )
		{
			LinkLabelEx lastValidLink = null;
			double lastValidWidth = 0;
			// Reset so the list width is the sum of this pass's link widths only.
			list.Width = 0;

			for( int i = 0; i < list.Items.Count; i++ )
			{
				var toolbarItem = list.ItemContainerGenerator.ContainerFromIndex( i ) as FrameworkElement;

				if( toolbarItem != null )
				{
					var link = toolbarItem.FindVisualChild<LinkLabelEx>(); //link of this item
					if( link != null )
					{
						if( sizes[i] != 0 )
						{
							lastValidLink = link;
							lastValidWidth = sizes[i];
						}

						double finalwidth = 0;

						finalwidth = sizes[i] == 0 ? 0 : Math.Max( sizes[i] + avgFreeSpace, 0 ); //final width is the desired size plus the free space part
						link.HorizontalContentAlignment = HorizontalAlignment.Center;
						list.Width += finalwidth;

						link.Width = finalwidth;
					}
				}
			}
		}

	}
}
