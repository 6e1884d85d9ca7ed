// In no part of the first commit: written from its caller, 136's ShareTMOnServerController, which creates the server TM
// and sets its meta scheme through the connection of its job (TMFunctions.CreateRemoteAndPublish(conn, ...),
// IServerTranslationMemoryManager.SetMetaScheme(conn, ...)).
using System;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// The server a job works with.
	/// </summary>
	public class JobConnectionData
	{
		public JobConnectionData(string serverUrl)
		{
			ServerUrl = serverUrl;
		}

		public string ServerUrl { get; }
	}

	public static class ServerTranslationMemoryManagerExtensions
	{
		/// <summary>
		/// Sets a server TM's meta scheme (compact serialized) on the job's server; the manager is the one of that server.
		/// </summary>
		public static void SetMetaScheme(this IServerTranslationMemoryManager manager, JobConnectionData conn, Guid tmGuid, byte[] newscheme)
		{
			manager.SetMetaScheme(tmGuid, newscheme);
		}
	}
}
