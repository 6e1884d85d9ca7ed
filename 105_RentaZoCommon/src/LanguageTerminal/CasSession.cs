/*
 * Holds a session id that is set once in the constructor.
 */
namespace RentaZo.Common.LanguageTerminal
{
	public class CasSession
	{
		public readonly string SessionId;

		public CasSession(string sessionId)
		{
			SessionId = sessionId;
		}
	}
}
