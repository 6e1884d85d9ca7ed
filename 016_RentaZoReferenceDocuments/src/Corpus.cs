using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Data;
using System.Data.SQLite;

using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.Threading;

using RentaZo.Common;
using RentaZo.Common.PerformanceCounters;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.ResFx.Heavy.Lifecycle;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Lookup;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.Storage;

using ICSharpCode.SharpZipLib.Zip;

using Microsoft.Extensions.DependencyInjection;
using Segment = RentaZo.CoreStructures.Segment;
using AlignmentLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType;


namespace RentaZo.ReferenceDocuments
{
	/// <summary>
	/// <para>This Corpus class represents a rentaZo corpus and encapsulates the corpus database and indexes. It works with interfaces with low
	/// functionality wherever possible, thus reducing the size of the public SDK (RentaZo.ReferenceDocuments.Common). The low-level interfaces referenced by the Common
	/// namespace are all implemented here.</para>
	/// 
	/// <para>This class is complex and has pitfalls, its documentation begins with a list of issues and requirements that must be respected by
	/// the proper usage of this class:</para>
	/// 
	/// <list type="bullet">
	///		<listheader>Assumptions about thread usage</listheader>
	///     <item>Some methods can only be called from a specific thread, you need to see method docs for this.</item>
	///     <item>Most methods can only be called from one thread at a time. As always, method docs must be observed.</item>
	///     <item>Methods may be in contradiction: one method must be called from a certain thread while another method can be called
	///     only from another thread (this is why we sometimes have wrapper/wrapped methods). It is a general rule that if a method can be called
	///     only from the GUI thread, then it must not include work other than GUI interaction. Practitioners should make absolutely sure
	///     that methods that call methods that can be called only from the GUI thread are also called only from that thread.</item>
	///     
	///     <listheader>Dispose and thread use</listheader>
	///     <item>If an object that can only be called from one thread at a time is currently being used in a thread and Dispose is called in it from another thread,
	///     the called method usually fails or throws an exception, and the object is not disposed. If the object that can only be called from one thread at a time
	///     is Disposed in the same thread in which it is currently active, then the object is disposed.</item>
	///     <item>If an object that can only be called from one thread at a time is currently being disposed of in one thread and a method is called on it in another,
	///     the called method usually fails or throws an exception.</item>
	///     
	///     <listheader>Provisions concerning lifetime management - not compulsory reading</listheader>
	///     <item>Some objects, such as LocalDocumentStorageService, LookupSession, IndexingSession, and DocumentAdder
	///     that have been created from a Corpus belong to the lifetime management of a Corpus. This should never matter for regular users
	///     as rentaZo itself manages their disposal.</item>
	///     <item>If an object that belongs to the lifetime of a Corpus is currently being used in a thread and Dispose is called in the itself
	///     from another thread, the called method usually fails or throws an exception.</item>
	///     <item>If an object that belongs to the lifetime of another Corpus is Disposed in the same thread in which it is currently active,
	///     then the object is disposed.</item>
	///     <item>If an object that belongs to the lifetime of a Corpus is currently being disposed of in one thread and a method is called on it
	///     in another, the called method usually fails or throws an exception.</item>
	///     <item>If ObjectDisposedException is thrown, something serious is going on: the Corpus cannot manage the lifetime of an object.</item>
	/// </list>
	/// </summary>
	public sealed partial class Corpus : MarshalByRefObject, ITryDisposable, ILifecycleManaged, ISupportResourceLifecycleLog
	{
		#region Constants and fields

		/// <summary>
		/// Name of the corpus properties file.
		/// </summary>
		private const string xmlFileName = "Corpus.xml";
		
		/// <summary>
		/// Name of the corpus database file.
		/// </summary>
		private const string dbFileName = "Corpus01.bin";

		/// <summary>
		/// Name of the corpus lock file.
		/// </summary>
		private const string lockFileName = "Corpus.lock";


		/// <summary>
		/// Name of the sub-folder storing the binary documents.
		/// </summary>
		private const string binSubFolderName = "Docs-binary";

		/// <summary>
		/// Name of the sub-folder storing the bilingual documents.
		/// </summary>
		private const string biLingSubFolderName = "Docs-biling";

		/// <summary>
		/// Name of the sub-folder storing the monolingual documents.
		/// </summary>
		private const string monoLingSubFolderName = "Docs-monoling";

		/// <summary>
		/// Name of the sub-folder storing the indexes.
		/// </summary>
		private const string indexSubFolderName = "Indexes";

		/// <summary>
		/// The preview files of a document are stored under the bilingual or monolingual folder in a folder named after the Guid
		/// of the given document followed by this affix.
		/// </summary>
		private const string previewFolderAffix = "-preview";

		/// <summary>
		/// Name of the temporary dbFileName file during migration.
		/// </summary>
		private const string dbFileNameMigration = "Corpus01-migration.bin";

		/// <summary>
		/// The current data version of the corpus.
		/// </summary>
		private const int dataVersion = 3;

		/// <summary>
		/// Storing the full database file name increases clarity.
		/// </summary>
		private string fullDBFileName = null;

		/// <summary>
		/// Storing the full lock file name increases clarity.
		/// </summary>
		private string fullLockFileName = null;

		/// <summary>
		/// Storing the full xml file name increases clarity.
		/// </summary>
		private string fullXMLFileName = null;

		/// <summary>
		/// The storage service used to store corpus documents, low-level querying the indexes, and as cache for filling the corpus hit data.
		/// </summary>
		private StorageService storageService = null;

		/// <summary>
		/// The connection string to open connections to the outer DB, used for retrieving properties of documents.
		/// </summary>
		private string connectionString;

		/// <summary>
		/// The token that stores the lock.
		/// </summary>
		private System.IO.FileStream lockFile;

		/// <summary>
		/// The base path of the corpus.
		/// </summary>
		private string basePath;

		/// <summary>
		/// The name of the corpus.
		/// </summary>
		private string name;

		/// <summary>
		/// The GUID of the corpus.
		/// </summary>
		private System.Guid guid;

		/// <summary>
		/// The properties structure of the corpus with which all values can be checked and get/set atomically.
		/// </summary>
		private CorpusProperties properties;

		/// <summary>
		/// The index manager of the corpus.
		/// </summary>
		private IndexManager indexManager;

		/// <summary>
		/// Counter for numbering the satellite objects created from the corpus.
		/// </summary>
		private int satelliteCounter;

		/// <summary>
		/// XML name of the properties file.
		/// </summary>
		internal static string PropertiesFileName
        {
			get
            {
				return xmlFileName;
            }
        }

		/// <summary>
		/// The ThreadGuard object to protect corpus activity.
		/// </summary>
		private ThreadGuard threadGuard = new ThreadGuard();

		/// <summary>
		/// Makes sure the file system is not altered while the corpus is updated.
		/// </summary>
		private static readonly object syncRoot = new object();

		/// <summary>
		/// Number of documents removed in one transaction.
		/// </summary>
		private static int docRemoveBatchSize = 64;

		/// <summary>
		/// Text shown for keywords that cannot be resolved.
		/// </summary>
		private static string strUnknownKeyword = "???";

		/// <summary>
		/// Translation of technical keywords to user-friendly names.
		/// </summary>
		private Dictionary<uint, string> idToKeyword = new Dictionary<uint, string>();

		/// <summary>
		/// Translation of user-friendly technical keywords.
		/// </summary>
		private Dictionary<string, uint> keywordToId = new Dictionary<string, uint>();

		/// <summary>
		/// Dictionary of all languages used so far in the database. The keys are the language codes, the values are the integers constructed as (src value)|(trg value).
		/// </summary>
		private Dictionary<string, int> langCodeDict = new Dictionary<string, int>();

		/// <summary>
		/// Translation of storage domain document IDs to corpus domain document IDs.
		/// </summary>
		private Dictionary<uint, uint> storageDocIdToCorpusDocId = new Dictionary<uint, uint>();
		
		/// <summary>
		/// Translation of corpus domain document IDs to storage domain document IDs.
		/// </summary>
		private Dictionary<uint, uint> corpusDocIdToStorageDocId = new Dictionary<uint, uint>();

		/// <summary>
		/// Reader-writer lock for accessing the cached info.
		/// </summary>
		private ReaderWriterLockSlim cachedInfoLock = new ReaderWriterLockSlim();

		/// <summary>
		/// Prevents parallel updates of documents. Only required for SharpUpdateRow and ReplaceRows.
		/// </summary>
		private DocumentLockingTable documentLockingTable = new DocumentLockingTable();

		#endregion

		#region Creation & save, import data, query corpora

		private static readonly ICorpusIndexEngineFactory FolderQueryEngineFactory = CorpusIndexEngineFactories.ForFolderQueries( CorpusIndexEngineType.OneFolderPerIndex );

		/// <summary>
		/// Returns the corpus' properties. If the xmlFileName file does not exist, [the method] throws an exception or returns null.
		/// </summary>
		/// <param name="path">The base path of the corpus.</param>
		/// <param name="throwIfNotFound">Controls behavious if the corpus or the properties file are not found.</param>
		/// <returns>The corpus properties.</returns>
		public static CorpusProperties GetCorpusProperties(string path, bool throwIfNotFound = true)
        {
			if(!Directory.Exists(path))
            {
				if(throwIfNotFound)
                {
					throw new System.ApplicationException(string.Format("No rentaZo Corpus is found in directory '{0}'.", path));
				}
                else
                {
					return null;
                }
            }
			lock(syncRoot)
            {
				string fullXMLFileName = Path.Combine(path, xmlFileName);
				if(!File.Exists(fullXMLFileName))
                {
					if(throwIfNotFound)
					{
						throw new System.ApplicationException(string.Format("No rentaZo Corpus is found in directory '{0}'.", path));
					}
					else
					{
						return null;
					}
				}

				return (CorpusProperties)SerializationHelper.DeserializeXML(typeof(CorpusProperties), fullXMLFileName);
			}
        }

		/// <summary>
		/// Sums the entry counts and takes the latest use and modification times of the healthy
		/// indexes under path, without opening the corpus. With no indexes, all values stay at zero
		/// or DateTime.MinValue.
		/// </summary>
		public static GlobalIndexInfo GetGlobalIndexInfo(string path)
        {
			string indexPath = Path.Combine(path, indexSubFolderName);

			var allIndexes = FolderQueryEngineFactory.EnumerateIndexes(indexPath);

			int entries;
			DateTime lastUsatedIndexLastUsed = DateTime.MinValue;
			DateTime lastUsatedIndexLastModified = DateTime.MinValue;

			entries = 0;

			foreach(string indexName in allIndexes.HealthyIndexes)
            {
				entries += FolderQueryEngineFactory.GetIndexedEntryCount(indexPath, indexName);

				DateTime indexLastUsed = FolderQueryEngineFactory.GetLastUsed(indexPath, indexName);
				if(lastUsatedIndexLastUsed < indexLastUsed)
                {
					lastUsatedIndexLastUsed = indexLastUsed;
                }

				DateTime indexLastModified = FolderQueryEngineFactory.GetLastModified(indexPath, indexName);
				if(lastUsatedIndexLastModified < indexLastModified)
				{
					lastUsatedIndexLastModified = indexLastModified;
				}
			}

			return new GlobalIndexInfo(entries, lastUsatedIndexLastUsed, lastUsatedIndexLastModified);
        }

		/// <summary>
		/// <para>Creates a new Corpus. Subsequent calls to Open will create a Corpus instance.</para>
		/// </summary>
		/// <param name="createInfo">Information about the corpus to create.</param>
		/// <returns>The newly created corpus.</returns>
		public static Corpus Create(CorpusCreateInfo createInfo)
		{
			return new Corpus(createInfo.Directory, createInfo);
		}

		/// <summary>
		/// Opens the requested Corpus. Each call creates a new Corpus instance.
		/// </summary>
		/// <param name="path">The path of the Corpus to open.</param>
		/// <returns>A Corpus instance.</returns>
		public static Corpus Open(string path)
		{
			return new Corpus(path, false);
		}

		/// <summary>
		/// Deletes the corpus.
		/// Does not affect the resource catalog in any way.
		/// </summary>
		/// <param name="corpusGuid">The GUID of the corpus to delete.</param>
		/// <param name="name">The name of the corpus to delete</param>
		/// <param name="path">The path of the corpus to delete.</param>
		public static void Delete(Guid corpusGuid, string name, string path)
        {
			NamedSystemLock systemLock = null;
			try
			{
				string operation = ResourceUI.GetMessageRT(ResourceUI.Msgs.DL_STANDARD_INFO_CORPUS_BEING_DELETED, "RD");
				operation = string.Format(operation, name);

				systemLock = NamedSystemLock.AcquireLock(corpusGuid.ToString(), operation);

				if (Directory.Exists(path))
				{
					IOHelper.DeleteDirectoryRetry(path, true);
				}
			}
			finally
			{
				if(systemLock != null)
                {
					systemLock.FreeLock();
				}
			}
        }

		/// <summary>
		/// Renames and moves corpora. The corpus with the given name must exist. DOES NOT HANDLE THE RESOURCE CATALOG.
		/// </summary>
		/// <param name="corpusGuid">The GUID of the corpus to move.</param>
		/// <param name="directory">The base path of the corpus to rename and move.</param>
		/// <param name="newName">The new name of the corpus.</param>
		public static string Rename(Guid corpusGuid, string directory, string newName)
		{
			NamedSystemLock systemLock = null;

			try
			{
				string oldName = Path.GetFileName(directory);

				string operation = ResourceUI.GetMessageRT(ResourceUI.Msgs.DL_STANDARD_INFO_CORPUS_BEING_DELETED, "RD");
				operation = string.Format(operation, oldName);

				systemLock = NamedSystemLock.AcquireLock(corpusGuid.ToString(), operation);
				// The target is a sibling of the current folder. The move is refused when a folder
				// of that name already exists.
				string newPath = Path.Combine(Path.GetDirectoryName(directory), newName);
				if (Directory.Exists(newPath))
				{
					string messageID = ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ResourceAlreadyExists, "RD");
					throw new ResouceAlreadyExistsException(ExceptionMessageSources.ResourceUI, messageID, null);
				}
				Directory.Move(directory, newPath);
				return newPath;
			}
			finally
			{
				if(systemLock != null)
				{
					systemLock.FreeLock();
				}
			}
		}

		/// <summary>
		/// Called only from within the creating constructor. Creates a new corpus. If the corpus exists in the filesystem, throws exception.
		/// </summary>
		/// <param name="createInfo">Information required to create the corpus.</param>
		private void doCreate(CorpusCreateInfo createInfo)
		{
			// filesystem creation
			if (!Directory.Exists(basePath))
				Directory.CreateDirectory(basePath);

			// An existing database or lock file means a corpus is already here, and creation fails
			// before anything is overwritten.
			if (File.Exists(fullDBFileName) || File.Exists(fullLockFileName))
			{
				string messageID = ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ResourceAlreadyExists, "RD");
				throw new ResouceAlreadyExistsException(ExceptionMessageSources.ResourceUI, messageID, null);
			}

			Assembly asmbly = Assembly.GetExecutingAssembly();
			Stream newDocDataStream =
				asmbly.GetManifestResourceStream("RentaZo.ReferenceDocuments.SqlResources.Corpus.CorpusDocuments.db3");
			byte[] ba = new byte[1024];
			List<byte> lb = new List<byte>();
			lb.Capacity = 16384;
			int bytesRead;

			// The embedded empty database template is copied byte for byte into the new database
			// file.
			while ((bytesRead = newDocDataStream.Read(ba, 0, 1024)) != 0)
				for (int idx = 0; idx != bytesRead; idx++)
					lb.Add(ba[idx]);
			newDocDataStream.Dispose();

			// CreateNew makes this throw if the file appeared since the existence check above.
			using (BinaryWriter bw = new BinaryWriter(new FileStream(fullDBFileName, FileMode.CreateNew)))
			{
				bw.Write(lb.ToArray());

				bw.Close();
			}

			// The lock file is only created here. doOpen opens it and keeps it open.
			FileStream fs = File.Create(fullLockFileName);
			fs.Close();
			fs.Dispose();

			CorpusProperties cp =
				new CorpusProperties()
				{
					Client = createInfo.ClientID,
					DataVersion = dataVersion,
					Description = createInfo.Description,
					Domain = createInfo.DefaultDomain,
					Guid = Guid.NewGuid(),
					IndexEngine = CorpusIndexEngineType.OneFolderPerIndex,
					Name = createInfo.Name,
					Project = createInfo.ProjectID,
					ReadOnly = createInfo.IsReadOnly,
					Subject = createInfo.DefaultSubject
				};
			lock (syncRoot)
			{
				SerializationHelper.SerializeXML(cp, fullXMLFileName);
			}
		}

		/// <summary>
		/// (Re)loads the cached keyword, language and document ID information from the database.
		/// </summary>
		private void doInitCache()
		{
			SQLiteConnection conn = null;
			SQLiteCommand cmd = null;
			SQLiteDataReader sdr = null;

			try
			{
				idToKeyword.Clear();
				keywordToId.Clear();
				langCodeDict.Clear();
				storageDocIdToCorpusDocId.Clear();
				corpusDocIdToStorageDocId.Clear();

				conn = new SQLiteConnection(this.connectionString, true);
				conn.Open();

				// Keywords
				cmd = createCommand(conn, "ReadKeywords");
				sdr = cmd.ExecuteReader();
				object[] kwVals = new object[2];
				while (sdr.Read())
				{
					sdr.GetValues(kwVals);
					// SQLite returns integers as long. The id is narrowed to uint, and this cast
					// assumes ids fit in 32 bits.
					uint kwId = (uint)(long)kwVals[0];
					string kwText = (string)kwVals[1];
					idToKeyword[kwId] = kwText;
					keywordToId[kwText] = kwId;
				}
				sdr.Close();
				sdr.Dispose();
				sdr = null;
				cmd.Dispose();
				cmd = null;

				// Source languages
				cmd = createCommand(conn, "GetLangsSrc");
				sdr = cmd.ExecuteReader();
				object[] langVals = new object[1];
				while (sdr.Read())
				{
					sdr.GetValues(langVals);
					// Language flags: 1 marks a language used as source, 2 as target. A language
					// used as both ends up as 3 through the OR below.
					langCodeDict[(string)langVals[0]] = 1;
				}
				sdr.Close();
				sdr.Dispose();
				sdr = null;
				cmd.Dispose();
				cmd = null;

				// Target languages
				cmd = createCommand(conn, "GetLangsTrg");
				sdr = cmd.ExecuteReader();
				while (sdr.Read())
				{
					sdr.GetValues(langVals);
					// Monolingual documents have no target language, so NULL rows are skipped.
					if (langVals[0] is DBNull)
						continue;

					if (langCodeDict.ContainsKey((string)langVals[0]))
						langCodeDict[(string)langVals[0]] |= 2;
					else
						langCodeDict[(string)langVals[0]] = 2;
				}
				sdr.Close();
				sdr.Dispose();
				sdr = null;
				cmd.Dispose();
				cmd = null;

				// Document IDs
				cmd = createCommand(conn, "GetDocIds");
				sdr = cmd.ExecuteReader();
				object[] idVals = new object[2];
				while (sdr.Read())
				{
					sdr.GetValues(idVals);
					uint corpusDocId = (uint)(long)idVals[0];
					uint storageDocId = (uint)(long)idVals[1];
					storageDocIdToCorpusDocId[storageDocId] = corpusDocId;
					corpusDocIdToStorageDocId[corpusDocId] = storageDocId;
				}
				sdr.Close();
				sdr.Dispose();
				sdr = null;
				cmd.Dispose();
				cmd = null;
			}
			finally
			{
				if (sdr != null)
				{
					sdr.Close();
					sdr.Dispose();
				}
				if (cmd != null)
					cmd.Dispose();
				if (conn != null)
				{
					if (conn.State == System.Data.ConnectionState.Open)
						conn.Close();
					conn.Dispose();
				}
			}
		}

		/// <summary>
		/// Opens the corpus: takes the lock file, reads the properties, checks the data version and loads the caches and indexes.
		/// </summary>
		/// <param name="forMigration">Whether the corpus is opened for migration (older data versions are accepted).</param>
		private void doOpen(bool forMigration)
		{
			// The lock file stays open for the lifetime of the instance. It is closed on any
			// failure below and in TryDisposeDirect.
			lockFile = File.Open(Path.Combine(basePath, lockFileName), FileMode.OpenOrCreate, FileAccess.ReadWrite);
			try
			{
				SQLiteConnectionStringBuilder conStr = new SQLiteConnectionStringBuilder();
				conStr.DataSource = Path.Combine(basePath, dbFileName);
				conStr.DateTimeFormat = SQLiteDateFormats.ISO8601;
				conStr.FailIfMissing = true;
				connectionString = conStr.ConnectionString;

				lock (syncRoot)
				{
					properties = SerializationHelper.DeserializeXML<CorpusProperties>(fullXMLFileName);
				}
				name = properties.Name;
				guid = properties.Guid;

				// Older data is accepted only when opening for migration. Newer data is always
				// refused, and the Legacy flag tells the caller which case occurred.
				if (properties.DataVersion < dataVersion && !forMigration)
					throw new CorpusVersionException("Data version too low; corpus must be migrated before it can be used.", true);
				if (properties.DataVersion > dataVersion)
					throw new CorpusVersionException("Corpus from the future.", false);

				// The caches must be filled before IndexManager is built.
				doInitCache();
				indexManager = new IndexManager(this);
			}
			catch
			{
				lockFile.Close();
				lockFile.Dispose();
				lockFile = null;
				throw;
			}
		}

		#endregion

		#region Private constructor, destructor

		private Corpus( string path, CorpusCreateInfo createInfo )
		{
			basePath = path;
			fullDBFileName = System.IO.Path.Combine( path, dbFileName );
			fullLockFileName = System.IO.Path.Combine( path, lockFileName );
			fullXMLFileName = GetFullXMLFileName(path);

			// Order matters: the files are created first, then the storage is created, then the
			// corpus is opened, which needs the xml and db files written by doCreate.
			doCreate( createInfo );
			storageService = StorageFactory.CreateStorage( path );
			try
			{
				doOpen( false );
			}
			catch
			{
				storageService.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Gets the file name of the Corpus.xml file.
		/// </summary>
		/// <param name="path">The path of the corpus.</param>
		/// <returns>The full path of the Corpus.xml file.</returns>
		public static string GetFullXMLFileName( string path )
		{
			return Path.Combine( path, xmlFileName );
		}

		private Corpus( string path, bool forMigration )
		{
			basePath = path;
			fullDBFileName = System.IO.Path.Combine( path, dbFileName );
			fullLockFileName = System.IO.Path.Combine( path, lockFileName );
			fullXMLFileName = GetFullXMLFileName( path );

			storageService = StorageFactory.OpenStorage( path );
			try
			{
				doOpen( forMigration );
			}
			catch
			{
				storageService.Dispose();
				throw;
			}
		}


		#endregion

		#region Corpus properties

		/// <summary>
		/// This method must be called from within AtomicRunningPropertyOp.
		/// </summary>
		private void updateLangsInProperties()
        {
			// Rewrites the Languages list in the properties to the keys of langCodeDict. The file
			// is saved only when a language was added or one is no longer in use.
			var newLangs = new List<string>(properties.Languages);
			bool updateSth = false;
			bool langsLess = false;

			foreach (var langCode in langCodeDict.Keys)
            {
				if(!newLangs.Contains(langCode))
                {
					newLangs.Add(langCode);
					updateSth = true;
                }
            }
			foreach (var langCode in properties.Languages)
            {
				if(!langCodeDict.ContainsKey(langCode))
                {
					langsLess = true;
					break;
                }
			}

			if(updateSth == false && langsLess == false)
            {
				return;
            }

			// The saved list is taken from langCodeDict alone, so languages no longer used by any
			// document are dropped.
			var newLangCodes = new List<string>( langCodeDict.Keys );
			properties.Languages = newLangCodes;

			saveProperties();
        }

		private void saveProperties()
        {
			lock (syncRoot)
			{
				SerializationHelper.SerializeXML(this.properties, this.fullXMLFileName);
			}
		}

		/// <summary>
		/// Returns the properties of the Corpus. Each access within its own atomic scope.
		/// </summary>
		public CorpusProperties Properties
		{
			get
			{
				using (new ReadLockScope(cachedInfoLock))
				{
					return properties;
				}
			}
		}

		/// <summary>
		/// Updates the properties of the Corpus.
		/// </summary>
		/// <param name="updateInfo"></param>
		public void UpdateProperties(CorpusProperties updateInfo)
		{
			// Guid, data version, index engine and languages are copied from the current
			// properties. Only the user-editable fields come from updateInfo.
			CorpusProperties newProps = new CorpusProperties()
			{
				Client = updateInfo.Client,
				DataVersion = this.properties.DataVersion,
				Description = updateInfo.Description,
				Domain = updateInfo.Domain,
				Guid = this.properties.Guid, // This property can not be changed.
				IndexEngine = this.properties.IndexEngine,
				Languages = this.properties.Languages,
				Name = updateInfo.Name,
				Project = updateInfo.Project,
				ReadOnly = updateInfo.ReadOnly,
				Subject = updateInfo.Subject
			};

			using (new WriteLockScope(cachedInfoLock))
			{
				newProps.Languages = this.properties.Languages;
				this.properties = newProps;
				saveProperties();
			}
		}

		#endregion

		#region General information, touch, etc
		
		/// <summary>
		/// Thread-safe
		/// </summary>
		public void Touch()
		{
			this.threadGuard.Touch();
		}

		/// <summary>
		/// Thread-safe
		/// </summary>
		public DateTime LastAccessed
		{
			get
			{
				return this.threadGuard.LastAccessed;
			}
		}

		/// <summary>
		/// The name of the corpus.
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
		}

		/// <summary>
		/// The GUID of the corpus.
		/// </summary>
		public Guid Guid
		{
			get
			{
				return guid;
			}
		}

		ResourceLifecycleLogResType ISupportResourceLifecycleLog.ResourceType
		{
			get
			{
				return ResourceLifecycleLogResType.LiveDocs;
			}
		}

		/// <summary>
		/// All keywords currently used in the corpus.
		/// </summary>
		public string[] Keywords
		{
			get
			{
				using (new ReadLockScope(cachedInfoLock))
				{
					List<string> keywords = new List<string>(keywordToId.Keys);
					return keywords.ToArray();
				}
			}
		}


		#endregion

		#region IDisposable Members

		/// <summary>
		/// <para>Disposes the Corpus instance. References to the Corpus are no longer valid.</para>
		/// <para>Thread-safe.</para>
		/// <para>NOTE: Does not use TakeOverDisposePermission.</para>
		/// </summary>
		public bool TryDispose()
		{
			bool tmp;
			// The global lifecycle manager gets the first chance to dispose and unregister. Direct
			// disposal is used only when it does not handle this corpus.
			if(GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(this.properties.Guid, HeavyResourceTypes.Corpus, out tmp))
            {
				return tmp;
            }
			return TryDisposeDirect();
		}

		public bool TryDisposeDirect()
		{
			// Returns false without disposing while another thread holds an activity scope on this
			// corpus.
			if (!this.threadGuard.TryEnterDispose())
			{
				Log.WriteWarning("Trying to dispose corpus that is currently active");

				return false;
			}

			// The indexes and storage are released before the lock file, so the folder is not
			// reported as free while they are still open.
			this.indexManager.Dispose();
			this.storageService.Dispose();

			lockFile.Close();
			lockFile.Dispose();

			this.threadGuard.DisposeFinished();

			if(!AppShutdownHelper.IsShuttingDown)
            {
				GC.Collect();
            }

			return true;
		}

		private void dummy()
        {
			this.IndexUpdateNeeded( null, null, false );
        }

		#endregion

		#region Provide data for content retrievers / indexers

		/// <summary>
		/// Hashes a segment for context.
		/// </summary>
		/// <param name="segment">A segment.</param>
		/// <returns>Hash for context.</returns>
		public static uint GetContextHash( Segment segment )
		{
			return FolderQueryEngineFactory.GetContextHash( segment );
		}

		/// <summary>
		/// Loads the SQL text of an embedded resource named after resourceName.
		/// </summary>
		private static SQLiteCommand createCommand( SQLiteConnection conn, string resourceName )
		{
			return createCommand( conn, resourceName, null );
		}

		/// <summary>
		/// The resource text up to a line starting with "// CmdParams" is the SQL and is formatted
		/// with values when values are given. The lines after it that begin with "@" declare
		/// parameters as name then type, where the type is the last blank-separated token.
		/// </summary>
		private static SQLiteCommand createCommand( SQLiteConnection conn, string resourceName, params object[] values )
		{
			string sql;

			Assembly asmbly = Assembly.GetExecutingAssembly();
			using ( Stream sqlStr = asmbly.GetManifestResourceStream( "RentaZo.ReferenceDocuments.SqlResources.Corpus.Sql" + resourceName + ".txt" ) )
			using ( StreamReader sqlReader = new StreamReader( sqlStr ) )
				sql = sqlReader.ReadToEnd();

			string paramSql = "";
			List<string> args = new List<string>();
			StringReader sr = new StringReader( sql );
			string line;

			bool paramSectionFinished = false;
			SQLiteCommand cmd = null;
			while ( ( line = sr.ReadLine() ) != null )
			{
				if ( line.StartsWith( "// CmdParams" ) )
				{
					if ( values != null )
						paramSql = String.Format( paramSql, values );
					cmd = new SQLiteCommand( paramSql, conn );
					paramSectionFinished = true;
				}
				else if ( !paramSectionFinished )
					paramSql += line + "\r\n";
				else
				{
					if ( line.StartsWith( "@" ) )
					{
						string[] pcom = line.Split( new char[] { ' ', '\t' } );
						string ptagName = pcom[0];
						string ptype = pcom[pcom.Length - 1];

						DbType toGo;
						if ( ptype == "String" )
							toGo = DbType.String;
						else if ( ptype == "Integer" )
							toGo = DbType.Int64;
						else if ( ptype == "DateTime" )
							toGo = DbType.DateTime;
						else if (ptype == "Binary")
							toGo = DbType.Binary;
						else if (ptype == "Boolean")
							toGo = DbType.Boolean;
						else
							throw new InvalidOperationException("Forgotten DB type: " + ptype);

						cmd.Parameters.Add(ptagName, toGo);
					}
				}
			}
			// A resource without a parameter section becomes a command with the whole text and no
			// parameters.
			if ( !paramSectionFinished )
			{
				if ( values != null )
					paramSql = String.Format( paramSql, values );
				cmd = new SQLiteCommand( paramSql, conn );
			}

			return cmd;
		}

		#endregion

		#region Basic data I/O

		/// <summary>
		/// Provides a possibility for storage document content to be retrieved and to check and update storage documents.
		/// After creating your document in some temporary form, you add it to the corpus using instances of this type.
		/// </summary>
		public LocalDocumentStorageService GetDocumentStorageService(RefDocInfo rdi, IUserNameProvider userNameProvider)
		{
			using (this.threadGuard.GetActivityScope())
			{
				uint storageDocumentId = this.getStorageDocumentId(rdi.CorpusId);
				string previewFolder = null;
				if (rdi.DocType == RefDocType.Bilingual || rdi.DocType == RefDocType.Monolingual)
				{
					previewFolder = this.getPreviewFolder(rdi.DocType, rdi.ID, false);
					if (!Directory.Exists(previewFolder))
					{
						previewFolder = null;
					}
				}

				return new LocalDocumentStorageService(storageDocumentId, rdi.CorpusId, this, rdi.SourceLangCode, rdi.TargetLangCode, rdi.DocType, userNameProvider, previewFolder);
			}
		}

		/// <summary>
		/// Retrieves the infrastructure needed to add corpus documents.
		/// </summary>
		public DocumentAdder GetDocumentAdder()
		{
			using (this.threadGuard.GetActivityScope())
			{
				return new DocumentAdder( this );
			}
		}

		/// <summary>
		/// Called when retrieving document info, ensures factual correctness of the keyword info.
		/// </summary>
		private List<string> resolveDocKeywords(byte[] buf)
		{
			ByteBuffer bbuf = new ByteBuffer(buf, buf.Length);

			// Layout written by serializeKeywordIds: a 2-byte count followed by one 4-byte id per
			// keyword. For example, 3 keywords take 2 + 3*4 = 14 bytes.
			int idCount = (int)bbuf.ReadNByteUint(2);
			List<string> keywords = new List<string>(idCount);

			for (int i = 0; i != idCount; i++)
			{
				uint id = bbuf.ReadNByteUint(4);

				if (idToKeyword.ContainsKey(id))
					keywords.Add(idToKeyword[id]);
				else
					keywords.Add(strUnknownKeyword);
			}

			return keywords;
		}

		/// <summary>
		/// Lists all multilingual languages in the current corpus.
		/// </summary>
		public List<string> GetLanguages()
		{
			using (this.threadGuard.GetActivityScope())
			{
				List<string> languageList = new List<string>();

				// Collects the distinct non-empty source and target codes of all documents, in
				// order of first appearance.
				foreach (RefDocInfo docInfo in ListDocuments(false))
				{
					if (docInfo.SourceLangCode != null && docInfo.SourceLangCode != "" && !languageList.Contains(docInfo.SourceLangCode))
						languageList.Add(docInfo.SourceLangCode);
					if (docInfo.TargetLangCode != null && docInfo.TargetLangCode != "" && !languageList.Contains(docInfo.TargetLangCode))
						languageList.Add(docInfo.TargetLangCode);
				}

				return languageList;
			}
		}

		public bool HasIndexForLangPair( string srcLangCode, string trgLangCode, bool monoLingAllowed )
        {
			using (this.threadGuard.GetActivityScope())
			{
				// A monolingual index counts only when the source language is also used by some
				// document.
				if (monoLingAllowed && this.langCodeDict.ContainsKey(srcLangCode) && this.indexManager.HasMonolingualIndexForLang(srcLangCode))
				{
					return true;
				}
				return this.indexManager.HasIndexForLangPair(srcLangCode, trgLangCode, monoLingAllowed );
			}
		}

		internal void AddColumnToDatabase(SQLiteConnection connection, CorpusDatabaseMissingColumn missingColumn)
		{
			SQLiteTransaction trans = connection.BeginTransaction();

			try
			{
				// An unhandled enum value leaves the resource name empty.
				string cmdResource = string.Empty;
				switch (missingColumn)
                {
					case CorpusDatabaseMissingColumn.ExternalPreviewInfo:
						cmdResource = "AddExternalPreviewInfoColumnToDatabase";
						break;
					case CorpusDatabaseMissingColumn.Description:
						cmdResource = "AddDescriptionColumnToDatabase";
						break;
					default:
						break;
                }
				using (SQLiteCommand cmd = createCommand(connection, cmdResource))
				{
					cmd.ExecuteScalar();
					trans.Commit();
				}
			}
			catch
			{
				trans.Rollback();
				throw;
			}
			finally
			{
				trans.Dispose();
			}
		}

		private static bool IsColumnMissingException(SQLiteException exception, CorpusDatabaseMissingColumn missingColumn)
		{
			string columnName = string.Empty;
			switch (missingColumn)
			{
				case CorpusDatabaseMissingColumn.ExternalPreviewInfo:
					columnName = "external_preview_info";
					break;
				case CorpusDatabaseMissingColumn.Description:
					columnName = "description";
					break;
			}

			string[] messagesContainingSearchStrings = new string[2] { "no such column: " + columnName, "table TBL_DOCUMENTS has no column named " + columnName };
			
			// The SQLite message ends with one of two texts, depending on whether the column was
			// read or written. Either one counts as missing.
			return messagesContainingSearchStrings.Any(m => exception.Message.EndsWith(m));
		}

		/// <summary>
		/// Lists the documents that pass the filter; a null filter, or a field of it left null, lets every document through.
		/// </summary>
		public List<RefDocInfo> ListDocuments(RefDocFilter filter)
		{
			return ListDocuments(false).Where(d => filter == null ||
				((filter.DocumentType == null || d.DocType == filter.DocumentType)
				&& (filter.SourceLangCodes == null || filter.SourceLangCodes.Contains(d.SourceLangCode))
				&& (filter.TargetLangCodes == null || filter.TargetLangCodes.Contains(d.TargetLangCode))
				&& (filter.Keywords == null || filter.Keywords.Any(k => d.KeyWords != null && d.KeyWords.Contains(k)))
				&& (string.IsNullOrEmpty(filter.NamePart) || (d.Name ?? "").IndexOf(filter.NamePart, StringComparison.OrdinalIgnoreCase) >= 0))).ToList();
		}

		/// <summary>
		/// Lists all documents in the current corpus.
		/// </summary>
		/// <returns>Returns all documents in the current corpus.</returns>
		public List<RefDocInfo> ListDocuments(bool missingColumnAdded = false)
		{
			using (this.threadGuard.GetActivityScope())
			{
				var rdis = new List<RefDocInfo>();
				SQLiteConnection conn = null;
				SQLiteCommand cmd = null;
				SQLiteDataReader sdr = null;

				try
				{
					conn = new SQLiteConnection(this.connectionString, true);
					conn.Open();

					cmd = createCommand(conn, "ListDocuments");
					sdr = cmd.ExecuteReader();

					using (new ReadLockScope(cachedInfoLock))
					{
						while (sdr.Read())
						{
							object[] vals = new object[14];
							sdr.GetValues(vals);

							RefDocInfo rdi = new RefDocInfo();
							rdi.Name = (string)vals[0];
							rdi.SourceLangCode = (string)vals[1];
							rdi.TargetLangCode = (vals[2] is DBNull ? null : (string)vals[2]);
							rdi.DocType = (RefDocType)(int)(long)vals[3];
							rdi.OriginalExtension = (string)vals[4];
							rdi.CreatedAt = SQLiteDBHelper.CorrectDateTimeType((DateTime)vals[5]);
							rdi.ModifiedAt = SQLiteDBHelper.CorrectDateTimeType((DateTime)vals[6]);
							rdi.KeyWords = resolveDocKeywords((byte[])vals[7]);
							rdi.ID = new Guid((string)vals[8]);
							rdi.CorpusId = (uint)(long)vals[9];
							rdi.ReadOnly = ((long)vals[10] == 1);
							rdi.FinishedAlignment = (bool)vals[11];
							rdi.StructuralAlignment = (bool)vals[12];
							rdi.Description = (vals[13] is DBNull ? String.Empty : (string)vals[13]);

							rdis.Add(rdi);
						}
					}

					return rdis;
				}
				catch (SQLiteException ex) when (IsColumnMissingException(ex, CorpusDatabaseMissingColumn.Description))
				{
					if (missingColumnAdded)
					{
						// One retry only. If the column is still missing after being added, the
						// exception is rethrown instead of recursing again.
						throw ex; // This shouldn't happen. New column couldn't be added to database.
					}
					else
					{
						// The column is added and the listing retried once with missingColumnAdded
						// set to true, which stops further recursion.
						doInitCache();
						AddColumnToDatabase(conn, CorpusDatabaseMissingColumn.Description);

						return ListDocuments(true);
					}
				}
				finally
				{
					if (sdr != null)
					{
						sdr.Close();
						sdr.Dispose();
					}
					if (cmd != null)
						cmd.Dispose();
					if (conn != null)
					{
						if (conn.State == System.Data.ConnectionState.Open)
							conn.Close();
						conn.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Get the number of documents in the corpus.
		/// </summary>
		public long GetDocumentCount()
		{
			using (this.threadGuard.GetActivityScope())
			{
				SQLiteConnection conn = null;
				SQLiteCommand cmd = null;

				try
				{
					conn = new SQLiteConnection(this.connectionString, true);
					conn.Open();
					cmd = createCommand(conn, "GetDocumentCount");
					long count = (long)cmd.ExecuteScalar();
					cmd.Dispose();
					cmd = null;
					return count;
				}
				finally
				{
					if (cmd != null)
						cmd.Dispose();
					if (conn != null)
					{
						if (conn.State == System.Data.ConnectionState.Open)
							conn.Close();
						conn.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Retrieves the read-only flag of the document with the target ID.
		/// </summary>
		/// <param name="corpusId">The corpus ID of the document.</param>
		/// <returns>The read-only flag.</returns>
		public bool GetDocumentReadOnly(uint corpusId)
		{
			using (this.threadGuard.GetActivityScope())
			{
				SQLiteConnection conn = null;
				SQLiteCommand cmd = null;

				try
				{
					conn = new SQLiteConnection(this.connectionString, true);
					conn.Open();
					cmd = createCommand(conn, "GetDocumentReadOnly");
					cmd.Parameters["@id"].Value = corpusId;
					bool readOnly = ((long)cmd.ExecuteScalar() == 1);
					cmd.Dispose();
					cmd = null;
					return readOnly;
				}
				finally
				{
					if (cmd != null)
						cmd.Dispose();
					if (conn != null)
					{
						if (conn.State == System.Data.ConnectionState.Open)
							conn.Close();
						conn.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Returns the semantic information of a document.
		/// </summary>
		/// <param name="storageDocId">The ID of the document by its storage document ID.</param>
		/// <returns>The document info.</returns>
		public RefDocInfo GetDocumentInfoByStorageDocId(uint storageDocId)
		{
			return this.GetDocumentInfo(this.getCorpusDocumentId(storageDocId));
		}

		/// <summary>
		/// Returns the tag definition of a document.
		/// </summary>
		/// <param name="storageDocId">The ID of the document by its storage document ID.</param>
		/// <returns>The tag definition of the document.</returns>
		public TagDefinition GetDocumentTagDefinitionByStorageDocId(uint storageDocId)
        {
			using (this.threadGuard.GetActivityScope())
			{
				SQLiteConnection conn = null;
				SQLiteDataReader sdr = null;
				SQLiteCommand cmd = null;

				try
				{
					conn = new SQLiteConnection(this.connectionString, true);
					conn.Open();

					cmd = createCommand(conn, "GetDocumentFilterConfig");
					cmd.Parameters["@id"].Value = this.getCorpusDocumentId(storageDocId);

					sdr = cmd.ExecuteReader();

					sdr.Read();
					object val = sdr.GetValue(0);
					if (val == DBNull.Value)
					{
						return null;
					}
					byte[] tagDefZippedBytes = (byte[])val;
					sdr.Close();
					sdr.Dispose();
					sdr = null;

					cmd.Dispose();
					cmd = null;

					TagDefinition tagDef = getUnzippedAndDeserializedTagDefinitionObject(tagDefZippedBytes);

					return tagDef;
				}
				finally
				{
					if (sdr != null)
					{
						sdr.Close();
						sdr.Dispose();
					}
					if (cmd != null)
						cmd.Dispose();
					if (conn != null)
					{
						if (conn.State == System.Data.ConnectionState.Open)
							conn.Close();
						conn.Dispose();
					}
				}
			}
        }

		/// <summary>
		/// Returns the external preview info of a document.
		/// </summary>
		/// <param name="storageDocId">The ID of the document by its storage document ID.</param>
		/// <returns>The external preview info of the document.</returns>
		public ExternalPreviewInfo GetDocumentExternalPreviewInfoByStorageDocId(uint storageDocId)
		{
			using (this.threadGuard.GetActivityScope())
			{
				SQLiteConnection conn = null;
				SQLiteDataReader sdr = null;
				SQLiteCommand cmd = null;

				try
				{
					conn = new SQLiteConnection(this.connectionString, true);
					conn.Open();

					cmd = createCommand(conn, "GetDocumentExternalPreviewInfo");
					cmd.Parameters["@id"].Value = this.getCorpusDocumentId(storageDocId);

					sdr = cmd.ExecuteReader();

					sdr.Read();
					object val = sdr.GetValue(0);
					if (val == DBNull.Value)
					{
						return null;
					}
					byte[] externalPreviewInfoByteArr = (byte[])val;
					sdr.Close();
					sdr.Dispose();
					sdr = null;

					cmd.Dispose();
					cmd = null;

					ExternalPreviewInfo extPriNf = getUnzippedAndDeserializedExternalPreviewInfoObject(externalPreviewInfoByteArr);

					return extPriNf;
				}
				catch (SQLiteException ex) when (IsColumnMissingException(ex, CorpusDatabaseMissingColumn.ExternalPreviewInfo))
				{
					AddColumnToDatabase(conn, CorpusDatabaseMissingColumn.ExternalPreviewInfo);

					// There is no retry flag here. The retry relies on AddColumnToDatabase making
					// the column exist.
					return GetDocumentExternalPreviewInfoByStorageDocId(storageDocId);
				}
				finally
				{
					if (sdr != null)
					{
						sdr.Close();
						sdr.Dispose();
					}
					if (cmd != null)
						cmd.Dispose();
					if (conn != null)
					{
						if (conn.State == System.Data.ConnectionState.Open)
							conn.Close();
						conn.Dispose();
					}
				}
			}
		}

		private TData getUnzippedAndDeserializedDataObject<TData>(byte[] zippedDataBytes, Func<ByteBuffer, TData> objectCreator)
			where TData : ICompactSerializable
		{
			using (MemoryStream memIn = new MemoryStream(zippedDataBytes), memOut = new MemoryStream())
			using (ZipInputStream zipIn = new ZipInputStream(memIn))
			{
				zipIn.GetNextEntry();

				int size;
				byte[] buff = new byte[65536];

				do
				{
					size = zipIn.Read(buff, 0, buff.Length);
					memOut.Write(buff, 0, size);
				} while (size > 0);

				// Binary -> data object
				ByteBuffer bb = new ByteBuffer(memOut.GetBuffer());

				TData deserializedDataObject = objectCreator(bb);

				return deserializedDataObject;
			}
		}

		private TagDefinition getUnzippedAndDeserializedTagDefinitionObject(byte[] tagDefZippedBytes)
        {
			return this.getUnzippedAndDeserializedDataObject<TagDefinition>(tagDefZippedBytes, (b) => new TagDefinition(b));
		}
		
		private ExternalPreviewInfo getUnzippedAndDeserializedExternalPreviewInfoObject(byte[] externalPreviewInfoZippedBytes)
        {
			return this.getUnzippedAndDeserializedDataObject<ExternalPreviewInfo>(externalPreviewInfoZippedBytes, (b) => new ExternalPreviewInfo(b));
		}

		/// <summary>
		/// Returns the semantic information of a document.
		/// </summary>
		/// <param name="corpusId">The ID of the document.</param>
		/// <returns>The document info.</returns>
		public RefDocInfo GetDocumentInfo( uint corpusId )
		{
			using (this.threadGuard.GetActivityScope())
			{
				SQLiteConnection conn = null;
				SQLiteCommand cmd = null;
				SQLiteDataReader sdr = null;

				try
				{
					conn = new SQLiteConnection(this.connectionString, true);
					conn.Open();

					cmd = createCommand(conn, "GetDocumentInfo");
					cmd.Parameters["@id"].Value = corpusId;

					sdr = cmd.ExecuteReader();

					RefDocInfo rdi = null;
					using (new ReadLockScope(cachedInfoLock))
					{
						while (sdr.Read())
						{
							object[] vals = new object[13];
							sdr.GetValues(vals);

							rdi = new RefDocInfo();
							rdi.Name = (string)vals[0];
							rdi.SourceLangCode = (string)vals[1];
							rdi.TargetLangCode = (vals[2] is DBNull ? null : (string)vals[2]);
							rdi.DocType = (RefDocType)(int)(long)vals[3];
							rdi.OriginalExtension = (string)vals[4];
							rdi.CreatedAt = SQLiteDBHelper.CorrectDateTimeType((DateTime)vals[5]);
							rdi.ModifiedAt = SQLiteDBHelper.CorrectDateTimeType((DateTime)vals[6]);
							rdi.KeyWords = resolveDocKeywords((byte[])vals[7]);
							rdi.ID = new Guid((string)vals[8]);
							rdi.ReadOnly = ((long)vals[9] == 1);
							rdi.FinishedAlignment = (bool)vals[10];
							rdi.StructuralAlignment = (bool)vals[11];
							rdi.Description = (vals[12] is DBNull ? String.Empty : (string)vals[12]);
						}
					}

					return rdi;
				}
				finally
				{
					if (sdr != null)
					{
						sdr.Close();
						sdr.Dispose();
					}

					if (cmd != null)
						cmd.Dispose();

					if (conn != null)
					{
						if (conn.State == System.Data.ConnectionState.Open)
							conn.Close();
						conn.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// The passed info is used to update the document info.
		/// </summary>
		/// <param name="rdi"></param>
		public void UpdateDocumentInfo( RefDocInfo rdi )
		{
			using (this.threadGuard.GetActivityScope())
			{
				SQLiteConnection conn = null;
				SQLiteTransaction trans = null;

				SQLiteCommand cmdAddKeyword = null;
				SQLiteCommand cmdRemoveKeyword = null;
				SQLiteCommand cmdAddKeywordPivot = null;
				SQLiteCommand cmdRemoveKeywordPivot = null;
				SQLiteCommand cmdGetDocKeywords = null;
				SQLiteCommand cmdGetKWInUse = null;
				SQLiteCommand cmdUpdateDoc = null;
				SQLiteCommand cmdUpdateDocDescription = null;
				SQLiteDataReader sdr = null;

				try
				{
					conn = new SQLiteConnection( this.connectionString, true );
					conn.Open();

					cmdAddKeyword = createCommand( conn, "AddKeyword" );
					cmdRemoveKeyword = createCommand( conn, "RemoveKeyword" );
					cmdAddKeywordPivot = createCommand( conn, "AddKeywordPivot" );
					cmdRemoveKeywordPivot = createCommand( conn, "RemoveKeywordPivot" );
					cmdGetDocKeywords = createCommand( conn, "GetDocumentKeywords" );
					cmdGetKWInUse = createCommand( conn, "GetKeywordsInUse" );
					cmdUpdateDoc = createCommand( conn, "UpdateDocument" );
					cmdUpdateDocDescription = createCommand( conn, "UpdateDocumentDescription" );

					using (new WriteLockScope(cachedInfoLock))
					{
						trans = conn.BeginTransaction();

						// Update keywords
						List<string> oldKWs = null;
						List<uint> removedKWIds = new List<uint>();
						bool needsKWInit = false;
						List<uint> allKWIds = new List<uint>();

						// Obtain old keywords
						cmdGetDocKeywords.Parameters["@id"].Value = rdi.CorpusId;
						sdr = cmdGetDocKeywords.ExecuteReader();
						sdr.Read();
						// The stored blob holds keyword ids. They are resolved to text so they can
						// be compared with the text keywords of rdi, and an id missing from the
						// cache becomes "???".
						oldKWs = resolveDocKeywords((byte[])sdr.GetValue(0)); // Resolving is a must so that we can compare by mapped strings
						sdr.Close();
						sdr.Dispose();
						sdr = null;

						// Remove unnecessary pivots
						foreach (string oldKW in oldKWs)
						{
							if (!rdi.KeyWords.Contains(oldKW))
							{
								cmdRemoveKeywordPivot.Parameters["@doc_id"].Value = rdi.CorpusId;
								// This relies on every old keyword being in keywordToId. A keyword
								// resolved to "???" would fail this lookup.
								cmdRemoveKeywordPivot.Parameters["@kw_id"].Value = keywordToId[oldKW];
								cmdRemoveKeywordPivot.ExecuteNonQuery();

								removedKWIds.Add(keywordToId[oldKW]);
							}
						}

						// Remove unnecessary keywords
						if (removedKWIds.Count > 0)
						{
							cmdRemoveKeywordPivot.Dispose();
							cmdRemoveKeywordPivot = null;

							List<uint> kwsInUse = new List<uint>();
							sdr = cmdGetKWInUse.ExecuteReader();
							while (sdr.Read())
								kwsInUse.Add((uint)(long)sdr.GetValue(0));
							sdr.Close();
							sdr.Dispose();
							sdr = null;

							foreach (uint removedKW_ID in removedKWIds)
							{
								if (!kwsInUse.Contains(removedKW_ID))
								{
									cmdRemoveKeyword.Parameters["@kw_id"].Value = removedKW_ID;
									cmdRemoveKeyword.ExecuteNonQuery();

									needsKWInit = true;
								}
							}

							cmdRemoveKeyword.Dispose();
							cmdRemoveKeyword = null;
						}

						// Add new keywords
						foreach (string kw in rdi.KeyWords)
						{
							if (!oldKWs.Contains(kw))
							{
								// Unknown keyword -> add it
								uint kwId = SpecialItemIds.None;
								// A keyword already known from another document reuses its id.
								// Only a new keyword gets a row and forces a cache reload.
								if (!keywordToId.TryGetValue(kw, out kwId))
								{
									cmdAddKeyword.Parameters["@kw_text"].Value = kw;
									kwId = (uint)(long)cmdAddKeyword.ExecuteScalar();

									needsKWInit = true;
								}

								// The cached info does not contains the keyword pivot for the given document, so a new one must be added
								cmdAddKeywordPivot.Parameters["@doc_id"].Value = rdi.CorpusId;
								cmdAddKeywordPivot.Parameters["@kw_id"].Value = kwId;
								cmdAddKeywordPivot.ExecuteNonQuery();

								allKWIds.Add(kwId);
							}
							else
								allKWIds.Add(keywordToId[kw]); // It remains the same
						}

						cmdAddKeyword.Dispose();
						cmdAddKeyword = null;
						cmdAddKeywordPivot.Dispose();
						cmdAddKeywordPivot = null;

						ByteBuffer kwblob = serializeKeywordIds(allKWIds);
						cmdUpdateDoc.Parameters["@keywords_bin"].Value = kwblob.GetRawBufferCopy();
						cmdUpdateDoc.Parameters["@readonly"].Value = rdi.ReadOnly;
						cmdUpdateDoc.Parameters["@id"].Value = rdi.CorpusId;
						cmdUpdateDoc.ExecuteNonQuery();

						cmdUpdateDoc.Dispose();
						cmdUpdateDoc = null;

						// A null description leaves the stored description unchanged.
						if (rdi.Description != null)
						{
							cmdUpdateDocDescription.Parameters["@description"].Value = rdi.Description;
							cmdUpdateDocDescription.Parameters["@id"].Value = rdi.CorpusId;
							cmdUpdateDocDescription.ExecuteNonQuery();

							cmdUpdateDocDescription.Dispose();
							cmdUpdateDocDescription = null;
						}

						// Try to commit changes
						trans.Commit();
						trans.Dispose();

						trans = null;

						// Update keywords if needed
						if (needsKWInit)
						{
							doInitCache();
						}
					} // End of cachedInfoLock lock
				}
				finally
				{
					if (sdr != null)
					{
						sdr.Close();
						sdr.Dispose();
					}

					// A non-null trans here means Commit was never reached, so the whole update is
					// rolled back.
					if (trans != null)
					{
						trans.Rollback();
						trans.Dispose();
					}

					if (cmdUpdateDocDescription != null)
						cmdUpdateDocDescription.Dispose();
					if (cmdUpdateDoc != null)
						cmdUpdateDoc.Dispose();
					if (cmdGetKWInUse != null)
						cmdGetKWInUse.Dispose();
					if (cmdGetDocKeywords != null)
						cmdGetDocKeywords.Dispose();
					if (cmdRemoveKeywordPivot != null)
						cmdRemoveKeywordPivot.Dispose();
					if (cmdAddKeywordPivot != null)
						cmdAddKeywordPivot.Dispose();
					if (cmdRemoveKeyword != null)
						cmdRemoveKeyword.Dispose();
					if (cmdAddKeyword != null)
						cmdAddKeyword.Dispose();
					if (conn != null)
					{
						if (conn.State == System.Data.ConnectionState.Open)
							conn.Close();
						conn.Dispose();
					}
				}
			}
		}

		public void UpdateDocumentModifDate(uint corpusDocumentId, DateTime modifDate)
		{
			using (this.threadGuard.GetActivityScope())
			{
				SQLiteConnection conn = null;
				SQLiteCommand cmd = null;

				try
				{
					// The kind is cleared so the value is stored without being converted between
					// UTC and local time. Callers pass UTC values.
					modifDate = DateTime.SpecifyKind(modifDate, DateTimeKind.Unspecified);

					conn = new SQLiteConnection(this.connectionString, true);
					conn.Open();

					cmd = createCommand(conn, "UpdateDocumentModifDate");
					cmd.Parameters["@modif_date"].Value = modifDate;
					cmd.Parameters["@id"].Value = corpusDocumentId;

					cmd.ExecuteNonQuery();

					cmd.Dispose();
					cmd = null;
				}
				finally
				{
					if (cmd != null)
						cmd.Dispose();
					if (conn != null)
					{
						if (conn.State == System.Data.ConnectionState.Open)
							conn.Close();

						conn.Dispose();
					}
				}
			}
		}

		public DateTime GetDocumentModifDate(uint corpusDocumentId)
		{
			using (this.threadGuard.GetActivityScope())
			{
				SQLiteConnection conn = null;
				SQLiteCommand cmd = null;

				try
				{
					conn = new SQLiteConnection(this.connectionString, true);
					conn.Open();

					cmd = createCommand(conn, "GetDocumentModifDate");
					cmd.Parameters["@id"].Value = corpusDocumentId;

					DateTime modifDate = SQLiteDBHelper.CorrectDateTimeType((DateTime)cmd.ExecuteScalar());

					cmd.Dispose();
					cmd = null;

					return modifDate;
				}
				finally
				{
					if (cmd != null)
						cmd.Dispose();
					if (conn != null)
					{
						if (conn.State == System.Data.ConnectionState.Open)
							conn.Close();
						conn.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Converts the corpus ID to the storage ID.
		/// </summary>
		/// <param name="corpusDocumentId">The corpus-namespace ID of the document.</param>
		/// <returns>The storage ID of the document.</returns>
		private uint getStorageDocumentId( uint corpusDocumentId )
		{
			using (new ReadLockScope(cachedInfoLock))
			{
				// An unknown id maps to SpecialItemIds.None instead of throwing.
				if (corpusDocIdToStorageDocId.ContainsKey(corpusDocumentId))
					return corpusDocIdToStorageDocId[corpusDocumentId];
				else
					return SpecialItemIds.None;
			}
		}

		/// <summary>
		/// Converts the storage ID to the corpus ID.
		/// </summary>
		/// <param name="storedDocumentId">The storage ID of the document.</param>
		/// <returns>The corpus ID of the document.</returns>
		private uint getCorpusDocumentId(uint storedDocumentId )
		{
			using (new ReadLockScope(cachedInfoLock))
			{
				if (storageDocIdToCorpusDocId.ContainsKey(storedDocumentId))
					return storageDocIdToCorpusDocId[storedDocumentId];
				else
					return SpecialItemIds.None;
			}
		}

		/// <summary>
		/// Retrieves the download location of a binary document.
		/// </summary>
		/// <param name="rdi">The information of the document to download.</param>
		/// <returns>The full path of the requested document.</returns>
		private string getStoredBinaryFilePath( RefDocInfo rdi )
		{
			string pathOfBinFiles = Path.Combine( basePath, binSubFolderName );
			pathOfBinFiles = Path.Combine( pathOfBinFiles, rdi.ID.ToString() );
			return pathOfBinFiles;
		}

		/// <summary>
		/// Gets the preview files folder path.
		/// </summary>
		/// <param name="docType">The type of the bilingual or monolingual document.</param>
		/// <param name="docGuid">The Guid of the document.</param>
		/// <param name="createIfNeeded">Whether the preview folder should be created if it doesn't exist.</param>
		/// <returns>The full path to the preview files of the monolingual or bilingual document with the given Guid.</returns>
		private string getPreviewFolder(RefDocType docType, Guid docGuid, bool createIfNeeded)
		{
			if (docType != RefDocType.Bilingual && docType != RefDocType.Monolingual)
            {
				throw new InvalidOperationException("Monolingual or bilingual document expected");
            }

			// Preview files live in the bilingual or monolingual document folder, in a subfolder
			// named after the document guid with "-preview" appended.
			string preffixSubFolderName = docType == RefDocType.Bilingual ? biLingSubFolderName : monoLingSubFolderName;
			string pathOfBinFiles = Path.Combine(this.basePath, preffixSubFolderName);

			// Preview folder name consits of the Guid of the document associatedw with the folder and the preview folder affix.
			string previewFolderName = docGuid.ToString() + previewFolderAffix;
			pathOfBinFiles = Path.Combine(pathOfBinFiles, previewFolderName);

			if (createIfNeeded && !System.IO.Directory.Exists(pathOfBinFiles))
			{
				Directory.CreateDirectory(pathOfBinFiles);
			}

			return pathOfBinFiles;
		}

		#endregion

		#region Getting binary documents back


		/// <summary>
		/// Returns the path of a binary document as specified by the specified RefDocInfo value.
		/// The document will be extracted in a new, unique temporary directory.
		/// </summary>
		/// <param name="rdi">RefDocInfo value of the document to retrieve.</param>
		/// <returns>The path of the retrieved document.</returns>
		public string RetrieveBinaryDocument( RefDocInfo rdi )
		{
			using (this.threadGuard.GetActivityScope())
			{
				if (rdi.DocType != RefDocType.Binary)
					throw new InvalidOperationException("RefDocType type is not binary");

				string tmpDir = TempPathHelper.GetTempPathC();

				// Only for safe temporary folder creation
				Guid tmpFolderGuid = Guid.NewGuid();
				// A fresh guid subfolder keeps copies with the same name from colliding across
				// calls.
				tmpDir = Path.Combine(tmpDir, tmpFolderGuid.ToString());

				Directory.CreateDirectory(tmpDir);

				// No zip archive: original name
				string res1 = rdi.Name + rdi.OriginalExtension;
				string resPath = Path.Combine(tmpDir, res1);

				string fileToRetrieveFullPath = getStoredBinaryFilePath(rdi);
				File.Copy( fileToRetrieveFullPath, resPath );

				return resPath;
			}
		}

		#endregion

		#region Removing documents

		/// <summary>
		/// Removes one document from the corpus. Works within transaction.
		/// It is responsibility of the caller to handle removedStorageId.
		/// </summary>
		/// <param name="rdi"></param>
		/// <param name="storageDocumentId"></param>
		/// <param name="conn"></param>
		/// <param name="cmdRemove"></param>
		private void removeOneDocument(RefDocInfo rdi, uint storageDocumentId, SQLiteConnection conn, SQLiteCommand cmdRemove)
		{
			// The same corpus id fills both parameters of the removal SQL. It is passed as int, so
			// ids above int.MaxValue become negative.
			cmdRemove.Parameters["@id1"].Value = (int)rdi.CorpusId;
			cmdRemove.Parameters["@id2"].Value = (int) rdi.CorpusId;
			cmdRemove.ExecuteNonQuery();

			if (rdi.DocType == RefDocType.Binary)
			{
				string pathOfBinFiles = getStoredBinaryFilePath(rdi);
				if (File.Exists(pathOfBinFiles))
					File.Delete(pathOfBinFiles);

			}
		}

		/// <summary>
		/// Removes all keywords that are not contained by any corpus documents and then refreshes keyword and
		/// languages information. Works in its transactions (not nested); will update cached info and languages
		/// info in properties file. Takes out the write lock on the cached info.
		/// </summary>
		/// <param name="conn"></param>
		private void updateKeywordsLangsAfterRemove( SQLiteConnection conn )
		{
			SQLiteTransaction trans = null;
			SQLiteCommand cmd = null;
			SQLiteDataReader sdr = null;
			bool transStarted = false;

			using (new WriteLockScope(cachedInfoLock))
			{
				try
				{
					trans = conn.BeginTransaction();
					transStarted = true;

					cmd = createCommand( conn, "GetKeywordsInUse");
					sdr = cmd.ExecuteReader();
					Dictionary<uint, object> usedKeywords = new Dictionary<uint, object>();
					while ( sdr.Read() )
					{

						uint kwId = (uint)(long)sdr.GetValue( 0 );
						usedKeywords[kwId] = null;
					}
					sdr.Close();
					sdr.Dispose();
					sdr = null;
					cmd.Dispose();
					cmd = null;

					List<uint> unKWIds = new List<uint>();
					List<string> unKWs = new List<string>();
					foreach ( uint id in this.idToKeyword.Keys )
						if ( !usedKeywords.ContainsKey( id ) )
						{
							unKWIds.Add( id );
							unKWs.Add( idToKeyword[id] );
						}

					// Refresh languages
					List<string> srcLangsInUse = new List<string>();
					List<string> trgLangsInUse = new List<string>();
					cmd = createCommand( conn, "GetLangsSrc" );
					sdr = cmd.ExecuteReader();
					while ( sdr.Read() )
						srcLangsInUse.Add( (string)sdr.GetValue( 0 ) );
					sdr.Close();
					sdr.Dispose();
					sdr = null;
					cmd.Dispose();
					cmd = null;
					cmd = createCommand( conn, "GetLangsTrg" );
					sdr = cmd.ExecuteReader();
					while (sdr.Read())
					{

						object val = sdr.GetValue( 0 );
						if ( val is DBNull )
							continue;

						trgLangsInUse.Add( (string)val );
					}
					sdr.Close();
					sdr.Dispose();
					sdr = null;
					cmd.Dispose();
					cmd = null;

					// Remove keywords
					cmd = createCommand( conn, "RemoveKeyword" );
					foreach ( uint id in unKWIds )
					{
						cmd.Parameters["@kw_id"].Value = (int)id;
						cmd.ExecuteNonQuery();
					}
					cmd.Dispose();
					cmd = null;

					// The flag is cleared before Commit, so a failing commit is not rolled back in
					// catch.
					transStarted = false;
					trans.Commit();

					// Update keywords cache instead of refreshing it
					foreach (string unKW in unKWs)
					{
						this.keywordToId.Remove(unKW);
					}
					foreach (uint unKWId in unKWIds)
					{
						this.idToKeyword.Remove(unKWId);
					}
					// Rebuild the language dictionary from the languages still in use
					this.langCodeDict.Clear();
					foreach (string srcLang in srcLangsInUse)
					{
						this.langCodeDict[srcLang] = 1;
					}
					foreach (string trgLang in trgLangsInUse)
					{
						if (langCodeDict.ContainsKey(trgLang))
							this.langCodeDict[trgLang] |= 2;
						else
							this.langCodeDict[trgLang] = 2;
					}

					// This runs under the write lock on the cached info, which
					// updateLangsInProperties requires.
					this.updateLangsInProperties();
				}
				catch
				{
					if ( transStarted )
						trans.Rollback();
					throw;
				}
				finally
				{
					if ( sdr != null )
					{
						sdr.Close();
						sdr.Dispose();
					}
					if ( cmd != null )
						cmd.Dispose();
					if ( trans != null )
						trans.Dispose();
				}
			}
		}

		/// <summary>
		/// Updates the cache after removing documents.
		/// </summary>
		/// <param name="removedStorageDocId"></param>
		/// <param name="removedCorpusDocId"></param>
		private void updateDocumentIdCacheAfterRemove( uint removedStorageDocId, uint removedCorpusDocId)
        {
			using (new WriteLockScope(cachedInfoLock))
			{
				// Missing entries are ignored, so a document that had no storage id is handled
				// too.
				if (this.storageDocIdToCorpusDocId.ContainsKey(removedStorageDocId))
				{
					this.storageDocIdToCorpusDocId.Remove(removedStorageDocId);
				}
				if (this.corpusDocIdToStorageDocId.ContainsKey(removedCorpusDocId))
				{
					this.corpusDocIdToStorageDocId.Remove(removedCorpusDocId);
				}
			}
		}

		private void updateDocumentIdCacheAfterRemove(List<uint> removedStorageDocIds, List<uint> removedCorpusDocIds)
		{
			using (new WriteLockScope(cachedInfoLock))
			{
				foreach (uint removedStorageDocId in removedStorageDocIds)
				{
					if (this.storageDocIdToCorpusDocId.ContainsKey(removedStorageDocId))
					{
						this.storageDocIdToCorpusDocId.Remove(removedStorageDocId);
					}
				}
				foreach (uint removedCorpusDocId in removedCorpusDocIds)
				{
					if (this.corpusDocIdToStorageDocId.ContainsKey(removedCorpusDocId))
					{
						this.corpusDocIdToStorageDocId.Remove(removedCorpusDocId);
					}
				}
			}
		}

		/// <summary>
		/// Serializes keyword array.
		/// </summary>
		/// <param name="kwIds"></param>
		/// <returns></returns>
		private ByteBuffer serializeKeywordIds( List<uint> kwIds )
		{
			// Same layout that resolveDocKeywords reads: a 2-byte count, then 4-byte ids. The
			// count field limits a document to 65535 keywords.
			ByteBuffer blob = new ByteBuffer( 2 + kwIds.Count * 4 );
			blob.WriteNByteUint( 2, (uint)kwIds.Count );
			foreach ( uint id in kwIds )
				blob.WriteNByteUint( 4, id );

			return blob;
		}

		/// <summary>
		/// Updates keywords of one document. Either commands can ne null if not needed.
		/// </summary>
		/// <param name="cmdAddKeywordPivot"></param>
		/// <param name="cmdRemoveKeywordPivot"></param>
		/// <param name="docId"></param>
		/// <param name="newKWIds"></param>
		/// <param name="kwIdsToDelete"></param>
		private void updateKeywordPivot( SQLiteCommand cmdAddKeywordPivot, SQLiteCommand cmdRemoveKeywordPivot, uint docId, List<uint> newKWIds, List<uint> kwIdsToDelete )
		{
			// Add new keywords
			if ( cmdAddKeywordPivot != null )
				foreach ( uint id in newKWIds )
				{
					cmdAddKeywordPivot.Parameters["@doc_id"].Value = docId;
					cmdAddKeywordPivot.Parameters["@kw_id"].Value = id;
					cmdAddKeywordPivot.ExecuteNonQuery();
				}

			// Remove keywords
			if ( cmdRemoveKeywordPivot != null )
				foreach ( uint id in kwIdsToDelete )
				{
					cmdRemoveKeywordPivot.Parameters["@doc_id"].Value = docId;
					cmdRemoveKeywordPivot.Parameters["@kw_id"].Value = id;
					cmdRemoveKeywordPivot.ExecuteNonQuery();
				}
		}

		/// <summary>
		/// Removes documents from the corpus and then removes unnecessary keywords and updates language information.
		/// </summary>
		/// <param name="rdi">Description of the document.</param>
		public void RemoveDocument( RefDocInfo rdi )
		{
			using (this.threadGuard.GetActivityScope())
			{
				SQLiteConnection conn = null;
				SQLiteTransaction trans = null;
				SQLiteCommand cmdRemove = null;
				bool exceptionThrown = false;
				uint removedStorageDocId = SpecialItemIds.None;

				try
				{
					conn = new SQLiteConnection(this.connectionString, true);
					conn.Open();
					trans = conn.BeginTransaction();

					// Exception safe remove
					exceptionThrown = true;
					cmdRemove = createCommand( conn, "RemoveDocument" );

					removedStorageDocId = getStorageDocumentId(rdi.CorpusId);
					removeOneDocument( rdi, removedStorageDocId, conn, cmdRemove );
					updateDocumentIdCacheAfterRemove( removedStorageDocId, rdi.CorpusId);

					exceptionThrown = false;
					trans.Commit();

					// Clean stale keywords
					trans.Dispose();
					trans = null;
					// The keyword and language cleanup runs in its own transaction after the
					// removal has been committed.
					updateKeywordsLangsAfterRemove( conn );
				}
				finally
				{
					if (exceptionThrown)
					{
						trans.Rollback();
						trans.Dispose();
					}
					if (cmdRemove != null)
						cmdRemove.Dispose();
					if (conn != null)
					{
						if (conn.State == System.Data.ConnectionState.Open)
							conn.Close();
						conn.Dispose();
					}

					// Storage data and the preview folder are removed only after a successful
					// commit. Failures here are swallowed because the database row is already
					// gone.
					if (!exceptionThrown)
					{
						// The storage data are removed here
						try
						{
							List<uint> stBlobIDs = new List<uint>();
							stBlobIDs.Add(removedStorageDocId);
							storageService.RemoveDocuments(stBlobIDs);

							// Removing useless preview folder
							try
							{
								if (rdi.DocType == RefDocType.Bilingual || rdi.DocType == RefDocType.Monolingual)
								{
									string previewFolder = getPreviewFolder(rdi.DocType, rdi.ID, false);
									if (!string.IsNullOrEmpty(previewFolder) && Directory.Exists(previewFolder))
									{
										Directory.Delete(previewFolder, true);
									}
								}
							}
							catch (Exception)
							{
								// And nevermind removing the preview folder
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes multiple documents from the corpus and then removes unnecessary keywords and updates language information.
		/// </summary>
		/// <param name="documentIds">GUIDs of the documents.</param>
		public void RemoveDocuments(System.Guid[] documentIds)
		{
			using (this.threadGuard.GetActivityScope())
			{
				// Actually we should get the rdis without the lock taken out above; however, the chances for
				// miss are very low in comparison to the complexity of a more robust solution.
				RemoveDocuments( ListDocuments( false ).Where( d => documentIds.Contains( d.ID ) ).ToArray() );
			}
		}

		/// <summary>
		/// Removes multiple documents from the corpus and then removes unnecessary keywords and updates language information.
		/// </summary>
		/// <param name="rdis">Description of the documents. A rdi object is accepted instead of the corpus ID to decrease number of necessary DB accesses.</param>
		public void RemoveDocuments( RefDocInfo[] rdis )
		{
			using (this.threadGuard.GetActivityScope())
			{
				foreach (RefDocInfo rdi in rdis)
				{
					// Removal is refused outright when any of the documents is open in edit mode,
					// before any change is made.
					if (this.documentLockingTable.IsLocked(getStorageDocumentId(rdi.CorpusId)))
					{
						throw new DeleteExclusionException();
					}
				}

				SQLiteConnection conn = null;
				SQLiteTransaction trans = null;
				SQLiteCommand cmdRemove = null;
				bool exceptionThrown = false;
				List<uint> removedStorageDocIds = new List<uint>();
				List<uint> removedCorpusDocIds = new List<uint>();
				List<string> previewFolders = new List<string>();

				List<uint> scheduledForDeleteStorageDocIds = new List<uint>();
				List<uint> scheduledForDeleteCorpusDocIds = new List<uint>();

				try
				{
					conn = new SQLiteConnection(this.connectionString, true);
					conn.Open();
					trans = conn.BeginTransaction();
					cmdRemove = createCommand( conn, "RemoveDocument" );
					exceptionThrown = true;

					for (int i = 0; i != rdis.Length; i++)
					{
						if (rdis[i].DocType == RefDocType.Bilingual || rdis[i].DocType == RefDocType.Monolingual)
						{
							previewFolders.Add(this.getPreviewFolder(rdis[i].DocType, rdis[i].ID, false));
						}
						scheduledForDeleteCorpusDocIds.Add(rdis[i].CorpusId);

						uint rsid = getStorageDocumentId(rdis[i].CorpusId);

						removeOneDocument( rdis[i], rsid, conn, cmdRemove );
						if ( rsid != SpecialItemIds.None )
							scheduledForDeleteStorageDocIds.Add( rsid );

						// Every 64 documents are committed in their own transaction, and their ids
						// are moved from the scheduled lists to the removed lists. A failure later
						// rolls back only the current batch, and the batches already committed
						// still get their storage data removed in finally.
						if ( i % docRemoveBatchSize == docRemoveBatchSize - 1 )
						{
							exceptionThrown = false;
							trans.Commit();
							trans.Dispose();
							trans = null;
							removedStorageDocIds.AddRange(scheduledForDeleteStorageDocIds);
							scheduledForDeleteStorageDocIds.Clear();
							removedCorpusDocIds.AddRange(scheduledForDeleteCorpusDocIds);
							scheduledForDeleteCorpusDocIds.Clear();
							trans = conn.BeginTransaction();
							exceptionThrown = true;
						}
					}

					exceptionThrown = false;
					trans.Commit();
					trans.Dispose();
					trans = null;
					removedStorageDocIds.AddRange(scheduledForDeleteStorageDocIds);
					scheduledForDeleteStorageDocIds.Clear();
					removedCorpusDocIds.AddRange(scheduledForDeleteCorpusDocIds);
					scheduledForDeleteCorpusDocIds.Clear();

					// Clean stale keywords
					updateKeywordsLangsAfterRemove( conn );
				}
				finally
				{
					// When exceptionThrown is set, a transaction is open with uncommitted removals
					// that must be rolled back.
					if (exceptionThrown)
					{
						trans.Rollback();
						trans.Dispose();
						trans = null;
					}
					if (cmdRemove != null)
					{
						cmdRemove.Dispose();
						cmdRemove = null;
					}
					if (conn != null)
					{
						if (conn.State == System.Data.ConnectionState.Open)
							conn.Close();
						conn.Dispose();
						conn = null;
					}

					// The id caches and the storage blobs are cleaned only for documents whose
					// database rows were committed. Errors here are swallowed.
					try
					{
						// The storage data are removed here
						updateDocumentIdCacheAfterRemove(removedStorageDocIds, removedCorpusDocIds);
						storageService.RemoveDocuments(removedStorageDocIds);

						// Removing useless preview folders
						foreach (string previewFolder in previewFolders)
						{
							if (!string.IsNullOrEmpty(previewFolder) && Directory.Exists(previewFolder))
							{
								Directory.Delete(previewFolder, true);
							}
						}
					}
					catch (Exception)
					{
					}
					finally
					{
						// After the rollback above, trans and conn are already null, so this block
						// finds nothing left to release.
						if (trans != null)
						{
							trans.Rollback();
							trans.Dispose();
						}
						if (conn != null)
						{
							if (conn.State == System.Data.ConnectionState.Open)
								conn.Close();
							conn.Dispose();
						}
					}
				}
			}
		}

		#endregion

		#region Alignment documents

		/// <summary>
		/// Set the alignment doc finished flag.
		/// </summary>
		/// <param name="docId"></param>
		/// <param name="value"></param>
		public void SetAlignmentDocFinished( uint docId, bool value )
		{
			using (this.threadGuard.GetActivityScope())
			{
				SQLiteConnection conn = null;
				SQLiteCommand cmd = null;

				try
				{
					conn = new SQLiteConnection(this.connectionString, true);
					conn.Open();
					cmd = createCommand( conn, "UpdateAlignmentFinished");
					cmd.Parameters["@alignment_finished"].Value = value;
					cmd.Parameters["@id"].Value = docId;
					cmd.ExecuteNonQuery();
					cmd.Dispose();
					cmd = null;
				}
				finally
				{
					if (cmd != null)
						cmd.Dispose();
					if (conn != null)
					{
						if (conn.State == System.Data.ConnectionState.Open)
							conn.Close();
						conn.Dispose();
					}
				}
			}
		}

		#endregion

		#region Indexing

		/// <summary>
		/// Handler of the IndexUpdateNeeded event.
		/// </summary>
		public delegate void IndexUpdateNeededHandler(string srcLangMain, string trgLangMain, bool hasExpressItems);

		/// <summary>
		/// Loads the index of the given language pair if needed.
		/// </summary>
		public void LoadIndex(string srcLangMain, string trgLangMain)
		{
			using (this.threadGuard.GetActivityScope())
			{
				this.indexManager.LoadIndex(srcLangMain, trgLangMain);
			}
		}

		/// <summary>
		/// Unloads the index of the given language pair.
		/// </summary>
		public void UnloadIndex(string srcLangMain, string trgLangMain)
		{
			using (this.threadGuard.GetActivityScope())
			{
			}
		}

		/// <summary>
		/// Clears the index of the given language pair.
		/// </summary>
		public void ClearIndex(string srcLangMain, string trgLangMain)
		{
			using (this.threadGuard.GetActivityScope())
			{
			}
		}

		/// <summary>
		/// Returns information about all indexes, completed with the index queue sizes.
		/// </summary>
		public IndexInfo[] GetAllIndexInfos()
		{
			using (this.threadGuard.GetActivityScope())
			{
				IndexInfo[] indexInfos = this.indexManager.GetAllIndexInfos();
				IndexQueueInfo[] queueInfos = this.storageService.GetAllIndexQueueInfos();

				foreach (IndexInfo indexInfo in indexInfos)
				{
					foreach (IndexQueueInfo queueInfo in queueInfos)
					{
						// Each index takes its queue sizes from the queue with the same language
						// pair. Indexes without a matching queue keep their defaults.
						if (queueInfo.SrcLangMain == indexInfo.SrcLangMain && queueInfo.TrgLangMain == indexInfo.TrgLangMain)
						{
							indexInfo.OutOfDateEntriesEstimate = queueInfo.QueueSize;
							indexInfo.ExpressQueueSize = queueInfo.ExpressQueueSize;
							break;
						}
					}
				}

				return indexInfos;
			}
		}

		/// <summary>
		/// Returns information about the index of the given language pair, completed with the index queue sizes.
		/// </summary>
		public IndexInfo GetIndexInfo(string srcLangCode, string trgLangCode)
		{
			using (this.threadGuard.GetActivityScope())
			{
				IndexInfo indexInfo = this.indexManager.GetIndexInfo(srcLangCode, trgLangCode);
				if (indexInfo == null)
					return null;
				IndexQueueInfo queueInfo = this.storageService.GetIndexQueueInfo(srcLangCode, trgLangCode);
				indexInfo.OutOfDateEntriesEstimate = queueInfo.QueueSize;
				indexInfo.ExpressQueueSize = queueInfo.ExpressQueueSize;
				return indexInfo;
			}
		}

		/// <summary>
		/// Returns the aggregated information of all indexes, or null if no index is loaded.
		/// </summary>
		public GlobalIndexInfo GetGlobalIndexInfo()
		{
			using (this.threadGuard.GetActivityScope())
			{
				return this.indexManager.GetGlobalIndexInfo();
			}
		}

		/// <summary>
		/// Returns whether any index is loaded.
		/// </summary>
		public bool AnyIndexLoaded()
		{
			using (this.threadGuard.GetActivityScope())
			{
				return this.indexManager.AnyIndexLoaded();
			}
		}

		/// <summary>
		/// Creates a lookup session with the specified settings.
		/// </summary>
		public LookupSession GetLookupSession(CorpusLookupSettings stgs)
		{
			using (this.threadGuard.GetActivityScope())
			{
				return this.indexManager.GetLookupSession(stgs);
			}
		}

		/// <summary>
		/// This event is triggered when docs are removed from or added to one language, making the indexes obsolete in that language.
		/// The event is called from another thread, while Corpus operations may or may not be executed at the same time (so locking recommended with Corpus ops).
		/// hasExpressItems parameter is always false when triggered from rentaZo client, because rentaZo client always queues new and modified items as "normal".
		/// </summary>
		public event IndexUpdateNeededHandler IndexUpdateNeeded;

		/// <summary>
		/// Creates an indexing session for the specified language pair.
		/// </summary>
		public IndexingSession GetIndexingSession(string srcLangMain, string trgLangMain, bool isExpress)
		{
			using (this.threadGuard.GetActivityScope())
			{
				return this.indexManager.GetIndexingSession(srcLangMain, trgLangMain, isExpress);
			}
		}

		private const int indexLoadTimeout = 60000; // In msec

		/// <summary>
		/// Stores an index tray.
		/// </summary>
		private class IndexTray
		{
			/// <summary>
			/// The engine of the tray.
			/// </summary>
			public ICorpusIndexEngine Engine;

			/// <summary>
			/// The status of the index.
			/// </summary>
			public IndexInfo.IndexStatuses IndexerStatus;

			/// <summary>
			/// The indexing session in the tray.
			/// </summary>
			public ICorpusIndexingSession IndexingSession;

			/// <summary>
			/// The events to trigger when state changes.
			/// </summary>
			public readonly List<ManualResetEvent> StatusChangedEvents = new List<ManualResetEvent>();

			/// <summary>
			/// The list of lookup sessions currently active with the given index.
			/// </summary>
			public readonly List<ICorpusLookupSession> LookupSessions = new List<ICorpusLookupSession>();

			/// <summary>
			/// The timestamp when an operation occurred.
			/// </summary>
			public DateTime LastAccessed = DateTime.MinValue;
		}

		/// <summary>
		/// An indexing session in the index manager.
		/// </summary>
		public class IndexingSession : IDisposable
		{
			/// <summary>
			/// Number of items in one bunch.
			/// </summary>
			private static int bunchSize = 128; // In items

			/// <summary>
			/// Numbers of bunches in one batch.
			/// </summary>
			private static int bunchesPerBatch = 32;

			private readonly int mySatelliteNumber;

			/// <summary>
			/// The activity scope holding the corpus running.
			/// </summary>
			private ThreadGuard.ActivityScope corpusActivityScope;

			/// <summary>
			/// The segment iterator.
			/// </summary>
			private IIndexIterator indexIterator;

			/// <summary>
			/// The indexing session with the segment indexer.
			/// </summary>
			private ICorpusIndexingSession indexingSession;

			/// <summary>
			/// Termination status while executing: 0 = started, 1 = stop at end of current batch, 2 = stop at once.
			/// </summary>
			private int terminateState = 0; // Integer instead of bool for Interlock methods

			/// <summary>
			/// Internal constructor for the container of an indexing session.
			/// </summary>
			/// <param name="corpus">The owner corpus.</param>
			/// <param name="indexingSession">The indexing session of the index engine.</param>
			/// <param name="indexIterator">The iterator providing the segments to index.</param>
			internal IndexingSession(Corpus corpus, ICorpusIndexingSession indexingSession, IIndexIterator indexIterator)
			{
				// The session holds an activity scope on the corpus until Dispose, so the corpus
				// cannot be disposed while indexing is in progress.
				this.mySatelliteNumber = Interlocked.Increment(ref corpus.satelliteCounter);
				this.corpusActivityScope = corpus.threadGuard.GetActivityScope();
				try
				{
					this.indexIterator = indexIterator;
					this.indexingSession = indexingSession;
				}
				catch
				{
					this.corpusActivityScope.Dispose();
					this.corpusActivityScope = null;
					throw;
				}
			}

			/// <summary>
			/// Performs one batch of indexing. Progress should be retrieved from the storage service.
			/// </summary>
			public bool DoSomeWork()
			{
				// The termination request is reset at the start of each batch, so a stop requested
				// between batches is lost.
				Interlocked.Exchange(ref terminateState, 0);

				bool recallNeeded = false;
				bool hasMoreWork = true;
				SegmentToIndex[] bunch = null;

				// One call processes at most 32 bunches of 128 items, which is 4096 segments.
				for (int b = 0; b != bunchesPerBatch; b++)
				{
					// Begin bunch
					bunch = indexIterator.GetNextBunch(bunchSize);
					indexingSession.ProcessBunch(bunch);
					// A bunch shorter than the bunch size means the queue is drained. That bunch
					// is still processed and committed.
					if (bunch.Length != bunchSize)
					{
						hasMoreWork = false;
						break;
					}

					// Adding zero is an atomic read of the termination state, set from another
					// thread by TerminateWork.
					int locTerminateState = Interlocked.Add(ref terminateState, 0);
					// A hard stop skips the commit and BatchFinished, so the items processed in
					// this batch are not marked as done.
					if (locTerminateState == 2)
						recallNeeded = true;
					if (locTerminateState != 0)
						break;
				}

				if (!recallNeeded)
				{
					indexingSession.Commit();
					indexIterator.BatchFinished();
				}

				return (hasMoreWork);
			}

			/// <summary>
			/// Ends work in the indexer.
			/// </summary>
			/// <param name="soft">Whether to interrupt soft or hard.</param>
			public void TerminateWork(bool soft)
			{
				if (soft)
					Interlocked.Exchange(ref terminateState, 1);
				else
					Interlocked.Exchange(ref terminateState, 2);
			}

			/// <summary>
			/// Disposes the indexing session.
			/// </summary>
			public void Dispose()
			{
				this.indexingSession.Dispose();
				this.indexIterator.Dispose();
				this.corpusActivityScope.Dispose();
				this.corpusActivityScope = null;
			}
		}

		/// <summary>
		/// Iterates over the segments waiting to be indexed for a language pair.
		/// </summary>
		private class IndexIterator : IIndexIterator, IDisposable
		{
			private readonly Corpus corpus;
			private readonly string srcLangCodeMain;
			private readonly string trgLangCodeMain;
			private readonly bool isExpress;
			private readonly StorageService.IndexIterator indexIterator;

			public IndexIterator(Corpus corpus, string srcLangCodeMain, string trgLangCodeMain, bool isExpress)
			{
				this.corpus = corpus;
				this.srcLangCodeMain = srcLangCodeMain;
				this.trgLangCodeMain = trgLangCodeMain;
				this.isExpress = isExpress;
				this.indexIterator = new StorageService.IndexIterator(corpus.storageService, srcLangCodeMain, trgLangCodeMain, isExpress);
			}

			public SegmentToIndex[] GetNextBunch(int howMany)
			{
				return this.indexIterator.GetNextBunch(howMany);
			}

			public void BatchFinished()
			{
				this.indexIterator.BatchFinished();
			}

			public void Dispose()
			{
				this.indexIterator.Dispose();
			}
		}

		/// <summary>
		/// Thrown when a corpus is used whose data version does not fit the current one.
		/// </summary>
		[Serializable]
		public class CorpusVersionException : Exception
		{
			/// <summary>
			/// Whether the corpus is older than the current data version.
			/// </summary>
			public readonly bool Legacy;

			public CorpusVersionException(string message, bool legacy)
				: base(message)
			{
				this.Legacy = legacy;
			}

			protected CorpusVersionException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
				: base( info, context )
			{
			}
		}

		/// <summary>
		/// Thrown when an index is corrupt.
		/// </summary>
		[Serializable]
		public class IndexCorruptException : Exception
		{
			/// <summary>
			/// Public constructor.
			/// </summary>
			public IndexCorruptException(string corpusName, string combinedCode)
				: base("Index is corrupt\r\nCorpus: " + corpusName + "\r\nIndex: " + combinedCode)
			{
			}

			/// <summary>
			/// Deserializer.
			/// </summary>
			/// <param name="info">Data.</param>
			/// <param name="context">Context.</param>
			protected IndexCorruptException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
				: base( info, context )
			{
			}
		}

		/// <summary>
		/// Thrown when a document cannot be deleted because it is locked for editing.
		/// </summary>
		[Serializable]
		public class DeleteExclusionException : Exception
		{
			public DeleteExclusionException()
				: base("A document cannot be delelted as it is open for editing.")
			{
			}

			protected DeleteExclusionException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
				: base( info, context )
			{
			}
		}

		/// <summary>
		/// Thrown when an index could not be loaded.
		/// </summary>
		[Serializable]
		public class FailedToLoadIndexException : Exception
		{
			/// <summary>
			/// Public constructor.
			/// </summary>
			public FailedToLoadIndexException(string corpusName, string combinedCode)
				: base("Failed to load index\r\nCorpus: " + corpusName + "\r\nIndex: " + combinedCode)
			{
			}

			/// <summary>
			/// Public constructor.
			/// </summary>
			public FailedToLoadIndexException(string corpusName, string combinedCode, Exception innerException )
				: base("Failed to load index\r\nCorpus: " + corpusName + "\r\nIndex: " + combinedCode, innerException )
			{
			}

			/// <summary>
			/// Deserializer.
			/// </summary>
			/// <param name="info">Data.</param>
			/// <param name="context">Context.</param>
			protected FailedToLoadIndexException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
				: base( info, context )
			{
			}
		}

		/// <summary>
		/// Thrown when somebody tries to use an index that does not exist.
		/// </summary>
		[Serializable]
		public class IndexDoesNotExistException : Exception
		{
			/// <summary>
			/// Public constructor.
			/// </summary>
			public IndexDoesNotExistException(string corpusName, string combinedCode)
				: base("Index does not exist\r\nCorpus: " + corpusName + "\r\nIndex: " + combinedCode)
			{
			}

			/// <summary>
			/// Deserializer.
			/// </summary>
			/// <param name="info">Data.</param>
			/// <param name="context">Context.</param>
			protected IndexDoesNotExistException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
				: base( info, context )
			{
			}
		}

		/// <summary>
		/// Thrown when an indexing session exists on the index being used while somebody
		/// still tries to launch a new one for that index.
		/// </summary>
		[Serializable]
		public class IndexingSessionExistsException : Exception
		{
			/// <summary>
			/// Public constructor.
			/// </summary>
			public IndexingSessionExistsException(string corpusName, string combinedCode)
				: base( "An indexing session already exists\r\nCorpus: " + corpusName + "\r\nIndex: " + combinedCode )
			{
			}

			/// <summary>
			/// Deserializer.
			/// </summary>
			/// <param name="info">Data.</param>
			/// <param name="context">Context.</param>
			protected IndexingSessionExistsException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
				: base( info, context )
			{
			}
		}

		/// <summary>
		/// Manages indexes, provides facilities for index loading and indexing.
		/// </summary>
		private class IndexManager : IDisposable
		{
			/// <summary>
			/// The owner corpus.
			/// </summary>
			private readonly Corpus corpus;

			private readonly ICorpusIndexEngineFactory engineFactory;

			/// <summary>
			/// The index registry.
			/// </summary>
			private readonly Dictionary<string /* combined code */, IndexTray> indexRegister = new Dictionary<string, IndexTray>();

			/// <summary>
			/// Initializes the index manager.
			/// </summary>
			/// <param name="corpus">The owner corpus.</param>
			public IndexManager(Corpus corpus)
			{
				this.corpus = corpus;
				this.engineFactory = CorpusIndexEngineFactories.ForCorpus(corpus.properties.IndexEngine, this.CreateContentRetriever);

				string pathOfIndexes = Path.Combine( corpus.basePath, indexSubFolderName );

				var allIndexes = this.engineFactory.EnumerateIndexes( pathOfIndexes );
				foreach ( string indexName in allIndexes.HealthyIndexes )
				{
					IndexTray indexTray = new IndexTray();
					this.indexRegister[ indexName ] = indexTray;
				}
				foreach ( string corruptIndexName in allIndexes.CorruptIndexes )
				{
					IndexTray indexTray = new IndexTray();
					indexTray.IndexerStatus = IndexInfo.IndexStatuses.Corrupt;
					this.indexRegister[corruptIndexName] = indexTray;
				}

				Log.WriteVerbose("Corpus " + corpus.Name + ": Index manager created");
			}

			/// <summary>
			/// Creates a content retriever for the corpus and the specified hit retrieval settings.
			/// </summary>
			private IContentRetriever CreateContentRetriever(CorpusLookupSettings stgs)
			{
				return ContentRetrieverLoan.Take(this, stgs, () => this.MakeContentRetriever(stgs));
			}

			private ContentRetriever MakeContentRetriever(CorpusLookupSettings stgs)
			{
				return new ContentRetriever(this.corpus, stgs);
			}

			/// <summary>
			/// Disposes the index managers and all indexes therein.
			/// </summary>
			public void Dispose()
			{
				try
				{
					Log.WriteVerbose("Corpus " + this.corpus.Name + ": Disposing index manager");
					lock (this.indexRegister)
					{
						foreach (KeyValuePair<string, IndexTray> regElm in this.indexRegister)
						{
							try
							{
								IndexTray it = regElm.Value;
								ICorpusIndexEngine engine = it.Engine;
								// The engine reference is cleared before disposal, so nothing can
								// reach an engine that is being disposed.
								it.Engine = null; // Protect in case outer is not best behaved.

								if ( it.IndexingSession != null )
									Log.WriteError( "Corpus " + this.corpus.Name + ": Disposing index " + regElm.Key + " but there is an indexing session" );

								if ( it.LookupSessions.Count != 0 )
									Log.WriteError( "Corpus " + this.corpus.Name + ": Disposing index " + regElm.Key + " but there are " + it.LookupSessions.Count + " lookup sessions" );

								if ( engine != null )
									engine.Dispose();
								MSDependencyContainer.Instance.ServiceProvider.GetService<IPerformanceCounterManager>()?.OnCorpusIndexUnloaded( this.corpus.Guid, regElm.Key );
							}
							catch ( Exception ex )
							{
								Log.WriteError( "Corpus " + this.corpus.Name + ": Dispose failed", ex );
							}
						}
						this.indexRegister.Clear();
					}
					Log.WriteVerbose( "Corpus " + this.corpus.Name + ": Index manager disposed" );
				}
				catch (Exception ex)
                {
					Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, false);
				}
			}

			public bool AnyIndexLoaded()
			{
				List<IndexTray> indexTrays;
				lock (this.indexRegister)
				{
					// The trays are copied under the register lock and then inspected one at a
					// time under each tray's own lock. The register lock is never held while a
					// tray lock is taken.
					indexTrays = new List<IndexTray>( this.indexRegister.Count );
					foreach ( KeyValuePair<string, IndexTray> regElm in this.indexRegister )
						indexTrays.Add( regElm.Value );
				}

				foreach ( IndexTray it in indexTrays )
				{
					lock ( it )
					{
						if ( it.IndexerStatus == IndexInfo.IndexStatuses.Loaded )
							return true;
					}
				}

				return false;
			}

			public IndexInfo GetIndexInfo(string srcLangMain, string trgLangMain)
            {
				string combinedCode = LangCodeHelper.GetCombinedCode( srcLangMain, trgLangMain );

				IndexTray it;
				lock (this.indexRegister)
				{
					if (!this.indexRegister.TryGetValue(combinedCode, out it))
					{
						return null;
					}
				}

				lock(it)
				{
					IndexInfo indexInfo = new IndexInfo();
					indexInfo.SrcLangMain = srcLangMain;
					indexInfo.TrgLangMain = trgLangMain;
					indexInfo.IndexStatus = it.IndexerStatus;
					if ( it.IndexerStatus == IndexInfo.IndexStatuses.Loaded )
						indexInfo.IndexedEntryCount = it.Engine.IndexedEntryCount;
					else if ( it.IndexerStatus == IndexInfo.IndexStatuses.NotLoaded || it.IndexerStatus == IndexInfo.IndexStatuses.Corrupt )
						indexInfo.IndexedEntryCount = this.engineFactory.GetIndexedEntryCount( Path.Combine( this.corpus.basePath, indexSubFolderName ), combinedCode );
					else
						indexInfo.IndexedEntryCount = -1;
					indexInfo.LookupSessionCount = it.LookupSessions.Count;
					indexInfo.IndexingSessionExists = it.IndexingSession != null;
					// When both lookup and indexing sessions are active, the index counts as in
					// use right now. Otherwise the last recorded access is reported.
					if (indexInfo.LookupSessionCount != 0 && indexInfo.IndexingSessionExists)
						indexInfo.LastAccessed = DateTime.UtcNow;
					else
						indexInfo.LastAccessed = it.LastAccessed;
					return indexInfo;
				}
			}

			public IndexInfo[] GetAllIndexInfos()
			{
				string pathOfIndexes = Path.Combine(this.corpus.basePath, indexSubFolderName);

				Dictionary<string, IndexTray> indexTrays = new Dictionary<string, IndexTray>();
				lock (this.indexRegister)
				{
					foreach (KeyValuePair<string, IndexTray> regElm in this.indexRegister)
					{
						indexTrays[regElm.Key] = regElm.Value;
					}
				}

				List<IndexInfo> indexInfos = new List<IndexInfo>();
				foreach (KeyValuePair<string, IndexTray> regElm in indexTrays)
				{
					IndexTray it = regElm.Value;
					lock (it)
					{
						IndexInfo indexInfo = new IndexInfo();
						LangCodeHelper.SplitCombinedCode( regElm.Key, out indexInfo.SrcLangMain, out indexInfo.TrgLangMain );
						indexInfo.IndexStatus = it.IndexerStatus;
						// A loaded engine reports its live count, an unloaded or corrupt index is
						// counted from disk, and -1 marks a transitional state such as Loading.
						if ( it.IndexerStatus == IndexInfo.IndexStatuses.Loaded )
							indexInfo.IndexedEntryCount = it.Engine.IndexedEntryCount;
						else if ( it.IndexerStatus == IndexInfo.IndexStatuses.NotLoaded || it.IndexerStatus == IndexInfo.IndexStatuses.Corrupt )
							indexInfo.IndexedEntryCount = this.engineFactory.GetIndexedEntryCount( pathOfIndexes, regElm.Key );
						else
							indexInfo.IndexedEntryCount = -1;
						indexInfo.LookupSessionCount = it.LookupSessions.Count;
						indexInfo.IndexingSessionExists = it.IndexingSession != null;
						if (indexInfo.LookupSessionCount != 0 && indexInfo.IndexingSessionExists)
							indexInfo.LastAccessed = DateTime.UtcNow;
						else
							indexInfo.LastAccessed = it.LastAccessed;
						indexInfos.Add(indexInfo);
					}
				}

				return indexInfos.ToArray();
			}

			public GlobalIndexInfo GetGlobalIndexInfo()
            {
				string pathOfIndexes = Path.Combine(this.corpus.basePath, indexSubFolderName);

				Dictionary<string, IndexTray> indexTrays = new Dictionary<string, IndexTray>();
				lock (this.indexRegister)
				{
					foreach (KeyValuePair<string, IndexTray> regElm in this.indexRegister)
					{
						indexTrays[regElm.Key] = regElm.Value;
					}
				}

				bool anyHealthyEngine = false;
				int entries = 0;
				DateTime lastUsedIndexLastUsed = DateTime.MinValue;
				DateTime lastUsatedIndexLastModified = DateTime.MinValue;
				List<string> onlyUninitializedIndexes = new List<string>();

				foreach (KeyValuePair<string, IndexTray> regElm in indexTrays)
				{
					IndexTray it = regElm.Value;
					lock (it)
					{
						if (it.IndexerStatus == IndexInfo.IndexStatuses.Loaded)
						{
							anyHealthyEngine = true;
							entries += it.Engine.IndexedEntryCount;
							DateTime engineLastUsed = it.Engine.LastUsed;
							if (engineLastUsed > lastUsedIndexLastUsed)
							{
								lastUsedIndexLastUsed = engineLastUsed;
							}
							DateTime engineLastModified = it.Engine.LastModified;
							if ( engineLastModified > lastUsatedIndexLastModified )
							{
								lastUsatedIndexLastModified = engineLastModified;
							}
						}
						else
						{
							onlyUninitializedIndexes.Add(regElm.Key);
						}
					}
				}

				// Returns null unless at least one index is loaded. Only then are the indexes that
				// are not loaded added from their on-disk figures.
				if ( anyHealthyEngine )
                {
					foreach (string lcc in onlyUninitializedIndexes)
					{
						entries += this.engineFactory.GetIndexedEntryCount(pathOfIndexes, lcc);
						DateTime engineLastUsed = this.engineFactory.GetLastUsed(pathOfIndexes, lcc);
						if (engineLastUsed > lastUsedIndexLastUsed)
						{
							lastUsedIndexLastUsed = engineLastUsed;
						}
						DateTime engineLastModified = this.engineFactory.GetLastModified(pathOfIndexes, lcc);
						if (engineLastModified > lastUsatedIndexLastModified)
						{
							lastUsatedIndexLastModified = engineLastModified;
						}
					}
					return new GlobalIndexInfo(entries, lastUsedIndexLastUsed, lastUsatedIndexLastModified);
				}
				else
                {
					return null;
                }
            }

			/// <summary>
			/// Called from loadIndexImpl.
			/// Status in the index tray must be handled by the caller BEFORE the call (-> thread conflict resolving).
			/// </summary>
			/// <param name="regElm">Index register element to refresh.</param>
			private void doLoadIndex(KeyValuePair<string, IndexTray> regElm)
			{
				Log.WriteVerbose("Corpus " + this.corpus.Name + ": Loading index");
				List<ManualResetEvent> eventsCopy = null;

				try
				{
					Exception hold = null;
					ICorpusIndexEngine engine = null;

					try
					{
						string pathOfIndexes = Path.Combine(this.corpus.basePath, indexSubFolderName);
						engine = this.engineFactory.Open(pathOfIndexes, regElm.Key);
					}
					catch (Exception ex)
					{
						hold = ex;
					}

					// Status, engine and waiter list are published together under the tray lock.
					// Waiters are signalled only afterwards, in finally, so they always see the
					// final status.
					lock (regElm.Value)
					{
						regElm.Value.Engine = engine;
						// A failed load leaves the tray NotLoaded with LastAccessed at its
						// minimum, so a later call tries the load again.
						regElm.Value.LastAccessed = (engine == null ? DateTime.MinValue : DateTime.UtcNow);
						regElm.Value.IndexerStatus = (engine != null ? IndexInfo.IndexStatuses.Loaded : IndexInfo.IndexStatuses.NotLoaded);
						eventsCopy = new List<ManualResetEvent>(regElm.Value.StatusChangedEvents);
						regElm.Value.StatusChangedEvents.Clear();
					}

					if (hold != null)
						throw (hold);

					MSDependencyContainer.Instance.ServiceProvider.GetService<IPerformanceCounterManager>()?.OnCorpusIndexLoaded( this.corpus.Guid, regElm.Key );
				}
				catch (Exception ex)
				{
					// Any load failure, including the one that was held, is rethrown wrapped with
					// the corpus name and the combined code.
					throw new FailedToLoadIndexException(this.corpus.Name, regElm.Key, ex);
				}
				finally
				{
					if (eventsCopy != null)
						foreach (ManualResetEvent evnt in eventsCopy)
							evnt.Set();
				}
			}

			/// <summary>
			/// Loads an index if needed. The index must exist. Does not update the last modified time stamp of the index.
			/// </summary>
			/// <param name="combinedCode">Combined code of the language pair.</param>
			/// <returns>
			/// <para>For usage in GetLookupSession.</para>
			/// <para>Returns false if an index with the given codes does not exist.</para>
			/// </returns>
			private bool loadIndexImpl(string combinedCode)
			{
				Log.WriteVerbose("Corpus " + this.corpus.Name + ": LoadIndex called for " + combinedCode);

				IndexTray regElm = null;
				lock (this.indexRegister)
				{
					this.indexRegister.TryGetValue(combinedCode, out regElm);
					if (regElm == null)
						return false;
				}

				IndexInfo.IndexStatuses st;
				ManualResetEvent touchMe = new ManualResetEvent(false);
				lock (regElm)
				{
					st = regElm.IndexerStatus;
					Log.WriteVerbose("Corpus " + this.corpus.Name + ": Index status is " + st.ToString() + " for " + combinedCode);

					if (st == IndexInfo.IndexStatuses.Loaded)
					{
						regElm.LastAccessed = DateTime.UtcNow;
						return true;
					}
					if (regElm.IndexerStatus == IndexInfo.IndexStatuses.Corrupt)
						throw new IndexCorruptException(this.corpus.Name, combinedCode);

					// Only the first caller moves the tray from NotLoaded to Loading and loads it.
					// Later callers see Loading and wait on their own event, which doLoadIndex
					// sets.
					if (regElm.IndexerStatus == IndexInfo.IndexStatuses.NotLoaded)
						regElm.IndexerStatus = IndexInfo.IndexStatuses.BeingLoaded;
					// Every caller registers an event, including a caller that does the load
					// itself. doLoadIndex sets and clears the whole list.
					regElm.StatusChangedEvents.Add(touchMe);
				}

				if (st == IndexInfo.IndexStatuses.NotLoaded)
				{
					KeyValuePair<string, IndexTray> ksvp =
						new KeyValuePair<string, IndexTray>(combinedCode, regElm);
					this.doLoadIndex(ksvp);
					Log.WriteVerbose("Corpus " + this.corpus.Name + ": Index load finished: " + combinedCode);
					return true;
				}

				if (st == IndexInfo.IndexStatuses.BeingLoaded)
				{
					// A timed-out wait is only logged. The status check below still decides
					// between success and FailedToLoadIndexException.
					if (!touchMe.WaitOne(indexLoadTimeout, false))
						Log.WriteWarning("Corpus " + this.corpus.Name + ": Wait for load by other call timed out: " + combinedCode);
					lock (regElm)
					{
						if (regElm.IndexerStatus != IndexInfo.IndexStatuses.Loaded)
							throw new FailedToLoadIndexException( this.corpus.Name, combinedCode );
					}
					Log.WriteVerbose("Corpus " + this.corpus.Name + ": Index load by other call finished: " + combinedCode);
					return true;
				}

				if (st == IndexInfo.IndexStatuses.BeingUnloaded)
				{
					// While an index is being unloaded, the caller waits once and then re-reads
					// the status. A tray found in Unloading again fails instead of waiting a
					// second time.
					if (!touchMe.WaitOne(indexLoadTimeout, false))
					{
						Log.WriteWarning("Corpus " + this.corpus.Name + ": Wait for unload timed out: " + combinedCode);
						throw new FailedToLoadIndexException( this.corpus.Name, combinedCode );
					}

					IndexInfo.IndexStatuses locSt;
					ManualResetEvent touchMe2 = new ManualResetEvent(false);
					lock (regElm)
					{
						locSt = regElm.IndexerStatus;
						if (regElm.IndexerStatus == IndexInfo.IndexStatuses.Loaded)
							return true;

						if (regElm.IndexerStatus == IndexInfo.IndexStatuses.NotLoaded)
						{
							regElm.IndexerStatus = IndexInfo.IndexStatuses.BeingLoaded;
							regElm.StatusChangedEvents.Add(touchMe2);
						}
						else if (regElm.IndexerStatus == IndexInfo.IndexStatuses.Corrupt)
							throw new IndexCorruptException(this.corpus.Name, combinedCode);
						else if (regElm.IndexerStatus == IndexInfo.IndexStatuses.BeingLoaded)
						{
							regElm.StatusChangedEvents.Add(touchMe2);
						}
						else if (regElm.IndexerStatus == IndexInfo.IndexStatuses.BeingUnloaded)
							throw new FailedToLoadIndexException( this.corpus.Name, combinedCode );
						else
							throw new InvalidProgramException("Unhandled scenario (something terrible has happened) / reloading index being unloaded");
					}

					if (locSt == IndexInfo.IndexStatuses.NotLoaded)
					{
						KeyValuePair<string, IndexTray> ksvp =
							new KeyValuePair<string, IndexTray>(combinedCode, regElm);
						this.doLoadIndex(ksvp);
						Log.WriteVerbose("Corpus " + this.corpus.Name + ": Index re-load finished: " + combinedCode);
						return true;
					}

					if (!touchMe2.WaitOne(indexLoadTimeout, false))
						Log.WriteWarning("Corpus " + this.corpus.Name + ": Wait for re-load timed out: " + combinedCode);
					lock (regElm)
					{
						if (regElm.IndexerStatus != IndexInfo.IndexStatuses.Loaded)
							throw new FailedToLoadIndexException( this.corpus.Name, combinedCode );
					}
					return true;
				}

				throw new InvalidProgramException("Unhandled scenario (something terrible has happened) / LoadIndex end");
			}

			/// <summary>
			/// Loads an index if needed. The index must exist.
			/// </summary>
			/// <param name="srcLangMain">Main language code of the source language.</param>
			/// <param name="trgLangMain">Main language code of the target language.</param>
			public void LoadIndex( string srcLangMain, string trgLangMain )
			{
				string combinedCode = LangCodeHelper.GetCombinedCode( srcLangMain, trgLangMain );
				if ( !this.loadIndexImpl( combinedCode ) )
					throw new IndexDoesNotExistException( this.corpus.Name, combinedCode );
			}

			/// <summary>
			/// Ensures that the indexes for the specific language pair exist. Only call when modifying corpus content.
			/// </summary>
			/// <param name="srcLangMain">The main source language code.</param>
			/// <param name="trgLangMain">The main target language code.</param>
			private void ensureIndex(string srcLangMain, string trgLangMain)
			{
				IndexTray regElm = null;
				string combinedCode = LangCodeHelper.GetCombinedCode( srcLangMain, trgLangMain );
				lock (this.indexRegister)
				{
					this.indexRegister.TryGetValue(combinedCode, out regElm);
					if (regElm == null)
					{
						string pathOfIndexes = Path.Combine( this.corpus.basePath, indexSubFolderName );
						// The index is created on disk and its engine closed immediately. The tray
						// starts NotLoaded and is opened lazily by loadIndexImpl.
						using ( ICorpusIndexEngine engine = this.engineFactory.Create( pathOfIndexes, combinedCode ) )
						{
							// Won't use the instance
						}
						regElm = new IndexTray();
						this.indexRegister[combinedCode] = regElm;
					}
				}
			}

			/// <summary>
			/// Makes sure all indexes are initialized for the given language pair.
			/// The method calls ensureIndex, so takes out appropriate index locks.
			/// </summary>
			public void EnsureIndexes( string srcLangCode, string trgLangCode )
			{
				string srcLangMain = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese( srcLangCode );
				string trgLangMain = trgLangCode == null ? null : LangCodeHelper.GetMainLangCodeOrFullCodeForChinese( trgLangCode );

				// Languages that are only targets get no index with themselves as source. A
				// bilingual pair gets one index per direction.
				if ( !LanguageData.IsOnlyTarget( srcLangMain ) )
					this.ensureIndex( srcLangMain, trgLangMain );
				if ( trgLangCode != null && !LanguageData.IsOnlyTarget( trgLangMain ) )
					this.ensureIndex( trgLangMain, srcLangMain );
			}

			public bool HasMonolingualIndexForLang( string langCode )
			{
				string mainLangCode = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(langCode);
				string combinedCode = LangCodeHelper.GetCombinedCode(mainLangCode, null);

				return indexRegister.ContainsKey(combinedCode);
            }

			/// <summary>
			/// Checks whether an index exists for the given language pair.
			/// </summary>
			/// <param name="srcLangCode">The source language code.</param>
			/// <param name="trgLangCode">The target language code.</param>
			/// <param name="monoLingAllowed">Whether a monolingual index of the source language is also accepted.</param>
			/// <returns>Whether the index exists.</returns>
			public bool HasIndexForLangPair( string srcLangCode, string trgLangCode, bool monoLingAllowed )
			{
				// Ensure correct arguments
				string srcLangMain = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese( srcLangCode );
				string trgLangMain = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese( trgLangCode );

				// Get combined codes
				string combinedCode = LangCodeHelper.GetCombinedCode( srcLangMain, trgLangMain );
				string combinedCodeMono = LangCodeHelper.GetCombinedCode( srcLangMain, null );

				// Check the index existence
				bool res = false;
				lock ( this.indexRegister )
				{
					res |= indexRegister.ContainsKey( combinedCode );
					if ( !res && monoLingAllowed )
						res |= indexRegister.ContainsKey( combinedCodeMono );
				}

				return res;
			}

			private LookupSession makeDummyLookupSession( CorpusLookupSettings stgs )
            {
				return new LookupSession( this.corpus, stgs, null, null );
            }

			/// <summary>
			/// Creates a lookup session for the languages in the settings.
			/// If monolingual lookup is requested, a monolingual lookup session is also created.
			/// </summary>
			/// <param name="stgs">The lookup settings.</param>
			/// <returns>The new lookup session.</returns>
			public LookupSession GetLookupSession( CorpusLookupSettings stgs )
			{
				string combinedCodeBilingual = LangCodeHelper.GetCombinedCode( LangCodeHelper.GetMainLangCodeOrFullCodeForChinese( stgs.SrcLangCode ),
					LangCodeHelper.GetMainLangCodeOrFullCodeForChinese( stgs.TrgLangCode ) );
				string combinedCodeMonolingual = null;
				if ( stgs.PerformMonoLingLookup )
				{
					combinedCodeMonolingual = LangCodeHelper.GetCombinedCode( LangCodeHelper.GetMainLangCodeOrFullCodeForChinese( stgs.SrcLangCode ), null );
				}

				// Load indexes

				if ( !this.loadIndexImpl( combinedCodeBilingual ) )
					combinedCodeBilingual = null;
				if ( combinedCodeMonolingual != null && !this.loadIndexImpl( combinedCodeMonolingual ) )
					combinedCodeMonolingual = null;

				// Dummy session if no index here
				if ( combinedCodeBilingual == null && combinedCodeMonolingual == null )
					return this.makeDummyLookupSession( stgs );

				IndexTray regElmBilingual = null;
				IndexTray regElmMonolingual = null;
				lock ( this.indexRegister )
				{
					if ( combinedCodeBilingual != null )
						this.indexRegister.TryGetValue( combinedCodeBilingual, out regElmBilingual );
					if ( combinedCodeMonolingual != null )
						this.indexRegister.TryGetValue( combinedCodeMonolingual, out regElmMonolingual );
				}

				// Not found? Dummy session
				if ( regElmBilingual == null && regElmMonolingual == null )
					return this.makeDummyLookupSession( stgs );

				// Session keeper
				ICorpusLookupSession lookupSessionBilingual = null;
				ICorpusLookupSession lookupSessionMonolingual = null;

				LookupSession result;
				
				// A content retriever loan is held while the engine sessions are created and is
				// released at the end of this block.
				using(new ContentRetrieverLoan(this, stgs, () => this.MakeContentRetriever(stgs)))
				{
					try
					{
						// Create lookup session(s)
						if ( regElmBilingual != null )
						{
							lock ( regElmBilingual )
							{
								if ( regElmBilingual.IndexerStatus == IndexInfo.IndexStatuses.Loaded )
								{
									// Create session
									lookupSessionBilingual = regElmBilingual.Engine.CreateLookupSession( new SessionLifetimeNotifier( regElmBilingual ), stgs );
									// Enter in registry
									regElmBilingual.LookupSessions.Add( lookupSessionBilingual );
								}
							}
						}
						if ( regElmMonolingual != null )
						{
							lock ( regElmMonolingual )
							{
								if ( regElmMonolingual.IndexerStatus == IndexInfo.IndexStatuses.Loaded )
								{
									// Create session
									lookupSessionMonolingual = regElmMonolingual.Engine.CreateLookupSession( new SessionLifetimeNotifier( regElmMonolingual ), stgs );
									// Enter in registry
									regElmMonolingual.LookupSessions.Add( lookupSessionMonolingual );
								}
							}
						}

						result = new LookupSession(this.corpus, stgs, lookupSessionBilingual, lookupSessionMonolingual);

						// Both locals are cleared once the LookupSession owns the sessions, so the
						// finally block disposes them only when construction failed.
						lookupSessionMonolingual = null;
						lookupSessionBilingual = null;
					}
					finally
					{
						if(lookupSessionMonolingual != null)
						{
							lookupSessionMonolingual.Dispose();
							lookupSessionMonolingual = null;
						}
						if(lookupSessionBilingual != null)
						{
							lookupSessionBilingual.Dispose();
							lookupSessionBilingual = null;
						}
					}
				}

				return result;
			}

			/// <summary>
			/// Creates an indexing session for the specified language pair.
			/// </summary>
			/// <param name="srcLangMain">Main source language code.</param>
			/// <param name="trgLangMain">Main target language code.</param>
			/// <param name="isExpress">Whether the express queue is processed.</param>
			/// <returns>The new indexing session.</returns>
			public IndexingSession GetIndexingSession( string srcLangMain, string trgLangMain, bool isExpress )
			{
				string combinedCode = LangCodeHelper.GetCombinedCode( srcLangMain, trgLangMain );

				this.LoadIndex( srcLangMain, trgLangMain );

				IndexTray regElm = null;
				lock ( this.indexRegister )
				{
					this.indexRegister.TryGetValue( combinedCode, out regElm );
				}

				if ( regElm == null )
					throw new IndexDoesNotExistException( this.corpus.Name, combinedCode );

				IndexingSession result = null;
				IndexIterator iterEngine = null;
				ICorpusIndexingSession lookupSessionEngine = null;
				try
				{
					lock ( regElm )
					{
						// The index was loaded above, but it may be unloaded again before this
						// lock. Only one indexing session may exist per index.
						if ( regElm.IndexerStatus != IndexInfo.IndexStatuses.Loaded )
							throw new InvalidOperationException( "Index is not loaded\r\nCorpus: " + this.corpus.Name + "\r\nIndex: " + combinedCode );

						if ( regElm.IndexingSession != null )
							throw new IndexingSessionExistsException( this.corpus.Name, combinedCode );

						iterEngine = new IndexIterator(this.corpus, srcLangMain, trgLangMain, isExpress);
						lookupSessionEngine = regElm.Engine.CreateIndexingSession( new SessionLifetimeNotifier( regElm ) );
						regElm.IndexingSession = lookupSessionEngine;

						result = new IndexingSession( this.corpus, lookupSessionEngine, iterEngine );
						// Once IndexingSession owns the engine session and iterator, the locals
						// are cleared so finally does not dispose them.
						lookupSessionEngine = null;
						iterEngine = null;
					}
				}
				finally
				{
					if (lookupSessionEngine != null)
						lookupSessionEngine.Dispose();
					if (iterEngine != null)
						iterEngine.Dispose();
				}

				return result;
			}

			/// <summary>
			/// Simple registry for sessions. This class listens when sessions are disposed so it can remove them.
			/// </summary>
			private class SessionLifetimeNotifier : ISessionLifetimeNotifier
			{
				/// <summary>
				/// The index tray in which the session is placed.
				/// </summary>
				private readonly IndexTray it;

				/// <summary>
				/// Creates a lifetime notifier.
				/// </summary>
				/// <param name="it">The index tray.</param>
				public SessionLifetimeNotifier(IndexTray it)
				{
					this.it = it;
				}

				/// <summary>
				/// Disposes a session.
				/// </summary>
				/// <param name="whichSession">The session to remove from the tray.</param>
				public void SessionDisposed( Object whichSession )
				{
					lock ( this.it )
					{
						this.it.LastAccessed = DateTime.UtcNow;
						foreach ( ICorpusLookupSession lcSession in it.LookupSessions )
						{
							// The status is re-checked under the tray lock. Between loadIndexImpl
							// and this lock the index may have changed state; if it is no longer
							// loaded, no session is created for it.
							if ( lcSession == whichSession )
							{
								it.LookupSessions.Remove( lcSession );
								return;
							}
						}
						if ( it.IndexingSession == whichSession )
						{
							it.IndexingSession = null;
						}
					}
				}
			}
		}

		#endregion

		#region DocumentAdder

		/// <summary>
		/// Adds documents to the corpus.
		/// </summary>
		public class DocumentAdder : IDisposable
		{
			/// <summary>
			/// For diagenostic use: The number of the satellite object.
			/// </summary>
			private readonly int mySatelliteNumber;

			/// <summary>
			/// The containing corpus.
			/// </summary>
			private Corpus corpus;

			/// <summary>
			/// The activity scope holding the corpus running.
			/// </summary>
			private ThreadGuard.ActivityScope corpusActivityScope;

			private SQLiteConnection conn;
			private bool connectionIsOpen;
			private SQLiteCommand cmdAddDocument;
			private SQLiteCommand cmdAddKeyword;
			private SQLiteCommand cmdAddKeywordPivot;

			internal DocumentAdder(Corpus corpus)
			{
				this.mySatelliteNumber = Interlocked.Increment(ref corpus.satelliteCounter);
				this.corpusActivityScope = corpus.threadGuard.GetActivityScope();
				try
				{
					this.corpus = corpus;
					this.conn = new SQLiteConnection(corpus.connectionString, true);
					this.conn.Open();
					this.connectionIsOpen = true;

					this.cmdAddDocument = createCommand(this.conn, "AddDocument");
					this.cmdAddKeyword = createCommand(this.conn, "AddKeyword");
					this.cmdAddKeywordPivot = createCommand(this.conn, "AddKeywordPivot");
				}
				catch
				{
					this.corpusActivityScope.Dispose();
					this.corpusActivityScope = null;
					throw;
				}
			}

			/// <summary>
			/// Resolves the keywords to IDs (adding the unknown ones) and registers the languages of the document.
			/// </summary>
			private List<uint> resolveKeywordsUpdateLangs(List<string> keywords, string srcLangCode, string trgLangCode)
			{
				List<uint> kwIds = new List<uint>();

				// New keywords are inserted and cached under the write lock within the caller's
				// transaction. If that transaction rolls back, the cache keeps ids whose rows were
				// rolled back, and the caller reloads the cache.
				using (new WriteLockScope(this.corpus.cachedInfoLock))
				{
					foreach (string kw in keywords)
					{
						uint kwId;
						if (!this.corpus.keywordToId.TryGetValue(kw, out kwId))
						{
							this.cmdAddKeyword.Parameters["@kw_text"].Value = kw;
							kwId = (uint)(long)this.cmdAddKeyword.ExecuteScalar();
							this.corpus.keywordToId[kw] = kwId;
							this.corpus.idToKeyword[kwId] = kw;
						}
						kwIds.Add(kwId);
					}

					if (this.corpus.langCodeDict.ContainsKey(srcLangCode))
						this.corpus.langCodeDict[srcLangCode] |= 1;
					else
						this.corpus.langCodeDict[srcLangCode] = 1;

					if (trgLangCode != null)
					{
						if (this.corpus.langCodeDict.ContainsKey(trgLangCode))
							this.corpus.langCodeDict[trgLangCode] |= 2;
						else
							this.corpus.langCodeDict[trgLangCode] = 2;
					}

					this.corpus.updateLangsInProperties();
				}

				return kwIds;
			}

			private void updateDocIdCache(uint storageDocId, uint corpusDocId)
			{
				using (new WriteLockScope(this.corpus.cachedInfoLock))
				{
					this.corpus.storageDocIdToCorpusDocId[storageDocId] = corpusDocId;
					this.corpus.corpusDocIdToStorageDocId[corpusDocId] = storageDocId;
				}
			}

			/// <summary>
			/// Adds the document record to the corpus database. Adds missing columns to the database if needed.
			/// </summary>
			private void addDocument(RefDocInfo rdi, DateTime now, uint storageDocumentId, byte[] tagDefBytes, byte[] externalPreviewInfoBytes)
			{
				SQLiteTransaction trans = this.conn.BeginTransaction();

				try
				{
					List<uint> kwIds = resolveKeywordsUpdateLangs(rdi.KeyWords, rdi.SourceLangCode, rdi.TargetLangCode);
					ByteBuffer kwblob = this.corpus.serializeKeywordIds(kwIds);

					this.cmdAddDocument.Parameters["@name"].Value = rdi.Name;
					this.cmdAddDocument.Parameters["@src_lang_code"].Value = rdi.SourceLangCode;
					object trgLangValue = DBNull.Value;
					if (rdi.TargetLangCode != null)
						trgLangValue = rdi.TargetLangCode;
					this.cmdAddDocument.Parameters["@trg_lang_code"].Value = trgLangValue;
					this.cmdAddDocument.Parameters["@doc_type"].Value = (int)rdi.DocType;
					this.cmdAddDocument.Parameters["@orig_extension"].Value = (rdi.OriginalExtension == null ? "" : rdi.OriginalExtension);
					this.cmdAddDocument.Parameters["@create_date"].Value = now;
					this.cmdAddDocument.Parameters["@modif_date"].Value = now;
					this.cmdAddDocument.Parameters["@keywords_bin"].Value = kwblob.GetRawBufferCopy();
					this.cmdAddDocument.Parameters["@storage_doc_id"].Value = storageDocumentId;
					this.cmdAddDocument.Parameters["@doc_guid"].Value = rdi.ID.ToString();
					this.cmdAddDocument.Parameters["@alignment_finished"].Value = rdi.FinishedAlignment;
					if (tagDefBytes == null)
						this.cmdAddDocument.Parameters["@filter_config"].Value = DBNull.Value;
					else
						this.cmdAddDocument.Parameters["@filter_config"].Value = tagDefBytes;
					object externalPreviewInfoValue = externalPreviewInfoBytes;
					if (externalPreviewInfoBytes == null)
						externalPreviewInfoValue = DBNull.Value;
					this.cmdAddDocument.Parameters["@external_preview_info"].Value = externalPreviewInfoValue;
					this.cmdAddDocument.Parameters["@structural_alignment"].Value = rdi.StructuralAlignment;
					this.cmdAddDocument.Parameters["@description"].Value = rdi.Description;

					// The insert returns the new corpus id, which is written back into rdi before
					// the keyword pivots are added.
					rdi.CorpusId = (uint)(long)this.cmdAddDocument.ExecuteScalar();
					this.corpus.updateKeywordPivot(this.cmdAddKeywordPivot, null, rdi.CorpusId, kwIds, null);

					trans.Commit();
					// The id cache is updated only after the commit succeeds.
					updateDocIdCache(storageDocumentId, rdi.CorpusId);
				}
				catch (SQLiteException ex)
				{
					bool previewInfoColumnMissing = IsColumnMissingException(ex, CorpusDatabaseMissingColumn.ExternalPreviewInfo);
					bool descriptionColumnMissing = IsColumnMissingException(ex, CorpusDatabaseMissingColumn.Description);
					// When an older database lacks a column, it is added and the whole insert
					// retried. The cache is reloaded first because the rolled-back transaction may
					// have left keyword ids cached.
					if (previewInfoColumnMissing || descriptionColumnMissing)
					{
						trans.Rollback();
						this.corpus.doInitCache();
						if (previewInfoColumnMissing)
							this.corpus.AddColumnToDatabase(this.conn, CorpusDatabaseMissingColumn.ExternalPreviewInfo);
						if (descriptionColumnMissing)
							this.corpus.AddColumnToDatabase(this.conn, CorpusDatabaseMissingColumn.Description);

						addDocument(rdi, now, storageDocumentId, tagDefBytes, externalPreviewInfoBytes);
					}
					else
					{
						trans.Rollback();
						this.corpus.doInitCache();
						throw;
					}
				}
				catch
				{
					trans.Rollback();
					this.corpus.doInitCache();
					throw;
				}
				finally
				{
					trans.Dispose();
				}
			}

			private static void recursiveCopy(string srcPath, string trgPath)
			{
				DirectoryInfo srcDir = new DirectoryInfo(srcPath);

				foreach (FileInfo file in srcDir.GetFiles())
				{
					File.Copy(file.FullName, Path.Combine(trgPath, file.Name));
				}

				foreach (DirectoryInfo subDir in srcDir.GetDirectories())
				{
					string trgSubDir = Path.Combine(trgPath, subDir.Name);
					if (!Directory.Exists(trgSubDir))
						Directory.CreateDirectory(trgSubDir);
					recursiveCopy(subDir.FullName, trgSubDir);
				}
			}

			private void copyPreviewFiles(RefDocInfo rdi, string previewFilesPath)
			{
				if (previewFilesPath == null)
					return;
				if (!Directory.Exists(previewFilesPath))
					return;

				string previewFolder = this.corpus.getPreviewFolder(rdi.DocType, rdi.ID, true);
				recursiveCopy(previewFilesPath, previewFolder);
			}

			/// <summary>
			/// Adds a monolingual document to the corpus.
			/// </summary>
			public void AddDocument(MonoLingDocumentCore doc, string previewFilesPath, TagDefinition tagdef, ExternalPreviewInfo externalPreviewInfo)
			{
				if (doc.DocInfo.DocType != RefDocType.Monolingual)
					throw new InvalidOperationException("RefDocType is not monolingual");

				// Creation time is UTC stored without a kind, matching UpdateDocumentModifDate.
				DateTime now = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Unspecified);
				// The indexes must exist before the document is queued for indexing below.
				this.corpus.indexManager.EnsureIndexes(doc.DocInfo.SourceLangCode, null);

				LocalDocumentStorageService storageSvc = null;
				try
				{
					storageSvc = new LocalDocumentStorageService(this.corpus, doc.DocInfo.SourceLangCode, doc.DocInfo.TargetLangCode, doc.DocInfo.DocType);
					// The document saves itself through storageSvc, which creates the storage
					// document and sets StorageDocumentId used below.
					doc.CreateSaveDocument(storageSvc);

					byte[] tagDefBytes = getSerializedAndZippedTagDefinition(tagdef);
					byte[] externalPreviewInfoBytes = getSerializedAndZippedExternalPreviewInfo(externalPreviewInfo);
					addDocument(doc.DocInfo, now, storageSvc.StorageDocumentId, tagDefBytes, externalPreviewInfoBytes);

					DateTime lastChange = this.corpus.storageService.GetDocumentLastChangeDate(storageSvc.StorageDocumentId);
					// The stored modification date is aligned with the storage's last change time,
					// so a later BeginEditMode compares against the same value.
					this.corpus.UpdateDocumentModifDate(this.corpus.getCorpusDocumentId(storageSvc.StorageDocumentId), lastChange);

					MonoLingContextProvider contextProvider = new MonoLingContextProvider(doc.Data);
					this.corpus.storageService.AddNewDocToIndexQueue(storageSvc.StorageDocumentId, contextProvider);

					copyPreviewFiles(doc.DocInfo, previewFilesPath);
				}
				finally
				{
					if (storageSvc != null)
						storageSvc.Dispose();
				}
			}

			/// <summary>
			/// Adds a bilingual document to the corpus.
			/// </summary>
			public void AddDocument(BiLingDocumentCore doc, string previewFilesPath, TagDefinition tagdef, ExternalPreviewInfo externalPreviewInfo)
			{
				if (doc.DocInfo.DocType != RefDocType.Bilingual)
					throw new InvalidOperationException("RefDocType is not bilingual");

				DateTime now = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Unspecified);
				this.corpus.indexManager.EnsureIndexes(doc.DocInfo.SourceLangCode, doc.DocInfo.TargetLangCode);

				LocalDocumentStorageService storageSvc = null;
				try
				{
					storageSvc = new LocalDocumentStorageService(this.corpus, doc.DocInfo.SourceLangCode, doc.DocInfo.TargetLangCode, doc.DocInfo.DocType);
					doc.CreateSaveDocument(storageSvc);

					byte[] tagDefBytes = getSerializedAndZippedTagDefinition(tagdef);
					byte[] externalPreviewInfoBytes = getSerializedAndZippedExternalPreviewInfo(externalPreviewInfo);
					addDocument(doc.DocInfo, now, storageSvc.StorageDocumentId, tagDefBytes, externalPreviewInfoBytes);

					DateTime lastChange = this.corpus.storageService.GetDocumentLastChangeDate(storageSvc.StorageDocumentId);
					this.corpus.UpdateDocumentModifDate(this.corpus.getCorpusDocumentId(storageSvc.StorageDocumentId), lastChange);

					BiLingContextProvider contextProvider = new BiLingContextProvider(doc.Data);
					this.corpus.storageService.AddNewDocToIndexQueue(storageSvc.StorageDocumentId, contextProvider);

					copyPreviewFiles(doc.DocInfo, previewFilesPath);
				}
				finally
				{
					if (storageSvc != null)
						storageSvc.Dispose();
				}
			}

			/// <summary>
			/// Adds a binary document to the corpus.
			/// </summary>
			public void AddDocument(RefDocInfo docInfo, string origFileFullPath)
			{
				if (docInfo.DocType != RefDocType.Binary)
					throw new InvalidOperationException("RefDocType is not binary");

				DateTime now = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Unspecified);

				string storedFilePath = this.corpus.getStoredBinaryFilePath(docInfo);
				if (!Directory.Exists(Path.GetDirectoryName(storedFilePath)))
					Directory.CreateDirectory(Path.GetDirectoryName(storedFilePath));
				File.Copy(origFileFullPath, storedFilePath);

				// Binary documents have no storage document and are never indexed. Only the file
				// copy and the database row are made.
				addDocument(docInfo, now, SpecialItemIds.None, null, null);
			}

			/// <summary>
			/// Adds an alignment document to the corpus.
			/// </summary>
			public void AddDocument(AlignmentDocumentCore doc)
			{
				if (doc.DocInfo.DocType != RefDocType.Alignment)
					throw new InvalidOperationException("RefDocType is not alignment");

				DateTime now = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Unspecified);
				this.corpus.indexManager.EnsureIndexes(doc.DocInfo.SourceLangCode, doc.DocInfo.TargetLangCode);

				LocalDocumentStorageService storageSvc = null;
				try
				{
					storageSvc = new LocalDocumentStorageService(this.corpus, doc.DocInfo.SourceLangCode, doc.DocInfo.TargetLangCode, doc.DocInfo.DocType);
					doc.CreateSaveDocument(storageSvc);

					addDocument(doc.DocInfo, now, storageSvc.StorageDocumentId, null, null);

					DateTime lastChange = this.corpus.storageService.GetDocumentLastChangeDate(storageSvc.StorageDocumentId);
					this.corpus.UpdateDocumentModifDate(this.corpus.getCorpusDocumentId(storageSvc.StorageDocumentId), lastChange);

					AlignmentContextProvider contextProvider = new AlignmentContextProvider(doc.Data);
					this.corpus.storageService.AddNewDocToIndexQueue(storageSvc.StorageDocumentId, contextProvider);
				}
				finally
				{
					if (storageSvc != null)
						storageSvc.Dispose();
				}
			}

			private byte[] getSerializedAndZippedData<TData>(TData data, string zipEntryName)
				where TData : ICompactSerializable
			{
				if (data == null)
					return null;

				// Data object -> binary
				ByteBuffer bb = new ByteBuffer(16384);
				data.CompactSave(bb);
				byte[] rawBytes = bb.GetRawBufferCopy();

				MemoryStream memOut = new MemoryStream();
				using (ZipOutputStream zipOut = new ZipOutputStream(memOut))
				{
					// Zip64 is turned off for these small blobs.
					zipOut.UseZip64 = UseZip64.Off;
					zipOut.PutNextEntry(new ZipEntry(zipEntryName));
					zipOut.Write(rawBytes, 0, rawBytes.Length);
					zipOut.Finish();
					zipOut.Close();

					return memOut.ToArray();
				}
			}

			private byte[] getSerializedAndZippedTagDefinition(TagDefinition tagDef)
			{
				return this.getSerializedAndZippedData<TagDefinition>(tagDef, "tagdefinition");
			}

			private byte[] getSerializedAndZippedExternalPreviewInfo(ExternalPreviewInfo externalPreviewInfo)
			{
				return this.getSerializedAndZippedData<ExternalPreviewInfo>(externalPreviewInfo, "externalPreviewInfo");
			}

			/// <summary>
			/// Disposes the document adder.
			/// </summary>
			public void Dispose()
			{
				if (this.cmdAddKeywordPivot != null)
				{
					this.cmdAddKeywordPivot.Dispose();
					this.cmdAddKeywordPivot = null;
				}
				if (this.cmdAddKeyword != null)
				{
					this.cmdAddKeyword.Dispose();
					this.cmdAddKeyword = null;
				}
				if (this.cmdAddDocument != null)
				{
					this.cmdAddDocument.Dispose();
					this.cmdAddDocument = null;
				}
				if (this.conn != null)
				{
					if (this.connectionIsOpen)
						this.conn.Close();
					this.conn.Dispose();
					this.conn = null;
				}

				this.corpusActivityScope.Dispose();
				this.corpusActivityScope = null;
			}

			/// <summary>
			/// Provides the contexts of the rows of a monolingual document.
			/// </summary>
			internal class MonoLingContextProvider : StorageService.IStorageContextProvider
			{
				private readonly IList<MonoLingRowData> rows;

				public MonoLingContextProvider(IList<MonoLingRowData> rows)
				{
					this.rows = rows;
				}

				public int RowCount
				{
					get
					{
						return this.rows.Count;
					}
				}

				public Guid GetGuidForRow(int rowIX)
				{
					return Guid.Empty;
				}

				public StorageService.StorageContext GetContextForRow(int rowIX)
				{
					// A row with an explicit context id uses it, and the neighbour hashes are
					// zero.
					if (this.rows[rowIX].RowTag.ContextID != null)
						return new StorageService.StorageContext(this.rows[rowIX].RowTag.ContextID, 0, 0, 0, 0);

					Segment prevSrc = null;
					Segment nextSrc = null;
					if (rowIX > 0)
						prevSrc = this.rows[rowIX - 1].SourceSegment;
					if (rowIX < this.rows.Count - 1)
						nextSrc = this.rows[rowIX + 1].SourceSegment;

					// Monolingual rows have no target, so both target hashes come from a null
					// segment.
					return new StorageService.StorageContext(null, Corpus.GetContextHash(prevSrc), Corpus.GetContextHash(nextSrc), Corpus.GetContextHash(null), Corpus.GetContextHash(null));
				}
			}

			/// <summary>
			/// Provides the contexts of the rows of a bilingual document.
			/// </summary>
			internal class BiLingContextProvider : StorageService.IStorageContextProvider
			{
				private readonly IList<BiLingRowData> rows;

				public BiLingContextProvider(IList<BiLingRowData> rows)
				{
					this.rows = rows;
				}

				public int RowCount
				{
					get
					{
						return this.rows.Count;
					}
				}

				public Guid GetGuidForRow(int rowIX)
				{
					return Guid.Empty;
				}

				public StorageService.StorageContext GetContextForRow(int rowIX)
				{
					if (this.rows[rowIX].RowTag.ContextID != null)
						return new StorageService.StorageContext(this.rows[rowIX].RowTag.ContextID, 0, 0, 0, 0);

					Segment prevSrc = null;
					Segment nextSrc = null;
					Segment prevTrg = null;
					Segment nextTrg = null;
					if (rowIX > 0)
					{
						prevSrc = this.rows[rowIX - 1].SourceSegment;
						prevTrg = this.rows[rowIX - 1].TargetSegment;
					}
					if (rowIX < this.rows.Count - 1)
					{
						nextSrc = this.rows[rowIX + 1].SourceSegment;
						nextTrg = this.rows[rowIX + 1].TargetSegment;
					}

					return new StorageService.StorageContext(null, Corpus.GetContextHash(prevSrc), Corpus.GetContextHash(nextSrc), Corpus.GetContextHash(prevTrg), Corpus.GetContextHash(nextTrg));
				}
			}

			/// <summary>
			/// Provides the contexts of the rows of an alignment document.
			/// </summary>
			internal class AlignmentContextProvider : StorageService.IStorageContextProvider
			{
				private readonly IList<AlignmentDocumentRow> rows;

				public AlignmentContextProvider(IList<AlignmentDocumentRow> rows)
				{
					this.rows = rows;
				}

				public int RowCount
				{
					get
					{
						return this.rows.Count;
					}
				}

				public Guid GetGuidForRow(int rowIX)
				{
					AlignmentDocumentRow row = this.rows[rowIX];
					if (row.RowTag.Type != AlignmentLinkType.CrossLink)
						return Guid.Empty;

					if (row.SourceSegment != null && row.TargetSegment != null)
						throw new InvalidOperationException("Alignment row with cross link must not have both source and target segment filled in.");

					// A cross-linked row has exactly one side. Its row id is taken from the
					// metadata of the side that is present.
					bool isSourceText = row.TargetSegment == null;
					if (!isSourceText)
						return row.RowTag.TargetMeta.RowID;
					else
						return row.RowTag.SourceMeta.RowID;
				}

				public StorageService.StorageContext GetContextForRow(int rowIX)
				{
					if (this.rows[rowIX].RowTag.SourceMeta != null && this.rows[rowIX].RowTag.SourceMeta.ContextId != null)
						return new StorageService.StorageContext(this.rows[rowIX].RowTag.SourceMeta.ContextId, 0, 0, 0, 0);
					if (this.rows[rowIX].RowTag.TargetMeta != null && this.rows[rowIX].RowTag.TargetMeta.ContextId != null)
						return new StorageService.StorageContext(this.rows[rowIX].RowTag.TargetMeta.ContextId, 0, 0, 0, 0);

					Segment prevSrc = null;
					Segment nextSrc = null;
					Segment prevTrg = null;
					Segment nextTrg = null;
					if (rowIX > 0)
					{
						// Alignment rows may leave one side empty, so the nearest row that
						// actually has a segment on that side is searched for in each direction.
						for (int i = rowIX - 1; i >= 0; i--)
						{
							if (this.rows[i].SourceSegment != null)
							{
								prevSrc = this.rows[i].SourceSegment;
								break;
							}
						}
						for (int i = rowIX - 1; i >= 0; i--)
						{
							if (this.rows[i].TargetSegment != null)
							{
								prevTrg = this.rows[i].TargetSegment;
								break;
							}
						}
					}
					if (rowIX < this.rows.Count - 1)
					{
						for (int i = rowIX + 1; i < this.rows.Count; i++)
						{
							if (this.rows[i].SourceSegment != null)
							{
								nextSrc = this.rows[i].SourceSegment;
								break;
							}
						}
						for (int i = rowIX + 1; i < this.rows.Count; i++)
						{
							if (this.rows[i].TargetSegment != null)
							{
								nextTrg = this.rows[i].TargetSegment;
								break;
							}
						}
					}

					return new StorageService.StorageContext(null, Corpus.GetContextHash(prevSrc), Corpus.GetContextHash(nextSrc), Corpus.GetContextHash(prevTrg), Corpus.GetContextHash(nextTrg));
				}
			}
		}

		#endregion

		#region DocumentLockingTable

		/// <summary>
		/// Keeps track of the storage documents that are in edit mode.
		/// </summary>
		private class DocumentLockingTable
		{
			private readonly Dictionary<uint, DocItem> lockMap = new Dictionary<uint, DocItem>();

			/// <summary>
			/// Locks the given storage document. Throws if the document is already locked.
			/// </summary>
			public DocumentLock AcquireLock(uint storageDocId)
			{
				lock (this.lockMap)
				{
					// Only one lock per storage document at a time. A second request throws
					// instead of waiting.
					if (this.lockMap.ContainsKey(storageDocId))
						throw new DocumentLockedException();

					DocItem docItem = new DocItem();
					this.lockMap[storageDocId] = docItem;
					return new DocumentLock(this.lockMap, storageDocId, docItem);
				}
			}

			/// <summary>
			/// Returns whether the given storage document is locked.
			/// </summary>
			public bool IsLocked(uint storageDocId)
			{
				lock (this.lockMap)
				{
					if (this.lockMap.ContainsKey(storageDocId))
						return true;
				}
				return false;
			}

			/// <summary>
			/// A lock on a storage document; disposing it releases the lock.
			/// </summary>
			public class DocumentLock : IDisposable
			{
				private readonly Dictionary<uint, DocItem> lockMap;
				private readonly uint storageDocId;
				private readonly DocItem docItem;

				internal DocumentLock(Dictionary<uint, DocItem> lockMap, uint storageDocId, DocItem docItem)
				{
					this.lockMap = lockMap;
					this.storageDocId = storageDocId;
					this.docItem = docItem;
				}

				public void Dispose()
				{
					lock (this.lockMap)
					{
						// The entry is removed only if it is still the item this lock created, so
						// disposing an old lock never releases a newer lock on the same document.
						if (this.lockMap.ContainsKey(this.storageDocId) && this.lockMap[this.storageDocId] == this.docItem)
							this.lockMap.Remove(this.storageDocId);
					}
				}
			}

			internal class DocItem
			{
			}
		}

		#endregion

		#region CorpusDocumentStorageService

		/// <summary>
		/// A document storage service for corpus documents.
		/// </summary>
		public class LocalDocumentStorageService : IDocumentStorageService, IDisposable
		{
			/// <summary>
			/// For diagenostic use: The number of the satellite object.
			/// </summary>
			private readonly int mySatelliteNumber;

			/// <summary>
			/// For managing calls from multiple threads.
			/// </summary>
			private readonly ThreadGuard threadGuard = new ThreadGuard();

			/// <summary>
			/// For the containing corpus.
			/// </summary>
			private readonly Corpus corpus;

			/// <summary>
			/// The activity scope holding the corpus running.
			/// </summary>
			private ThreadGuard.ActivityScope corpusActivityScope;

			/// <summary>
			/// Storage ID of the document.
			/// </summary>
			private uint storageDocId = SpecialItemIds.None;

			/// <summary>
			/// Corpus ID of the document.
			/// </summary>
			private readonly uint corpusDocId = SpecialItemIds.None;

			/// <summary>
			/// Type of the document.
			/// </summary>
			private readonly RefDocType docType;

			/// <summary>
			/// The source language code.
			/// </summary>
			private readonly string srcLangCode;

			/// <summary>
			/// The target language code if applicable.
			/// </summary>
			private readonly string trgLangCode;

			/// <summary>
			/// Stores the provider of the user name.
			/// </summary>
			private readonly IUserNameProvider userNameProvider;

			/// <summary>
			/// Stores the path of the folder where the preview files for this document would be.
			/// </summary>
			private readonly string previewFolder;

			/// <summary>
			/// The time when the Storage service got into document edit mode.
			/// </summary>
			private long editModeStartTimeTicks;

			/// <summary>
			/// Exclusion is needed for edit operations performed in edit mode.
			/// </summary>
			private DocumentLockingTable.DocumentLock documentLock;

			#region Constructor and destructor

			internal LocalDocumentStorageService(Corpus corpus, string srcLangCode, string trgLangCode, RefDocType docType)
			{
				this.storageDocId = SpecialItemIds.None;
				this.corpusDocId = SpecialItemIds.None;
				// The maximum tick value means the service is not in edit mode. EditModeStartTime
				// reads it atomically.
				this.editModeStartTimeTicks = DateTime.MaxValue.Ticks;

				this.mySatelliteNumber = Interlocked.Increment(ref corpus.satelliteCounter);
				this.corpusActivityScope = corpus.threadGuard.GetActivityScope();
				try
				{
					Log.WriteVerbose("{" + mySatelliteNumber + "} - LocalDocumentStorageService creating");

					this.corpus = corpus;
					this.srcLangCode = srcLangCode;
					this.trgLangCode = trgLangCode;
					this.docType = docType;
					this.userNameProvider = null;

					Log.WriteVerbose("{" + mySatelliteNumber + "} - LocalDocumentStorageService created");
				}
				catch
				{
					this.corpusActivityScope.Dispose();
					this.corpusActivityScope = null;
					throw;
				}
			}

			internal LocalDocumentStorageService(uint storageDocId, uint corpusDocId, Corpus corpus, string srcLangCode, string trgLangCode, RefDocType docType, IUserNameProvider userNameProvider, string previewFolder)
			{
				// The ids are set to None first and assigned inside try, so an exception leaves
				// the service without a document.
				this.storageDocId = SpecialItemIds.None;
				this.corpusDocId = SpecialItemIds.None;
				this.editModeStartTimeTicks = DateTime.MaxValue.Ticks;

				this.mySatelliteNumber = Interlocked.Increment(ref corpus.satelliteCounter);
				this.corpusActivityScope = corpus.threadGuard.GetActivityScope();
				try
				{
					Log.WriteVerbose("{" + mySatelliteNumber + "} - LocalDocumentStorageService creating");

					this.corpus = corpus;
					this.srcLangCode = srcLangCode;
					this.trgLangCode = trgLangCode;
					this.docType = docType;
					this.storageDocId = storageDocId;
					this.corpusDocId = corpusDocId;
					this.previewFolder = previewFolder;
					this.userNameProvider = userNameProvider;

					Log.WriteVerbose("{" + mySatelliteNumber + "} - LocalDocumentStorageService created");
				}
				catch
				{
					this.corpusActivityScope.Dispose();
					this.corpusActivityScope = null;
					throw;
				}
			}

			/// <summary>
			/// Thread-safe
			/// </summary>
			public DateTime LastAccessed
			{
				get
				{
					return this.threadGuard.LastAccessed;
				}
			}

			private void dispose()
			{
				this.endEditMode(false);
			}

			/// <summary>
			/// Tries to dispose this instance without blocking.
			/// </summary>
			/// <returns>Returns true if disposed, false if dispose is postponed until the current thread activity finishes.</returns>
			public bool TryDispose()
			{
				if (!this.threadGuard.TryEnterDispose())
				{
					Log.WriteWarning("Trying to dispose local document storage service that is currently active");

					return false;
				}

				this.dispose();
				this.threadGuard.DisposeFinished();
				this.corpusActivityScope.Dispose();
				this.corpusActivityScope = null;

				Log.WriteVerbose("{" + mySatelliteNumber + "} - LocalDocumentStorageService disposed");

				return true;
			}

			/// <summary>
			/// <para>Disposes the Storage Service. Throws if the service is being used in another thread.</para>
			/// <para>NOTE: Does not use TakeOverDisposePermission.</para>
			/// </summary>
			public void Dispose()
			{
				if (!this.threadGuard.TryEnterDispose())
				{
					Log.WriteErrorWithCallStack("Attempting to dispose local document storage service while it is being used in another thread; Dispose will now throw");
					throw new DisposalConcurrencyException("Attempting to dispose local document storage service while it is being used in another thread");
				}

				this.dispose();
				this.threadGuard.DisposeFinished();
				this.corpusActivityScope.Dispose();
				this.corpusActivityScope = null;

				Log.WriteVerbose("{" + mySatelliteNumber + "} - LocalDocumentStorageService disposed");
			}

			#endregion

			#region IInputOutputServices Members

			/// <summary>
			/// Always true for a local document.
			/// </summary>
			public bool IsLocalDocument
			{
				get {
					return true;
				}
			}

			/// <summary>
			/// Does the document exist?
			/// </summary>
			public bool StorageDocumentExists
			{
				get
				{
					return this.storageDocId != SpecialItemIds.None;
				}
			}

			/// <summary>
			/// The storage ID of the document.
			/// </summary>
			public uint StorageDocumentId
			{
				get
				{
					return storageDocId;
				}
			}

			/// <summary>
			/// Event triggered when edit sessions has a timeout.
			/// </summary>
			public event EditSessionTimeoutDelegate OnEditSessionTimeout;

			/// <summary>
			/// Extends the edit session.
			/// </summary>
			public void ExtendEditSession()
            {
				// Do nothing, since corpus edit sessions do not have timeouts.
            }

			/// <summary>
			/// Creates the storage document.
			/// </summary>
			/// <param name="rows">Rows for the new storage document.</param>
			public void CreateDocument( DocumentRow[] rows )
			{
				using (this.threadGuard.GetActivityScope())
				{
					if (this.StorageDocumentExists)
						throw new InvalidOperationException("CreateDocument called but storage document already exists");

					this.storageDocId = this.corpus.storageService.CreateDocument(rows, this.srcLangCode, this.trgLangCode);
				}
			}

			/// <summary>
			/// Gets the path of the folder containing the preview files.
			/// </summary>
			/// <returns>The path of the preview file set.</returns>
			public string GetPreviewFolder()
			{
				using (this.threadGuard.GetActivityScope())
				{
					return this.previewFolder;
				}
			}

			/// <summary>
			/// Persistent tag definition of the document.
			/// </summary>
			public TagDefinition TagDefinition
            {
				get
                {
					return this.corpus.GetDocumentTagDefinitionByStorageDocId(this.storageDocId);
                }
            }


			/// <summary>
			/// Returns the external preview info of the document.
			/// </summary>
			public ExternalPreviewInfo ExternalPreviewInfo
			{
				get
				{
					return this.corpus.GetDocumentExternalPreviewInfoByStorageDocId(this.storageDocId);
				}
			}

			/// <summary>
			/// Returns a context hash for the specified segment.
			/// </summary>
			/// <param name="segment">Target segment for the context hash.</param>
			/// <returns>The context hash identifying the specified segment.</returns>
			public uint GetContextHash( Segment segment )
			{
				return Corpus.GetContextHash( segment );
			}

			/// <summary>
			/// Retrieves the whole storage document.
			/// </summary>
			/// <returns>Requested document rows.</returns>
			public DocumentRow[] RetrieveDocument()
			{
				using (this.threadGuard.GetActivityScope())
				{
					return this.corpus.storageService.RetrieveDocument( this.storageDocId );
				}
			}

			/// <summary>
			/// Returns the read-only flag of the corpus document.
			/// </summary>
			public bool IsEditableForMe
			{
				get
				{
					using (this.threadGuard.GetActivityScope())
					{
						return this.corpus.GetDocumentReadOnly(this.corpusDocId);
					}
				}
			}

			/// <summary>
			/// Updates the keywords and description of the document.
			/// </summary>
			public void UpdateDocumentInfo(List<string> keywords, string description)
			{
				using (this.threadGuard.GetActivityScope())
				{
					RefDocInfo rdi = new RefDocInfo();
					rdi.CorpusId = this.corpusDocId;

					rdi.KeyWords = keywords;
					rdi.ReadOnly = this.corpus.GetDocumentReadOnly(this.corpusDocId);
					rdi.Description = description;
					this.corpus.UpdateDocumentInfo(rdi);
				}
			}

			public void SetAlignmentDocFinished(bool value)
			{
				using (this.threadGuard.GetActivityScope())
				{
					if (this.corpus.GetDocumentInfo(this.corpusDocId).DocType != RefDocType.Alignment)
						throw new InvalidOperationException();

					this.corpus.SetAlignmentDocFinished(this.corpusDocId, value);
				}
			}

			/// <summary>
			/// Reindexes the document. Does nothing for corpus documents.
			/// </summary>
			public void ReindexDocument()
			{
			}

			#endregion

			#region IDocumentModificationServices Members

			public DateTime EditModeStartTime
            {
				get
                {
					long ticks = Interlocked.Add(ref this.editModeStartTimeTicks, 0);
					return new DateTime(ticks);
                }
            }

			/// <summary>
			/// Checks the document and, if unmodified, enters edit mode.
			/// </summary>
			/// <param name="docLastModifiedUTC">Last modification of the locally saved document. If the date is earlier than the date in the storage document, edit mode won't be switched on.</param>
			/// <returns>Returns whether the storage document was unmodified since the local save and the storage is in edit mode after the call.</returns>
			public bool BeginEditMode(DateTime docLastModifiedUTC)
			{
				using (this.threadGuard.GetActivityScope())
				{
					// Edit mode is refused when the stored document changed after the caller's
					// local copy.
					if (docLastModifiedUTC < this.corpus.GetDocumentModifDate(this.corpusDocId))
						return false;

					if (this.userNameProvider == null)
						throw new InvalidOperationException();

					if (this.corpus.GetDocumentReadOnly(this.corpusDocId))
						throw new DocReadOnlyException();

					if (this.documentLock != null)
						throw new InvalidOperationException("Document storage service is already in edit mode");

					// Throws DocumentLockedException if another service already edits this storage
					// document, and RemoveDocuments refuses to delete it meanwhile.
					this.documentLock = this.corpus.documentLockingTable.AcquireLock(this.storageDocId);
					Interlocked.Exchange(ref this.editModeStartTimeTicks, DateTime.UtcNow.Ticks);

					return true;
				}
			}

			private void endEditMode(bool throwIfNotEditing)
            {
				if (this.documentLock == null)
				{
					if (throwIfNotEditing)
					{
						throw new InvalidOperationException("Document storage service is not in edit mode");
					}
					return;
				}

				this.documentLock.Dispose();
				this.documentLock = null;
				Interlocked.Exchange(ref this.editModeStartTimeTicks, DateTime.MaxValue.Ticks);
			}

			/// <summary>
			/// Cancels the edit mode in the document that has been entered previously with a call to BeginEditMode.
			/// </summary>
			public void EndEditMode()
			{
				using (this.threadGuard.GetActivityScope())
				{
					this.endEditMode(true);
				}
			}

			/// <summary>
			/// Sharp read-modify-write cycle of one row.
			/// </summary>
			/// <param name="row">The updated row.</param>
			/// <param name="contextID">The context ID.</param>
			/// <param name="precedingSrc">The preceding source segment.</param>
			/// <param name="followingSrc">The following source segment.</param>
			/// <param name="precedingTrg">The preceding target segment.</param>
			/// <param name="followingTrg">The following target segment.</param>
			/// <returns>The updated row tag.</returns>
			public RowTagBase SharpUpdateRow(DocumentRow row, string contextID, Segment precedingSrc, Segment followingSrc, Segment precedingTrg, Segment followingTrg)
			{
				using (this.threadGuard.GetActivityScope())
				{
					if (this.documentLock == null)
						throw new NoWriteLockException();

					if (this.corpus.GetDocumentReadOnly(this.corpusDocId))
						throw new DocReadOnlyException();

					// Context IDs
					uint srcSegCtx = GetContextHash(row.SourceSegment);
					uint trgSegCtx = GetContextHash(row.TargetSegment);
					StorageService.StorageContext context = new StorageService.StorageContext(contextID, GetContextHash(precedingSrc), GetContextHash(followingSrc), GetContextHash(precedingTrg), GetContextHash(followingTrg));
					RowTagBase res = this.corpus.storageService.SharpUpdateRow(row, context, this.storageDocId, this.userNameProvider.UserName, srcSegCtx, trgSegCtx);
					// The corpus modification date follows the storage change time of the row,
					// keeping BeginEditMode comparisons consistent.
					this.corpus.UpdateDocumentModifDate(this.corpusDocId, res.LastChanged);

					return res;
				}
			}

			public RowTagBase[][] ReplaceRows(StorageDiffRange[] diffs)
			{
				using (this.threadGuard.GetActivityScope())
				{
					if (this.documentLock == null)
						throw new NoWriteLockException();

					if (this.corpus.GetDocumentReadOnly(this.corpusDocId))
						throw new DocReadOnlyException();

					DateTime now = DateTime.UtcNow;
					RangeContextProvider[] providers = new RangeContextProvider[diffs.Length];
					for (int i = 0; i != diffs.Length; i++)
					{
						providers[i] = new RangeContextProvider(diffs[i], this.docType);
					}

					RowTagBase[][] result = this.corpus.storageService.ReplaceRows(diffs, providers, this.storageDocId, this.userNameProvider.UserName, now);
					this.corpus.UpdateDocumentModifDate(this.corpusDocId, now);

					return result;
				}
			}

			/// <summary>
			/// This entity retrieves context information and retrieves segments.
			/// </summary>
			private class RangeContextProvider : StorageService.IStorageContextProvider
			{
				private readonly RefDocType docType;
				private readonly StorageDiffRange sdr;
				private readonly RowTagBase[] deserializedRowTags;

				public RangeContextProvider(StorageDiffRange sdr, RefDocType docType)
				{
					this.docType = docType;
					this.sdr = sdr;

					this.deserializedRowTags = new RowTagBase[sdr.NewRows.Length];
				}

				public int RowCount
				{
					get
					{
						return this.sdr.NewRows.Length;
					}
				}

				private RowTagBase getRowTag(int rowIX)
				{
					DocumentRow row = sdr.NewRows[rowIX];

					RowTagBase tag = null;

					// Row tags are parsed once per row and cached, because both GetGuidForRow and
					// GetContextForRow need them.
					if (deserializedRowTags[rowIX] != null)
					{
						tag = deserializedRowTags[rowIX];
					}
					else
					{
						if (this.docType == RefDocType.Alignment)
						{
							tag = new AlignmentRowTag(new ByteBuffer(row.Tag));
						}
						else if (this.docType == RefDocType.Bilingual)
						{
							tag = new BiLingRowTag(new ByteBuffer(row.Tag));
						}
						else if (this.docType == RefDocType.Monolingual)
						{
							tag = new MonoLingRowTag(new ByteBuffer(row.Tag));
						}
						else
						{
							throw new InvalidOperationException("Forgotten corpus document type.");
						}

						this.deserializedRowTags[rowIX] = tag;
					}

					return tag;
				}

				public Guid GetGuidForRow(int rowIX)
				{
					DocumentRow row = sdr.NewRows[rowIX];
					RowTagBase tag = this.getRowTag(rowIX);
					AlignmentRowTag aligTag = tag as AlignmentRowTag;
					if (aligTag == null || aligTag.Type != AlignmentLinkType.CrossLink)
						return Guid.Empty;

					if (row.SourceSegment != null && row.TargetSegment != null)
						throw new InvalidOperationException("Alignment row with cross link must not have both source and target segment filled in.");

					bool isSourceText = row.TargetSegment == null;
					if (!isSourceText)
						return aligTag.TargetMeta.RowID;
					else
						return aligTag.SourceMeta.RowID;
				}

				public StorageService.StorageContext GetContextForRow(int rowIX)
				{
					DocumentRow row = sdr.NewRows[rowIX];
					RowTagBase tag = this.getRowTag(rowIX);
					string cid = null;
					if (docType == RefDocType.Alignment)
					{
						AlignmentRowTag at = tag as AlignmentRowTag;
						if (at.SourceMeta != null)
							cid = at.SourceMeta.ContextId;
						else if (at.TargetMeta != null)
							cid = at.TargetMeta.ContextId;
					}
					else if (docType == RefDocType.Bilingual)
					{
						cid = (tag as BiLingRowTag).ContextID;
					}
					else if (docType == RefDocType.Monolingual)
					{
						cid = (tag as MonoLingRowTag).ContextID;
					}
					if (cid != null)
						return new StorageService.StorageContext(cid, 0, 0, 0, 0);

					uint srcCxPrev = 0;
					uint srcCxNext = 0;
					uint trgCxPrev = 0;
					uint trgCxNext = 0;

					int i = rowIX - 1;
					while (true)
					{
						// At the start of the range, the neighbour hash outside the diff supplied
						// by the caller is used instead of a row in it. The other three scans do
						// the same at their ends.
						if (i == -1)
						{
							srcCxPrev = sdr.SrcCtxtHashPrev;
							break;
						}
						if (sdr.NewRows[i].SourceSegment != null)
						{
							srcCxPrev = sdr.SrcContextHashes[i];
							break;
						}
						--i;
					}
					i = rowIX + 1;
					while (true)
					{
						if (i == sdr.NewRows.Length)
						{
							srcCxNext = sdr.SrcCtxtHashNext;
							break;
						}
						if (sdr.NewRows[i].SourceSegment != null)
						{
							srcCxNext = sdr.SrcContextHashes[i];
							break;
						}
						++i;
					}

					i = rowIX - 1;
					while (true)
					{
						if (i == -1)
						{
							trgCxPrev = sdr.TrgCtxtHashPrev;
							break;
						}
						if (sdr.NewRows[i].TargetSegment != null)
						{
							trgCxPrev = sdr.TrgContextHashes[i];
							break;
						}
						--i;
					}
					i = rowIX + 1;
					while (true)
					{
						if (i == sdr.NewRows.Length)
						{
							trgCxNext = sdr.TrgCtxtHashNext;
							break;
						}
						if (sdr.NewRows[i].TargetSegment != null)
						{
							trgCxNext = sdr.TrgContextHashes[i];
							break;
						}
						++i;
					}

					return new StorageService.StorageContext(null, srcCxPrev, srcCxNext, trgCxPrev, trgCxNext);
				}
			}

			#endregion
		}

		#endregion

		#region CorpusLookupSession

		/// <summary>
		/// Contains infrastructure needed to perform corpus lookup operations on segments.
		/// Not thread safe.
		/// </summary>
		public class LookupSession : IDisposable
		{
			/// <summary>
			/// For diagenostic use: GUID of the corpus to which the document belongs.
			/// </summary>
			public readonly Guid CorpusGuid;
			/// <summary>
			/// For diagenostic use: The name of the corpus to which the document belongs.
			/// </summary>
			public readonly string CorpusName;

			/// <summary>
			/// For diagenostic use: The number of the satellite object.
			/// </summary>
			private readonly int mySatelliteNumber;
			/// <summary>
			/// The activity scope holding the corpus running.
			/// </summary>
			private ThreadGuard.ActivityScope corpusActivityScope;
			/// <summary>
			/// For managing calls from multiple threads.
			/// </summary>
			private readonly Bridarix.Utils.Threading.ThreadGuard threadGuard = new Bridarix.Utils.Threading.ThreadGuard();

			/// <summary>
			/// The lookup settings.
			/// </summary>
			private readonly CorpusLookupSettings stgs;

			/// <summary>
			/// A lookup session on index 1.
			/// </summary>
			private readonly ICorpusLookupSession lookupSession1;

			/// <summary>
			/// A lookup session on index 2.
			/// </summary>
			private readonly ICorpusLookupSession lookupSession2;

			#region Constructor and destructor

			internal LookupSession( Corpus corpus, CorpusLookupSettings stgs, ICorpusLookupSession lookupSession1, ICorpusLookupSession lookupSession2 )
			{
				this.mySatelliteNumber = Interlocked.Increment(ref corpus.satelliteCounter);
				this.corpusActivityScope = corpus.threadGuard.GetActivityScope();
				try
				{
					Log.WriteVerbose("{" + mySatelliteNumber + "} - LookupSession creating");

					this.CorpusGuid = corpus.Guid;
					this.CorpusName = corpus.Name;
					this.stgs = stgs;
					this.lookupSession1 = lookupSession1;
					this.lookupSession2 = lookupSession2;

					Log.WriteVerbose("{" + mySatelliteNumber + "} - LookupSession created");
				}
				catch
				{
					this.corpusActivityScope.Dispose();
					this.corpusActivityScope = null;
					throw;
				}
			}

			/// <summary>
			/// Thread-safe
			/// </summary>
			public DateTime LastAccessed
			{
				get
				{
					return this.threadGuard.LastAccessed;
				}
			}

			private void dispose()
			{
				if (this.lookupSession2 != null)
				{
					this.lookupSession2.Dispose();
				}
				if (this.lookupSession1 != null)
				{
					this.lookupSession1.Dispose();
				}
			}

			/// <summary>
			/// Tries to dispose this instance without blocking.
			/// </summary>
			/// <returns>Returns true if disposed, false if dispose is postponed until the current thread activity finishes.</returns>
			public bool TryDispose()
			{
				if (!this.threadGuard.TryEnterDispose())
				{
					Log.WriteWarning("Trying to dispose LookupSession that is currently active");

					return false;
				}

				this.dispose();
				this.threadGuard.DisposeFinished();
				this.corpusActivityScope.Dispose();
				this.corpusActivityScope = null;

				Log.WriteVerbose("{" + mySatelliteNumber + "} - LookupSession disposed");

				return true;
			}

			/// <summary>
			/// <para>Disposes the lookup session. Throws if the session is being used in another thread.</para>
			/// <para>NOTE: Does not use TakeOverDisposePermission.</para>
			/// </summary>
			public void Dispose()
			{
				if (!this.threadGuard.TryEnterDispose())
				{
					Log.WriteErrorWithCallStack("Attempting to dispose LookupSession while it is being used in another thread; Dispose will now throw");
					throw new DisposalConcurrencyException("Attempting to dispose LookupSession while it is being used in another thread");
				}

				this.dispose();
				this.threadGuard.DisposeFinished();
				this.corpusActivityScope.Dispose();
				this.corpusActivityScope = null;

				Log.WriteVerbose("{" + mySatelliteNumber + "} - LookupSession disposed");
			}

			#endregion

			/// <summary>
			/// Merges two lookup results.
			/// </summary>
			/// <param name="r1">Lookup results 1.</param>
			/// <param name="r2">Lookup results 2.</param>
			/// <param name="res">Aggregated result.</param>
			private void mergeLookupResults(CorpusSegmentLookupResult r1, CorpusSegmentLookupResult r2, CorpusSegmentLookupResult res)
			{
				List<LSCHit> lscHitList = new List<LSCHit>();
				if(r1.LSCHits != null) {
					lscHitList.AddRange(r1.LSCHits);
				}
				if(r2.LSCHits != null) {
					lscHitList.AddRange(r2.LSCHits);
				}
				res.LSCHits = lscHitList.ToArray();

				// Merge
				List<CorpusHit> crpHitList = new List<CorpusHit>();
				if (r1.CorpusHits != null)
				{
					crpHitList.AddRange(r1.CorpusHits);
				}
				if (r2.CorpusHits != null)
				{
					crpHitList.AddRange(r2.CorpusHits);
				}
				// Sort
				crpHitList.Sort(CorpusHit.CmpCorpusHit);
				res.CorpusHits = crpHitList.ToArray();
			}

			/// <summary>
			/// Cuts off the result array to max hit count.
			/// </summary>
			/// <param name="res">Result to truncate.</param>
			private void truncateToMaxHitCount(CorpusSegmentLookupResult res)
			{
				// Truncate the result to max hit count
				if (res.CorpusHits == null)
					return;
				// Hits are already sorted, so truncation keeps the best MaxHitCount hits.
				if (res.CorpusHits.Length <= this.stgs.MaxHitCount)
					return;
				CorpusHit[] truncatedResult = new CorpusHit[this.stgs.MaxHitCount];
				Array.Copy(res.CorpusHits, truncatedResult, truncatedResult.Length);
				res.CorpusHits = truncatedResult;
			}

			/// <summary>
			/// Executes a single lookup with the supplied parameters.
			/// </summary>
			/// <param name="lookupSegment">The segment to search for.</param>
			/// <param name="precedingSegment">The preceding segment.</param>
			/// <param name="followingSegment">The following segment.</param>
			/// <param name="contextID">The context ID.</param>
			public CorpusSegmentLookupResult LookupOne(Segment lookupSegment, Segment precedingSegment, Segment followingSegment, string contextID)
			{
				using (this.threadGuard.GetActivityScope())
				{

					// Create result
					CorpusSegmentLookupResult res = new CorpusSegmentLookupResult();

					// Foreach session merge results
					CorpusSegmentLookupResult tmpRes1 = null;
					CorpusSegmentLookupResult tmpRes2 = null;
					// Perform change-tracked lookups
					if (this.lookupSession1 != null)
					{
						tmpRes1 = this.executeChangeTrackedLookup(this.lookupSession1, contextID, lookupSegment, precedingSegment, followingSegment);
					}
					if (lookupSession2 != null)
					{
						tmpRes2 = this.executeChangeTrackedLookup(this.lookupSession2, contextID, lookupSegment, precedingSegment, followingSegment);
					}

					// Merge lookup results together

					// Check
					if (tmpRes1 == null && tmpRes2 == null)
					{
						return res;
					}

					// Specific check when both are non-null
					if (tmpRes1 != null && tmpRes2 != null)
					{
						this.mergeLookupResults(tmpRes1, tmpRes2, res);
					}
					// At least one is null
					else if (tmpRes1 != null)
					{
						res = tmpRes1;
					}
					else if (tmpRes2 != null)
					{
						res = tmpRes2;
					}

					this.truncateToMaxHitCount(res);

					return res;
				}
			}

			/// <summary>
			/// Auxiliary method to perform change-tracked lookups.
			/// </summary>
			/// <param name="lookupSession">Corpus lookup session.</param>
			/// <param name="contextID">ID of the document/section/... of the segment.</param>
			/// <param name="lookupSegment">Lookup segment.</param>
			/// <param name="precedingSegment">Preceding segment.</param>
			/// <param name="followingSegment">Following segment.</param>
			/// <returns></returns>
			private CorpusSegmentLookupResult executeChangeTrackedLookup(ICorpusLookupSession lookupSession, string contextID, Segment lookupSegment, Segment precedingSegment, Segment followingSegment)
			{
				CorpusSegmentLookupResult csrRes = lookupSession.LookupOne(lookupSegment, contextID, precedingSegment, followingSegment);

				// Hit coordinates from the index are mapped onto the change-tracked form of the
				// lookup segment.
				csrRes.LSCHits = LookupSession.transformLSCHitsChangeTrackedCoordinates(lookupSegment, csrRes);

				return csrRes;
			}

			private static LSCHit[] transformLSCHitsChangeTrackedCoordinates(Segment lookupSegment, CorpusSegmentLookupResult hits)
            {
				IChangeTrackedLookupExecuter ctle = getTrackedLookupExecuter();
				return ctle.Lookup<LSCHit>(lookupSegment, s => hits.LSCHits, false);
			}

			private static IChangeTrackedLookupExecuter getTrackedLookupExecuter()
            {
				return RentaZo.Common.DependencyCollector.GetDependency<IChangeTrackedLookupExecuter>("ChangeTrackedLookupExecuter");
			}

			/// <summary>
			/// Executes a lookup with the supplied parameters.
			/// </summary>
			/// <param name="lookupSegments">The segments to search for.</param>
			/// <param name="precedingSegments">Preceding segments if applicable.</param>
			/// <param name="followingSegments">Following segments if applicable.</param>
			/// <param name="contextIDs">Context IDs.</param>
			public CorpusSegmentLookupResult[] LookupMany(Segment[] lookupSegments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs)
			{
				using (this.threadGuard.GetActivityScope())
				{
					// Foreach session execute multiple hit lookup
					CorpusSegmentLookupResult[] tmpRes1 =
						new CorpusSegmentLookupResult[lookupSegments.Length];
					CorpusSegmentLookupResult[] tmpRes2 =
						new CorpusSegmentLookupResult[lookupSegments.Length];
					// Perform change-tracked lookups
					if (this.lookupSession1 != null)
					{
						tmpRes1 = this.executeChangeTrackedLookupMany(this.lookupSession1, lookupSegments, contextIDs, precedingSegments, followingSegments);
					}
					if (lookupSession2 != null)
					{
						tmpRes2 = this.executeChangeTrackedLookupMany(this.lookupSession2, lookupSegments, contextIDs, precedingSegments, followingSegments);
					}

					// Merge the results together
					CorpusSegmentLookupResult[] res = new CorpusSegmentLookupResult[lookupSegments.Length];
					// Both arrays are pre-sized to the input length, so a missing session leaves
					// null entries that are handled per index.
					for (int i = 0; i != tmpRes1.Length; i++)
					{
						// Check
						if (tmpRes1[i] == null && tmpRes2[i] == null)
						{
							res[i] = new CorpusSegmentLookupResult();
						}
						// Specific check when both are non-null
						else if (tmpRes1[i] != null && tmpRes2[i] != null)
						{
							res[i] = new CorpusSegmentLookupResult();
							this.mergeLookupResults(tmpRes1[i], tmpRes2[i], res[i]);
						}
						// At least one is null
						else if (tmpRes1[i] != null)
						{
							res[i] = tmpRes1[i];
						}
						else if (tmpRes2[i] != null)
						{
							res[i] = tmpRes2[i];
						}

						this.truncateToMaxHitCount(res[i]);
					}

					return res;
				}
			}

			/// <summary>
			/// Executes a change-tracked multiple lookup operation with the specific lookup session.
			/// </summary>
			/// <param name="lookupSession">Lookup session to execute the lookup operation on.</param>
			/// <param name="lookupSegments">Lookup segments.</param>
			/// <param name="contextIDs">Context IDs.</param>
			/// <param name="precedingSegments">Preceding segments.</param>
			/// <param name="followingSegments">Following segments.</param>
			private CorpusSegmentLookupResult[] executeChangeTrackedLookupMany(ICorpusLookupSession lookupSession, Segment[] lookupSegments, string[] contextIDs, Segment[] precedingSegments, Segment[] followingSegments)
			{
				CorpusSegmentLookupResult[] csrResArr = lookupSession.LookupMany(lookupSegments, contextIDs, precedingSegments, followingSegments);

				for (int i = 0; i < lookupSegments.Length; ++i)
				{
					csrResArr[i].LSCHits = transformLSCHitsChangeTrackedCoordinates(lookupSegments[i], csrResArr[i]);
				}

				return csrResArr;
			}

			/// <summary>
			/// Concordance lookup.
			/// </summary>
			/// <param name="texts">Texts to search.</param>
			/// <param name="settings">Search settings.</param>
			public ConcordanceResult ConcordanceEx(string[] texts, ConcordanceSettings settings)
			{
				using (this.threadGuard.GetActivityScope())
				{
					ConcordanceResult csrRes1 = null;
					ConcordanceResult csrRes2 = null;
					if (lookupSession1 != null)
					{
						csrRes1 = lookupSession1.ConcordanceEx(texts, settings);
					}
					if (lookupSession2 != null)
					{
						csrRes2 = lookupSession2.ConcordanceEx(texts, settings);
					}

					bool csrRes1NotNull = csrRes1 != null;
					if (csrRes1NotNull)
					{
						// A result with no items counts as absent, so an empty side never goes
						// through the merge.
						csrRes1NotNull &= csrRes1.ResultArr != null && csrRes1.ResultArr.Length > 0;
					}
					bool csrRes2NotNull = csrRes2 != null;
					if (csrRes2NotNull)
					{
						csrRes2NotNull &= csrRes2.ResultArr != null && csrRes2.ResultArr.Length > 0;
					}

					if (!csrRes1NotNull && !csrRes2NotNull)
					{
						ConcordanceResult csrRes = new ConcordanceResult();
						csrRes.ResultArr = new ConcordanceItem[0];
						csrRes.TotalResultsNum = 0;

						return csrRes;
					}
					else if (csrRes1NotNull && !csrRes2NotNull)
					{
						return csrRes1;
					}
					else if (csrRes2NotNull && !csrRes1NotNull)
					{
						return csrRes2;
					}
					else // csrRes1NotNull && csrRes2NotNull
					{
						// Merge
						List<ConcordanceItem[]> itmArrArr = new List<ConcordanceItem[]>();
						itmArrArr.Add(csrRes1.ResultArr);
						itmArrArr.Add(csrRes2.ResultArr);

						ConcordanceResult resultCSR = new ConcordanceResult();
						resultCSR.ResultArr = this.lookupSession1.MergeConcordanceResults(itmArrArr, settings);
						// The total is the sum of both sessions, while the merged array is
						// whatever MergeConcordanceResults returns for the settings.
						resultCSR.TotalResultsNum = csrRes1.TotalResultsNum + csrRes2.TotalResultsNum;

						return resultCSR;
					}
				}
			}

			/// <summary>
			/// Retrieves an IDisposable object holding activity scopes for all given lookup sessions.
			/// </summary>
			/// <param name="lookupSessions"></param>
			/// <returns></returns>
			public static IDisposable GetMultiActivityScope( IEnumerable<LookupSession> lookupSessions )
			{
				if ( lookupSessions == null )
					throw new ArgumentNullException( "lookupSessions" );

				List<IDisposable> allScopes = new List<IDisposable>();
				try
				{
					foreach ( LookupSession ls in lookupSessions )
						allScopes.Add( ls.threadGuard.GetActivityScope() );

					return new Bridarix.Utils.Threading.MultiDisposable( allScopes );
				}
				catch
				{
					// If taking any scope fails, the scopes already taken are released before
					// rethrowing.
					foreach ( IDisposable d in allScopes )
						if ( d != null )
							d.Dispose();
					throw;
				}
			}
		}

		#endregion

		#region ContentRetriever

		/// <summary>
		/// This entity provides access to the data in the Corpus for the index engines.
		/// </summary>
		private class ContentRetriever : IContentRetriever, IDisposable
		{
			#region Fields, constructor, misc

			private readonly Corpus corpus;
			private readonly CorpusLookupSettings stgs;
			private StorageService.ContentRetriever storageContentRetriever;

			/// <summary>
			/// For cache reuse.
			/// </summary>
			private Dictionary<uint, RefDocInfo> refDocInfoCache = new Dictionary<uint, RefDocInfo>();

			/// <summary>
			/// Creates a content retriever.
			/// </summary>
			/// <param name="corpus">The corpus.</param>
			/// <param name="stgs">Settings.</param>
			public ContentRetriever(Corpus corpus, CorpusLookupSettings stgs)
			{
				this.corpus = corpus;
				this.stgs = stgs;
				this.storageContentRetriever = new StorageService.ContentRetriever(corpus.storageService);
			}

			/// <summary>
			/// Name of the corpus from which the reader retrieves data.
			/// </summary>
			public string CorpusName
			{
				get {
					return corpus.Name;
				}
			}

			/// <summary>
			/// GUID of the corpus from which the reader retrieves data.
			/// </summary>
			public Guid CorpusGuid
			{
				get {
					return corpus.Guid;
				}
			}

			#endregion

			#region Old engine methods

			/// <summary>
			/// Retrieves indexed rows.
			/// </summary>
			/// <param name="retrievalInfos">Retrieval infos for the requested objects.</param>
			/// <param name="matchThreshold">The lowest match rate to return.</param>
			/// <returns>Requested data.</returns>
			public IndexedRow[] RetrieveIndexedRows(RetrievalInfo[] retrievalInfos, int matchThreshold)
			{
				try
				{
					return this.doRetrieveIndexedRows(retrievalInfos, matchThreshold);
				}
				catch (Exception e)
				{
					// Any failure is logged and returned as an empty result, so the index engine
					// sees no hits instead of an exception.
					Log.WriteVerbose("Error while retrieving content for indexer; returning empty array instead (corpus: " + corpus.name + ")", e);

					return new IndexedRow[0];
				}
			}

			/// <summary>
			/// Does the real work of RetrieveIndexedRows.
			/// </summary>
			/// <param name="retrievalInfos">Retrieval infos for the requested objects.</param>
			/// <param name="matchThreshold">Indexer will give looser upper estimates for match rates and it is the outer engine''s responsibility to filter out matches better than the lowest match rate that the user wants to see.</param>
			/// <returns>Requested data.</returns>
			private IndexedRow[] doRetrieveIndexedRows(RetrievalInfo[] retrievalInfos, int matchThreshold)
			{
				List<IndexedRow> irs = new List<IndexedRow>(retrievalInfos.Length);
				List<IndexedRow> result = null;

				// Precalculate common penalty
				CorpusPenalty cp = null;
				if (stgs.Penalties != null)
					cp = stgs.Penalties.GetCorpusPenalty(corpus.Name);
				int metaPenalty = (cp != null ? cp.Penalty : 0);

				try
				{
					// Transaction for both monolingual and bilingual
					storageContentRetriever.BeginTransaction();

					// Create indexed rows
					int validRowCounter = 0;
					for (int i = 0; i != retrievalInfos.Length; i++)
					{
						RetrievalInfo ri = retrievalInfos[i];

						// A threshold of zero keeps every row. Otherwise the corpus-wide penalty
						// is subtracted first, so rows that cannot reach the threshold never cost
						// a blob lookup. For example, an estimate of 80 with a penalty of 5
						// against a threshold of 76 is kept, since 75 is still needed and 75 >= 76
						// is false only below.
						if (matchThreshold == 0 || ri.MatchRateUpperEstimate - metaPenalty >= matchThreshold)
						{
							IndexedRow ir = new IndexedRow();
							ir.RetrievalInfoIdx = i;
							ir.MetaPenalty = metaPenalty;
							irs.Add(ir);
							validRowCounter++;
						}
						else
						{
							// A null placeholder keeps irs aligned index by index with
							// retrievalInfos, because the second loop reads irs[i] by the same
							// index.
							irs.Add(null);
						}
					}

					// Further treatment
					result = new List<IndexedRow>(validRowCounter);
					for (int i = 0; i != retrievalInfos.Length; i++)
					{
						if (irs[i] != null)
						{
							RetrievalInfo ri = retrievalInfos[i];
							StorageService.RawBlobData srcSegBlobData = storageContentRetriever.GetBlobById(ri.SegmentId);
							if (srcSegBlobData != null)
							{
								RefDocInfo rdi = null;
								// Document info is cached per storage document id for the lifetime
								// of this retriever, so many hits from one document cost one
								// database query.
								if (!refDocInfoCache.TryGetValue(srcSegBlobData.DocumentId, out rdi))
								{
									rdi = corpus.GetDocumentInfoByStorageDocId(srcSegBlobData.DocumentId);
									refDocInfoCache[srcSegBlobData.DocumentId] = rdi;
								}
								IndexedRow ir = getIndexedRow(rdi, irs[i], ri.MatchRateUpperEstimate, matchThreshold, srcSegBlobData);

								if (ir != null)
									result.Add(ir);
							}
						}
					}

					return result.ToArray();
				}
				finally
				{
					// The transaction always ends, even when blob reading throws.
					storageContentRetriever.EndTransation();
				}
			}

			/// <summary>
			/// Creates a fully populated IndexedRow after the data to populate them with has been retrieved.
			/// </summary>
			/// <param name="rdi">Document data.</param>
			/// <param name="row">Row to fill in.</param>
			/// <param name="matchRateUpperEstimate">Indexer will give looser upper estimates for match rates and it is the outer engine''s responsibility to filter out matches better than the lowest match rate that the user wants to see.</param>
			/// <param name="matchThreshold">The lowest match rate that the user wants to see.</param>
			/// <param name="sourceSegBlobData">Storage data of the source segment.</param>
			private IndexedRow getIndexedRow(RefDocInfo rdi, IndexedRow row, int matchRateUpperEstimate, int matchThreshold, StorageService.RawBlobData sourceSegBlobData)
			{
				// Setup base info of IndexedRow
				row.SourceLangCode = rdi.SourceLangCode;
				row.TargetLangCode = rdi.TargetLangCode;
				// Setup the SourceInfo structure
				switch (rdi.DocType)
				{
					case RefDocType.Bilingual:
						row.SourceInfo = new LookupSourceInfoBiLing();
						break;
					case RefDocType.Monolingual:
						row.SourceInfo = new LookupSourceInfoMonoLing();
						break;
					case RefDocType.Alignment:
						row.SourceInfo = new LookupSourceInfoAlignment();
						break;
				}
				// Setup common struct fields
				row.SourceInfo.CorpusDocumentId = sourceSegBlobData.DocumentId;
				row.SourceInfo.DocumentGuid = rdi.ID;
				row.SourceInfo.DocumentName = rdi.Name;
				row.SourceInfo.Keywords = rdi.KeyWords.ToArray();
				row.SourceInfo.Description = rdi.Description;
				row.SourceInfo.AlignmentFinished = rdi.FinishedAlignment;

				// Penalty for document info
				if (matchRateUpperEstimate != 0)
				{
					bool res = addDocumentPenalties(rdi, row, matchRateUpperEstimate, matchThreshold, sourceSegBlobData);
					if ( !res )
						return null;
				}

				// Translation row
				StorageService.RawBlobData trgRowBlob = storageContentRetriever.GetBlobById(sourceSegBlobData.Pair2Id);
				row.SourceInfo.DocRowIdx = storageContentRetriever.GetDocRowIdx(trgRowBlob.DocumentId, trgRowBlob.Id);

				// Setup rest of the IndexedRow struct fields
				// Setup row info, get segs if needed
				if (row.SourceInfo is LookupSourceInfoBiLing)
				{
					// Get meta
					ByteBuffer trgRowBlobBuf =
						new ByteBuffer(trgRowBlob.RawData, trgRowBlob.RawData.Length);
					BiLingRowTag rowInfo = new BiLingRowTag(trgRowBlobBuf);

					// Penalty for row info
					string rowInfoToken = null;
					switch (rowInfo.Status)
					{
						case BiLingRowStatusValues.NotConfirmed:
							rowInfoToken = "UnconfirmedBilingual";
							row.SourceInfo.HitSource = CorpusHitSources.BiLingUnconfirmed;
							(row.SourceInfo as LookupSourceInfoBiLing).RowStatus = LookupSourceInfoBiLing.RowStatuses.NotConfirmed;
							break;
						case BiLingRowStatusValues.Confirmed:
							rowInfoToken = "ConfirmedBilingual";
							row.SourceInfo.HitSource = CorpusHitSources.BiLingConfirmed;
							(row.SourceInfo as LookupSourceInfoBiLing).RowStatus = LookupSourceInfoBiLing.RowStatuses.Confirmed;
							break;
						case BiLingRowStatusValues.Proofread:
							rowInfoToken = "ProofreadBilingual";
							row.SourceInfo.HitSource = CorpusHitSources.BiLingProofread;
							(row.SourceInfo as LookupSourceInfoBiLing).RowStatus = LookupSourceInfoBiLing.RowStatuses.Proofread;
							break;
					}
					if (matchRateUpperEstimate != 0 && stgs.Penalties != null)
					{
						DocumentTypePenalty dtp =
							stgs.Penalties.GetDocumentTypePenalty(rowInfoToken);
						if (dtp != null)
						{
							// A row survives only while the upper estimate minus all penalties so
							// far stays at or above the threshold. For example, an estimate of 95,
							// a meta penalty of 3 and a status penalty of 2 give 90, which passes
							// a threshold of 90, while a third point of penalty would drop the
							// row.
							if (matchRateUpperEstimate - row.MetaPenalty - dtp.Penalty >= matchThreshold)
								row.MetaPenalty += dtp.Penalty;
							else
								return null;
						}
					}

					// Get both segments (watch out for the GetBlobById -- Pair1Id chain below!)
					trgRowBlobBuf = new ByteBuffer(sourceSegBlobData.RawData, sourceSegBlobData.RawData.Length);
					row.SourceSeg = new Segment(trgRowBlobBuf);
					StorageService.RawBlobData otherBlob;
					otherBlob = storageContentRetriever.GetBlobById(sourceSegBlobData.Pair1Id);
					if ( otherBlob == null )
						return null; // This should not have happened in BiLing
					trgRowBlobBuf = new ByteBuffer(otherBlob.RawData, otherBlob.RawData.Length);
					row.TargetSeg = new Segment(trgRowBlobBuf);

					// Setup modification timestamp to show "last translated" in CorpHit Grid
					// (since we already have good info for this, no need to worry what the query asked)
					if ( trgRowBlob.ModifTime > sourceSegBlobData.ModifTime )
                    {
						row.SourceInfo.LastModified = trgRowBlob.ModifTime > otherBlob.ModifTime ? trgRowBlob.ModifTime : otherBlob.ModifTime;
						row.SourceInfo.UserName = (trgRowBlob.ModifTime > otherBlob.ModifTime ? trgRowBlob.ModifUser : otherBlob.ModifUser);
					}
					else
                    {
						row.SourceInfo.LastModified = sourceSegBlobData.ModifTime > otherBlob.ModifTime ? sourceSegBlobData.ModifTime : otherBlob.ModifTime;
						row.SourceInfo.UserName = (sourceSegBlobData.ModifTime > otherBlob.ModifTime ? sourceSegBlobData.ModifUser : otherBlob.ModifUser);
                    }
				}
				else if (row.SourceInfo is LookupSourceInfoMonoLing)
				{
					// Monoligual source and target info's are totally equal by definition.
					row.SourceInfo.HitSource = CorpusHitSources.MonoLing;

					ByteBuffer srcRowBlobBuf =
						new ByteBuffer(sourceSegBlobData.RawData, sourceSegBlobData.RawData.Length);
					row.SourceSeg = new Segment(srcRowBlobBuf);
					row.TargetSeg = null;
					// Setup modification timestamp to show "last translated" in CorpHit Grid
					// (since we already have good info for this, no need to worry what the query asked)
					if (trgRowBlob.ModifTime > sourceSegBlobData.ModifTime)
                    {
						row.SourceInfo.LastModified = trgRowBlob.ModifTime;
						row.SourceInfo.UserName = trgRowBlob.ModifUser;
					}
					else
                    {
						row.SourceInfo.LastModified = sourceSegBlobData.ModifTime;
						row.SourceInfo.UserName = sourceSegBlobData.ModifUser;
                    }
				}
				else if (row.SourceInfo is LookupSourceInfoAlignment)
				{
					// Get meta
					ByteBuffer trgRowBlobBuf =
						new ByteBuffer(trgRowBlob.RawData, trgRowBlob.RawData.Length);
					AlignmentRowTag rowInfo = new AlignmentRowTag(trgRowBlobBuf);

					// For column info
					string rowInfoToken;
					if (rowInfo.Type == AlignmentLinkType.Auto)
					{
						row.SourceInfo.HitSource = CorpusHitSources.AlignmentAuto;
						rowInfoToken = "AutoLinkAlignment";
					}
					else if (rowInfo.Type == AlignmentLinkType.Confirmed)
					{
						row.SourceInfo.HitSource = CorpusHitSources.AlignmentManual;
						rowInfoToken = "ManualLinkAlignment";
					}
					else if (rowInfo.Type == AlignmentLinkType.CrossLink)
					{
						row.SourceInfo.HitSource = CorpusHitSources.AlignmentCross;
						rowInfoToken = "ManualLinkAlignment";
					}
					else // AutoCrossLink
					{
						return null;
					}

					// Penalty for document info
					if (matchRateUpperEstimate != 0 && stgs.Penalties != null)
					{
						DocumentTypePenalty dtp =
							stgs.Penalties.GetDocumentTypePenalty(rowInfoToken);
						DocumentTypePenalty dtpUnfinished =
							stgs.Penalties.GetDocumentTypePenalty("UnfinishedAlignment");
						int pen = 0;
						if (dtp != null)
							pen += dtp.Penalty;
						// An unfinished alignment adds its own penalty on top of the link-type
						// penalty. Both are tested against the threshold as one combined amount.
						if ( !rdi.FinishedAlignment && dtpUnfinished != null )
							pen += dtpUnfinished.Penalty;
						if (matchRateUpperEstimate - row.MetaPenalty - pen >= matchThreshold)
							row.MetaPenalty += pen;
						else
							return null;
					}

					// Get both segments (watch out for the GetBlobById -- Pair1Id chain below!)
					trgRowBlobBuf = new ByteBuffer(sourceSegBlobData.RawData, sourceSegBlobData.RawData.Length);
					row.SourceSeg = new Segment(trgRowBlobBuf);
					StorageService.RawBlobData otherBlob;
					otherBlob = storageContentRetriever.GetBlobById(sourceSegBlobData.Pair1Id);
					bool alreadyEmptyPair = false;
					if ( otherBlob == null )
					{
						if ( rowInfo.Type == AlignmentLinkType.CrossLink )
						{
							// A cross link whose own row id equals the cross guid is paired with
							// nothing. Its target becomes an empty segment instead of the fetched
							// blob's content.
							alreadyEmptyPair = ( rowInfo.SourceMeta != null && rowInfo.SourceMeta.RowID == rowInfo.CrossGuid )
								|| ( rowInfo.TargetMeta != null && rowInfo.TargetMeta.RowID == rowInfo.CrossGuid );
							// Cross
							uint stid = sourceSegBlobData.DocumentId;
							otherBlob = storageContentRetriever.GetBlobByGuid(stid, rowInfo.CrossGuid);
							if ( otherBlob == null )
								return null; // The target row has disappeared, but it can still happen
						}
						else
							return null;
					}
					if ( alreadyEmptyPair )
						row.TargetSeg = SegmentBuilder.CreateFromString( "" );
					else
					{
						trgRowBlobBuf = new ByteBuffer(otherBlob.RawData, otherBlob.RawData.Length);
						row.TargetSeg = new Segment(trgRowBlobBuf);
					}

					// Setup modification timestamp to show "last translated" in CorpHit Grid
					// (since we already have good info for this, no need to worry what the query asked)
					if (trgRowBlob.ModifTime > sourceSegBlobData.ModifTime)
                    {
						row.SourceInfo.LastModified = trgRowBlob.ModifTime > otherBlob.ModifTime ? trgRowBlob.ModifTime : otherBlob.ModifTime;
						row.SourceInfo.UserName = (trgRowBlob.ModifTime > otherBlob.ModifTime ? trgRowBlob.ModifUser : otherBlob.ModifUser);
					}
					else
                    {
						row.SourceInfo.LastModified = sourceSegBlobData.ModifTime > otherBlob.ModifTime ? sourceSegBlobData.ModifTime : otherBlob.ModifTime;
						row.SourceInfo.UserName = (sourceSegBlobData.ModifTime > otherBlob.ModifTime ? sourceSegBlobData.ModifUser : otherBlob.ModifUser);
                    }
				}

				return row;
			}

			/// <summary>
			/// Adds penalties for document properties etc.
			/// </summary>
			/// <param name="rdi"></param>
			/// <param name="row"></param>
			/// <returns></returns>
			private bool addDocumentPenalties(RefDocInfo rdi, IndexedRow row, int matchRateUpperEstimate, int matchThreshold, StorageService.RawBlobData sourceSegBlobData)
			{
				if (stgs.Penalties == null)
					return true;

				// Contained keyword penalty
				foreach (string kw in rdi.KeyWords)
				{
					KeywordPenalty kp = stgs.Penalties.GetContainedKeywordPenalty(kw);
					if (kp != null)
					{
						if (matchRateUpperEstimate - row.MetaPenalty - kp.Penalty >= matchThreshold)
							row.MetaPenalty += kp.Penalty;
						else
							return false;
					}
				}

				// Not contained keyword penalty
				foreach (KeywordPenalty kp in stgs.Penalties.GetNotContainedKeywordPenalties())
				{
					// This penalty applies when a configured keyword is absent from the document,
					// which is the opposite of the contained-keyword loop above.
					if (!rdi.KeyWords.Contains(kp.Subject.ToString()))
					{
						if (matchRateUpperEstimate - row.MetaPenalty - kp.Penalty >= matchThreshold)
							row.MetaPenalty += kp.Penalty;
						else
							return false;
					}
				}

				// Document penalties
				if (subLanguageIsDifferent(rdi.SourceLangCode, stgs.SrcLangCode))
				{
					DifferentSubLanguagePenalty dslp =
						stgs.Penalties.GetDifferentSubLanguagePenalty("DifferentInSource");
					if (dslp != null)
					{
						if (matchRateUpperEstimate - row.MetaPenalty - dslp.Penalty >= matchThreshold)
							row.MetaPenalty += dslp.Penalty;
						else
							return false;
					}
				}
				// A monolingual document or lookup has no target language, so the target
				// sub-language penalty is skipped when either side is null.
				if ( rdi.TargetLangCode != null && stgs.TrgLangCode != null )
                {
					if (subLanguageIsDifferent(rdi.TargetLangCode, stgs.TrgLangCode))
					{
						DifferentSubLanguagePenalty dslp =
							stgs.Penalties.GetDifferentSubLanguagePenalty("DifferentInTarget");
						if (dslp != null)
						{
							if (matchRateUpperEstimate - row.MetaPenalty - dslp.Penalty >= matchThreshold)
								row.MetaPenalty += dslp.Penalty;
							else
								return false;
						}
					}
				}

				// User name penalty
				if (sourceSegBlobData.ModifUser != null)
				{
					UserPenalty up = stgs.Penalties.GetUserPenalty(sourceSegBlobData.ModifUser);
					if (up != null)
					{
						if (matchRateUpperEstimate - row.MetaPenalty - up.Penalty >= matchThreshold)
							row.MetaPenalty += up.Penalty;
						else
							return false;
					}
				}

				// Timestamp penalty
				foreach ( DateRangePenalty drp in stgs.Penalties.GetDateRangePenalties() )
				{
					// Both ends of the date range are inclusive.
					if ( new TimeStamp( sourceSegBlobData.ModifTime ).Time >= ( drp.Subject as DateRange ).StartDate.Time
						&& new TimeStamp( sourceSegBlobData.ModifTime ).Time <= ( drp.Subject as DateRange ).EndDate.Time )
					{
						if ( matchRateUpperEstimate - row.MetaPenalty - drp.Penalty >= matchThreshold )
							row.MetaPenalty += drp.Penalty;
						else
							return false;
					}
				}

				return true;
			}

			/// <summary>
			/// Compares two language codes, returns whether their sub-languages differ.
			/// </summary>
			/// <param name="langCode1"></param>
			/// <param name="langCode2"></param>
			/// <returns></returns>
			private bool subLanguageIsDifferent(string langCode1, string langCode2)
			{
				Language lang1 = new Language( langCode1 );
				string major1 = lang1.MajorLang;
				Language lang2 = new Language(langCode2 );
				string major2 = lang2.MajorLang;
				// The major-language part is stripped from each code and the remainders are
				// compared. For example, "eng-US" and "eng-GB" leave "-US" and "-GB", which count
				// as different.
				return (!langCode1.Replace(major1, "").Equals(langCode2.Replace(major2, "")));
			}

			#endregion

			#region IDisposable Members

			/// <summary>
			/// <para>Disposes the reader.</para>
			/// <para>NOTE: Does not use TakeOverDisposePermission.</para>
			/// </summary>
			public void Dispose()
			{
				storageContentRetriever.Dispose();
			}

			#endregion
		}

		#endregion
	}
}
