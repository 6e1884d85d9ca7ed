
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
		Impersonating,
		/// <summary>The application's own session, in which 120's LanguageTerminalProjectManager and LTProjectCreateHandler call the project service.</summary>
		Application
	}
}
