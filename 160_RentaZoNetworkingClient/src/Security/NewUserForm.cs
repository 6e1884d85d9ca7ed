using System.Windows.Forms;

namespace RentaZo.Networking.Client.Security
{
	/// <summary>
	/// The server administrator's new-user dialog. In no part of the first commit: its only callers, the in-country
	/// review handlers (InCountryReview/NewUserForm), show their questions with it as the owner, so only that is written.
	/// </summary>
	public class NewUserForm : Form
	{
	}
}
