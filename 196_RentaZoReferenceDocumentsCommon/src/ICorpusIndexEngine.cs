/*
 * One corpus index, named by a combined code, that opens indexing and lookup sessions; each
 * session is given a notifier whose SessionDisposed it can call.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	public interface ICorpusIndexEngine : IDisposable
	{
		string CombinedCode { get; }
		int IndexedEntryCount { get; }
		DateTime LastUsed { get; }
		DateTime LastModified { get; }

		ICorpusIndexingSession CreateIndexingSession(ISessionLifetimeNotifier sessionLifetimeNotifier);
		ICorpusLookupSession CreateLookupSession(ISessionLifetimeNotifier sessionLifetimeNotifier, CorpusLookupSettings settings);
	}
}
