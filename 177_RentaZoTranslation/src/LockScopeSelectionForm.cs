using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.Translation
{
	/// <summary>
	/// Represents a form for selecting the scope for segment locking.
	/// </summary>
	public partial class LockScopeSelectionForm : System.Windows.Forms.Form
	{
		
	}
}
