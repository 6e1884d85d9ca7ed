
using System.ServiceModel;

namespace RentaZo.Common.LanguageTerminal
{
	public enum CasSessionType
	{
		/// <summary>
		/// The numeric values follow declaration order, so keep that order for peers that already
		/// use them.
		/// </summary>
		None,
		AppLevel,
		Impersonating
	}
}
