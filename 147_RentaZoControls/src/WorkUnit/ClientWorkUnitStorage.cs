/*
 * Keeps the client's work-unit records in memory as a list of XmlSerializableWorkUnit wrappers and
 * mirrors that list to one XML file under the user's application data folder. The constructor
 * loads the file once. Each mutating call edits the list under syncRoot and then rewrites the
 * whole file through store. Each wrapper copies the fields that queries filter on next to the
 * PersistentWorkUnitInfo, which it also serializes into an extra ObjectData XML element. On load,
 * wrapper values are copied back onto any object data that is present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Controls.WorkUnit
{
	#region ClientWorkUnitStorage

	public class ClientWorkUnitStorage : IWorkUnitPersistentStorageService
	{
		private readonly string workUnitStorageFilePath;

		public ClientWorkUnitStorage()
		{
			// Resolves to ApplicationData, then ClientAppDirName, then ClientWorkUnitStorage.xml.
			workUnitStorageFilePath =
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					Path.Combine(RentaZo.Common.AppDefines.ClientAppDirName, "ClientWorkUnitStorage.xml"));
			// Runs before any other member is reachable, so the first queries already see the
			// persisted list; a missing file leaves the empty container.
			load();
		}

		private readonly object syncRoot = new object();
		/// <summary>
		/// load replaces this object wholesale, and storage reads through the current container, so
		/// the list alias never points at a discarded list.
		/// </summary>
		private XmlSerializableWorkUnits storageContainer = new XmlSerializableWorkUnits();
		private List<XmlSerializableWorkUnit> storage => storageContainer.WorkUnits;

		/// <summary>
		/// Searches by id in a linear scan, removes only the first match and rewrites the file
		/// while still holding the lock; an unknown id returns null.
		/// </summary>
		public PersistentWorkUnitInfo DeleteWorkUnit(Guid id)
		{
			lock (syncRoot)
			{
				for (int c = 0; c < storage.Count; c++)
				{
					if (storage[c].WorkUnitId == id)
					{
						PersistentWorkUnitInfo woi = storage[c].ObjectData;
						storage.RemoveAt(c);
						store();
						return woi;
					}
				}
			}

			return null;
		}

		public IEnumerable<PersistentWorkUnitInfo> GetNextQueuedWorkUnits(int topN)
		{
			// Callers get null, not an empty sequence, when there is nothing to return; the same
			// holds below when no candidate has ObjectData.
			if (topN <= 0 || storage.Count <= 0)
			{
				return null;
			}

			lock (syncRoot)
			{
				// Take runs before the ObjectData filter, so entries without data still use up
				// slots: with topN = 2 and the first two unfinished entries lacking data, the
				// result is null even if a third entry has data. The order is list order.
				var ret = storage.Where(wu => wu.Status != PersistentWorkUnitMeta.Statuses.Finished).Take(topN)
					.Where(wu => wu.ObjectData != null).Select(wu => wu.ObjectData).ToList();
				if (ret.Count == 0)
				{
					return null;
				}

				return ret;
			}
		}

		public PersistentWorkUnitInfo GetWorkUnit(Guid id)
		{
			lock (syncRoot)
			{
				if (storage.Count <= 0)
				{
					return null;
				}

				foreach (XmlSerializableWorkUnit wu in storage)
				{
					if (wu.WorkUnitId == id)
					{
						return wu.ObjectData;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Removes finished entries older than the cutoff and returns them; with no cutoff or an
		/// empty list it returns null and deletes nothing.
		/// </summary>
		public IEnumerable<PersistentWorkUnitInfo> ListAndDeleteFinishedWorkUnits(DateTime? finishedBefore)
		{
			var finishedWorkUnits = new List<PersistentWorkUnitInfo>();
			bool saveStore = false;

			lock (syncRoot)
			{
				if (!finishedBefore.HasValue || storage.Count <= 0)
				{
					return null;
				}

				var toDelete = new List<int>();

				int i = 0;
				foreach (var wu in storage)
				{
					if (wu.ObjectData != null && wu.Status == PersistentWorkUnitMeta.Statuses.Finished &&
					    wu.Finished < finishedBefore)
					{
						finishedWorkUnits.Add(wu.ObjectData);
						// Indexes are collected in ascending order because the list can't be
						// changed during the foreach.
						toDelete.Add(i);
					}

					++i;
				}

				i = 0;
				foreach (var t in toDelete)
				{
					// Each earlier removal shifts later items down by one, so t - i is the current
					// position: collected indexes 2 and 5 are removed at 2 and then 4.
					storage.RemoveAt(t - i);
					++i;
					saveStore = true;
				}
			}

			// The file is written after the lock is released; store takes the lock again.
			if (saveStore)
				store();

			return finishedWorkUnits;
		}

		public IEnumerable<PersistentWorkUnitInfo> ListAndFilterWorkUnits(IListWorkUnitsFilter filter)
		{
			var ret = new List<PersistentWorkUnitInfo>();
			// A ListWorkUnitsSimpleFilter is pre-checked field by field; any other filter is asked
			// through IsMatch alone, and null returns every entry that has ObjectData.
			var simpleFilter = (filter != null && (filter is ListWorkUnitsSimpleFilter))
				? (filter as ListWorkUnitsSimpleFilter)
				: null;

			lock (syncRoot)
			{
				foreach (XmlSerializableWorkUnit wu in storage)
				{
					if (wu.ObjectData == null)
					{
						continue;
					}

					if (simpleFilter != null)
					{
						if (simpleFilter.WorkUnitType != null && simpleFilter.WorkUnitType != wu.WorkUnitTypeId)
						{
							continue;
						}

						if (simpleFilter.ConnectedObjectId != null &&
						    simpleFilter.ConnectedObjectId != wu.ConnectedObjectId)
						{
							continue;
						}

						if (simpleFilter.Status != null && wu.Status != simpleFilter.Status)
						{
							continue;
						}
					}

					// A simple filter that passes the field checks is still asked through IsMatch,
					// so IsMatch has the final say.
					if (filter == null || filter.IsMatch(wu.ObjectData))
					{
						ret.Add(wu.ObjectData);
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Null input is ignored. A duplicate id is skipped without notice, but the file is still
		/// rewritten.
		/// </summary>
		public void StoreNewWorkUnit(PersistentWorkUnitInfo wuinfo)
		{
			if (wuinfo == null)
			{
				return;
			}

			lock (syncRoot)
			{
				if (!storage.Any((w) => w.WorkUnitId == wuinfo.WorkUnitId))
					storage.Add(createSerializableWorkUnit(wuinfo));
			}

			store();
		}

		public void UpdateWorkUnit(PersistentWorkUnitInfo wuinfo)
		{
			bool saveStore = false;

			lock (syncRoot)
			{
				if (wuinfo == null || storage.Count <= 0)
				{
					return;
				}

				XmlSerializableWorkUnit wu = storage.FirstOrDefault(w => w.WorkUnitId == wuinfo.WorkUnitId);
				if (wu != null)
				{
					// Replacement removes the old wrapper and appends a new one, so an updated
					// entry moves to the end of the list and to a later place in
					// GetNextQueuedWorkUnits. Unknown ids are ignored and nothing is stored.
					storage.Remove(wu);
					storage.Add(createSerializableWorkUnit(wuinfo));
					saveStore = true;
				}
			}

			if (saveStore)
			{
				store();
			}
		}

		private void load()
		{
			lock (syncRoot)
			{
				// With no file yet, the empty container from the field initializer stays in use.
				if (!SafeSaveLoadFileStream.FileExists(workUnitStorageFilePath))
				{
					return;
				}

				try
				{
					// A null result from the helper becomes an empty container, so the storage is
					// never left without a list.
					storageContainer = SerializationHelper.DeserializeXMLFallbackToNullOnError<XmlSerializableWorkUnits>(
						workUnitStorageFilePath) ?? new XmlSerializableWorkUnits();

					foreach (var wu in storageContainer.WorkUnits)
					{
						if (wu.ObjectData != null)
						{
							// Wrapper values are the persisted ones, so they overwrite whatever
							// the object data carries.
							wu.ObjectData.ConnectedObjectId = wu.ConnectedObjectId;
							wu.ObjectData.Finished = wu.Finished;
							wu.ObjectData.Status = wu.Status;
							wu.ObjectData.Submitted = wu.Submitted;
							wu.ObjectData.WorkUnitId = wu.WorkUnitId;
						}
					}
				}
				catch (Exception ex)
				{
					// Errors are logged and swallowed, so the constructor does not fail on a bad
					// file.
					Log.WriteError("ClientWorkUnitStorage.load error.", ex);
				}
			}
		}

		private void store()
		{
			lock (syncRoot)
			{
				// Rewrites the entire file on each call, so the cost grows with the number of
				// stored entries.
				SerializationHelper.SerializeXML(storageContainer, workUnitStorageFilePath);
			}
		}

		private XmlSerializableWorkUnit createSerializableWorkUnit(PersistentWorkUnitInfo workUnit)
		{
			// Assigning ObjectData in the initializer runs its setter, which serializes the work
			// unit into an extra XML element at once. A missing Finished time becomes
			// default(DateTime) converted to UTC; ListAndDeleteFinishedWorkUnits also requires
			// status Finished, so this placeholder alone never causes deletion.
			return new XmlSerializableWorkUnit
			{
				ConnectedObjectId = workUnit.ConnectedObjectId,
				Finished = workUnit.Finished ?? default(DateTime).ToUniversalTime(),
				Status = workUnit.Status,
				Submitted = workUnit.Submitted,
				WorkUnitId = workUnit.WorkUnitId,
				WorkUnitTypeId = workUnit.WorkUnitTypeId,
				ObjectData = workUnit
			};
		}
	}

	#endregion

	#region XmlSerializableWorkUnit

	/// <summary>
	/// One stored entry: plain properties that XmlSerializer writes directly, plus the work unit
	/// carried as an ObjectData element that is serialized with a serializer built for its runtime
	/// type.
	/// </summary>
	public class XmlSerializableWorkUnit
	{
		#region Constants

		private const string finishedAttributeName = "Finished";
		private const string submittedAttributeName = "Submitted";
		private const string ObjectDataElementName = "ObjectData";

		#endregion

		#region Deserialization and serialization of ObjectData

		private PersistentWorkUnitInfo objectData;

		private void deserializeObjectData()
		{
			if (WorkUnitTypeId == null)
			{
				// We can't even try to deserialize ObjectData in this case.
				return;
			}

			XmlElement objectDataElement =
				__forwardCompatibleElements.FirstOrDefault(e => (e.Name == ObjectDataElementName));
			if (objectDataElement == null)
			{
				return;
			}

			objectData = null;
		}

		/// <summary>
		/// Writes the work unit inside an ObjectData wrapper element into a scratch XmlDocument.
		/// The empty namespace map stops xsi and xsd declarations from being emitted. Setting
		/// ObjectData to null throws here, because GetType is called on it.
		/// </summary>
		private void serializeObjectData()
		{
			XmlDocument serializationDoc = new XmlDocument();
			using (XmlWriter writer = serializationDoc.CreateNavigator().AppendChild())
			{
				writer.WriteStartElement(ObjectDataElementName);
				XmlSerializer serializer = new XmlSerializer(objectData.GetType());
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				ns.Add("", "");
				serializer.Serialize(writer, objectData, ns);
				writer.WriteEndElement();
			}

			XmlElement serializedNode = serializationDoc.DocumentElement;
			updateSavedElements(serializedNode);
		}

		/// <summary>
		/// Builds a new array one longer than the old one, keeps earlier elements in front
		/// (including any read from the file) and puts the new element last.
		/// </summary>
		private void updateSavedElements(XmlElement serializedNode)
		{
			int oldCount = __forwardCompatibleElements != null ? __forwardCompatibleElements.Length : 0;
			XmlElement[] newElements = new XmlElement[oldCount + 1];
			for (int i = 0; i < oldCount; ++i)
			{
				newElements[i] = __forwardCompatibleElements[i];
			}

			newElements[newElements.Length - 1] = serializedNode;
			__forwardCompatibleElements = newElements;
		}

		#endregion // Deserialization and serialization of ObjectData
		#region Public properties

		public Guid? ConnectedObjectId { get; set; }

		[XmlIgnore]
		public DateTime Finished { get; set; }

		/// <summary>
		/// XmlSerializer writes Finished through this string. ToString and TryParse both use the
		/// current culture, and a value that can't be parsed leaves Finished unchanged.
		/// </summary>
		[XmlElement(finishedAttributeName)]
		public string FinishedString
		{
			get => Finished.ToString();
			set
			{
				DateTime d;
				if (DateTime.TryParse(value, out d))
				{
					Finished = d;
				}
			}
		}

		/// <summary>
		/// The getter tries deserializeObjectData only while the backing field is null; the setter
		/// serializes again on every assignment.
		/// </summary>
		[XmlIgnore]
		public PersistentWorkUnitInfo ObjectData
		{
			get
			{
				if (objectData == null)
				{
					deserializeObjectData();
				}

				return objectData;
			}
			set
			{
				objectData = value;
				serializeObjectData();
			}
		}

		public PersistentWorkUnitMeta.Statuses Status { get; set; }

		[XmlIgnore]
		public DateTime Submitted { get; set; }

		[XmlElement(submittedAttributeName)]
		public string SubmittedString
		{
			get => Submitted.ToString();
			set
			{
				DateTime d;
				if (DateTime.TryParse(value, out d))
				{
					Submitted = d;
				}
			}
		}

		public Guid WorkUnitId { get; set; }

		public string WorkUnitTypeId { get; set; }

		#endregion
		#region Forward compatibility

		/// <summary>
		/// Collects every XML element not mapped to a property, so unknown elements survive a load
		/// and store round trip; the ObjectData element is kept here as well.
		/// </summary>
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;

		#endregion // Forward compatibility
	}

	/// <summary>
	/// Root of the file, with one WorkUnit element per stored entry.
	/// </summary>
	[XmlRoot("WorkUnits")]
	public class XmlSerializableWorkUnits
	{
		[XmlElement("WorkUnit")]
		public List<XmlSerializableWorkUnit> WorkUnits { get; set; } = new List<XmlSerializableWorkUnit>();

		#region Forward compatibility

		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;

		#endregion // Forward compatibility
	}

	#endregion
}
