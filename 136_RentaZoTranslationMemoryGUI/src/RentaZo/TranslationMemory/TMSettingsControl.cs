using RentaZo.Controls;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// The base page of the TM settings pages (169's TMGlbSettingsControl, built here by path), in no part: written from
	/// its callers. A settings page (147's ConfigPageBase2) holding the TM settings that the page loads on init and saves
	/// on apply; the derived page fills TMSettings in onInit and calls this onApply before it saves them.
	/// </summary>
	public class TMSettingsControl : ConfigPageBase2
	{
		/// <summary>
		/// The settings the page shows and saves.
		/// </summary>
		public TMSettings TMSettings { get; set; }

		/// <summary>
		/// The page has no controls of its own, so nothing is taken over into TMSettings: the settings stand as loaded.
		/// </summary>
		protected override bool onApply()
		{
			return true;
		}
	}
}
