using System;
using System.IO;
using Microsoft.Win32;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace RentaZo.ClientService
{
	/// <summary>
	/// Locates and loads the implementation assembly of the installed rentaZo.
	/// </summary>
	internal static class FactoryBoilerplate
	{
		/// <summary>
		/// Get a path to the installed rentaZo install folder
		/// </summary>
		public static String BinFolder
		{
			// Synchronized on a static accessor locks on the type, so BinFolder, MeatAsm and both
			// factory-type getters share one lock and run one at a time.
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				if (binFolder == null)
				{
					// An 8-byte IntPtr means a 64-bit process, so the path goes through
					// Wow6432Node to reach the key under the 32-bit registry view.
					String wowFolderName = (IntPtr.Size == 8) ? @"\Wow6432Node" : "";
					String registryKeyName = @"SOFTWARE" + wowFolderName + @"\Bridarix";
					// OpenSubKey returns null when the key is absent, and the next line then
					// throws NullReferenceException.
					using (var reg = Registry.LocalMachine.OpenSubKey(registryKeyName))
					{
						// "as String" gives null when the value is missing or not a string; binFolder
						// then stays null and the lookup repeats on the next call.
						binFolder = reg.GetValue("RentaZoInstallPath83") as String;
					}
				}

				return binFolder;
			}
		}

		/// <summary>
		/// Lazy-load the dll with Assembly.LoadFile and get a reference to it.
		/// </summary>
		public static Assembly MeatAsm
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				if (meatAsm == null)
				{
					// Path.Combine throws ArgumentNullException when BinFolder is null, so a
					// missing install path surfaces here.
					var file = Path.Combine(BinFolder, "RentaZo.ClientService.Meat.dll");
					// The assembly is cached only after LoadFile succeeds; a missing or unloadable
					// file throws on every call and nothing is cached.
					meatAsm = Assembly.LoadFile(file);
				}

				return meatAsm;
			}
		}

		/// <summary>
		/// Lazy-get the factory type to help with the reflection.
		/// </summary>
		public static Type MeatFactoryType
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				if (meatFactoryType != null)
					return meatFactoryType;
				// When no type matches, the field stays null, so the full search runs again on the
				// next call and null is returned.
				Type[] types = MeatAsm.GetExportedTypes();
				foreach (Type t in types)
				{
					// Matches on the simple name only, ignoring namespace; the first exported type
					// with that name wins.
					if (t.Name == "ServiceFactoryMeat")
					{
						meatFactoryType = t;
						break;
					}
				}
				return meatFactoryType;
			}
		}

		/// <summary>
		/// Lazy-get the scripting factory type to help with the reflection.
		/// </summary>
		public static Type MeatFactoryScriptingType
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				if (meatFactoryScriptingType != null)
					return meatFactoryScriptingType;
				Type[] types = MeatAsm.GetExportedTypes();
				foreach (Type t in types)
				{
					// Same lookup as MeatFactoryType, with its own cache, so both factories can be
					// found in the one assembly.
					if (t.Name == "ServiceFactoryScriptingMeat")
					{
						meatFactoryScriptingType = t;
						break;
					}
				}
				return meatFactoryScriptingType;
			}
		}

		static private String binFolder;
		static private Assembly meatAsm;
		static private Type meatFactoryType;
		static private Type meatFactoryScriptingType;
	}

	/// <summary>
	/// The rentaZo COM client service creator class.
	/// </summary>
	/// <remarks>
	/// To use the services of desktop rentaZo, create a new service with this class.
	/// </remarks>
    [Guid("0F78A04E-B991-44E3-85A0-7CFFA1B2EC58")]
    [ProgId("RentaZo.ClientService.ServiceFactory")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ServiceFactory
	{
		private Object meatFactory;

		/// <summary>
		/// Constructor
		/// </summary>
		public ServiceFactory()
		{
			// Needs a public parameterless constructor; GetConstructor returns null otherwise, and
			// Invoke then throws.
			ConstructorInfo ci = FactoryBoilerplate.MeatFactoryType.GetConstructor(Type.EmptyTypes);
			// Any exception from the constructor arrives wrapped in TargetInvocationException.
			meatFactory = ci.Invoke(null);
		}

		/// <summary>
		/// Client object for TM management of desktop rentaZo 
		/// </summary>
		/// <returns></returns>
		public ITMService CreateTMService()
		{
			var MeatTMService = FactoryBoilerplate.MeatFactoryType.GetMethod("CreateTMService");
			// "as" yields null instead of throwing when the returned object does not implement
			// ITMService.
			return MeatTMService.Invoke(meatFactory, null) as ITMService;
		}

		/// <summary>
		/// Client object for document filtering of desktop rentaZo 
		/// </summary>
		/// <returns></returns>
		public IFilterService CreateFilterService()
		{
			var MeatFilterService = FactoryBoilerplate.MeatFactoryType.GetMethod("CreateFilterService");
			return MeatFilterService.Invoke(meatFactory, null) as IFilterService;
		}

		/// <summary>
		/// Client object for document processing of desktop rentaZo 
		/// </summary>
		/// <returns></returns>
		public IProcessingService CreateProcessingService()
		{
			var MeatProcessingService = FactoryBoilerplate.MeatFactoryType.GetMethod("CreateProcessingService");
			return MeatProcessingService.Invoke(meatFactory, null) as IProcessingService;
		}
	}

	/// <summary>
	/// rentaZo Service for scripting
	/// </summary>
    [Guid("C797F99C-8495-43D5-80BA-4639E04D790A")]
    [ProgId("RentaZo.ClientService.ServiceFactoryScripting")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ServiceFactoryScripting
	{
		private object meatFactoryScripting;

		/// <summary>
		/// Constructor
		/// </summary>
		public ServiceFactoryScripting()
		{
			// Same pattern as ServiceFactory, using the scripting factory type.
			ConstructorInfo ci = FactoryBoilerplate.MeatFactoryScriptingType.GetConstructor(Type.EmptyTypes);
			meatFactoryScripting = ci.Invoke(null);
		}

		/// <summary>
		/// Client object for TM management of desktop rentaZo 
		/// </summary>
		/// <returns></returns>
		public ITMServiceScripting CreateTMService()
		{
			var MeatTMServiceScripting = FactoryBoilerplate.MeatFactoryScriptingType.GetMethod("CreateTMService");
			// The result is wrapped in a proxy so COM clients get this assembly's proxy class; if
			// the cast fails, the proxy holds null and every call on it throws.
			return new TMServiceScriptingProxy(MeatTMServiceScripting.Invoke(meatFactoryScripting, null) as ITMServiceScripting);
		}

		/// <summary>
		/// Client object for document filtering of desktop rentaZo 
		/// </summary>
		/// <returns></returns>
		public IFilterServiceScripting CreateFilterService()
		{
			var MeatFilterServiceScripting = FactoryBoilerplate.MeatFactoryScriptingType.GetMethod("CreateFilterService");
			return new FilterServiceScriptingProxy(MeatFilterServiceScripting.Invoke(meatFactoryScripting, null) as IFilterServiceScripting);
		}

		/// <summary>
		/// Client object for document processing of desktop rentaZo 
		/// </summary>
		/// <returns></returns>
		public IProcessingServiceScripting CreateProcessingService()
		{
			var MeatProcessingServiceScripting = FactoryBoilerplate.MeatFactoryScriptingType.GetMethod("CreateProcessingService");
			return new ProcessingServiceScriptingProxy(MeatProcessingServiceScripting.Invoke(meatFactoryScripting, null) as IProcessingServiceScripting);
		}
	}

	/// <summary>
	/// TM Service with exceptions for scripting
	/// </summary>
	[Guid("98E1DCB4-1D78-4E76-8847-5BBF104E6260")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class TMServiceScriptingProxy : ITMServiceScripting
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="implementation"></param>
		internal TMServiceScriptingProxy(ITMServiceScripting implementation)
		{
			// Every member forwards unchanged to this object; the proxy adds no checks of its own.
			this.implementation = implementation;
		}

		/// <summary>
		/// Create a new TM on the server.
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="fixedInfo">Fixed TM information</param>
		/// <param name="mutableInfo">Mutable TM information</param>
		/// <returns></returns>
		public RetVal CreateTM(String tmFolder, TMInfoFixed fixedInfo, TMInfoMutable mutableInfo)
		{
			return implementation.CreateTM(tmFolder, fixedInfo, mutableInfo);
		}

		/// <summary>
		/// Delete a TM 
		/// </summary>
		/// <remarks>
		/// TM is unassigned automatically.
		/// </remarks>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <returns></returns>
		public RetVal DeleteTM(String tmFolder)
		{
			return implementation.DeleteTM(tmFolder);
		}

		/// <summary>
		/// Try to import as many TUs as possible.
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="tmxFileName">TMX file full name</param>
		/// <returns></returns>
		public RetVal RepairTM(String tmFolder, String tmxFileName)
		{
			return implementation.RepairTM(tmFolder, tmxFileName);
		}

		/// <summary>
		/// Retrieve fixed and settable TM information 
		/// </summary>
		/// <remarks>
		/// Information status to be used for TM content operations
		/// on the current status of the TM.
		/// </remarks>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <returns></returns>
		public RetVal GetProperties(String tmFolder)
		{
			return implementation.GetProperties(tmFolder);
		}

		/// <summary>
		/// Change settable TM information 
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="newProperties"></param>
		/// <returns></returns>
		public RetVal ChangeProperties(String tmFolder, TMInfoMutable newProperties)
		{
			return implementation.ChangeProperties(tmFolder, newProperties);
		}

		/// <summary>
		/// Returns the meta scheme as a reoMetaScheme XML UTF-8 string.
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <returns></returns>
		public RetVal GetMetaScheme(String tmFolder)
		{
			return implementation.GetMetaScheme(tmFolder);
		}

		/// <summary>
		/// Format of the metaSchemeXml is as returned by ITMService.GetMetaScheme() method.
		/// Unspecified properties remain retained, schema version and scripted fields are not changed.
        /// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="metaSchemeXml">Meta scheme</param>
		/// <returns></returns>
		public RetVal ExtendMetaScheme(String tmFolder, String metaSchemeXml)
		{
			return implementation.ExtendMetaScheme(tmFolder, metaSchemeXml);
		}

		/// <summary>
		/// Export all contents of TM to TMX 1.4b
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="tmxFileName">TMX file name</param>
		/// <returns></returns>
		public RetVal ExportToTMX(String tmFolder, String tmxFileName)
		{
			return implementation.ExportToTMX(tmFolder, tmxFileName);
		}

		/// <summary>
		/// Import all TUs from TMX 1.4b or from rentaZoXliff file
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="tmxFileName">TMX/rentaZoXliff file name</param>
		/// <param name="importOptions">TM import options</param>
		/// <param name="logFileName">Log file name</param>
		/// <returns></returns>
		public RetVal ImportFromTMX(String tmFolder, String tmxFileName, TMImportOptionsScripting importOptions,
									String logFileName)
		{
			return implementation.ImportFromTMX(tmFolder, tmxFileName, importOptions, logFileName);
		}

		private readonly ITMServiceScripting implementation;
    } // class TMServiceScriptingProxy

	/// <summary>
	/// Filter service for scripting
	/// </summary>
	[Guid("6B44E1FE-8015-4218-B750-B845E746354E")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
    public class FilterServiceScriptingProxy : IFilterServiceScripting
    {
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="implementation"></param>
		internal FilterServiceScriptingProxy(IFilterServiceScripting implementation)
		{
			this.implementation = implementation;
		}

        /// <summary>
        /// Import source document through a chain of filters and create a .mxliff file out of it
        /// </summary>
        /// <param name="sourceFileName">Source document full path name</param>
        /// <param name="targetItems">XLIFF resource file targets to fill</param>
        /// <param name="importOptions">Conversion settings, encoding, language, etc.</param>
        /// <returns></returns>
        public RetVal ImportDocument(String sourceFileName, Object[] targetItems, ImportOptions importOptions)
        {
            return implementation.ImportDocument(sourceFileName, targetItems, importOptions);
        }

        /// <summary>
		/// Export the finished document from the .mxliff XLIFF resource file
        /// </summary>
        /// <param name="xliffFileName">.mxliff full path name</param>
        /// <param name="targetFileName">Target file name to create</param>
        /// <returns></returns>
        public RetVal ExportDocument(String xliffFileName, String targetFileName)
        {
            return implementation.ExportDocument(xliffFileName, targetFileName);
        }

		private readonly IFilterServiceScripting implementation;
	}

	/// <summary>
	/// Processing service for scripting
	/// </summary>
	[Guid("93C81AD1-9CDE-41A0-B14A-0BCFE49D6AAE")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class ProcessingServiceScriptingProxy : IProcessingServiceScripting
    {
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="implementation"></param>
		internal ProcessingServiceScriptingProxy(IProcessingServiceScripting implementation)
		{
			this.implementation = implementation;
		}

        /// <summary>
		/// Converts the source document to an editor-friendly format by converting extended tags to regular tags (mqInternal), 
		/// and then exports the RTF and converts the file back to a specific document format with only regular tags (oXygen)
        /// </summary>
        /// <param name="sourceFileName">Source file name of mixed-content document</param>
        /// <param name="targetFileFullPath">File name of filtered document</param>
        /// <param name="copyEmptyRows">Copy TU's fully without translation</param>
        /// <param name="copyUnfinishedRows">Copy TU's even if unfinished</param>
        /// <param name="fixTagErrors">Try to fix inconsistent use of tags</param>
        /// <returns></returns>
        public RetVal PostProcess(String sourceFileName, String targetFileFullPath, Boolean copyEmptyRows, Boolean copyUnfinishedRows, Boolean fixTagErrors)
        {
            return implementation.PostProcess(sourceFileName, targetFileFullPath, copyEmptyRows, copyUnfinishedRows, fixTagErrors);
        }

        /// <summary>
		/// Estimates a reliable fuzzy matching result between the source document and multiple translation memory files
		/// in an external .csv file.
        /// </summary>
		/// <remarks>
		/// If you don't want XLIFF saved, set the options.SaveXliff to false and leave the options.XliffFolder to empty.
		/// If you want the products of this operation in the .csv file, set options.OutputFolder to point to a folder.
		/// </remarks>
		/// <param name="sourceFileNames">File names of documents to analyze</param>
        /// <param name="csvFileName">File name to store Analysis results</param>
        /// <param name="tmFolders">Folders of TM to include</param>
        /// <param name="tmSettings">TM setting xml string.</param>
		/// <param name="options">Options for the Analysis algorithm</param>
        /// <returns></returns>
        public RetVal Analyze(Object[] sourceFileNames, String csvFileName, Object[] tmFolders, String tmSettings, AnalysisOptions options)
        {
            return implementation.Analyze(sourceFileNames, csvFileName, tmFolders, tmSettings, options);
        }

        /// <summary>
        /// Pre-translates the source document with the selected translation memory.
        /// </summary>
		/// <remarks>
		/// If you don't want XLIFF saved, set the options.SaveXliff to false and leave the options.XliffFolder to empty.
		/// </remarks>
		/// <param name="sourceFileNames">Full paths of source files</param>
        /// <param name="targetFileNames">Full paths of target files</param>
        /// <param name="tmFolders">Folders of TM to include</param>
        /// <param name="tmSettings">TM setting xml string.</param>
        /// <param name="options">Options for pre-translate</param>
        /// <returns></returns>
        public RetVal PreTranslate(Object[] sourceFileNames, Object[] targetFileNames, Object[] tmFolders, String tmSettings, PreTranslateOptions options)
        {
            return implementation.PreTranslate(sourceFileNames, targetFileNames, tmFolders, tmSettings, options);
        }

		/// <summary>
		/// Gets a status report on the target documents.
		/// </summary>
		/// <remarks>
		/// If a target document is not open in rentaZo, and is not exported, it will get exported
		/// transparently to the user.
		/// </remarks>
		/// <param name="sourceFileNames">Array of file names of Source resource files</param>
        /// <returns>Status report, array of <see cref="DocumentStatusReport"/></returns>
        public RetVal GetStatusReport(Object[] sourceFileNames)
        {
            return implementation.GetStatusReport(sourceFileNames);
        }

		/// <summary>
		/// Confirms and updates every translation unit in the source bilingual file.
		/// </summary>
		/// <param name="sourceFileNames">Full path of the source bilingual document</param>
        /// <param name="targetFileNames">Full paths of the target documents</param>
        /// <param name="tmFolder">TM Folder to update</param>
        /// <param name="options">Options</param>
        /// <returns></returns>
        public RetVal ConfirmAndUpdate(Object[] sourceFileNames, Object[] targetFileNames, String tmFolder, ConfirmAndUpdateOptions options)
        {
            return implementation.ConfirmAndUpdate(sourceFileNames, targetFileNames, tmFolder, options);
        }

		private readonly IProcessingServiceScripting implementation;
	}
}
