using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Application;
using Bridarix.Utils.Application;

namespace RentaZo.ApplicationFramework.Legacy
{
	/// <summary>
	/// Registers all document object and control types that the application can handle,
	/// provides method to create these objects.
	/// </summary>
	public abstract class DocTypeManager
	{
		/// <summary>
		/// Constructor. There can be only one instance of this type.
		/// </summary>
		/// <remarks>
		/// This constructor must be called by the application.
		/// </remarks>
		public DocTypeManager()
		{
			if (instance != null)
			{
				// The instance is static and never cleared, so a second construction in the same
				// process always throws, even after the first instance is gone.
				throw new Exception("Only one DocTypeManager instance can be created.");
			}

			instance = this;

			// RegisterDocTypes is virtual and runs before the derived constructor body, so it
			// cannot rely on the derived type's own fields.
			RegisterDocTypes();
		}

		/// <summary>
		/// Registers document types.
		/// </summary>
		/// <remarks>
		/// This function is called from the constructor.
		/// </remarks>
		protected abstract void RegisterDocTypes();

		/// <summary>
		/// Add a new document type mapping.
		/// </summary>
		public void AddDocumentTypeMapping(Type docType, DocumentTypeMapping mapping)
		{
			// The mapping table is static. Duplicate registrations of a type behave however
			// DocumentTypeMappingTable.Add handles them.
			documentTypeMappingTable.Add(docType, mapping);
		}

		/// <summary>
		/// Table of document type mappings. Holds information about the type of the document,
		/// the type of its control, the type of doc data for persistence if any, and the
		/// working folder and file extension for its persistence if any.
		/// </summary>
		public static DocumentTypeMappingTable DocumentTypeMappingTable
		{
			get { return documentTypeMappingTable; }
		}

		/// <summary>
		/// Factory method for document controls.
		/// </summary>
		/// <param name="documentType">Type of document.</param>
		public DocumentControl CreateControl(Type documentType)
		{
			if (DocumentTypeMappingTable.Contains(documentType))
			{
				DocumentTypeMapping mapping = documentTypeMappingTable[documentType];
				// GetConstructor returns null when there is no public parameterless constructor,
				// and Invoke then throws NullReferenceException.
				ConstructorInfo constructor = mapping.DocumentControlType.GetConstructor(Type.EmptyTypes);
				return (DocumentControl)constructor.Invoke(null);
			}

			throw new Exception("Unregistered document type.");
		}

		/// <summary>
		/// Factory method for document.
		/// </summary>
		/// <param name="documentType">Type of document to create.</param>
		/// <param name="defaultName">Default name.</param>
		/// <param name="documentEnvironment">Document environment.</param>
		/// <returns>New document of the specified type.</returns>
		public Document CreateDocument(Type documentType, string defaultName, IDocumentEnvironment documentEnvironment)
		{
			// Type.GetType with a name that is not assembly-qualified searches only the calling
			// assembly and mscorlib. If it returns null, IsSubclassOf throws
			// ArgumentNullException.
			if (documentType == null || !documentType.IsSubclassOf(Type.GetType("RentaZo.ApplicationFramework.Document")) ||
				!documentTypeMappingTable.Contains(documentType))
			{
				throw new ArgumentException("Invalid type specified, a registered Document derived type expected.", "documentType");
			}

			Document document = createDocument(documentType);
			if (!document.OnNewDocument(defaultName, documentEnvironment))
			{
				// A false from OnNewDocument, for example when the user cancels, results in null
				// rather than an exception.
				return null;
			}

			return document;
		}

		private Document executeFromOpenErrorHandlingBlock(Func<Document> func, object openParam)
		{
			// A project-open cancel is rethrown to the caller, a processing cancel becomes null,
			// and any other failure is shown to the user and then returns null. Callers must
			// therefore handle null.
			try { return func(); }
			catch (ProjectOpenCancelledException) { throw; }
			catch (ProcessingCancelledException) { return null; }
			catch (Exception exc)
			{
				string message = string.Format(RentaZoResourceManager.Instance.GetString("ApplicationFramework.WindowManager.OnOpenDocument.message2"), openParam);
				RentazoAppException appExc = new RentazoAppException(message, exc);
				RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(appExc, false);
				return null;
			}
		}

		/// <summary>
		/// Factory method for documents.
		/// </summary>
		/// <param name="filePath">Path of the document to open.</param>
		/// <returns>New document of the specified file.</returns>
		public virtual Document OpenDocument(string filePath)
		{
			// This nests with the handler in the two-argument overload, so most errors are
			// reported there and this outer block rarely sees them.
			return executeFromOpenErrorHandlingBlock(() =>
			{
				string extension = Path.GetExtension(filePath);
				return OpenDocument(extension, filePath);
			}, filePath);
		}

		/// <summary>
		/// Factory method for documents.
		/// </summary>
		/// <param name="openParam">IDocumentOpenParam</param>
		/// <returns>New document of the specified file.</returns>
		public virtual Document OpenDocument(IDocumentOpenParam openParam)
		{
			return executeFromOpenErrorHandlingBlock(() =>
			{
				string extension = Path.GetExtension(openParam.FilePath);
				return OpenDocument(extension, openParam);
			}, openParam);
		}

		/// <summary>
		/// Factory method for documents.
		/// </summary>
		/// <param name="fileExtension">Extension of the document's file. (Module version is registered with this extension.)</param>
		/// <param name="openParam">Open document parameter (default command module, module version).</param>
		/// <returns>New document of the specified file.</returns>
		public virtual Document OpenDocument(string fileExtension, object openParam)
		{
			return executeFromOpenErrorHandlingBlock(() =>
			{
				Type documentType = null;
				// The comparison is ordinal and ignores case, so ".XLF" matches ".xlf".
				// The first mapping in table order wins.
				foreach (DocumentTypeMapping mapping in DocumentTypeMappingTable.Values)
				{
					if (string.Equals(mapping.FileExtension, fileExtension, StringComparison.OrdinalIgnoreCase))
					{
						documentType = mapping.DocumentType;
						break;
					}
				}

				if (documentType != null)
				{
					// The document is created through the global instance rather than this one, so
					// an override of createDocument in this object is bypassed if the two differ.
					Document document = ClientAppBase.Instance.DocTypeManager.createDocument(documentType);

					if (openParam is IDocumentOpenParam)
					{
						document.DocumentEnvironment = (openParam as IDocumentOpenParam).DocumentEnvironment;
					}

					try
					{
						document.OnOpenDocument(openParam);
					}
					catch (RentazoDemoException)
					{
						return null;
					}

					// A document left without a name after opening is treated as a failed open.
					if (document.Name == null) return null;

					document.UpdatedSinceLastSave = false;
					return document;
				}

				string message = RentaZoResourceManager.Instance.GetString("ApplicationFramework.WindowManager.OnOpenDocument.message1");
				throw new ApplicationException(message);
			}, openParam);
		}

		/// <summary>
		/// Saves document.
		/// </summary>
		public virtual bool SaveDocument(Document document, string projectDirectory)
		{
			if (document == null)
			{
				throw new ArgumentException("Invalid document object.", "document");
			}

			if (!DocumentTypeMappingTable.Contains(document.GetType()))
			{
				throw new ArgumentException("Unregistered document object.", "document");
			}

			string filePath = GetDocumentPath(document, projectDirectory);
			bool result = true;

			try
			{
				// The lock is static, so saves are serialized across all managers and documents.
				lock (SaveLock)
				{
					result = document.OnSaveDocument(filePath);
				}
				// The dirty flag is cleared only when OnSaveDocument returns true.
				if (result)
					document.UpdatedSinceLastSave = false;
			}
			catch (Exception ex)
			{
				string message = string.Format(RentaZoResourceManager.Instance.GetString("ApplicationFramework.WindowManager.OnSaveDocument"), filePath);
				RentazoAppException appException = new RentazoAppException(message, ex);
				Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(appException, true);
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Gets the path of document in the working directory for persistence.
		/// </summary>
		/// <param name="document">Document object.</param>
		/// <param name="projectDirectory">Project directory.</param>
		/// <returns>The path of the specified document in the file system.</returns>
		public static string GetDocumentPath(Document document, string projectDirectory)
		{
			if (document == null)
			{
				throw new ArgumentException("Invalid document object.", "document");
			}

			return GetDocumentPath(document.GetType(), document.Name, projectDirectory);
		}

		public static string GetDocumentPath(Type docType, string docName, string workingDirectory)
		{
			if (!DocumentTypeMappingTable.Contains(docType))
			{
				throw new ArgumentException("Unregistered document object.", "document");
			}

			// The path is built by string concatenation with backslashes. For example, working
			// directory "C:\p", mapping folder "docs", name "a" and extension ".ext" give
			// "C:\p\docs\a.ext".
			string resultPath = workingDirectory + @"\";
			DocumentTypeMapping mapping = DocumentTypeMappingTable[docType];

			// Alignment and project documents are always placed directly in the working directory,
			// ignoring the mapping's folder.
			if (docType.ToString() != "RentaZo.Alignment.AlignmentDocument"
				&& docType.ToString() != "RentaZo.Project.ProjectDocument")
			{
				if (mapping.WorkingDirectory != "")
				{
					resultPath += mapping.WorkingDirectory + @"\";
				}
			}

			// A project file is always named "project", whatever the document's name, so the
			// result is workingDirectory\project plus the extension.
			if (docType.ToString() == "RentaZo.Project.ProjectDocument") docName = "project";
			resultPath += docName + mapping.FileExtension;
			return resultPath;
		}

		/// <summary>
		/// Gets the mapping of the specified document type.
		/// </summary>
		/// <param name="documentType">Type of document.</param>
		/// <returns>Mapping to specified document type.</returns>
		public DocumentTypeMapping GetDocumentTypeMapping(Type documentType)
		{
			return documentTypeMappingTable[documentType];
		}

		protected static DocTypeManager instance = null;

		protected internal virtual Document createDocument(Type documentType)
		{
			if (documentType == null || !documentType.IsSubclassOf(Type.GetType("RentaZo.ApplicationFramework.Document")) ||
				!documentTypeMappingTable.Contains(documentType))
			{
				throw new ArgumentException("Invalid type specified, a registered Document derived type expected.", "documentType");
			}

			ConstructorInfo constructor = documentType.GetConstructor(Type.EmptyTypes);
			if (constructor == null)
			{
				throw new Exception("Failed to access the document constructor.");
			}

			return (Document)constructor.Invoke(null);
		}

		public static int CountBilingualTypes(string[] fileNames, bool showErrorMessages)
		{
			// The return value is the number of distinct format groups present, from 0 to 4, or -1
			// when an error was shown. Unknown extensions do not count.
			List<string> mbidExtensions = new List<string>() { ".mbd" };
			List<string> ttxExtensions = new List<string>() { ".ttx" };
			List<string> errorExtensions = new List<string>();
			if (showErrorMessages)
				errorExtensions = new List<string>() { ".doc", ".rtf", ".bak" };
			List<string> xlfExtensions = new List<string>() { ".xlf", ".xlif", ".xliff", ".xlz" };
			bool containsMBiD = false;
			bool containsTTX = false;
			bool containsErrors = false;
			bool containsXLF = false;

			foreach (string sourceFile in fileNames)
			{
				// Extensions are lower-cased with the invariant culture, so case does not matter
				// here. This differs from OpenDocument.
				string extension = Path.GetExtension(sourceFile).ToLower(System.Globalization.CultureInfo.InvariantCulture);
				
				if (showErrorMessages)
				{
					if (extension == ".pxf" || extension == ".ppf")
					{
						string pxferror = RentaZoResourceManager.Instance.GetString("Transit.AddDocument.Error");
						MessageBox.Show(AppModel.Instance.MainWindow, pxferror, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
						// This returns immediately on the first such file, before the remaining
						// files are examined.
						return -1;
					}
				}

				if (mbidExtensions.Contains(extension))
					containsMBiD = true;
				else if (errorExtensions.Contains(extension))
					containsErrors = true;
				else if (xlfExtensions.Contains(extension))
					containsXLF = true;
				else if (ttxExtensions.Contains(extension))
					containsTTX = true;
			}

			int result = (containsMBiD ? 1 : 0) + (containsErrors ? 1 : 0) + (containsXLF ? 1 : 0) + (containsTTX ? 1 : 0);

			// Mixing groups is reported only when messages are enabled. Silent callers get the raw
			// count and must check for values above 1 themselves.
			if (showErrorMessages && result > 1)
			{
				string error = RentaZoResourceManager.Instance.GetString("Project.BilingualImport.MultipleDocumentSelectionError");
				MessageBox.Show(AppModel.Instance.MainWindow, error, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return -1;
			}

			return result;
		}
		#region Private fields and methods

		private static object SaveLock = new object();

		private static DocumentTypeMappingTable documentTypeMappingTable = new DocumentTypeMappingTable();

		#endregion
	}
}
