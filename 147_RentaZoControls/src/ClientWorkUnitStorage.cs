using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common.AsyncWorkUnit;
using Bridarix.Utils;
using RentaZo.Common;
using System.Xml;
using System.Xml.Serialization;
using System.ServiceModel;
using RentaZo.Controls.InDesign;
using RentaZo.DocConverterFramework.Import;

namespace RentaZo.Controls.Legacy
{
	/// <summary>
	/// Storage for work units that are run on the client side.
	/// </summary>
	public class ClientWorkUnitStorage : IWorkUnitPersistentStorageService
	{
		/***********************
		 *  Work unit storage  *
		 ***********************/

		#region Variables
		/// <summary>
		/// Object for synchronizing the access to the file and to the storage list.
		/// </summary>
		private readonly object lockObject = new object();
		/// <summary>
		/// The path for the storage file.
		/// </summary>
		private readonly string workUnitStorageFilePath;
		/// <summary>
		/// The list of all stored work units.
		/// </summary>
		private readonly List<PersistentWorkUnitInfo> storage = new List<PersistentWorkUnitInfo>();
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor that loads work unit storage from the local machine.
		/// </summary>
		public ClientWorkUnitStorage()
		{
			// The file lives under the user's roaming application data folder, inside the client
			// application's directory.
			this.workUnitStorageFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
				Path.Combine(AppDefines.ClientAppDirName, "ClientWorkUnitStorage.xml"));
			// Loading happens once, here. A missing or empty file leaves the list empty, and read
			// errors are logged rather than thrown.
			this.load();
		}
		#endregion

		#region IWorkUnitStorage implementation
		/// <summary>
		/// Deletes a work unit from the storage.
		/// </summary>
		/// <param name="id">Unique id of the work unit</param>
		/// <returns>The deleted work unit, or <c>null</c> if the unique id is not found.</returns>
		public PersistentWorkUnitInfo DeleteWorkUnit(Guid id)
		{
			PersistentWorkUnitInfo deletedWU = null;
			lock (this.lockObject)
			{
				if (this.storage.Count <= 0) return null;
				deletedWU = this.storage.FirstOrDefault(wu => wu.WorkUnitId == id);
				if (deletedWU != null) this.storage.Remove(deletedWU);
			}
			// Saving rewrites the whole file, so it only happens when something was actually
			// removed.
			if (deletedWU != null) this.store();
			return deletedWU;
		}
		/// <summary>
		/// Retrieves the oldest queued work units. Does not touch their status, just retrieves them.
		/// </summary>
		/// <param name="topN">Number of unprocessed work units to retrieve.</param>
		/// <returns>The list of the <paramref name="topN"/> oldest queued work units.</returns>
		public IEnumerable<PersistentWorkUnitInfo> GetNextQueuedWorkUnits(int topN)
		{
			// When nothing qualifies, this returns null, not an empty sequence.
			if (topN <= 0 || this.storage.Count <= 0) return null;
			List<PersistentWorkUnitInfo> result;
			lock (this.lockObject)
			{
				// The order is list order: file order at load, then later additions.
				// UpdateWorkUnit moves a replaced unit to the end.
				result = this.storage.Where(wu => wu.Status != PersistentWorkUnitMeta.Statuses.Finished).Take(topN).ToList();
				if (result.Count == 0) return null;
			}
			return result;
		}
		/// <summary>
		/// Gets the work unit information for the given unique id.
		/// </summary>
		/// <param name="id">The unique id of the work unit.</param>
		/// <returns>Information about the work unit, or <c>null</c> if the unique id was not found.</returns>
		public PersistentWorkUnitInfo GetWorkUnit(Guid id)
		{
			lock (this.lockObject)
			{
				if (this.storage.Count <= 0) return null;
				foreach (PersistentWorkUnitInfo wu in this.storage)
				{
					// This returns the stored instance itself. Changes to it reach the file only
					// with the next store().
					if (wu.WorkUnitId == id) return wu;
				}
			}
			return null;
		}
		/// <summary>
		/// Lists all the finished work units until a given point of time, and delete them from the list everywhere.
		/// </summary>
		/// <param name="finishedBefore">The listing is restricted to work units that finished at most the given 
		/// point of time. If it is <c>null</c>, nothing is returned.</param>
		/// <returns>List of work units</returns>
		public IEnumerable<PersistentWorkUnitInfo> ListAndDeleteFinishedWorkUnits(DateTime? finishedBefore)
		{
			List<PersistentWorkUnitInfo> result = new List<PersistentWorkUnitInfo>();
			bool saveNeeded = false;
			lock (this.lockObject)
			{
				// A null cutoff returns null, not an empty list.
				if (finishedBefore == null || this.storage.Count <= 0) return null;
				List<int> indicesToBeRemoved = new List<int>(); int i = 0;
				foreach (PersistentWorkUnitInfo wu in this.storage)
				{
					// The comparison is strictly earlier than the cutoff. A null Finished compares
					// false, so that unit is kept.
					if (wu.Status == PersistentWorkUnitMeta.Statuses.Finished &&
						wu.Finished < finishedBefore)
					{
						result.Add(wu);
						indicesToBeRemoved.Add(i);
					}
					i++;
				}
				// Indices are ascending, and each removal shifts later items left by one, so the
				// count already removed is subtracted. For example, indices 2, 5, 6 become
				// RemoveAt(2), RemoveAt(4), RemoveAt(4).
				i = 0;
				foreach (int index in indicesToBeRemoved)
				{
					this.storage.RemoveAt(index - i);
					i++;
					saveNeeded = true;
				}
			}
			if (saveNeeded) this.store();
			return result;
		}
		/// <summary>
		/// List all available work units that fit the given filter.
		/// </summary>
		/// <param name="filter">The filter for the list. <c>null</c> is accepted -- in this case, no restrictions are used and
		/// every work unit will be listed.</param>
		/// <returns>List of work units</returns>
		public IEnumerable<PersistentWorkUnitInfo> ListAndFilterWorkUnits(IListWorkUnitsFilter filter)
		{
			List<PersistentWorkUnitInfo> result = new List<PersistentWorkUnitInfo>();
			ListWorkUnitsSimpleFilter simpleFilter = null;
			// IsMatch is consulted for every non-null filter. Simple filters are also pre-checked
			// field by field.
			if (filter != null && filter is ListWorkUnitsSimpleFilter)
			{
				simpleFilter = filter as ListWorkUnitsSimpleFilter;
			}
			lock (this.lockObject)
			{
				foreach (PersistentWorkUnitInfo wu in this.storage)
				{
					// For simple filters we do some automatic filtering to speed things up
					if (simpleFilter != null)
					{
						// A null filter property means that field is not restricted.
						if (simpleFilter.WorkUnitType != null && wu.WorkUnitTypeId != simpleFilter.WorkUnitType) continue;
						if (simpleFilter.ConnectedObjectId != null &&
							wu.ConnectedObjectId != simpleFilter.ConnectedObjectId) continue;
						if (simpleFilter.Status != null && wu.Status != simpleFilter.Status) continue;
					}
					if (filter != null && !filter.IsMatch(wu)) continue;
					result.Add(wu);
				}
			}
			return result;
		}
		/// <summary>
		/// Stores a new work unit.
		/// </summary>
		/// <param name="wuinfo">The work unit to be stored.</param>
		public void StoreNewWorkUnit(PersistentWorkUnitInfo wuinfo)
		{
			if (wuinfo == null) return;
			lock (this.lockObject)
			{
				// Contains uses the type's equality. An entry already present is ignored and
				// nothing is saved.
				if (this.storage.Contains(wuinfo))
					return;
				this.storage.Add(wuinfo);
			}
			this.store();
		}
		/// <summary>
		/// Updates a work unit in the storage.
		/// </summary>
		/// <param name="wuinfo">The work unit to be updated. If this is <c>null</c>, nothing happens.</param>
		public void UpdateWorkUnit(PersistentWorkUnitInfo wuinfo)
		{
			bool didWe = false;
			lock (this.lockObject)
			{
				if (wuinfo == null || this.storage.Count <= 0) return;
				// Units are matched by WorkUnitId. An unknown id changes nothing and writes
				// nothing.
				PersistentWorkUnitInfo oldWU = this.storage.FirstOrDefault(wu => wu.WorkUnitId == wuinfo.WorkUnitId);
				if (oldWU != null)
				{
					didWe = true;
					this.storage.Remove(oldWU);
					// The replacement is appended, so the unit loses its place in the queue order.
					this.storage.Add(wuinfo);
				}
			}
			if (didWe) this.store();
		}
		#endregion

		#region Xml reading and writing
		/// <summary>
		/// Creates <see cref="PersistentWorkUnitInfo"/> object from its Xml representation.
		/// </summary>
		/// <param name="node">The Xml node that contains the work unit.</param>
		/// <returns>The <see cref="PersistentWorkUnitInfo"/> object parsed out from the <paramref name="node"/>, or
		/// <c>null</c> if parsing failed.</returns>
		private static PersistentWorkUnitInfo createWorkUnitInfoFromXmlNode(XmlNode node)
		{
			if (node == null) return null;
			PersistentWorkUnitInfo result = null;
			Guid workUnitId = Guid.Empty;
			string workUnitTypeId = null;
			string statusString = null;
			DateTime submitted = new DateTime();
			DateTime finished = new DateTime();
			Guid connectedObjectId = Guid.Empty;
			string serializedData = null;
			foreach (XmlNode node1 in node.ChildNodes)
			{
				if (node1.Name.Equals("WorkUnitId"))
				{
					// A malformed value throws here. load() then logs it and skips this unit, and
					// the other units are kept.
					workUnitId = new Guid(node1.InnerText);
				}
				else if (node1.Name.Equals("Status"))
				{
					statusString = node1.InnerText;
				}
				else if (node1.Name.Equals("Submitted"))
				{
					// This is parsed with the current culture, matching the culture-dependent
					// ToString used when writing. The file must be read under the same culture it
					// was written with.
					submitted = Convert.ToDateTime(node1.InnerText);
				}
				else if (node1.Name.Equals("Finished"))
				{
					finished = Convert.ToDateTime(node1.InnerText);
				}
				else if (node1.Name.Equals("ConnectedObjectId"))
				{
					connectedObjectId = new Guid(node1.InnerText);
				}
				else if (node1.Name.Equals("ObjectData"))
				{
					// InnerXml keeps the serialized unit as markup, the same form that was written
					// raw.
					serializedData = node1.InnerXml;
				}
				else if (node1.Name.Equals("WorkUnitTypeId"))
				{
					workUnitTypeId = node1.InnerText;
				}
			}
			// The concrete type is decided by WorkUnitTypeId alone. When deserializeWorkUnit
			// returns null, load() skips the unit.
			result = ClientWorkUnitStorage.deserializeWorkUnit(workUnitTypeId, serializedData);
			if (result != null)
			{
				result.WorkUnitId = workUnitId;
				// A missing or unknown status name throws, with the same effect as a bad Guid.
				result.Status = (PersistentWorkUnitMeta.Statuses)Enum.Parse(
					typeof(PersistentWorkUnitMeta.Statuses), statusString);
				result.Submitted = submitted;
				// A unit saved without a Finished time reads back with the placeholder date
				// written below, not null.
				result.Finished = finished;
				result.ConnectedObjectId = connectedObjectId;
			}
			return result;
		}
		/// <summary>
		/// Writes the Xml node for a work unit info object into the working document.
		/// </summary>
		/// <param name="writer">The xml document to write into.</param>
		/// <param name="wuinfo">The object to work with.</param>
		private static void writeXmlNodeFromWorkUnitInfo(XmlWriter writer, PersistentWorkUnitInfo wuinfo)
		{
			if (writer == null || wuinfo == null ||
				wuinfo.WorkUnitId == null || wuinfo.ConnectedObjectId == null) return;

			// Add the work unit
			writer.WriteStartElement("WorkUnit");
			writer.WriteElementString("WorkUnitId", wuinfo.WorkUnitId.ToString());
			writer.WriteElementString("Status", wuinfo.Status.ToString());
			writer.WriteElementString("Submitted", wuinfo.Submitted.ToString());
			// A null Finished is stored as a placeholder date so the element is always present.
			writer.WriteElementString("Finished", (wuinfo.Finished ?? new DateTime().ToUniversalTime()).ToString());
			writer.WriteElementString("ConnectedObjectId", wuinfo.ConnectedObjectId.ToString());
			writer.WriteElementString("StorageDirectory", LegacyPersistentWorkUnitInfo.StorageDirectory(wuinfo) ?? String.Empty);
			writer.WriteStartElement("ObjectData");
			// The fragment is inserted unescaped, so it must be well-formed XML with no
			// declaration.
			writer.WriteRaw(serializeWorkUnit(wuinfo));
			writer.WriteEndElement();
			writer.WriteElementString("WorkUnitTypeId", wuinfo.WorkUnitTypeId ?? String.Empty);

			// Close the work unit node
			writer.WriteEndElement();
		}
		/// <summary>
		/// Deserializes a work unit from serialized data.
		/// </summary>
		/// <param name="workUnitTypeId">The string that identifies the type of the work unit in
		/// the serialized data.
		/// </param>
		/// <param name="serializedData">Data that conains the serialized work unit.</param>
		/// <returns>The deserialized work unit.</returns>
		private static PersistentWorkUnitInfo deserializeWorkUnit(string workUnitTypeId, string serializedData)
		{
			if (workUnitTypeId == null || serializedData == null) return null;
			using( StringReader reader = new StringReader( serializedData ) )
			{
				try
				{
					// Only "InDesignDocument" is recognized. Any other type id yields null, and
					// the unit is dropped on load.
					if (workUnitTypeId.Equals("InDesignDocument"))
					{
						XmlSerializer serializer = new XmlSerializer(typeof(InDesignPersistentWorkUnitInfo));
						InDesignPersistentWorkUnitInfo result = serializer.Deserialize(reader) as InDesignPersistentWorkUnitInfo;
						return result;
					}
				}
				catch (Exception)
				{
					// A unit that fails to deserialize is logged and dropped, not rethrown.
					Log.WriteWarning(String.Format("WorkUnit with type \"{0}\" could not be loaded.", workUnitTypeId));
				}
			}
			return null;
		}
		/// <summary>
		/// Serializes a work unit while retaining its actual type information.
		/// </summary>
		/// <param name="wuinfo">The work unit to be serialized.</param>
		/// <returns>A string containing data of the serialized work unit.</returns>
		private static string serializeWorkUnit(PersistentWorkUnitInfo wuinfo)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			// Fragment conformance and no declaration let the output be embedded raw inside
			// ObjectData.
			settings.ConformanceLevel = ConformanceLevel.Fragment;
			settings.Indent = true;
			settings.OmitXmlDeclaration = true;
			using( StringWriter stringWriter = new StringWriter() )
			{
				using( XmlWriter xmlWriter = XmlWriter.Create( stringWriter, settings ) )
				{
					// The runtime type is used so fields of the derived class are kept. The empty
					// default namespace keeps the element names plain.
					XmlSerializer serializer = new XmlSerializer( wuinfo.GetType(), String.Empty );
					// Writing first moves the writer out of the Start state. Otherwise the
					// serializer would call WriteStartDocument, which a fragment writer rejects.
					xmlWriter.WriteString( String.Empty );
					serializer.Serialize( xmlWriter, wuinfo, null );

					// Serialize flushes the writer, so the string is complete before the writer is
					// disposed.
					return stringWriter.ToString();
				}
			}
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Loads the information from the associated file.
		/// </summary>
		private void load()
		{
			XmlDocument document = new XmlDocument();
			lock (this.lockObject)
			{
				// A missing file means an empty store; no file is created here.
				if (!SafeSaveLoadFileStream.FileExists(this.workUnitStorageFilePath)) return;
				try
				{
					using (SafeSaveLoadFileStream sslfStream = SafeSaveLoadFileStream.CreateForReading(
						this.workUnitStorageFilePath, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None))
					{
						if (sslfStream.Length == 0) return;
						XmlReaderSettings readerSettings = new XmlReaderSettings();
						// CloseInput makes disposing the reader close the file stream as well.
						readerSettings.CloseInput = true;
						readerSettings.IgnoreComments = true;
						readerSettings.IgnoreWhitespace = true;
						using (XmlReader reader = XmlReader.Create(sslfStream, readerSettings))
						{
							document.Load(reader);
						}
					}
					if (document.DocumentElement != null)
					{
						// Each child of the root element is one WorkUnit element.
						foreach (XmlNode node in document.DocumentElement)
						{
							PersistentWorkUnitInfo wuinfo = null;
							try
							{
								wuinfo = createWorkUnitInfoFromXmlNode(node);
							}
							catch (Exception ex)
							{
								Log.WriteError("ClientWorkUnitStorage.load error.", ex);
							}
							if (wuinfo != null) this.storage.Add(wuinfo);
						}
					}
				}
				catch (Exception ex)
				{
					// On failure the store keeps whatever was added before the error.
					Log.WriteError("ClientWorkUnitStorage.load error.", ex);
				}
			}
		}
		/// <summary>
		/// Stores the current work unit list into its associated file.
		/// </summary>
		private void store()
		{
			// The lock is held for the whole write, so changes made meanwhile wait until the file
			// is written.
			lock (this.lockObject)
			{
				SafeSaveLoadFileStream sslfStream = SafeSaveLoadFileStream.CreateForWriting(this.workUnitStorageFilePath,
					FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);
				XmlWriterSettings settings = new XmlWriterSettings();
				// CloseOutput makes disposing the writer close sslfStream before Complete() runs.
				settings.CloseOutput = true;
				settings.Indent = true;
				using (XmlWriter writer = XmlWriter.Create(sslfStream, settings))
				{
					writer.WriteStartDocument();
					writer.WriteStartElement("WorkUnits");
					foreach (PersistentWorkUnitInfo wu in this.storage)
					{
						ClientWorkUnitStorage.writeXmlNodeFromWorkUnitInfo(writer, wu);
					}
					writer.WriteEndElement();
				}
				// Complete() is reached only after the document has been fully written and the
				// stream closed.
				sslfStream.Complete();
			}
		}
		#endregion
	}
}
