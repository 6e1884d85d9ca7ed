namespace RentaZo.Controls
{
	/// <summary>
	/// Base of the server administration pages: a settings page (Init/Apply through onInit/onApply)
	/// that works on the server at ServerURL.
	/// </summary>
	public class SAConfigPageBase : ConfigPageBase2
	{
		public string ServerURL { get; set; }
	}
}
