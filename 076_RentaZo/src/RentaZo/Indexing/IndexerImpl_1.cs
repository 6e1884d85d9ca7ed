/*
 * Holds the instance state behind each Indexer: a pointer to the native indexer, a lock for the
 * index, the combined code with its source and target cultures and right-to-left flags, a
 * similarity threshold, and the lookup sessions list guarded by its own lock, which CommitStarts
 * takes for writing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.TranslationMemory.Common;
using Log = Bridarix.Utils.Log;
#pragma warning disable 109

namespace RentaZo.Indexing
{
	public partial class Indexer : IDisposable
	{
		private unsafe TMEngine.cIndexer* m_Impl;
		private ReaderWriterLockSlim m_IndexLock;
		private string m_CombinedCode;
		private CultureInfo m_SrcCulture;
		private CultureInfo m_TrgCulture;
		private bool m_RtlSource;
		private bool m_RtlTarget;
		private double m_SimWordThreshold;
		private ReaderWriterLockSlim m_LookupSessionsLock;
		private List<LookupSession> m_LookupSessions;
	}
}
