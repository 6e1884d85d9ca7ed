using System;
using System.IO;
using Bridarix.Utils;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// Process-wide singleton holding the resource folder layout; the static accessors throw
	/// NullReferenceException until Initialize has run.
	/// </summary>
	public class ResourceStorage
	{
		public const string DefaultDataFileExtension = "mqres";

		private readonly string _resourcesRootFolder;
		private string _localResourcesFolder;

		private readonly string _remoteResourcesFolder;

		private readonly string _defaultResourcesFolder;

		// file name prefixes
		// the xml files that store registrations will have this prefix
		private const string registrationFilePrefix = "Reg-";
		/// <summary>
		/// Pinned resource registrations contain items that are pinned for offline use.
		/// </summary>
		private const string pinRegistrationFilePrefix = "Pin-";
		// options have this
		private const string optionsFilePrefix = "Opt-";
		// the published resource list
		private const string publishedFilePrefix = "Pub-";

		/// <summary>
		/// Root of resources. All default and user resources are in Resouces[\|\DataFolderName].
		/// </summary>
		public static string ResourcesRootFolder
		{
			get
			{
				return instance._resourcesRootFolder;
			}
		}

		public static string DefaultResourcesRootFolder
		{
			get
			{
				return instance._defaultResourcesFolder;
			}
		}
 
		public static string LocalResourcesRootFolder
		{
			get
			{
				return instance._localResourcesFolder;
			}
		}

		/// <summary>
		/// The local folder the installation uses when none is set: "Local" below the root.
		/// </summary>
		public static string LocalResourcesRootFolderDefault => Path.Combine(instance._resourcesRootFolder, "Local");

		public static string RemoteResourcesRootFolder
		{
			get
			{
				return instance._remoteResourcesFolder;
			}
		}

		/// <summary>
		/// Singleton instance of the resource storage class.
		/// In multi-threaded environments (including server), the instance is 
		/// created on the main thread, so each global resource storage is shared. This
		/// is mainly for performance issues, in this case we assume sharing.
		/// </summary>
		public static ResourceStorage Instance
		{
			get
			{
				return instance;
			}
		}

		private static ResourceStorage instance = null;

		/// <param name="resourcesRootFolder">
		/// This cannot be empty.
		/// If resources are on a network, this cannot be a UNC
		/// path or anything else that can fail for some mysterious reason at some super critical place.
		/// </param>
		private ResourceStorage(string resourcesRootFolder, string defaultResourcesFolder, string localResourcesFolder = null, string remoteResourcesFolder = null)
		{
			_resourcesRootFolder = resourcesRootFolder;
			_defaultResourcesFolder = defaultResourcesFolder;
			// Local and Remote default to subfolders of the root when not given.
			_localResourcesFolder = localResourcesFolder ?? Path.Combine(resourcesRootFolder, "Local");
			_remoteResourcesFolder = remoteResourcesFolder ?? Path.Combine(resourcesRootFolder, "Remote");
		}

		/// <summary>
		/// Creates the root folder.
		/// </summary>
		public static void Initialize(string resourcesRootFolder, string defaultResourcesFolder, string localResourcesFolder = null, string remoteResourcesFolder = null)
		{
			// Initialize may run only once; a second call throws instead of replacing the shared
			// folder layout.
			if (instance != null)
				throw new InvalidOperationException("Instance already initialized.");

			instance = new ResourceStorage(resourcesRootFolder, defaultResourcesFolder, localResourcesFolder, remoteResourcesFolder);
			// Only the local and remote folders are created; the root and default folders are
			// assumed to exist.
			Directory.CreateDirectory(LocalResourcesRootFolder);
			Directory.CreateDirectory(RemoteResourcesRootFolder);
		}

		public static void SetLocalResourcesRootFolder(string value)
		{
			if (String.IsNullOrEmpty(value))
				throw new ArgumentNullException("value");

			if (!Directory.Exists(value))
				throw new ArgumentException("value");

			// Changes the shared instance for every caller, and folders derived earlier keep
			// pointing at the old location.
			instance._localResourcesFolder = value;
		}

		public static string GetResourceBaseFolder(string url)
		{
			if (url == null)
				throw new ArgumentNullException("url");

			// Local resources share one folder; each remote URL gets its own subfolder under
			// Remote, named from the encoded URL.
			string urlPart =
				Defines.IsMyComputerUrl(url) ? LocalResourcesRootFolder : Path.Combine(RemoteResourcesRootFolder, IOHelper.FileNameEncode(url));

			return urlPart;
		}

		public static string GetDataFileFolder(string url, string resourceTypeName)
		{
			if (url == null)
				throw new ArgumentNullException("url");

			if (resourceTypeName == null)
				throw new ArgumentNullException("resourceTypeName");

			// Uses a hard-coded backslash rather than Path.Combine, so paths follow the Windows
			// separator.
			return string.Format(@"{0}\{1}", GetResourceBaseFolder(url), resourceTypeName);
		}

		public static string GetDataFolderForDefaults(string resourceTypeName)
		{
			if (resourceTypeName == null)
				throw new ArgumentNullException("resourceTypeName");

			return string.Format(@"{0}\{1}", DefaultResourcesRootFolder, resourceTypeName);
		}

		public static bool CanFileBeAResource(string fileName)
		{
			// A plain substring test with ordinal, case-sensitive matching; a differently cased or
			// relative path does not match.
			return fileName.Contains(LocalResourcesRootFolder) ||
				      fileName.Contains(DefaultResourcesRootFolder);
		}


		public static string GetDataFilePath(string url, string resourceTypeName, string resourceName, string lang1Code, string lang2Code, string extraPrefix, string extraSuffix, string extension)
		{
			return Path.Combine(GetDataFileFolder(url, resourceTypeName), GetDataFileName(resourceName, lang1Code, lang2Code, extraPrefix, extraSuffix, extension));
		}

		/// <summary>
		/// Registrations are read only for myComputerUrl types. That is, local resources are not stored on the server.
		/// </summary>
		public static string GetRegistrationFilePath(string url, string resourceTypeName)
		{
			if (url == null)
				throw new ArgumentNullException("url");

			if (resourceTypeName == null)
				throw new ArgumentNullException("resourceTypeName");

			return string.Format(@"{0}\{1}", GetResourceBaseFolder(url), GetRegistrationFileName(resourceTypeName));
		}

		public static string GetPublicationFilePath()
		{
			// Produces Root\Pub-AllResources.xml.
			return string.Format(@"{0}\{1}{2}.xml", ResourcesRootFolder, publishedFilePrefix, "AllResources");
		}

		public static string GetPinFilePath(string resourceTypeName)
		{
			if (resourceTypeName == null)
				throw new ArgumentNullException("resourceTypeName");

			// Pin files sit directly under the root, not per URL, e.g. Root\Pin-TM.xml for type
			// "TM".
			return string.Format(@"{0}\{1}", ResourcesRootFolder, GetPinRegistrationFileName(resourceTypeName));
		}

		public static string GetRegistrationFileName(string resourceTypeName)
		{
			if (resourceTypeName == null)
				throw new ArgumentNullException("resourceTypeName");

			return string.Format("{0}{1}.xml", registrationFilePrefix, resourceTypeName);
		}

		public static string GetPinRegistrationFileName(string resourceTypeName)
		{
			if (resourceTypeName == null)
				throw new ArgumentNullException("resourceTypeName");

			return string.Format("{0}{1}.xml", pinRegistrationFilePrefix, resourceTypeName);
		}

		public static string GetOptionsFileName(string resourceTypeName, string langCode)
		{
			if (resourceTypeName == null)
				throw new ArgumentNullException("resourceTypeName");

			if (langCode == null)
				return String.Format(@"{0}{1}.xml", optionsFilePrefix, resourceTypeName);

			return String.Format(@"{0}{1}-{2}.xml", optionsFilePrefix, resourceTypeName, langCode);
		}

		public static string GetDataFileName(string resourceName, string lang1Code, string lang2Code,
			  string extraPrefix, string extraSuffix, string extension)
		{
			if (resourceName == null)
				throw new ArgumentNullException("resourceName");

			// determine the base file name from the parameters
			// if lang1Code is null, base = resourceName
			// if lang2Code is null, base = lang1Code#resourceName
			// otherwise, base = lang1Code-lang2Code#resourceName

			string fileName = null;
			// LangHelper.ExecOps picks the branch based on which language codes are null,
			// following the three cases above.
			LangHelper.ExecOps(lang1Code, lang2Code, () => fileName = resourceName, () => fileName = lang1Code + "#" + resourceName,
                                               () => fileName = lang1Code + "-" + lang2Code + "#" + resourceName);

			if (extraPrefix != null)
			{
				fileName = extraPrefix + fileName;
			}

			if (extraSuffix != null)
			{
				fileName += extraSuffix;
			}

			// Example: prefix "x", langs "en","de", name "Main", suffix "_1", null extension gives
			// "xen-de#Main_1.mqres".
			fileName += ".";
			// append extension, use default if extension is null
			fileName += (extension ?? ResourceStorage.DefaultDataFileExtension);

			return fileName;
		}

	}
}
