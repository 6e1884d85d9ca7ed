using RentaZo.Common;
using RentaZo.Common.LanguageTerminal;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	/// <summary>
	/// The desktop client's JWT manager (LTManager initializes JWTManager with it): the client logs in
	/// to Language Terminal with the one account stored in its preferences (through the
	/// LTCredentialProvider the client initializes), and keeps its tokens in the single
	/// application-level container.
	/// </summary>
	internal class ClientJWTManager : JWTManager
	{
		/// <summary>
		/// The stored Language Terminal account, or null when none is stored.
		/// </summary>
		protected override LTCredential getStoredCredential()
		{
			return RentaZo.Common.LanguageTerminal.LTCredentialProvider.GetEVCredential();
		}

		protected override JWTContainer getJWTContainer()
		{
			return this.appLevelJWTContainer;
		}
	}
}
