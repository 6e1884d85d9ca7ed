/*
 * Builds corpus index engines on top of Indexer. A factory made with a content retriever factory
 * can create or open indexes, and each one is wrapped in an engine that owns the Indexer. The
 * engine hands out indexing and lookup sessions that forward to the Indexer's own sessions.
 * LegacySessionDisposalRelay passes their disposal notices on as if they came from the wrapping
 * session. A factory made without a retriever factory can only enumerate indexes and read counts,
 * timestamps and context hashes; its Create and Open throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.CoreStructures;
using RentaZo.Indexing;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments
{
	internal static class CorpusIndexEngineFactories
	{
		/// <summary>
		/// Returns a factory able to create and open indexes; a null contentRetrieverFactory makes
		/// its constructor throw ArgumentNullException.
		/// </summary>
		public static ICorpusIndexEngineFactory ForCorpus(CorpusIndexEngineType engine, Func<CorpusLookupSettings, IContentRetriever> contentRetrieverFactory)
		{
			return new LegacyCorpusIndexEngineFactory(contentRetrieverFactory);
		}

		/// <summary>
		/// Returns a factory without a retriever factory: EnumerateIndexes and the static count,
		/// timestamp and hash queries work, but Create and Open throw InvalidOperationException.
		/// </summary>
		public static ICorpusIndexEngineFactory ForFolderQueries(CorpusIndexEngineType engine)
		{
			return new LegacyCorpusIndexEngineFactory();
		}
	}
	internal sealed class LegacyCorpusIndexEngine : ICorpusIndexEngine, IDisposable
	{
		private readonly Indexer indexer;

		/// <summary>
		/// Handed to every lookup session, which calls it once with that session's settings to get
		/// its own content retriever.
		/// </summary>
		private readonly Func<CorpusLookupSettings, IContentRetriever> contentRetrieverFactory;

		public string CombinedCode { get; }

		public int IndexedEntryCount => indexer.IndexedEntryCount;

		public DateTime LastUsed => indexer.LastUsed;

		public DateTime LastModified => indexer.LastModified;

		public LegacyCorpusIndexEngine(Indexer indexer, string combinedCode, Func<CorpusLookupSettings, IContentRetriever> contentRetrieverFactory)
		{
			this.indexer = indexer ?? throw new ArgumentNullException("indexer");
			this.contentRetrieverFactory = contentRetrieverFactory ?? throw new ArgumentNullException("contentRetrieverFactory");
			CombinedCode = combinedCode ?? throw new ArgumentNullException("combinedCode");
		}

		public ICorpusIndexingSession CreateIndexingSession(ISessionLifetimeNotifier sessionLifetimeNotifier)
		{
			return new LegacyCorpusIndexingSession(indexer, sessionLifetimeNotifier);
		}

		public ICorpusLookupSession CreateLookupSession(ISessionLifetimeNotifier sessionLifetimeNotifier, CorpusLookupSettings settings)
		{
			return new LegacyCorpusLookupSession(indexer, sessionLifetimeNotifier, settings, contentRetrieverFactory);
		}

		/// <summary>
		/// The engine owns its Indexer, and disposing the engine disposes it; the sessions created
		/// from it use that same Indexer.
		/// </summary>
		public void Dispose()
		{
			indexer.Dispose();
		}
	}
	internal sealed class LegacyCorpusIndexEngineFactory : ICorpusIndexEngineFactory
	{
		/// <summary>
		/// Null only when built with the parameterless constructor, which is what ThrowIfCannotOpen
		/// tests.
		/// </summary>
		private readonly Func<CorpusLookupSettings, IContentRetriever> contentRetrieverFactory;

		public LegacyCorpusIndexEngineFactory()
		{
		}

		public LegacyCorpusIndexEngineFactory(Func<CorpusLookupSettings, IContentRetriever> contentRetrieverFactory)
		{
			this.contentRetrieverFactory = contentRetrieverFactory ?? throw new ArgumentNullException("contentRetrieverFactory");
		}

		public CorpusIndexEnumeration EnumerateIndexes(string indexBasePath)
		{
			Indexer.EnumerateIndexes(indexBasePath, out var indexDirPaths, out var combinedCodes);
			return new CorpusIndexEnumeration(indexDirPaths, combinedCodes);
		}

		public ICorpusIndexEngine Create(string indexBasePath, string combinedCode)
		{
			// The check comes before Indexer.Create or Indexer.Open, so a folder-query factory
			// never creates or opens an Indexer it could not wrap.
			ThrowIfCannotOpen();
			return Wrap(Indexer.Create(indexBasePath, combinedCode), combinedCode);
		}

		public ICorpusIndexEngine Open(string indexBasePath, string combinedCode)
		{
			ThrowIfCannotOpen();
			return Wrap(Indexer.Open(indexBasePath, combinedCode), combinedCode);
		}

		public int GetIndexedEntryCount(string indexBasePath, string combinedCode)
		{
			return Indexer.GetIndexedEntryCount(indexBasePath, combinedCode);
		}

		public DateTime GetLastUsed(string indexBasePath, string combinedCode)
		{
			return Indexer.GetLastUsed(indexBasePath, combinedCode);
		}

		public DateTime GetLastModified(string indexBasePath, string combinedCode)
		{
			return Indexer.GetLastModified(indexBasePath, combinedCode);
		}

		public uint GetContextHash(Segment segment)
		{
			return Indexer.GetContextHash(segment);
		}

		private void ThrowIfCannotOpen()
		{
			if (contentRetrieverFactory == null)
			{
				throw new InvalidOperationException("This engine factory was created for folder-level queries only, and cannot open an index. Construct it with a content retriever factory to get engines that can look up.");
			}
		}

		/// <summary>
		/// If the engine constructor throws, for example on a null combinedCode, the Indexer just
		/// created or opened is disposed before the exception is rethrown, so the caller never ends
		/// up holding an undisposed Indexer.
		/// </summary>
		private ICorpusIndexEngine Wrap(Indexer indexer, string combinedCode)
		{
			try
			{
				return new LegacyCorpusIndexEngine(indexer, combinedCode, contentRetrieverFactory);
			}
			catch
			{
				indexer.Dispose();
				throw;
			}
		}
	}
	internal sealed class LegacyCorpusIndexingSession : ICorpusIndexingSession, IDisposable
	{
		private readonly IndexingSession inner;

		private bool disposed;

		public LegacyCorpusIndexingSession(Indexer indexer, ISessionLifetimeNotifier sessionLifetimeNotifier)
		{
			if (indexer == null)
			{
				throw new ArgumentNullException("indexer");
			}
			// The relay makes the inner session's disposal notice reach sessionLifetimeNotifier
			// naming this wrapper instead of the inner session; a null notifier makes the relay
			// constructor throw.
			inner = indexer.GetIndexingSession(new LegacySessionDisposalRelay(sessionLifetimeNotifier, this));
		}

		public void ProcessBunch(SegmentToIndex[] segmentsToIndex)
		{
			inner.ProcessBunch(segmentsToIndex);
		}

		public void Commit()
		{
			inner.Commit();
		}

		public void Dispose()
		{
			// The disposed flag turns every later Dispose call into a no-op, so the inner session
			// is disposed only once.
			if (!disposed)
			{
				disposed = true;
				inner.Dispose();
			}
		}
	}
	internal sealed class LegacyCorpusLookupSession : ICorpusLookupSession, IDisposable
	{
		private readonly LookupSession inner;

		private readonly IContentRetriever contentRetriever;

		private readonly CorpusLookupSettings settings;

		private bool disposed;

		public LegacyCorpusLookupSession(Indexer indexer, ISessionLifetimeNotifier sessionLifetimeNotifier, CorpusLookupSettings settings, Func<CorpusLookupSettings, IContentRetriever> contentRetrieverFactory)
		{
			if (indexer == null)
			{
				throw new ArgumentNullException("indexer");
			}
			if (contentRetrieverFactory == null)
			{
				throw new ArgumentNullException("contentRetrieverFactory");
			}
			this.settings = settings ?? throw new ArgumentNullException("settings");
			// Each lookup session gets its own retriever built from its own settings; a factory
			// that returns null fails the construction.
			contentRetriever = contentRetrieverFactory(settings) ?? throw new InvalidOperationException("Content retriever factory returned null");
			// A constructor that throws never reaches Dispose, so the retriever created just above
			// is disposed here when GetLookupSession fails, and the exception is rethrown.
			try
			{
				inner = indexer.GetLookupSession(new LegacySessionDisposalRelay(sessionLifetimeNotifier, this), settings, contentRetriever);
			}
			catch
			{
				((IDisposable)contentRetriever).Dispose();
				throw;
			}
		}

		public CorpusSegmentLookupResult LookupOne(SegmentFinalView lookupSegment, string contextID, SegmentFinalView precedingSegment, SegmentFinalView followingSegment)
		{
			return inner.LookupOne(lookupSegment, contextID, precedingSegment, followingSegment);
		}

		public CorpusSegmentLookupResult[] LookupMany(SegmentFinalView[] lookupSegments, string[] contextIDs, SegmentFinalView[] precedingSegments, SegmentFinalView[] followingSegments)
		{
			return inner.LookupMany(lookupSegments, contextIDs, precedingSegments, followingSegments);
		}

		public ConcordanceResult ConcordanceEx(string[] texts, ConcordanceSettings settings)
		{
			return inner.ConcordanceEx(texts, settings);
		}

		public ConcordanceItem[] MergeConcordanceResults(IReadOnlyList<ConcordanceItem[]> itemLists, ConcordanceSettings settings)
		{
			if (itemLists == null)
			{
				throw new ArgumentNullException("itemLists");
			}
			// Each input array is cloned (a shallow copy) before merging, so the merge works on
			// its own arrays while the caller's arrays keep their contents and order; the items
			// themselves are shared.
			List<ConcordanceItem[]> list = new List<ConcordanceItem[]>(itemLists.Count);
			foreach (ConcordanceItem[] itemList in itemLists)
			{
				list.Add((ConcordanceItem[])itemList.Clone());
			}
			// The language codes come from the session's lookup settings, not from the concordance
			// settings passed in.
			return LookupSession.MergeConcordanceResults(list, settings, this.settings.SrcLangCode, this.settings.TrgLangCode);
		}

		public void Dispose()
		{
			if (!disposed)
			{
				disposed = true;
				// The try/finally disposes the content retriever even when disposing the inner
				// lookup session throws.
				try
				{
					inner.Dispose();
				}
				finally
				{
					((IDisposable)contentRetriever).Dispose();
				}
			}
		}
	}
	internal sealed class LegacySessionDisposalRelay : ISessionLifetimeNotifier
	{
		private readonly ISessionLifetimeNotifier outerNotifier;

		private readonly object outerSession;

		public LegacySessionDisposalRelay(ISessionLifetimeNotifier outerNotifier, object outerSession)
		{
			this.outerNotifier = outerNotifier ?? throw new ArgumentNullException("outerNotifier");
			this.outerSession = outerSession ?? throw new ArgumentNullException("outerSession");
		}

		/// <summary>
		/// Whatever whichSession is, the outer notifier always receives the wrapping session given
		/// at construction.
		/// </summary>
		public void SessionDisposed(object whichSession)
		{
			outerNotifier.SessionDisposed(outerSession);
		}
	}
}
