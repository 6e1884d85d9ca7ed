/*
 * Collects the names of the server's endpoints as string constants that other code can refer to by
 * symbol.
 */
namespace RentaZo.Networking.Common
{
	/// <summary>
	/// Holds only constants and has no instance members.
	/// </summary>
	public class ServerEndpointNames
	{
		/// <summary>
		/// nameof makes each value equal to its own identifier, here "ServerConfigManager".
		/// Renaming a constant therefore also changes the string it holds, and any code that
		/// matches endpoints by this text would no longer match code still using the old name.
		/// </summary>
		public const string ServerConfigManager = nameof(ServerConfigManager);
		public const string AuthenticationProvider = nameof(AuthenticationProvider);
		public const string SecurityManager = nameof(SecurityManager);
		public const string ServerTranslationMemoryManager = nameof(ServerTranslationMemoryManager);
		public const string ServerTermbaseManager = nameof(ServerTermbaseManager);
		public const string ServerProjectManager = nameof(ServerProjectManager);
		public const string ChatServer = nameof(ChatServer);
		public const string ForumServer = nameof(ForumServer);
		public const string ELMServer = nameof(ELMServer);
		public const string ServerDocumentManager = nameof(ServerDocumentManager);
		public const string ServerJobManager = nameof(ServerJobManager);
		public const string ServerResourceManager = nameof(ServerResourceManager);
		public const string ServerCorpusManager = nameof(ServerCorpusManager);
		public const string WebTransManager = nameof(WebTransManager);
		public const string SettingsManager = nameof(SettingsManager);
		public const string ServerTMRepoManager = nameof(ServerTMRepoManager);
		public const string ServerWorkUnitManager = nameof(ServerWorkUnitManager);
		public const string ServerAsiaOnlineManager = nameof(ServerAsiaOnlineManager);
		public const string ServerCALManager = nameof(ServerCALManager);
		public const string SsoManager = nameof(SsoManager);
		public const string DiscussionManager = nameof(DiscussionManager);
		public const string MorphoWidgetService = nameof(MorphoWidgetService);
		public const string MiroNexServices = nameof(MiroNexServices);
		public const string ServerMuseManager = nameof(ServerMuseManager);
		public const string ChildServerConnectionManager = nameof(ChildServerConnectionManager);
		public const string StreamingManager = nameof(StreamingManager);
	}
}
