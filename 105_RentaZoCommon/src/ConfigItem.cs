/*
 * Describes one configuration file by the object type stored in it, whether it is per user,
 * whether it is binary, and its file name and folder relative to the application's data directory.
 * The constructors validate and normalize the folder and file name. The GetFilePath overload that
 * matches paramType then builds the full path, inserting a language or language pair string into
 * the file name when paramType asks for one. Calling an overload that does not match paramType
 * throws.
 */
using System;
using System.IO;
using RentaZo.Languages;

namespace RentaZo.Common
{
	public class ConfigItem
	{
		/// <summary>
		/// Selects the valid GetFilePath overload: None for the parameterless one, Language and
		/// LanguagePair for the overloads taking that argument.
		/// </summary>
		public enum ConfigParam
		{
			None,
			Language,
			LanguagePair
		}

		private bool userSpecific;
		private string folder;
		private string filename;
		private ConfigParam paramType;
		private bool serializeBinary;
		private Type objectType;

		/// <summary>
		/// Throws ArgumentException for a null or empty file name, a null type or a null folder.
		/// Both serializeBinary and userSpecific end up false.
		/// </summary>
		public ConfigItem(
			string folder,
			string filename,
			ConfigParam paramType,
			Type objectType)
		{
			if (filename == null || filename.Length == 0)
				throw new ArgumentException("File name must be spicified.", "filename");
			if (objectType == null)
				throw new ArgumentException("Invalid Object Type", "objectType");

			if (folder == null)
				throw new ArgumentException("Folder must be specified.", "folder");

			// Only the last component is kept, so "sub\\a.xml" becomes "a.xml"; a name ending in a
			// separator becomes "" and the next check rejects it.
			filename = Path.GetFileName(filename);

			if (filename.Length == 0)
				throw new ArgumentException("Invalid file name.", "filename");

			// Path.GetDirectoryName drops the last component unless folder ends with a separator:
			// "Res\\Lang\\" becomes "Res\\Lang" plus a trailing backslash, "Res\\Lang" becomes
			// "Res\\", and plain "Res" becomes "" with no backslash.
			if (folder != "")
				folder = Path.GetDirectoryName(folder);

			if (folder != "")
				folder += '\\';

			this.folder = folder;
			this.filename = filename;
			this.paramType = paramType;
			this.objectType = objectType;
			this.serializeBinary = false;
			this.userSpecific = false;
		}

		/// <summary>
		/// Applies the same validation and normalization as the first constructor, but takes
		/// userSpecific from the caller.
		/// </summary>
		public ConfigItem(
			string folder,
			string filename,
			ConfigParam paramType,
			Type objectType,
			bool userSpecific)
		{
			if (filename == null || filename.Length == 0)
				throw new ArgumentException("File name must be spicified.", "filename");
			if (objectType == null)
				throw new ArgumentException("Invalid Object Type", "objectType");

			if (folder == null)
				throw new ArgumentException("Folder must be specified.", "folder");

			filename = Path.GetFileName(filename);

			if (filename.Length == 0)
				throw new ArgumentException("Invalid file name.", "filename");

			if (folder != "")
				folder = Path.GetDirectoryName(folder);

			if (folder != "")
				folder += '\\';

			this.folder = folder;
			this.filename = filename;
			this.paramType = paramType;
			this.objectType = objectType;
			this.serializeBinary = false;
			this.userSpecific = userSpecific;
		}

		/// <summary>
		/// Only this constructor lets serializeBinary be true.
		/// </summary>
		public ConfigItem(
			string folder,
			string filename,
			ConfigParam paramType,
			Type objectType,
			bool userSpecific,
			bool binary)
		{
			if (filename == null || filename.Length == 0)
				throw new ArgumentException("File name must be spicified.", "filename");
			if (objectType == null)
				throw new ArgumentException("Invalid Object Type.", "objectType");

			if (folder == null)
				throw new ArgumentException("Folder must be specified.", "folder");

			filename = Path.GetFileName(filename);

			if (filename.Length == 0)
				throw new ArgumentException("Invalid file name.", "filename");

			// As in the other constructors, an empty folder is not passed to Path.GetDirectoryName.
			if (folder != "")
				folder = Path.GetDirectoryName(folder);
			if (folder != "")
				folder += '\\';

			this.folder = folder;
			this.filename = filename;
			this.paramType = paramType;
			this.objectType = objectType;
			this.serializeBinary = binary;
			this.userSpecific = userSpecific;
		}

		/// <summary>
		/// Valid only for ConfigParam.None. Per-user items resolve under ApplicationData and others
		/// under CommonApplicationData, followed by ClientAppDirName, folder and filename.
		/// </summary>
		public string GetFilePath()
		{
			if (paramType == ConfigParam.Language)
				throw new Exception("The config file path can be accessed with specifying a Language.");
			if (paramType == ConfigParam.LanguagePair)
				throw new Exception("The config file path can be accessed with specifying a LanguagePair.");

			if (userSpecific)
				return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
					"\\" + AppDefines.ClientAppDirName + "\\" + folder + filename;
			else
				return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
					"\\" + AppDefines.ClientAppDirName + "\\" + folder + filename;
		}

		/// <summary>
		/// Valid only for ConfigParam.Language. The language's FileString goes between name and
		/// extension, so "terms.xml" with FileString "de" becomes "terms.de.xml". The base folder
		/// follows userSpecific as in the parameterless overload.
		/// </summary>
		public string GetFilePath(Language language)
		{
			if (paramType == ConfigParam.None)
				throw new Exception("The config file path can be accessed without specifying a Language or LanguagePair.");
			if (paramType == ConfigParam.LanguagePair)
				throw new Exception("The config file path can be accessed with specifying a LanguagePair.");

			if (userSpecific)
				return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
					"\\" + AppDefines.ClientAppDirName + "\\" + folder +
					Path.GetFileNameWithoutExtension(filename) + '.' +
					language.FileString + Path.GetExtension(filename);
			else
				return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
					"\\" + AppDefines.ClientAppDirName + "\\" + folder +
					Path.GetFileNameWithoutExtension(filename) + '.' +
					language.FileString + Path.GetExtension(filename);
		}

		/// <summary>
		/// Valid only for ConfigParam.LanguagePair. Builds the path like the Language overload,
		/// inserting the pair's FileString before the extension.
		/// </summary>
		public string GetFilePath(LanguagePair languagePair)
		{
			if (paramType == ConfigParam.None)
				throw new Exception("The config file path can be accessed without specifying a Language or LanguagePair.");
			if (paramType == ConfigParam.Language)
				throw new Exception("The config file path can be accessed with specifying a Language.");

			if (userSpecific)
				return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
					"\\" + AppDefines.ClientAppDirName + "\\" + folder +
					Path.GetFileNameWithoutExtension(filename) + '.' +
					languagePair.FileString + Path.GetExtension(filename);
			else
				return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + 
					"\\" + AppDefines.ClientAppDirName + "\\" + folder +
					Path.GetFileNameWithoutExtension(filename) +  '.' +
					languagePair.FileString + Path.GetExtension(filename);
		}

		public bool SerializeBinary
		{
			get { return serializeBinary; }
		}

		public Type ObjectType
		{
			get { return objectType; }
		}
	}
}
