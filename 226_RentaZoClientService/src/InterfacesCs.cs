using System;
using System.Runtime.InteropServices;

namespace RentaZo.ClientService
{
	/// <summary>
	/// Interface to the rentaZo XLIFF Filter Service.
	/// </summary>
	/// <remarks>
	/// It takes original user documents as input and produces .mxliff XLIFF resource files and exports the finished file.
	/// There is no client side analogon for document filtering: the filter dashboard is almost always in the main editor view behind the scenes.
	/// </remarks>
    [Guid("827FD585-38CD-4CD8-98F4-EAA6C2C217AD")]
	[ComVisible(true)]
	[InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
	public interface IFilterService
	{
		/// <summary>
		/// rentaZo inner use only.
		/// </summary>
		/// <remarks>
		/// User documents are either paired to segmentation options, or get the default segmentation options.
		/// In this case, the Document Import Settings applies.
		/// </remarks>
		/// <param name="sourceFileName">Source document full path name</param>
		/// <param name="targetItems">XLIFF resource file targets to fill</param>
		/// <param name="importOptions">Conversion settings, encoding, language, etc.</param>
        void ImportDocument(String sourceFileName, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)] ImportTargetItem[] targetItems,
			[MarshalAs(UnmanagedType.IDispatch)] ImportOptions importOptions);

		/// <summary>
        /// Export the finished document from the .mxliff XLIFF resource file
        /// </summary>
        /// <param name="xliffFileName">.mxliff full path name</param>
        /// <param name="targetFileName">Target file name to create</param>
        void ExportDocument(String xliffFileName, String targetFileName);
	}

	/// <summary>
	/// Interface to the rentaZo XLIFF Filter Service. For scripting.
	/// </summary>
	/// <remarks>
	/// It takes original user documents as input and produces .mxliff XLIFF resource files and exports the finished file.
	/// There is no client side analogon for document filtering: the filter dashboard is almost always in the main editor view behind the scenes.
	/// </remarks>
	[Guid("4325CEF6-BB76-47FF-ABE8-649AEB900ACD")]
	[ComVisible(true)]
	[InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
	public interface IFilterServiceScripting
	{
		/// <summary>
		/// rentaZo inner use only.
		/// </summary>
		/// <remarks>
		/// User documents are either paired to segmentation options, or get the default segmentation options.
		/// In this case, the Document Import Settings applies.
		/// </remarks>
		/// <param name="sourceFileName">Source document full path name</param>
		/// <param name="targetItems">XLIFF resource file targets to fill</param>
		/// <param name="importOptions">Conversion settings, encoding, language, etc.</param>
        RetVal ImportDocument(String sourceFileName, Object[] targetItems, [MarshalAs(UnmanagedType.IDispatch)] ImportOptions importOptions);

		/// <summary>
        /// Export the finished document from the .mxliff XLIFF resource file
        /// </summary>
        /// <param name="xliffFileName">.mxliff full path name</param>
        /// <param name="targetFileName">Target file name to create</param>
        RetVal ExportDocument(String xliffFileName, String targetFileName);
	}

	/// <summary>
	/// post-processing and analysis services for rentaZo.
	/// </summary>
	[System.Runtime.InteropServices.Guid("E0EE50FD-B346-47BF-A20F-CB2147EB9425")]
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
	public interface IProcessingService
	{
		/// <summary>
		/// Converts the source document to an editor-friendly format by converting extended tags to regular tags (mqInternal), 
		/// and then exports the RTF and converts the file back to a specific document format with only regular tags (oXygen)
        /// </summary>
        /// <param name="sourceFileName">Source file name of mixed-content document</param>
        /// <param name="targetFileFullPath">File name of filtered document</param>
        /// <param name="copyEmptyRows">Copy TU's fully without translation</param>
        /// <param name="copyUnfinishedRows">Copy TU's even if unfinished</param>
        /// <param name="fixTagErrors">Try to fix inconsistent use of tags</param>
        void PostProcess(String sourceFileName, String targetFileFullPath, Boolean copyEmptyRows, Boolean copyUnfinishedRows, Boolean fixTagErrors);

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
        void Analyze(String[] sourceFileNames, String csvFileName, String[] tmFolders, String tmSettings,
			[MarshalAs(UnmanagedType.IDispatch)] AnalysisOptions options);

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
        void PreTranslate(String[] sourceFileNames, String[] targetFileNames, String[] tmFolders, String tmSettings, [MarshalAs(UnmanagedType.IDispatch)] PreTranslateOptions options);

		/// <summary>
		/// Gets a status report on the target documents.
		/// </summary>
		/// <remarks>
		/// If a target document is not open in rentaZo, and is not exported, it will get exported
		/// transparently to the user.
		/// </remarks>
		/// <param name="sourceFileNames">Array of file names of Source resource files</param>
        /// <returns>Status report, array of <see cref="DocumentStatusReport"/></returns>
		[return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
		DocumentStatusReport[] GetStatusReport(String[] sourceFileNames);

		/// <summary>
		/// Confirms and updates every translation unit in the source bilingual file.
		/// </summary>
		/// <param name="sourceFileNames">Full path of the source bilingual document</param>
        /// <param name="targetFileNames">Full paths of the target documents</param>
        /// <param name="tmFolder">TM Folder to update</param>
        /// <param name="options">Options</param>
        /// <returns></returns>
		[return: MarshalAs(UnmanagedType.IDispatch)]
		ConfirmAndUpdateResult ConfirmAndUpdate(String[] sourceFileNames, String[] targetFileNames, String tmFolder,
												[MarshalAs(UnmanagedType.IDispatch)] ConfirmAndUpdateOptions options);
    }

	/// <summary>
	/// post-processing and analysis services for rentaZo.
	/// </summary>
	[System.Runtime.InteropServices.Guid("D5DAFF64-68ED-4347-A5C3-AA49279A2FD6")]
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
	public interface IProcessingServiceScripting
	{
		/// <summary>
		/// Converts the source document to an editor-friendly format by converting extended tags to regular tags (mqInternal), 
		/// and then exports the RTF and converts the file back to a specific document format with only regular tags (oXygen)
        /// </summary>
        /// <param name="sourceFileName">Source file name of mixed-content document</param>
        /// <param name="targetFileFullPath">File name of filtered document</param>
        /// <param name="copyEmptyRows">Copy TU's fully without translation</param>
        /// <param name="copyUnfinishedRows">Copy TU's even if unfinished</param>
        /// <param name="fixTagErrors">Try to fix inconsistent use of tags</param>
        RetVal PostProcess(String sourceFileName, String targetFileFullPath, Boolean copyEmptyRows, Boolean copyUnfinishedRows, Boolean fixTagErrors);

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
        RetVal Analyze(Object[] sourceFileNames, String csvFileName, Object[] tmFolders, String tmSettings,
			[MarshalAs(UnmanagedType.IDispatch)] AnalysisOptions options);

        /// <summary>
        /// Pre-translates the source document with the selected translation memory.
        /// </summary>
		/// <remarks>
		/// If you don't want XLIFF saved, set the options.SaveXliff to false and leave the options.XliffFolder to empty.
		/// </remarks>
		/// <param name="sourceFileNames">Full paths of source files</param>
        /// <param name="targetFileNames">Full paths of target files</param>
        /// <param name="tmFolders">Folders of TM to include</param>
        /// <param name="tmSettings">TM setting xml string</param>
        /// <param name="options">Options for pre-translate</param>
		RetVal PreTranslate(Object[] sourceFileNames, Object[] targetFileNames, Object[] tmFolders, String tmSettings, [MarshalAs(UnmanagedType.IDispatch)] PreTranslateOptions options);

		/// <summary>
		/// Gets a status report on the target documents.
		/// </summary>
		/// <remarks>
		/// If a target document is not open in rentaZo, and is not exported, it will get exported
		/// transparently to the user.
		/// </remarks>
		/// <param name="sourceFileNames">Array of file names of Source resource files</param>
        /// <returns>Status report, array of <see cref="DocumentStatusReport"/></returns>
		RetVal GetStatusReport(Object[] sourceFileNames);

		/// <summary>
		/// Confirms and updates every translation unit in the source bilingual file.
		/// </summary>
		/// <param name="sourceFileNames">Full path of the source bilingual document</param>
        /// <param name="targetFileNames">Full paths of the target documents</param>
        /// <param name="tmFolder">TM Folder to update</param>
        /// <param name="options">Options</param>
        /// <returns></returns>
		RetVal ConfirmAndUpdate(Object[] sourceFileNames, Object[] targetFileNames, String tmFolder,
									 [MarshalAs(UnmanagedType.IDispatch)] ConfirmAndUpdateOptions options);
    }

	/// <summary>
	/// TM service
	/// </summary>
	/// <remarks>
	/// TM can be scripted also using the contents APIs
	/// </remarks>
    [Guid("7CB0C4FE-335E-46D6-91DA-6CE47874BCDC")]
	[ComVisible(true)]
	[InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
	public interface ITMService
	{
		/// <summary>
		/// Create a new TM on the server.
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="fixedInfo">Fixed TM information</param>
		/// <param name="mutableInfo">Mutable TM information</param>
		void CreateTM(String tmFolder, [MarshalAs(UnmanagedType.IDispatch)] TMInfoFixed fixedInfo, [MarshalAs(UnmanagedType.IDispatch)] TMInfoMutable mutableInfo);

		/// <summary>
		/// Delete a TM 
		/// </summary>
		/// <remarks>
		/// TM is unassigned automatically.
		/// </remarks>
		/// <param name="tmFolder">TM folder name+extension</param>
		void DeleteTM(String tmFolder);
			
		/// <summary>
		/// Try to import as many TUs as possible.
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="tmxFileName">TMX file full name</param>
		void RepairTM(String tmFolder, String tmxFileName);
			
		/// <summary>
		/// Retrieve fixed and settable TM information 
		/// </summary>
		/// <remarks>
		/// Information status to be used for TM content operations
		/// on the current status of the TM.
		/// </remarks>
		/// <param name="tmFolder">TM folder name+extension</param>
		[return: MarshalAs(UnmanagedType.IDispatch)]
		TMInfoAll GetProperties(String tmFolder);

		/// <summary>
		/// Change settable TM information 
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="newProperties"></param>
		void ChangeProperties(String tmFolder, [MarshalAs(UnmanagedType.IDispatch)] TMInfoMutable newProperties);
			
		/// <summary>
		/// Returns the meta scheme as a reoMetaScheme XML UTF-8 string.
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <returns></returns>
		string GetMetaScheme(String tmFolder);

		/// <summary>
		/// Format of the metaSchemeXml is as returned by ITMService.GetMetaScheme() method.
		/// Unspecified properties remain retained, schema version and scripted fields are not changed.
        /// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="metaSchemeXml">Meta scheme</param>
		void ExtendMetaScheme(String tmFolder, String metaSchemeXml);
			
		/// <summary>
		/// Export all contents of TM to TMX 1.4b
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="tmxFileName">TMX file name</param>
		void ExportToTMX(String tmFolder, String tmxFileName);

		/// <summary>
		/// Import all TUs from TMX 1.4b or from rentaZoXliff file
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="tmxFileName">TMX/rentaZoXliff file name</param>
		/// <param name="importOptions">TM import options</param>
		/// <param name="logFileName">Log file name</param>
		void ImportFromTMX(String tmFolder, String tmxFileName,
						   [MarshalAs(UnmanagedType.IDispatch)] TMImportOptions importOptions,
						   String logFileName);
    };

	/// <summary>
	/// TM for automation
	/// </summary>
    [Guid("6E8E94AB-24DA-4712-AA09-F66234664B5D")]
	[ComVisible(true)]
	[InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
	public interface ITMServiceScripting
	{
		/// <summary>
		/// Create a new TM on the server.
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="fixedInfo">Fixed TM information</param>
		/// <param name="mutableInfo">Mutable TM information</param>
		RetVal CreateTM(String tmFolder, [MarshalAs(UnmanagedType.IDispatch)] TMInfoFixed fixedInfo, [MarshalAs(UnmanagedType.IDispatch)] TMInfoMutable mutableInfo);

		/// <summary>
		/// Delete a TM 
		/// </summary>
		/// <remarks>
		/// TM is unassigned automatically.
		/// </remarks>
		/// <param name="tmFolder">TM folder name+extension</param>
		RetVal DeleteTM(String tmFolder);
			
		/// <summary>
		/// Try to import as many TUs as possible.
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="tmxFileName">TMX file full name</param>
		RetVal RepairTM(String tmFolder, String tmxFileName);
			
		/// <summary>
		/// Retrieve fixed and settable TM information 
		/// </summary>
		/// <remarks>
		/// Information status to be used for TM content operations
		/// on the current status of the TM.
		/// </remarks>
		/// <param name="tmFolder">TM folder name+extension</param>
		RetVal GetProperties(String tmFolder);

		/// <summary>
		/// Change settable TM information 
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="newProperties"></param>
		RetVal ChangeProperties(String tmFolder, [MarshalAs(UnmanagedType.IDispatch)] TMInfoMutable newProperties);
			
		/// <summary>
		/// Returns the meta scheme as a reoMetaScheme XML UTF-8 string.
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <returns></returns>
		RetVal GetMetaScheme(String tmFolder);

		/// <summary>
		/// Format of the metaSchemeXml is as returned by ITMService.GetMetaScheme() method.
		/// Unspecified properties remain retained, schema version and scripted fields are not changed.
        /// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="metaSchemeXml">Meta scheme</param>
		RetVal ExtendMetaScheme(String tmFolder, String metaSchemeXml);
			
		/// <summary>
		/// Export all contents of TM to TMX 1.4b
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="tmxFileName">TMX file name</param>
		RetVal ExportToTMX(String tmFolder, String tmxFileName);

		/// <summary>
		/// Import all TUs from TMX 1.4b or from rentaZoXliff file
		/// </summary>
		/// <param name="tmFolder">TM folder name+extension</param>
		/// <param name="tmxFileName">TMX/rentaZoXliff file name</param>
		/// <param name="importOptions">TM import options</param>
		/// <param name="logFileName">Log file name</param>
		RetVal ImportFromTMX(String tmFolder, String tmxFileName,
							 [MarshalAs(UnmanagedType.IDispatch)] TMImportOptionsScripting importOptions,
							 String logFileName);
    };
}
