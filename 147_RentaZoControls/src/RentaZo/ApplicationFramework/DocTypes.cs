using System;
using System.Collections;

namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// Implements the basic functionality of a document type registry.
	/// </summary>
	/// <remarks>
	/// The class should be derived and the RegisterDocTypes() method
	/// should be overriden to perform concrete document type registry,
	/// using the AddDocumentTypeMapping() method.<br></br>
	/// The class implements the singleton pattern, there can be at most
	/// one registry in a program.<br></br>
	/// </remarks>
	public abstract class DocTypeManager
	{
		static protected DocTypeManager instance = null;
		/// <summary>
		/// The table is static and shared by every instance, and it is never cleared, so
		/// registrations live for the whole process.
		/// </summary>
		private static DocumentTypeMappingTable documentTypeMappingTable = new DocumentTypeMappingTable();

		/// <summary>The DocTypeManager constructor.</summary>
		/// <exception cref="System.Exception">The constructor throws an
		/// exception when a second instance of the class is created.</exception>
		public DocTypeManager()
		{
			// The check and the assignment below are not synchronized, so two constructors running
			// at once on different threads could both pass; the rule holds only for construction
			// on one thread.
			if (instance != null)
				throw new Exception ("Only one DocTypeManager instance can be created.");
			// The instance is published before RegisterDocTypes runs, so a derived override
			// already sees itself as the instance while registering.
			instance = this;
			// This is a virtual call from the base constructor, so the derived class's own
			// constructor body has not run yet and its fields still hold their initializer values.
			RegisterDocTypes();
		}

		/// <summary>
		/// Counts the bilingual documents among file names (158's reference document file dialog): the formats
		/// FileTypeHelper takes as bilingual and the RentaZo bilingual document (.mbd). Names that are not files
		/// (the gaps of a quoted list) do not count; with requireExisting a file must also be on disk.
		/// </summary>
		public static int CountBilingualTypes(string[] fileNames, bool requireExisting)
		{
			string[] bilingualExtensions = {
				".mbd", RentaZo.Common.FileTypeHelper.MQXLIFF, RentaZo.Common.FileTypeHelper.MQXLZ, RentaZo.Common.FileTypeHelper.TTX,
				RentaZo.Common.FileTypeHelper.TXLF, RentaZo.Common.FileTypeHelper.TXML, RentaZo.Common.FileTypeHelper.XLF,
				RentaZo.Common.FileTypeHelper.XLIF, RentaZo.Common.FileTypeHelper.XLIFF, RentaZo.Common.FileTypeHelper.XLIFFDOC,
				RentaZo.Common.FileTypeHelper.XLZ, RentaZo.Common.FileTypeHelper.WSXZ };
			int count = 0;
			foreach (string name in fileNames)
			{
				if (string.IsNullOrWhiteSpace(name))
					continue;
				string extension = System.IO.Path.GetExtension(name.Trim());
				if (Array.Exists(bilingualExtensions, e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase))
					&& (!requireExisting || System.IO.File.Exists(name.Trim())))
					count++;
			}
			return count;
		}

		/// <summary>Registers a document type in the registry.</summary>
		/// <param name="docTypeName">The name of the document type. It is the
		/// full name of the type including the namespace and the assembly where
		/// the type can be found: <paramref name="docTypeName"/> == Namespace.Typename,Assembly.<br></br>
		/// </param>
		/// <param name="mapping">Contains the association of the document type with
		/// the document's event handler class, the file extension used by the
		/// document, and with the sub-working directory to use for the document type.
		/// </param>
		/// <exception cref="System.Exception">If <paramref name="mapping"/> is
		/// <c>null</c>, <c>Document.FileExtension</c> is <c>null</c> or invalid</exception>
		public void AddDocumentTypeMapping(string docTypeName, DocumentTypeMapping mapping)
		{
			// Registering the same name twice throws from the underlying dictionary, because Add
			// refuses duplicate keys.
			documentTypeMappingTable.Add(docTypeName, mapping);
		}

		/// <summary>Returns the mappings of document types and event actions</summary>
		/// <returns>A hashtable containing the mappings between the document type
		/// names and each <c>RentaZo.ApplicationFramework.DocumentTypeMapping</c> objects
		/// registered for the document types.</returns>
		public static DocumentTypeMappingTable DocumentTypeMappingTable
		{
			get
			{
				return documentTypeMappingTable;
			}
		}

        /// <summary>
        /// Creates a document control for a document type.
        /// </summary>
        /// <param name="documentType">A registered document type.</param>
        /// <returns></returns>
        public DocumentControl CreateControl(Type documentType)
        {
            // Converts the type to its "Namespace.Type,Assembly" key, the same form under which
            // mappings are stored.
            return CreateControl(documentType.ToTypeName());
        }
		/// <summary>
		/// Creates a document control for a document type.
		/// </summary>
		/// <param name="documentTypeName">A registered document type.</param>
		/// <returns></returns>
		public DocumentControl CreateControl(string documentTypeName)
		{
			if (!DocTypeManager.DocumentTypeMappingTable.Contains(documentTypeName))
				throw new System.Exception("Unregistered document type.");

			DocumentTypeMapping docTypeMap
				= (DocumentTypeMapping)(DocTypeManager.DocumentTypeMappingTable[documentTypeName]);
			// The control type is resolved lazily by the mapping and must derive from
			// DocumentControl, or the mapping's getter throws.
			DocumentControl ctrl = (DocumentControl)Bridarix.Utils.ConstructionHelper.ConstructObject(docTypeMap.DocumentControlType);

			return ctrl;
		}

		/// <summary>
		/// Create a new document to be edited.
		/// </summary>
		/// <param name="documentType">The document type of the specified document.</param>
		/// <param name="defaultName">Default name to use for naming the new document</param>
		/// <returns>
		/// The new document if creation was successful, or <c>null</c> if the document
		/// creation was cancelled by the user.
		/// </returns>
		/// <exception cref="System.ArgumentException">If the specified document type is not
		/// derived from the Document class or the document type of the document is not
		/// registered in calling <c>AddDocumentTypeMapping</c>.</exception>
		public Document CreateDocument(Type documentType, string defaultName, IDocumentEnvironment documentEnvironment)
		{
			// Checking here, before creation, gives the caller an ArgumentException rather than an
			// error from inside createDocument.
			if (documentType == null
				|| !documentType.IsSubclassOf(Type.GetType("RentaZo.ApplicationFramework.Document"))
				|| !documentTypeMappingTable.Contains(documentType))
			{
				throw new ArgumentException("Invalid type specified, a registered Document derived type expected."
					, "documentType");
			}
			Document doc;
			doc = this.createDocument(documentType);
			// A false result means the user cancelled, and the document is dropped without
			// cleanup.
			if (!doc.OnNewDocument(defaultName, documentEnvironment))
				return null;

			return doc;
		}

        /// <summary>
        /// Runs an open operation and turns any failure into a null result. A user cancellation
        /// returns null silently; any other exception is reported through the shared handler, not
        /// rethrown.
        /// </summary>
        private Document executeFromOpenErrorHandlingBlock(Func<Document> func, object openParam)
        {
            try
            {
                return func();
            }
            catch (Common.ProcessingCancelledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                string message = String.Format(Common.RentaZoResourceManager.Instance.GetString("ApplicationFramework.WindowManager.OnOpenDocument.message2")
                    , openParam);
                Common.Application.RentazoAppException e
                    = new Common.Application.RentazoAppException(message, ex);
                // The false flag is passed here, while the save path passes true.
                Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(e, false);
                return null;
            }
        }
        
        /// <summary>Create a <c>Document</c> object from file.</summary>
		/// <param name="filePath">The file path of the content document.</param>
		/// <returns>New document object instance of the associated document object class.</returns>
		/// <exception cref="System.ArgumentException">If the file extension of the document is not
		/// registered in a <c>RentaZo.ApplicationFramework.DocumentTypeMapping</c> object passed
		/// in calling <c>AddDocumentTypeMapping</c>.</exception>
		/// <exception cref="System.ApplicationException">If open document failed due to any
		/// application error.</exception>
        public virtual Document OpenDocument(string filePath)
        {
            // The overload below also wraps its work in this block, so a failure is reported there
            // and this outer catch sees only the resulting null.
            return executeFromOpenErrorHandlingBlock(()=> {
                string fileExtension = System.IO.Path.GetExtension(filePath);
                return OpenDocument(fileExtension, filePath);
            }, filePath);
        }

        /// <summary>Create a <c>Document</c> object from file.</summary>
        /// <param name="filePath">The file path of the content document.</param>
        /// <returns>New document object instance of the associated document object class.</returns>
        /// <exception cref="System.ArgumentException">If the file extension of the document is not
        /// registered in a <c>RentaZo.ApplicationFramework.DocumentTypeMapping</c> object passed
        /// in calling <c>AddDocumentTypeMapping</c>.</exception>
        /// <exception cref="System.ApplicationException">If open document failed due to any
        /// application error.</exception>
        public virtual Document OpenDocument(IDocumentOpenParam openParam)
        {
            return executeFromOpenErrorHandlingBlock(()=> {
                string fileExtension = System.IO.Path.GetExtension(openParam.FilePath);
                return OpenDocument(fileExtension, openParam);
            },openParam);
        }
        
        /// <summary>Create a <c>Document</c> object from file.</summary>
        /// <param name="fileExtension">The file extension of the content document.</param>
        /// <param name="openParam">The param object passed from <c>OpenDocument</c>
        /// call to the method handling OnOpenDocument event of the document in the
        /// associated document object class.</param>
        /// <returns>New document object instance of the associated document object class.</returns>
        /// <exception cref="System.ArgumentException">If the file extension of the document is not
        /// registered in a <c>RentaZo.ApplicationFramework.DocumentTypeMapping</c> object passed
        /// in calling <c>AddDocumentTypeMapping</c>.</exception>
        /// <exception cref="System.ApplicationException">If open document failed due to any
        /// application error.</exception>
        public virtual Document OpenDocument(string fileExtension, object openParam)
        {
            return executeFromOpenErrorHandlingBlock(()=>
            {
                Type docType = null;

                // The first mapping whose extension matches wins. The comparison ignores case, so
                // ".XML" matches ".xml", and the order is the hashtable's, so duplicate extensions
                // resolve unpredictably.
                foreach (DocumentTypeMapping mapping in DocTypeManager.DocumentTypeMappingTable.Values)
                {
                    if (string.Equals(mapping.FileExtension, fileExtension, StringComparison.OrdinalIgnoreCase))
                    {
                        docType = mapping.DocumentType;
                        break;
                    }
                }

                if (docType != null)
                {
                    Document doc;
                    // Creation goes through the application-wide manager rather than this
                    // instance, so an override of createDocument on that instance is what applies.
                    doc = ClientAppBase.Instance.DocTypeManager.createDocument(docType);

                    // A plain string path carries no environment, so only an IDocumentOpenParam
                    // can set one before OnOpenDocument runs.
                    if (openParam is IDocumentOpenParam)
                    {
                        doc.DocumentEnvironment = (openParam as IDocumentOpenParam).DocumentEnvironment;
                    }

                    try
                    {
                        doc.OnOpenDocument(openParam);
                    }
                    catch (RentazoDemoException)
                    {
                        return null;
                    }

                    if (doc.Name == null)
                        return null; // User cancelled creation.
                    // A freshly loaded document starts out clean.
                    doc.UpdatedSinceLastSave = false;

                    return doc;
                }
                else
                {
                    string message
                        = Common.RentaZoResourceManager.Instance.GetString("ApplicationFramework.WindowManager.OnOpenDocument.message1");
                    // Caught by the enclosing block, which reports it using the generic open
                    // message.
                    throw new System.ApplicationException(message);
                }
            }, openParam);
        }

		/// <summary>Save a <c>Document</c> object to file.</summary>
		/// <param name="document">The document object to save.</param>
		/// <param name="projectDirectory">The root working ("project") directory.</param>
		/// <returns>The state of success of the save operation.</returns>
		/// <exception cref="System.ArgumentException">If <paramref name="document"/>
		/// is <c>null</c> or the document is not registered in a
		/// <c>RentaZo.ApplicationFramework.DocumentTypeMapping</c> object passed
		/// in calling <c>AddDocumentTypeMapping</c>.</exception>
		public virtual bool SaveDocument(Document document, string projectDirectory)
		{
			if (document == null)
				throw new ArgumentException("Invalid document object.", "document");
			if (!DocumentTypeMappingTable.Contains(document.GetType()))
				throw new ArgumentException("Unregistered document object.", "document");
			string docPath = GetDocumentPath(document, projectDirectory);
			bool success = true;

			try
			{
                // The lock is static, so saves of any document from any instance are serialized.
                lock (SaveLock)
                {
				    success = document.OnSaveDocument(docPath);
                }
				// A failed save leaves the document marked as changed.
				if (success)
					document.UpdatedSinceLastSave = false;
			}
			catch (Exception ex)
			{
                string message
                    = string.Format(
                        Common.RentaZoResourceManager.Instance.GetString("ApplicationFramework.WindowManager.OnSaveDocument")
                        , docPath);
				Common.Application.RentazoAppException e
					= new Common.Application.RentazoAppException(message, ex);
				// The true flag is passed here, while open failures pass false.
				Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(e, true);
				success = false;
			}

			return success;
		}

        // SaveLock is necessary, because ApplicationFramework.WindowManager.SaveActiveDocument()
        // calls RentaZoServices.ClientAppBase.Instance.DocTypeManager.SaveDocument() from the UI thread,
        // and RentaZoServices.ClientAppBase.Instance.SaveProjectAndDocumentList() does the same from a background task.
        // Both save the project file too, contending for the same file name.
        static object SaveLock = new object();


		/// <summary>
		/// Translates a document's name into a file path.
		/// </summary>
		/// <param name="document">A registered document object.</param>
		/// <param name="projectDirectory">The path of the project working directory.</param>
		/// <returns>The local file path of the document.</returns>
		/// <exception cref="System.ArgumentException">If <paramref name="document"/>
		/// is <c>null</c> or the document is not registered in a
		/// <c>RentaZo.ApplicationFramework.DocumentTypeMapping</c> object passed
		/// in calling <c>AddDocumentTypeMapping</c>.</exception>
		public static string GetDocumentPath(Document document, string projectDirectory)
		{
			if (document == null)
				throw new ArgumentException("Invalid document object.", "document");
			return GetDocumentPath(document.GetType(), document.Name, projectDirectory);
		}
		/// <summary>
		/// Translates a document's name into a file path.
		/// </summary>
		/// <param name="docType">A registered document object type.</param>
		/// <param name="docName">The name of the document.</param>
		/// <param name="workingDirectory">The path of the working directory.</param>
		/// <returns>The local file path of the document.</returns>
		/// <exception cref="System.ArgumentException">If <paramref name="docType"/>
		/// is <c>null</c> or the document is not registered in a
		/// <c>RentaZo.ApplicationFramework.DocumentTypeMapping</c> object passed
		/// in calling <c>AddDocumentTypeMapping</c>.</exception>
		public static string GetDocumentPath(Type docType, string docName, string workingDirectory)
		{
			if (!DocumentTypeMappingTable.Contains(docType))
				throw new ArgumentException("Unregistered document object.", "document");

			// Paths are joined with a backslash and no trimming, so a workingDirectory that
			// already ends in "\" gives a doubled separator.
			string docPath = workingDirectory + "\\";

			DocumentTypeMapping mapping = DocumentTypeMappingTable[docType];

			// Type names are compared without the assembly part. For example, ProjectDocument
			// named "x" with extension ".xml" in "C:\w" gives "C:\w\project.xml", ignoring both
			// the document name and the mapping's subfolder.
			if (docType.ToString() == "RentaZo.Alignment.AlignmentDocument")
			{
				// Alignment documents are stored in the working directory itself.
			} else if (docType.ToString() == "RentaZo.Project.ProjectDocument") {
				docName = "project";
			}
			else
				if (mapping.WorkingDirectory != "")
					docPath += mapping.WorkingDirectory + "\\";

			docPath += docName + mapping.FileExtension;

			return docPath;
		}
		/// <summary>
		/// Retrieves the document event handling object associated with a specified
		/// document name.
		/// </summary>
		/// <param name="documentTypeName">A registered document type name.</param>
		/// <returns>Document type mapping of the registered document type.
		/// IF there is no registered type with the specified name, the function returns <c>null</c>.</returns>
		public DocumentTypeMapping GetDocumentTypeMapping(string documentTypeName)
		{
			// The indexer on the dictionary yields null for a name that was never registered.
			return documentTypeMappingTable[documentTypeName];
		}

		/// <summary>Implement this method in a derived class to register document types.</summary>
		protected abstract void RegisterDocTypes();

		/// <summary>
		/// Every creation path ends here. The type needs a parameterless constructor for the
		/// construction helper to build it.
		/// </summary>
		protected internal virtual Document createDocument(Type documentType)
		{
			if (documentType == null
				|| !documentType.IsSubclassOf(Type.GetType("RentaZo.ApplicationFramework.Document"))
				|| !documentTypeMappingTable.Contains(documentType))
			{
				throw new ArgumentException("Invalid type specified, a registered Document derived type expected."
					, "documentType");
			}
			Document doc;
			doc = (Document)Bridarix.Utils.ConstructionHelper.ConstructObject(documentType);

			return doc;
		}
	}

	/// <summary>
	/// The class that encapsulates the association between a
	/// document type name and the visual control as the document view.
	/// </summary>
	public class DocumentTypeMapping
	{
		/// <summary>
		/// The type names are kept as strings and resolved on first use, so registering a mapping
		/// does not load the assembly that holds the type.
		/// </summary>
		private readonly string documentTypeName;
		private readonly string documentControlTypeName;
		private Type documentType = null;

		private string fileExtension;
		private string workingDirectory;
		private Type documentControlType = null;
		private bool isDocPartOfProject;

        private static Type expectedBaseType = Type.GetType("RentaZo.ApplicationFramework.DocumentControl");
        private static Type noBaseType = Type.GetType("System.Object");

		/// <summary>Initializes a new instance of the <c>DocumentTypeMapping</c> class.</summary>
		/// <param name="documentTypeName">The name of a registered document type.</param>
		/// <param name="fileExtension">The extension of the documents associated with the document type.</param>
		/// <param name="workingDirectory">
		/// Specify the sub-working directory name to use to store files of this document type in the
		/// project working ("project") directory.
		/// <br></br><br></br>
		/// The file of the document will be stored in the "project" directory if the document type is
		/// part of the current project (see <c>isDocPartOfProject</c> parameter) and the
		/// <paramref name="workingDirectory"/> parameter contains the name of an existing sub-directory
		/// name of the "project" directory, otherwise there will be created a sub-working directory
		/// with the specified name.
		/// </param>
		/// <param name="documentControlTypeName">Name of the visual editor document type
		/// produced by the DocTypeManager.CreateControl() method.<br></br><br></br>
		/// <b>NOTE:</b> The type's parent type must be <c>RentaZo.ApplicationFramework.DocumentControl</c>.<br></br>
		/// </param>
		/// <param name="isDocPartOfProject">Specifies whether the document content object is part (child)
		/// of the current project. If the value of this parameter is <c>true</c> the document's
		/// file will be saved in the project working directory ("project" sub-directory). The
		/// content object will be saved in the document's content XML stream of the "project.xml" document.
		/// If the value of this parameter is <c>false</c> the document object will be
		/// managed by the <c>RentaZo.ApplicationFramework.WindowManager</c>. The mechanism of document
		/// loading and saving the document file must be implemented in the event handlers of
		/// the <c>Document</c> derived class.
		/// </param>
		public DocumentTypeMapping(string documentTypeName, string fileExtension, string workingDirectory
			, string documentControlTypeName, bool isDocPartOfProject)
		{
			// An empty or null extension is refused because OpenDocument matches documents by
			// extension and GetDocumentPath appends it to the file name.
			if (fileExtension == null || fileExtension == "")
				throw new System.ArgumentException("Invalid file extension.", "fileExtension");
			this.documentTypeName = documentTypeName;
			this.documentControlTypeName = documentControlTypeName;
			this.fileExtension = fileExtension;
			this.workingDirectory = workingDirectory;
			this.isDocPartOfProject = isDocPartOfProject;
		}

		/// <summary>Gets the document type of the mapping.</summary>
		/// <returns></returns>
		public Type DocumentType
		{
			get
			{
				// The resolved type is cached only when the lookup succeeds, so a failed lookup is
				// retried and throws again on every access.
				if (documentType == null)
					documentType = Type.GetType(documentTypeName);
				// A name that does not resolve makes this throw, not return null.
				if (documentType == null
					|| !documentType.IsSubclassOf(Type.GetType("RentaZo.ApplicationFramework.Document")))
					throw new System.ArgumentException("Invalid type specified, a Document derived type expected."
						, "documentType");
				return documentType;
			}
		}

		/// <summary>Gets the file extension used the document type.</summary>
		/// <returns></returns>
		public string FileExtension
		{
			get
			{
				return fileExtension;
			}
		}

		/// <summary>Gets the sub-working directory for the document type.</summary>
		/// <returns></returns>
		public string WorkingDirectory
		{
			get
			{
				return workingDirectory;
			}
		}

		/// <summary>Gets the visual editor document type associated with the main document type.</summary>
		/// <returns></returns>
		public Type DocumentControlType
		{
			get
			{
				if (documentControlType == null)
					documentControlType = Type.GetType(documentControlTypeName);
				if (!isDerivedFromDocumentControl(documentControlType))
					throw new System.ArgumentException("Invalid type specified, a DocumentControl derived type expected."
						, "documentControlType");
				return documentControlType;
			}
		}

		/// <summary>
		/// The walk starts at the base type, so DocumentControl itself is not accepted; a type must
		/// derive from it.
		/// </summary>
		private static bool isDerivedFromDocumentControl(Type t)
		{
			if (t == null) return false;
			Type bt = t.BaseType;
			while (true)
			{
				// The loop ends at Object. An interface has a null BaseType, which would fail on
				// the next step of the walk.
				if (bt == noBaseType)
					return false;
				if (bt == expectedBaseType)
					return true;
				bt = bt.BaseType;
			}
		}

		public bool IsDocPartOfProject
		{
			get
			{
				return isDocPartOfProject;
			}
		}
	}

    /// <summary>
    /// By default, the hash table's key and value object both may only be instances of a <c>String</c> and
    /// <c>RentaZo.ApplicationFramework.DocumentTypeMapping</c> object, if the hashtable is instantiated via this class.
    /// </summary>
    public class DocumentTypeMappingTable : System.Collections.DictionaryBase
    {
        public DocumentTypeMapping this[string key]
        {
            get { return (DocumentTypeMapping)Dictionary[key]; }
            set { Dictionary[key] = value; }
        }
        public DocumentTypeMapping this[Type key]
        {
            get { return this[key.ToTypeName()]; }
            set { Dictionary[key.ToTypeName()] = value; }
        }

        public void Add(string key, DocumentTypeMapping value)
        {
            Dictionary.Add(key, value);
        }
        public void Add(Type key, DocumentTypeMapping value)
        {
            this.Add(key.ToTypeName(), value);
        }

        public bool Contains(Type key)
        {
            return this.Contains(key.ToTypeName());
        }
        public bool Contains(string key)
        {
            return Dictionary.Contains(key);
        }

        public ICollection Keys
        {
            get { return Dictionary.Keys; }
        }

        public ICollection Values
        {
            get { return Dictionary.Values; }
        }

        public void Remove(string key)
        {
            Dictionary.Remove(key);
        }
        public void Remove(Type key)
        {
            this.Remove(key.ToTypeName());
        }

        /// <summary>
        /// These hooks reject keys other than strings and values other than mappings, including
        /// anything passed through the untyped IDictionary interface.
        /// </summary>
        protected override void OnInsert(Object key, Object value)
        {
            if ( !(key is string) )
                throw new ArgumentException( "key must be of type string.", "key" );
            if ( !(value is DocumentTypeMapping) )
                throw new ArgumentException( "value must be of type DocumentTypeMapping.", "value" );
        }

        protected override void OnRemove(Object key, Object value)
        {
            if ( !(key is string) )
                throw new ArgumentException( "key must be of type string.", "key" );
        }

        protected override void OnSet(Object key, Object oldValue, Object newValue)
        {
            if ( !(key is string) )
                throw new ArgumentException( "key must be of type string.", "key" );
            if ( !(newValue is DocumentTypeMapping) )
                throw new ArgumentException( "value must be of type DocumentTypeMapping.", "newValue" );
        }

        protected override void OnValidate(Object key, Object value)
        {
            if ( !(key is string) )
                throw new ArgumentException( "key must be of type String.", "key" );
            if ( !(value is DocumentTypeMapping) )
                throw new ArgumentException( "value must be of type DocumentTypeMapping.", "value" );
        }
    }

}
