namespace RentaZo.Controls
{
	/// <summary>
	/// Base of the server administration pages: a settings page (Init/Apply through onInit/onApply)
	/// that works on the server at ServerURL.
	/// </summary>
	public class SAConfigPageBase : ConfigPageBase2
	{
		public string ServerURL { get; set; }

		/// <summary>
		/// The server administration form that hosts the page (its progress forms and dialogs are owned by it).
		/// Written from its callers (160's BroadcastMessageConfigPage, TermBaseManagementControlEx,
		/// LanguageTerminalConfigurationControl); null while the page is not hosted.
		/// </summary>
		protected System.Windows.Forms.Form saForm
		{
			get { return this.FindForm(); }
		}
	}
}
