/*
 * Shares one content retriever on a thread within a scope. Creating a loan builds a retriever and
 * makes that loan the thread's current one, stacked over any earlier loan. Take lends a counted
 * wrapper around that retriever when owner and settings match the current loan; otherwise it
 * returns a fresh retriever from the factory. The shared retriever is disposed once the loan and
 * every lent handle have been disposed, whichever happens last.
 */
using System;
using System.Threading;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments
{
	internal sealed class ContentRetrieverLoan : IDisposable
	{
		[ThreadStatic]
		private static ContentRetrieverLoan current;

		private readonly ContentRetrieverLoan previous;
		private readonly object owner;
		private readonly CorpusLookupSettings settings;
		private IContentRetriever retriever;
		private int handleCount;
		private bool loanDisposed;

		public ContentRetrieverLoan(
			object owner,
			CorpusLookupSettings settings,
			Func<IContentRetriever> makeRetriever)
		{
			this.owner = owner ?? throw new ArgumentNullException(nameof(owner));
			this.settings = settings ?? throw new ArgumentNullException(nameof(settings));

			this.retriever = makeRetriever();

			this.previous = current;
			current = this;
		}

		public static IContentRetriever Take(
			object owner,
			CorpusLookupSettings settings,
			Func<IContentRetriever> makeRetriever)
		{
			ContentRetrieverLoan loan = current;
			// Both owner and settings are compared by reference, so a distinct but equal settings
			// instance does not share the loan and gets its own unshared retriever.
			if (loan == null || loan.owner != owner || !ReferenceEquals(loan.settings, settings))
			{
				return makeRetriever();
			}
			return loan.LendHandle();
		}

		private IContentRetriever LendHandle()
		{
			Interlocked.Increment(ref handleCount);
			return new Handle(this, retriever);
		}

		private void GiveBack()
		{
			// The last returned handle disposes the retriever once the loan itself has been
			// disposed.
			if (Interlocked.Decrement(ref handleCount) == 0 && loanDisposed)
			{
				ReleaseRetriever();
			}
		}

		private void ReleaseRetriever()
		{
			IContentRetriever r = retriever;
			retriever = null;
			if (r != null)
			{
				r.Dispose();
			}
		}

		public void Dispose()
		{
			// This restores the previous loan, so nested loans on one thread must be disposed
			// innermost first; otherwise current would be left pointing at a disposed loan.
			current = previous;
			loanDisposed = true;
			if (handleCount == 0)
			{
				ReleaseRetriever();
			}
		}

		private sealed class Handle : IContentRetriever, IDisposable
		{
			private readonly ContentRetrieverLoan loan;
			private readonly IContentRetriever inner;
			private bool disposed;

			public Handle(ContentRetrieverLoan loan, IContentRetriever inner)
			{
				this.loan = loan;
				this.inner = inner;
			}

			public string CorpusName
			{
				get { return inner.CorpusName; }
			}

			public Guid CorpusGuid
			{
				get { return inner.CorpusGuid; }
			}

			public IndexedRow[] RetrieveIndexedRows(
				RetrievalInfo[] retrievalInfos,
				int matchThreshold)
			{
				return inner.RetrieveIndexedRows(retrievalInfos, matchThreshold);
			}

			public void Dispose()
			{
				// Repeated Dispose calls return early, so each handle lowers the loan's count at
				// most once.
				if (disposed)
				{
					return;
				}
				disposed = true;
				this.loan.GiveBack();
			}
		}
	}
}
