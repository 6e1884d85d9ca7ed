/*
 * Shows either a placeholder visual or the real inner control as its Content, chosen by IsReady.
 * All three dependency properties share the Replace callback, so changing any one of them
 * recomputes Content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation.LTTimeLogging.Common.Controls
{
	[NonLocalized]
	public class PlaceholderFrame : UserControl
	{
		public readonly static DependencyProperty PlaceholderProperty 
			= DependencyProperty.Register("Placeholder", typeof(Visual), typeof(PlaceholderFrame), new PropertyMetadata(null, Replace));

		public readonly static DependencyProperty InnerControlProperty 
			= DependencyProperty.Register("InnerControl", typeof(Visual), typeof(PlaceholderFrame), new PropertyMetadata(null, Replace));

		public readonly static DependencyProperty IsReadyProperty 
			= DependencyProperty.Register("IsReady", typeof(bool), typeof(PlaceholderFrame), new PropertyMetadata(false, Replace));

		public Visual Placeholder
		{
			get { return (Visual)GetValue(PlaceholderProperty); }
			set { SetValue(PlaceholderProperty, value); }
		}

		public Visual InnerControl
		{
			get { return (Visual)GetValue(InnerControlProperty); }
			set { SetValue(InnerControlProperty, value); }
		}
		
		public bool IsReady
		{
			get { return (bool)GetValue(IsReadyProperty); }
			set { SetValue(IsReadyProperty, value); }
		}
		
		/// <summary>
		/// Runs only when a value actually changes, so while all three stay at their defaults this
		/// code never sets Content. IsReady true shows InnerControl and false shows Placeholder,
		/// and a null choice clears Content.
		/// </summary>
		private static void Replace(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var frame = d as PlaceholderFrame;
			if (d == null) { return; }
			
			frame.Content = frame.IsReady ? frame.InnerControl : frame.Placeholder;
		}
	}
}
