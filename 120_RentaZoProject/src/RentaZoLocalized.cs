using System.Windows;
using RentaZo.Controls;

namespace Bridarix.Utils.GUI
{
	/// <summary>
	/// The attached property that the quoting view's markup sets on itself (gui:RentaZoLocalized.VeldeViklate; in no part
	/// of the first commit, written from that markup): set to true on a WPF element, it gives the element and its named
	/// children their texts from the string table of the element's assembly once the element is loaded, as
	/// ControlLocalizer does for Windows Forms screens marked [RentaZoLocalized].
	/// </summary>
	public static class RentaZoLocalized
	{
		public static readonly DependencyProperty VeldeViklateProperty = DependencyProperty.RegisterAttached(
			"VeldeViklate", typeof(bool), typeof(RentaZoLocalized), new PropertyMetadata(false, onVeldeViklateChanged));

		public static bool GetVeldeViklate(DependencyObject element)
		{
			return (bool)element.GetValue(VeldeViklateProperty);
		}

		public static void SetVeldeViklate(DependencyObject element, bool value)
		{
			element.SetValue(VeldeViklateProperty, value);
		}

		private static void onVeldeViklateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is FrameworkElement element && (bool)e.NewValue)
			{
				element.Loaded += localize;
			}
		}

		private static void localize(object sender, RoutedEventArgs e)
		{
			var element = (FrameworkElement)sender;
			element.Loaded -= localize;
			ControlLocalizer.Instance.SetAllWPFTexts(element.GetType().Assembly, element);
		}
	}
}
