/*
 * WPF template selector that builds a DataTemplate showing a new TView for each TViewModel item
 * inside a FrameworkElement container, and returns null for any other item.
 */
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.WorkUnit.Ui
{
	public class OieWorkUnitItemTemplateSelector<TView, TViewModel> : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			FrameworkElement element = container as FrameworkElement;
			if (element != null && item != null && item is TViewModel)
			{
				// A fresh template is built on every call; none is cached.
				DataTemplate template = new DataTemplate();
				template.VisualTree = new FrameworkElementFactory(typeof(TView));
				return template;
			}

			return null;
		}
	}
}
