using System;
using System.IO;
using System.Windows.Forms;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
	public abstract partial class TMXExporter
	{
		// The exporters that the older TMXExporter (TMXExporter.cs) makes and tests for; they are in no
		// part (136's exporters of the same names are in RentaZo.TranslationMemory.GUI.Export, on 169's
		// TMXExporterBase). Written from TMXExporter's calls only, nested in it so that they do not
		// clash with 136's where both namespaces are used; built with it in 136's project, since the
		// remote one reads the server through 136's TMDirectEditHelper.

		/// <summary>
		/// Exports a local memory: walks the caller's query window, or a window it opens on the memory
		/// itself when the caller has none.
		/// </summary>
		public class LocalTMXExporter : TMXExporter
		{
			private TMIterator entries;

			public LocalTMXExporter(TMGlobalInfo info, string filePath, IQueryWindow qw, Form ownerForm)
				: base(info, filePath, qw, ownerForm)
			{
			}

			/// <summary>
			/// (Written from its caller, 237's HandoffHubHandoffCreateJob, which writes a memory that the project handles
			/// locally into an open zip entry of the handoff package.) Exports the memory into the given writer, which stays
			/// open. The memory is read by its info, as the other constructor reads it: the project memory's record
			/// (projectInfo, the server's record of the same memory) adds nothing the export reads.
			/// </summary>
			public LocalTMXExporter(TMGlobalInfo info, TMProjectInfo projectInfo, StreamWriter streamWriter, IQueryWindow qw, Form ownerForm)
				: base(info, streamWriter, qw, ownerForm)
			{
			}

			protected override bool IsEof()
			{
				return entries.IsEof();
			}

			protected override TMEntry GetCurrent()
			{
				return entries.GetCurrent();
			}

			protected override void MoveNext()
			{
				entries.MoveNext();
			}

			protected override void WriteBody()
			{
				IQuerySession session = null;
				IQueryWindow window = queryWindow;
				bool opened = window == null;
				if (opened)
				{
					TMInfo engineInfo = TMOperationsHelper.GetInfoFromEngine(info.Guid, info.Directory, true);
					(session, window) = TMOperationsHelper.CreateQueryWindow(engineInfo);
				}

				JobInfo.MaxProgress = window.AllCount;
				// The window opened here (and its session) is released with the iterator; the caller's
				// window stays open.
				using (entries = new TMIterator(session, window, opened))
				{
					base.WriteBody();
				}
				entries = null;
			}

			protected override ResumableJobStateBase createJobState()
			{
				// A restart exports the whole memory again into the same file.
				return new ExporterState(() => new LocalTMXExporter(info, filePath, null, null));
			}
		}

		/// <summary>
		/// Exports a server memory: walks the caller's query window, or reads the memory through a
		/// direct-edit session on the server in the given window size, order and filter.
		/// </summary>
		public class RemoteTMXExporter : TMXExporter
		{
			// Entries fetched at once from the server when the caller names no window size.
			private const int serverWindowSize = 1000;

			private readonly int preferredWindowSize;
			private readonly QueryWindowSortDimension sortDimension;
			private readonly QueryWindowSortOrder sortOrder;
			private readonly QueryFilter queryFilter;

			// Used when the caller gave a query window.
			private TMIterator windowEntries;
			// Used otherwise.
			private ITMDirectEditHandler serverSession;
			private int count;
			private int index;

			public RemoteTMXExporter(TMGlobalInfo info, string filePath, IQueryWindow qw, Form ownerForm,
				int preferredWindowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder, QueryFilter queryFilter)
				: base(info, filePath, qw, ownerForm)
			{
				this.preferredWindowSize = preferredWindowSize;
				this.sortDimension = sortDimension;
				this.sortOrder = sortOrder;
				this.queryFilter = queryFilter;
			}

			protected override bool IsEof()
			{
				if (windowEntries != null)
					return windowEntries.IsEof();
				return index >= count;
			}

			protected override TMEntry GetCurrent()
			{
				if (windowEntries != null)
					return windowEntries.GetCurrent();
				IQueryWindowItem item = TMDirectEditHelper.ReadTMEntry(serverSession, index, true);
				return item == null ? null : item.Entry;
			}

			protected override void MoveNext()
			{
				if (windowEntries != null)
					windowEntries.MoveNext();
				else
					index++;
			}

			protected override void WriteBody()
			{
				if (queryWindow != null)
				{
					JobInfo.MaxProgress = queryWindow.AllCount;
					using (windowEntries = new TMIterator(queryWindow))
					{
						base.WriteBody();
					}
					windowEntries = null;
					return;
				}

				ulong roles = queryFilter == null ? RoleMask.All : queryFilter.RoleFilterMask;
				if (!TMDirectEditHelper.InitTMDirectEditHandler(info, roles, Roles.None, out serverSession))
					throw new InvalidOperationException("No query session could be opened on the server TM " + info.Name + ".");
				try
				{
					serverSession.CreateQueryWindow(preferredWindowSize > 0 ? preferredWindowSize : serverWindowSize, sortDimension, sortOrder, queryFilter, 0);
					count = serverSession.GetAllCountStoredOnClient();
					index = 0;
					JobInfo.MaxProgress = count;
					base.WriteBody();
				}
				finally
				{
					TMDirectEditHelper.UnInitTMDirectEditHandler(info, serverSession);
					serverSession = null;
				}
			}

			protected override ResumableJobStateBase createJobState()
			{
				// A restart reads the server memory again in the same order and filter.
				return new ExporterState(() => new RemoteTMXExporter(info, filePath, null, null, preferredWindowSize, sortDimension, sortOrder, queryFilter));
			}
		}

		/// <summary>
		/// An export into a writer that its owner holds open over several exports: TMXExporter then
		/// leaves the closing tmx element, the writer and the memory's registration to the owner.
		/// </summary>
		public abstract class TMXChunkExporter : TMXExporter
		{
			protected TMXChunkExporter(TMGlobalInfo info, StreamWriter streamWriter, IQueryWindow qw, Form ownerForm)
				: base(info, streamWriter, qw, ownerForm)
			{
			}
		}

		/// <summary>
		/// The state of a suspended local or remote export: it makes the exporter again.
		/// </summary>
		private class ExporterState : ResumableJobStateBase
		{
			private readonly Func<IResumableJob> makeExporter;

			public ExporterState(Func<IResumableJob> makeExporter)
			{
				this.makeExporter = makeExporter;
			}

			protected override IResumableJob createJobPrototypeWithThisState()
			{
				return makeExporter();
			}
		}
	}
}
