/*
 * Gathers entry and info changes for a local termbase into one build session, which the termbase
 * supplies when the handler is built; each add, update or set call goes straight to that session.
 * Zipped batches are read from the first archive entry and deserialized into an entry array by a
 * binary formatter whose binder admits only listed types. Callers make their changes, then call
 * Commit or Cancel, and dispose the handler to dispose the session.
 */
using TBEntryEx = RentaZo.Termbase.Common.TBEntry;
using Bridarix.Utils;
using System;
using RentaZo.Common;
using RentaZo.TBEngineWrapper;
using RentaZo.Termbase.Common;
using System.IO.Compression;
using System.IO;
using RentaZo.Common.ResFx;

namespace RentaZo.Termbase.Legacy
{
	public class LocalTBImportHandler : LocalDirectEditHandlerBase, ITBImportHandler
	{
		BuildSession	buildSession = null;
		TBGlobalInfo	globalInfoCached;
		string			userName;

		public LocalTBImportHandler(LocalTB tb, string userName) : base(tb.Info.Guid)
		{
			this.globalInfoCached = tb.InternalTB.Info;
			this.userName = userName;
			this.buildSession = tb.InternalTB.GetBuildSession();
		}

		public void AddEntry(TBEntryEx entry)
		{
			buildSession.AddEntry(entry);
		}

		public void AddEntries(TBEntryEx[] entries)
		{
			foreach (TBEntryEx e in entries)
			{
				buildSession.AddEntry(e);
			}
		}

		TBEntryEx[] UnzipEntryList(byte[] zipFile)
		{
			using (MemoryStream stm = new MemoryStream(zipFile))
			{
				ICSharpCode.SharpZipLib.Zip.ZipInputStream zpstm = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(stm);
				// Only the first archive entry is positioned and read; any further entries are
				// ignored.
				zpstm.GetNextEntry();
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				bf.Binder = new EntryListBinder();
				// Throws InvalidCastException if the payload is not an entry array, and
				// SerializationException from the binder when any type in it is rejected.
				return (TBEntryEx[])bf.Deserialize(zpstm);
			}
		}

		private sealed class EntryListBinder : System.Runtime.Serialization.SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// With throwOnError false an unresolvable type comes back as null and is refused
				// like a disallowed one.
				Type t = Type.GetType(typeName + ", " + assemblyName, false);
				if (t == null || !IsAllowed(t))
				{
					throw new System.Runtime.Serialization.SerializationException("Type not allowed in entry list: " + typeName);
				}
				return t;
			}

			/// <summary>
			/// Arrays are judged by element type; a generic passes only if every type argument
			/// does, then its definition is judged, with Nullable&lt;&gt; admitted outright.
			/// List&lt;string&gt; passes, since string is listed and List&lt;&gt; is in
			/// System.Collections.Generic; List&lt;Uri&gt; fails, since System is not listed.
			/// </summary>
			static bool IsAllowed(Type t)
			{
				if (t.IsArray)
				{
					return IsAllowed(t.GetElementType());
				}
				if (t.IsGenericType)
				{
					foreach (Type a in t.GetGenericArguments())
					{
						if (!IsAllowed(a))
						{
							return false;
						}
					}
					t = t.GetGenericTypeDefinition();
					if (t == typeof(Nullable<>))
					{
						return true;
					}
				}
				if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(TimeSpan) || t == typeof(Guid) || t == typeof(MemoryStream))
				{
					return true;
				}
				string ns = t.Namespace;
				return ns != null && (ns == "System.Collections" || ns == "System.Collections.Generic" || ns.StartsWith("RentaZo", StringComparison.Ordinal));
			}
		}


		public void AddEntriesZipped(byte[] zipFile)
		{
			AddEntries(UnzipEntryList(zipFile));
		}

		public void UpdateEntry(TBEntryEx entry)
		{
			buildSession.UpdateEntry(entry);
		}

		/// <summary>
		/// Adds the entry if the ID does not exist or updates it, otherwise.
		/// </summary>
		/// <param name="entry">The entry to set.</param>
		public void SetEntry(TBEntryEx entry)
		{
			buildSession.SetEntry(entry);
		}

		public void Commit()
		{
			buildSession.Commit();
		}

		public void Cancel()
		{
			buildSession.CancelCommit();
		}

		public TBGlobalInfo Info
		{
			get	{ return globalInfoCached; }
			set
			{
				try
				{
					buildSession.UpdateInfo(value);
				}
				finally
				{
					// Runs even when UpdateInfo throws, so the cache and the saved resource info
					// match the session's current info; the exception still propagates.
					globalInfoCached = buildSession.Info;
					TBFunctions.UpdateAndSaveResourceInfo(globalInfoCached);
				}
			}
		}

		public string UserName
		{ 
			get { return userName; } 
		}

		public bool SupportsCustomPrefix
		{
			get	{ return true; }
		}

		protected override void dispose(bool disposing)
		{
			Log.WriteVerbose("Disposing LocalTBImportHandler.");
			if (this.disposed)
			{
				return;
			}

			try
			{
				// The session is disposed only on an explicit dispose; the base dispose always
				// runs through the finally.
				if (disposing)
				{
					buildSession.Dispose();
				}

				Log.WriteVerbose("Disposed LocalTBImportHandler.");
			}
			finally
			{
				base.dispose(disposing);
			}
		}

		#region Infrastructure

		~LocalTBImportHandler()
		{
			Log.WriteVerbose("LocalTBImportHandler finalized.");
		}

		#endregion
	}
}
