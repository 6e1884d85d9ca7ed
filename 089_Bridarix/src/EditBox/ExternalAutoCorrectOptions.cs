/*
 * Carries a single public flag, SourceIsCapitalized, and has no behaviour of its own.
 */
using System.Windows.Forms;

namespace EditBox
{
	public class ExternalAutoCorrectOptions
	{
		public bool SourceIsCapitalized;
	}
}
