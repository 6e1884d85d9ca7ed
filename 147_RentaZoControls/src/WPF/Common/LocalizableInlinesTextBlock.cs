using RentaZo.Controls.WPF.Common.InlinesLocalization;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace RentaZo.Controls.WPF.Common
{
	/// <summary>
	/// A regular text block that can get and set the content of its Inlines collection as a single marked-up string
	/// (e.g. Hello {0}) together with the bindings of the elements it contains.
	/// </summary>
	public class LocalizableInlinesTextBlock : TextBlock
	{
		/// <summary>
		/// Returns the content as one marked-up string; the bindings of the contained elements come
		/// back separately through linkCommandBindings.
		/// </summary>
		public string GetMarkedInlinesText(out List<Binding> linkCommandBindings)
		{
			return InlinesLocalizationHelper.GetMarkedText(Inlines, out linkCommandBindings);
		}

		/// <summary>
		/// Pass the marked text together with the bindings that belong to its elements, as returned
		/// by GetMarkedInlinesText.
		/// </summary>
		public void SetMarkedInlinesText(string markedText, List<Binding> linkCommandBindings)
		{
			InlinesLocalizationHelper.SetMarkedText(Inlines, markedText, linkCommandBindings);
		}
	}
}
