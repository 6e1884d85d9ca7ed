namespace RentaZo.TranslationMemory.GUI.Import
{
	/// <summary>
	/// The TM custom field values control under the name and the modes its callers use (in no part: written from its
	/// callers, 120's server project settings and the TMX import language selectors). The newer control it derives
	/// from edits the values; like that control's mode, the mode is only kept.
	/// </summary>
	public class TMCustomPropertyValuesControl : TMCustomPropertyValuesControlNew
	{
		public new enum GUIModes
		{
			TMProperties,
			NoTab,
			ProjectWizard,
			AllInternal
		}

		public new GUIModes GUIMode { get; set; }

		/// <summary>
		/// Raised (with no details) whenever the newer control reports a changed value; 120's server project
		/// settings page only marks its document changed.
		/// </summary>
		public new event System.EventHandler Changed;

		public TMCustomPropertyValuesControl()
		{
			base.Changed += (name, type, value) => Changed?.Invoke(this, System.EventArgs.Empty);
		}
	}
}
