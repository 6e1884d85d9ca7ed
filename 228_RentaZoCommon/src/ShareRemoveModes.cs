/*
 * Defines three modes, with None as the default zero value.
 */
using System.Windows.Forms;

namespace RentaZo.Common
{
	public enum ShareRemoveModes
	{
		None,
		Share,
		Remove
	}
}
