using System.ComponentModel;
using System.Windows;

namespace RentaZo.Controls
{
	/// <summary>Tells a WPF view whether it is being shown by a designer rather than by the program.</summary>
	public static class WPFDesignHelper
	{
		public static bool IsDesigning()
		{
			return DesignerProperties.GetIsInDesignMode(new DependencyObject());
		}
	}
}
