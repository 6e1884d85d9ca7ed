using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Common;
using Bridarix.Utils;
using ResFx = RentaZo.Common.ResFx;

namespace RentaZo.ReferenceDocuments.GUI.CorpusManager
{
	/// <summary>
	/// Contains many Corpus objects. Useful if multitasking. In order to avoid opening a corpus twice,
	/// a corpus should be opened via an object of this class only.
	/// </summary>
	internal class LocalCorpusContainer : IDisposable
	{
		internal enum CorpusState { Invalid, Unloaded, StoreLoaded, IndexLoaded };
		internal class ContainerEntry
		{
			internal CorpusInfo	Descriptor;
			internal Corpus		CorpusObject;
			internal CorpusState State
			{
				get
				{
					if(this.Descriptor == null)
						return CorpusState.Invalid;

					if(this.CorpusObject == null)
						return CorpusState.Unloaded;
					else if(this.CorpusObject.AnyIndexLoaded())
						return CorpusState.IndexLoaded;
					else
						return CorpusState.StoreLoaded;
				}
			}
		}
		#region Member variables

		// List of opened documents.
		private List<ContainerEntry> corpusList;
		// Completely idle when 30 minutes are passed. 
		private const int Inactive30min = 1800;	// In seconds
		private int MaxOpenItems = 8;
		// Collection to exclusive corpora. Lookup only with this.mutex.
		private List<Guid> exclusiveCorpora = new List<Guid>();


		#endregion


		#region Mutexes

		private readonly object mutex = new object();
		#endregion


		#region Constructor, Destructor

		public LocalCorpusContainer(int maxOpenItems)
		{
			this.MaxOpenItems = maxOpenItems;
			this.corpusList = new List<ContainerEntry>();
		}

		void dispose(bool disposing)
		{
			if (disposing)
			{
				// Runs only from Dispose; the finalizer path does nothing, so corpora stay open
				// unless Dispose is called.
				this.RemoveIdleEntries(0);
			}
		}

		// Implementation of the IDisposable interface
		public void Dispose()	
		{
			this.dispose(true); 
		}

		~LocalCorpusContainer()
		{
			this.dispose(false);
		}

		#endregion


		#region Public methods

		/// <summary>
		/// Releases all idle documents. SLOW call.
		/// </summary>
		public void RemoveIdleEntries(int InactiveSec)
		{
			List<ContainerEntry> newList = new List<ContainerEntry>();
			uint now = TimeStamp.UtcNow.Time;
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("\r\n*** Corpus maintenance activated. ***");
			
			lock (this.mutex)
			{
				for (int ind = 0; ind < this.corpusList.Count; ind++)
				{
					ContainerEntry ce = this.corpusList[ind];
					// Entries here always have a Descriptor, since AddNewEntry sets it before the
					// entry is added.
					sb.Append(ce.Descriptor.Name + ": ");

					if (ce.CorpusObject != null)
					{
						uint accessed_I = new TimeStamp(ce.CorpusObject.LastAccessed).Time;

						sb.Append("Idle for " + (now - accessed_I).ToString() + "s, action=");
						// The times are unsigned, so if LastAccessed is later than now the
						// difference wraps to a large value and the corpus is closed. With
						// InactiveSec 0 every open corpus qualifies.
						if (now - accessed_I >= InactiveSec)
						{
							if (this.CloseCorpus(ce))
							{
								sb.AppendLine("close.");
							}
							else
							{
								sb.AppendLine("close failed. Keeping.");
								newList.Add(ce);
							}
						}
						else
						{
							sb.AppendLine("keep.");
							newList.Add(ce);
						}
					}
					else
					{
						sb.AppendLine("Not open.");
					}

					// Checked again because the close above may have set CorpusObject to null.
					// Index unloading then applies only to corpora still open.
					if (ce.CorpusObject != null)
					{
						IndexInfo[] IIs = ce.CorpusObject.GetAllIndexInfos();
						for (int index = 0; index < IIs.Length; index++)
						{
							uint accessedIndex_I = new TimeStamp(IIs[index].LastAccessed).Time;
							// Indexes are unloaded after 30 minutes idle whatever InactiveSec is,
							// so an open corpus can lose its indexes while staying loaded.
							if (now - accessedIndex_I >= Inactive30min)
							{
								ce.CorpusObject.UnloadIndex(IIs[index].SrcLangMain, IIs[index].TrgLangMain);
								sb.AppendLine("Index unloaded: " + IIs[index].SrcLangMain + "-" + IIs[index].TrgLangMain);
							}
						}
					}
				}
				// Entries that were closed or never open are not copied, so they drop out of the
				// list entirely.
				this.corpusList = newList;
			}
		}

		/// <summary>
		/// Closes a corpus IF it is not in use.
		/// </summary>
		public bool CloseCorpus(CorpusInfo ci)
		{
			ContainerEntry tce = null;
			lock (this.mutex)
			{
				foreach (ContainerEntry ce in this.corpusList)
				{
					if (ce.Descriptor.Guid == ci.Guid)
					{
						tce = ce;
						break;
					}
				}
				// A corpus that is unknown or already closed counts as successfully closed.
				if (tce == null || tce.CorpusObject == null)
					return true;
		
				bool RedurnValue = this.CloseCorpus(tce);
				if (RedurnValue)
				{
					// The entry is removed only if TryDispose succeeded; a corpus still in use
					// stays listed and open.
					this.corpusList.Remove(tce);
				}

				return RedurnValue;
			}
		}

		private bool CloseCorpus(ContainerEntry ce)
		{
			lock (this.mutex)
			{
				// TryDispose can fail while the corpus is in use. The entry is kept with its
				// object so a later call can retry.
				if (ce.CorpusObject.TryDispose())
				{
					ce.CorpusObject = null;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Closes corpora with biggest idle time until OpenCorpusCount reaches the max level.
		/// </summary>
		public void EnforceOpenCorpusLimit(int max)
		{
			ContainerEntry ceWithMinLastAccessed;
			int openCorporaCount;

			lock (this.mutex)
			{
				do
				{
					ceWithMinLastAccessed = null;
					openCorporaCount = 0;

					foreach (ContainerEntry ce in this.corpusList)
					{
						if (ce.CorpusObject != null)
						{
							openCorporaCount++;
							if (ceWithMinLastAccessed == null ||
								ceWithMinLastAccessed.CorpusObject.LastAccessed > ce.CorpusObject.LastAccessed)
								ceWithMinLastAccessed = ce;
						}
					}

					if (openCorporaCount > max)
					{
						uint now = TimeStamp.UtcNow.Time;
						uint ceLastAccess = new TimeStamp(ceWithMinLastAccessed.CorpusObject.LastAccessed).Time;

						// Under 60 seconds idle, the least recently used corpus is treated as
						// busy, so the limit stays exceeded and the method returns without closing
						// anything.
						if (now - ceLastAccess < 60)	// Error!
						{
							Bridarix.Utils.Log.WriteWarning("The OpenCorpus limit was exceeded, but all open corpora are in use. Resource allocation policy should be reviewed.");
							return;
						}
						// A corpus that refuses to close would be picked again on every pass, so
						// the limit stays exceeded and only a warning is logged.
						if (!this.CloseCorpus(ceWithMinLastAccessed))
						{
							Bridarix.Utils.Log.WriteWarning("The OpenCorpus limit was exceeded, but all open corpora are in use. Resource allocation policy should be reviewed.");
							return;
						}
					}
				} while (openCorporaCount > max);
			}
		}

		private ContainerEntry AddNewEntry(CorpusInfo ci)
		{
			ContainerEntry NewCorpus = new ContainerEntry();
			NewCorpus.Descriptor = ci;
			lock (this.mutex)
			{
				this.OpenCorpus(NewCorpus);
				this.corpusList.Add(NewCorpus);
			}
			return NewCorpus;
		}

		/// <summary>
		/// Opens the corpus of the given entry.
		/// </summary>
		private void OpenCorpus(ContainerEntry centry)
		{
			// An empty path is rejected before locking, with the same exception a failed open
			// gives.
			if (centry.Descriptor.FullPath == "")
			{
				throw new ResourceCorruptException(centry.Descriptor.Guid, null, 
					ExceptionMessageSources.Resource, 
					ResFx.ResourceUI.GetMessageIdRT(ResFx.ResourceUI.Msgs.ResourceCorrupt, "AllResources"),
					ResFx.ResourceUI.GetResourceItemName("RD"), centry.Descriptor.Name);
			}

			lock (this.mutex)
			{
				if (this.exclusiveCorpora.Contains(centry.Descriptor.Guid))
				{
					throw new CorpusExclusionException(centry.Descriptor.Guid, ExceptionMessageSources.Unknown, "", centry.Descriptor.Name);
				}

				// If the corpus is being closed, we wouldn't want to open it at the same time. 
				this.EnforceOpenCorpusLimit(this.MaxOpenItems - 1);

				try
				{
					centry.CorpusObject = Corpus.Open(centry.Descriptor.FullPath);
				}
				catch (System.Exception exc_I)
				{
					// The entry is left unopened, so a later GetCorpus call tries the open again.
					centry.CorpusObject = null;
					Exception newExc = new ResourceCorruptException(centry.Descriptor.Guid, exc_I, 
						ExceptionMessageSources.Resource, 
						ResFx.ResourceUI.GetMessageIdRT(ResFx.ResourceUI.Msgs.ResourceCorrupt, "AllResources"),
						ResFx.ResourceUI.GetResourceItemName("RD"),
						centry.Descriptor.Name);
					throw newExc;
				}
			}
		}

		/// <summary>
		/// Opens the corpus with the information given in the parameter.
		/// </summary>
		public Corpus GetCorpus(CorpusInfo ci)
		{
			ContainerEntry tce = null;
			// The lock is held from lookup through add, open and touch, so two threads asking for
			// the same new corpus cannot both reach AddNewEntry.
			lock (this.mutex)
			{
				foreach (ContainerEntry ce in this.corpusList)
				{
					if (ce.Descriptor.Guid == ci.Guid)
					{
						tce = ce;
						break;
					}
				}
				if (tce == null)
				{
					tce = this.AddNewEntry(ci);
				}
				if (tce.CorpusObject == null)
				{
					this.OpenCorpus(tce);
				}
				// Touch refreshes the access time read by the idle and limit checks.
				tce.CorpusObject.Touch();

				return tce.CorpusObject;
			}
		}


		internal void GetCorpusExclusive(CorpusInfo corpusInfo)
		{
			int retries = 50;
			// CloseCorpus returns true when the corpus is not open or not listed. It is retried
			// every 100 ms, 50 times in all, which is roughly 5 seconds before giving up.
			while (true)
			{
				lock (this.mutex)
				{
					if (this.CloseCorpus(corpusInfo))
					{
						// The Guid is added under the same lock as the close, so OpenCorpus will
						// then refuse it. Adding it twice needs two releases, since Remove takes
						// out one entry at a time.
						this.exclusiveCorpora.Add(corpusInfo.Guid);
						return;
					}
				}
				retries--;
				if(retries==0)
					throw new CorpusExclusionException(corpusInfo.Guid, ExceptionMessageSources.Unknown, "Corpus.CorpusExclusionException", corpusInfo.Name);
				System.Threading.Thread.Sleep(100);
			}
		}

		internal void ReleaseCorpusExclusive(CorpusInfo corpusInfo)
		{
			lock (this.mutex)
			{
				if (!this.exclusiveCorpora.Contains(corpusInfo.Guid))
					throw new ApplicationException(String.Format("Corpus {0}({1}) is not opened exclusively.", corpusInfo.Name, corpusInfo.Guid));
				this.exclusiveCorpora.Remove(corpusInfo.Guid);
			}
		}

		#endregion
	}
}
