/*
 * Reads an older on-disk termbase (an info.xml header plus a binary entries.dat) and streams its
 * entries into a caller's import callback. Open loads the header and picks a V1 or V2 reader by
 * version number. RetrieveEntries stores the three callbacks in fields before calling
 * ExtractEntries, so ExtractEntries must only run through it. Each reader deserializes its
 * collection with a binder that maps stored type names to the local _V1/_V2 classes. It then
 * reports the entry count and passes every entry, or null for a skipped one, to EntryExtracted.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization;
using RentaZo.Common;
using RentaZo.TBEngineWrapper;
using System.Collections;

namespace RentaZo.Termbase.Common
{
	public abstract class LegacyLocalTBSkeleton
	{
		private string directory;
		private TBGlobalInfo info;

		private StepProgress stepProgress;
		private SetMaxProgress setMaxProgress;
		private EntryImportedHandler importMethod;

		protected LegacyLocalTBSkeleton(TBGlobalInfo actualInfo)
		{
			this.directory = actualInfo.Directory;
			this.info = actualInfo;
		}

		protected void ReportFoundEntryCount(int count)
		{
			if (setMaxProgress != null)
				setMaxProgress.Invoke(count);
		}

		/// <summary>
		/// Steps progress before the null check, so skipped entries still count and the bar reaches
		/// the count given to ReportFoundEntryCount. A TBFormatException from the import is
		/// swallowed and the caller's loop moves on to the next entry.
		/// </summary>
		protected void EntryExtracted(TBEntryEx entry)
		{
			if (stepProgress != null)
				stepProgress.Invoke();
			try
			{
				if (entry != null)
					importMethod.Invoke(entry);
			}
			catch (TBFormatException)
			{

			}
		}

		protected abstract void ExtractEntries();

		private static string BuildInfoFilename(string directory)
		{
			return Path.Combine(directory, "info.xml");
		}

		/// <summary>
		/// Version dispatch, checked in order: 0 throws "Bad version number" and 3 throws "Later
		/// version". A version equal to TBGlobalInfo.CurrentVersion throws before the version-1
		/// test, 1 gets the V1 reader, and any other value left in range gets V2.
		/// </summary>
		public static LegacyLocalTBSkeleton Open(string directory)
		{
			TBGlobalInfo info = (TBGlobalInfo)SerializationHelper.DeserializeXML(typeof(TBGlobalInfo), BuildInfoFilename(directory));
			// The directory stored in the XML is overwritten by the one passed in, so MainFilename
			// and InfoFilename point at the files actually opened.
			info.Directory = directory;
			if (info.Version < 1)
				throw new ApplicationException("Bad version number");
			else if (info.Version > 2)
				throw new ApplicationException("Later version");
			else if (info.Version == TBGlobalInfo.CurrentVersion)
				throw new ApplicationException("Current version");
			else if (info.Version == 1)
				return new LegacyLocalTBSkeleton_V1(info);
			return new LegacyLocalTBSkeleton_V2(info);
		}

		/// <summary>
		/// Same header load as Open but with no version checks, so it also works for current or
		/// unsupported versions.
		/// </summary>
		public static TBGlobalInfo GetInfo(string directory)
		{
			TBGlobalInfo info = (TBGlobalInfo)SerializationHelper.DeserializeXML(typeof(TBGlobalInfo), BuildInfoFilename(directory));
			info.Directory = directory;
			return info;
		}

		public TBGlobalInfo Info
		{
			get { return info; }
			set { info = value; }
		}

		public string MainFilename
		{
			get { return Path.Combine(directory, "entries.dat"); }
		}

		public string InfoFilename
		{
			get { return BuildInfoFilename(directory); }
		}

		public void RetrieveEntries(EntryImportedHandler importMethod, SetMaxProgress setMaxProgress, StepProgress stepProgress)
		{
			this.importMethod = importMethod;
			this.stepProgress = stepProgress;
			this.setMaxProgress = setMaxProgress;
			ExtractEntries();
		}

		/// <summary>
		/// File.Delete raises no error when a file is already gone, so erasing twice is harmless.
		/// </summary>
		public void EraseFiles()
		{
			File.Delete(InfoFilename);
			File.Delete(MainFilename);
		}
	}

	//The various holders of the entries list

	public class LegacyLocalTBSkeleton_V1 : LegacyLocalTBSkeleton
	{
		public LegacyLocalTBSkeleton_V1(TBGlobalInfo info)
			: base(info)
		{
		}

		/// <summary>
		/// The count is reported before any entry is passed on, so the progress maximum is set
		/// before the first step.
		/// </summary>
		protected override void ExtractEntries()
		{
			TBEntryCollection_V1 collection = (TBEntryCollection_V1)SerializationHelper.DeserializeBinary(typeof(TBEntryCollection_V1), MainFilename, new TBBinder_V1());
			ReportFoundEntryCount(collection.Count);
			foreach (TBEntry entry in collection)
			{
				EntryExtracted(TBEntryEx.FromLegacy(entry));
			}
		}
	}

	public class TBBinder_V1 : SerializationBinder
	{
		/// <summary>
		/// Only the old collection name is rewritten. For example,
		/// "RentaZo.Termbase.Common.TBEntryCollection" becomes
		/// "RentaZo.Termbase.Common.TBEntryCollection_V1, &lt;executing assembly full name&gt;".
		/// Every other name is resolved as stored through Type.GetType on "typeName, assemblyName".
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == "RentaZo.Termbase.Common.TBEntryCollection")
			{
				typeName = "RentaZo.Termbase.Common.TBEntryCollection_V1";
				assemblyName = Assembly.GetExecutingAssembly().FullName;
			}

			return Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
		}
	}

	[Serializable()]
	public class TBEntryCollection_V1 : System.Collections.CollectionBase
	{
		public TBEntryCollection_V1()
		{
		}
	}

	public class LegacyLocalTBSkeleton_V2 : LegacyLocalTBSkeleton
	{
		public LegacyLocalTBSkeleton_V2(TBGlobalInfo info)
			: base(info)
		{
		}

		/// <summary>
		/// Offline termbases are rejected before entries.dat is read. IsModerated decides which
		/// collection type the file is expected to hold.
		/// </summary>
		protected override void ExtractEntries()
		{
			if (Info.Type == RentaZo.Common.ResFx.ResourceType.Offline)
				throw new ApplicationException("Can't migrate offline TB.");
			if (Info.IsModerated)
			{
				TBEntryCollectionModerated_V2 collectionModerated = (TBEntryCollectionModerated_V2)SerializationHelper.DeserializeBinary(typeof(TBEntryCollectionModerated_V2), MainFilename, new TBBinder_V2());
				ReportFoundEntryCount(collectionModerated.entries.Count);
				foreach (TBEntryModerated entry in collectionModerated.entries)
				{
					// Entries not marked Added still go through EntryExtracted as null, so they
					// step progress but are not imported.
					if (!entry.Added)
					{
						//skipping this non-existent entry
						EntryExtracted(null);
						continue;
					}
					EntryExtracted(TBEntryEx.FromLegacy(entry.Current));
				}
			}
			else
			{
				TBEntryCollectionNormal_V2 collectionNormal = (TBEntryCollectionNormal_V2)SerializationHelper.DeserializeBinary(typeof(TBEntryCollectionNormal_V2), MainFilename, new TBBinder_V2());
				ReportFoundEntryCount(collectionNormal.entries.Count);
				foreach (TBEntry entry in collectionNormal.entries)
				{
					EntryExtracted(TBEntryEx.FromLegacy(entry));
				}
			}
		}
	}

	public class TBBinder_V2 : SerializationBinder
	{
		/// <summary>
		/// The three checks are independent ifs, but a rewritten name ends in _V2 and matches no
		/// later check. Any other name binds unchanged.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == "RentaZo.Termbase.Common.TBEntryCollectionOffline")
			{
				typeName = "RentaZo.Termbase.Common.TBEntryCollectionOffline_V2";
				assemblyName = Assembly.GetExecutingAssembly().FullName;
			}
			if (typeName == "RentaZo.Termbase.Common.TBEntryCollectionNormal")
			{
				typeName = "RentaZo.Termbase.Common.TBEntryCollectionNormal_V2";
				assemblyName = Assembly.GetExecutingAssembly().FullName;
			}
			if (typeName == "RentaZo.Termbase.Common.TBEntryCollectionModerated")
			{
				typeName = "RentaZo.Termbase.Common.TBEntryCollectionModerated_V2";
				assemblyName = Assembly.GetExecutingAssembly().FullName;
			}
			return Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
		}
	}

	[Serializable()]
	public class TBEntryCollectionNormal_V2 : ISerializable
	{
		public System.Collections.Generic.List<TBEntry> entries;
		private TBEntryCollectionNormal_V2(SerializationInfo info, StreamingContext context)
		{
			this.entries = (System.Collections.Generic.List<TBEntry>)info.GetValue("entries", typeof(System.Collections.Generic.List<TBEntry>));
		}
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			throw new System.NotSupportedException();
		}
	}

	[Serializable()]
	public class TBEntryCollectionOffline_V2 : ISerializable
	{
		public System.Collections.Generic.List<TBEntryOffline> entries;
		public System.Collections.Generic.List<TBEntry> removedEntries = new System.Collections.Generic.List<TBEntry>();
		private TBEntryCollectionOffline_V2(SerializationInfo info, StreamingContext context)
		{
			this.entries = (System.Collections.Generic.List<TBEntryOffline>)info.GetValue("entries", typeof(System.Collections.Generic.List<TBEntry>));
			this.removedEntries = (System.Collections.Generic.List<TBEntry>)info.GetValue("removedEntries", typeof(System.Collections.Generic.List<TBEntry>));
		}
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			throw new System.NotSupportedException();
		}
	}

	[Serializable()]
	public class TBEntryCollectionModerated_V2 : ISerializable
	{
		public System.Collections.Generic.List<TBEntryModerated> entries;
		private TBEntryCollectionModerated_V2(SerializationInfo info, StreamingContext context)
		{
			this.entries = (System.Collections.Generic.List<TBEntryModerated>)info.GetValue("entries", typeof(System.Collections.Generic.List<TBEntryModerated>));
		}
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			throw new System.NotSupportedException();
		}
	}
}
