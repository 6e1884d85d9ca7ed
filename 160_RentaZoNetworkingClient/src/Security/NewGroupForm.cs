using System.Windows.Forms;

namespace RentaZo.Networking.Client.Security
{
	/// <summary>
	/// The server administrator's new-group dialog. In no part of the first commit: its only callers, the in-country
	/// review handlers (InCountryReview/NewGroupForm), show their questions with it as the owner, so only that is written.
	/// </summary>
	public class NewGroupForm : Form
	{
	}
}
