using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Bridarix.Utils;
using Crownwood.DotNetMagic.Controls;

namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// The base class for the document objects. This class defines
	/// the interface of a document.
	/// </summary>
	/// <remarks>
	/// <b>Derived class' requirements</b>
	/// <ul>
	/// <li>
	/// The document derived object must provide an event handling mechanism
	/// to manage when the document state is changed, it has to inform the
	/// document viewer object to update their display and that the document
	/// has been changed.</li>
	/// <li>
	/// Window title of document viewer is always the same as the name of the
	/// document. Whenever the document property Name is changed the title
	/// of the viewer window has to be changed to the new value.</li>
	/// <li>
	/// Derived document class can maintain a child Document object system
	/// (like a project containing documents). In this case the document not
	/// only has to expose the "name" of the document, but also a name chain
	/// of the document from the first parent document to itself divided by
	/// a slash ("/") character.
	/// </li>
	/// </ul>
	/// <b>Document lifetime</b>
	/// <ul>
	/// <li>
	/// The life time of the document begins when the document object instance is
	/// created beller via calling the <c>DocTypeManager</c>.<c>OpenDocument</c>
	/// or <c>OpenDocument</c> methods. Note that the derived document type's constructor
	/// must have no arguments (<c>public ProjectDocument() {}</c>) to be invoked
	/// correctly in the architecture, it's not possible to create a
	/// system where the document is opened from a specific file, like
	/// <c>Word.Document doc = new Word.Document("test.doc");</c></li>
	/// <li>
	/// The document's life time is terminated when its <c>OnCleanup</c>
	/// method is called. This method is called by the associated <c>DocTypeManager</c>
	/// class if the document is closed because it is not needed by the application
	/// any more.</li>
	/// <li>
	/// If the document object is allocated using its constructor and
	/// not created by the <c>DocTypeManager</c>'s <c>OpenDocument</c>
	/// or <c>OpenDocument</c> method, the document event's of
	/// <c>OnNewDocument</c>, <c>OnOpenDocument</c>,
	/// <c>OnSaveDocument</c>, <c>OnCleanup</c> have to be called
	/// from the constructor.</li>
	/// </ul>
	/// <b>Document types</b>
	/// <ul>
	/// <li>
	/// Classes derived from the <c>RentaZo.ApplicationFramework.Document</c> class
	/// can work as "document plug-ins" in the management system of the
	/// <c>RentaZo.ApplicationFramework</c> base implementation.
	/// The document types has to be registered using a <c>DocumentTypeMapping</c>
	/// object in the <c>DocumentTypeRegistry</c>.</li>
	/// <li>
	/// A document object is associated with an extension of the content file. If the
	/// document object class is registered, you can open such a document object instance
	/// from file using the <c>DocTypeManager</c> class's <c>OpenDocument</c> method.</li>
	/// <li>
	/// An actualized document object ("document plug-in") has two class instances, the
	/// document object class itself and the document viewer used by the document object
	/// encapsulated by the <c>DocumentControl</c> class's derived type. The mapping
	/// between the two types is supplied by the <c>DocTypeManager</c> class.</li>
	/// </ul>
	/// <b><see cref="RentaZo.ApplicationFramework.DocumentControl"/></b>
	/// </remarks>
	[Serializable]
	public abstract class Document : MarshalByRefObject
	{

		/// <summary>
		/// The view control and the dirty flag are excluded from serialization, so a deserialized
		/// document has no control and is marked clean.
		/// </summary>
		[NonSerialized] protected DocumentControl documentControl = null;
		[NonSerialized] protected bool updatedSinceLastSave = false;

		/**
		 * Name could be set by the document object internally since it is serializable
		 */
		protected string name = null;

        private string workingDirectory = null;

		protected string description = null;

		protected Document() { }
		/// <summary>
		/// Excluded from serialization, so a deserialized copy reads false here instead of the
		/// default true, because the field initializer does not run.
		/// </summary>
		[NonSerialized]
			private bool needsSynchOnClose = true;

#region Abstract methods of derived classes

		/// <summary>Implements an event handler of of document's save operation.</summary>
		/// <param name="filePath">The file path used to save the document to.
		/// The derived document class controls the way of using this file path.</param>
		/// <returns>Whether the save document operation succeeded.</returns>
		public abstract bool OnSaveDocument(string filePath);
		/// <summary>Implements an event handler of of document's open (load) operation.</summary>
		/// <param name="param">A generic object specifying any additional parameters
		/// to be used to open a document file. Types of the parameter object can be
		/// defined by the document type documentation. If a general string type is used
		/// most probably it is the file name.</param>
		public abstract void OnOpenDocument(object param);
		/// <summary>Implements an event handler of of document's create new document operation.</summary>
		/// <param name="name">Name of the new document to be created.</param>
		/// <returns>Whether the new document was successfully created.</returns>
		public abstract bool OnNewDocument(string name);

		/// <summary>Implements an event handler to clean up the document.</summary>
		/// <remarks>This event handler is generally called before closing a document. This method
		/// may be only called once in the documents life time. Implementations of this method
		/// must delete all resources the document used.<br></br>
		/// After calling this method the document object's life time is ended. No other methods
		/// shuld be called after calling this event handler.</remarks>
		/// <param name="workingDirectory">Specify the temporary directory to be share the
		/// document uses. Any files already existing in the working directory must be left intact.</param>
		public abstract void OnCleanup(string workingDirectory);

		#endregion Abstract methods of derived classes


		/// <summary>
		/// If a document must handle save and synchronization when closing
		/// the document, this property must be <c>true</c>.
		/// The property is <c>true</c> by default.
		/// </summary>
		public bool NeedsSynchOnClose
		{
			get { return needsSynchOnClose; }
			set { needsSynchOnClose = value; }
		}

		#region Standard Managable Document Properties and Events
		/// <summary>Gets and sets the view control of the document.</summary>
		/// <remarks>
		/// If the created document type is registered to be managed by the
		/// document manager associated with the application system then the
		/// <c>RentaZo.ApplicationFramework.DocTypeManager.CreateDocument</c> sets the value of this property
		/// to an instance of the document viewer class.
		/// </remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocumentControl DocumentControl
		{
			get
			{
				return this.documentControl;
			}
			set
			{
				documentControl = value;
			}
            }

		/// <summary>
		/// Gets or sets whether the document has been changed since it was last saved.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool UpdatedSinceLastSave
		{
			get
			{
				return updatedSinceLastSave;
			}
			set
			{
				updatedSinceLastSave = value;
			}
		}

		/// <summary>
		/// Returns the document content language code.
		/// </summary>
		/// <returns></returns>
		public virtual string GetSourceLanguageCode()
		{
			return "";
		}
		/// <summary>
		/// Returns the document translation language code.
		/// </summary>
		/// <returns></returns>
		public virtual string GetTargetLanguageCode()
		{
			return "";
		}

		/// <summary>Gets and returns the name of the document object.</summary>
		/// <remarks>
		/// This name only is used to be displayed in the list of the documents. Because a document
		/// also can maintain a child document list (like the <c>RentaZo.Project.ProjectDocument</c> class)
		/// the document name must not be changed as the document is saved only when the document object
		/// is notified to save itself.<br></br><br></br>
		/// The document name is only used by the supplied <c>RentaZo.ApplicationFramework.WindowManager</c>
		/// class. If the document is managed by anouther client application main window class
		/// the implementation of this property can be ignored.
		/// </remarks>
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		/// <summary>Current working directory of the document.</summary>
		/// <remarks>
		/// The instance initializer of the document should not have parameters,
		/// this property can be used to give the document the place where the document
		/// can store its interim data files (word camp result files, aligner files).<br></br>
		/// When the document object is entered into a project the project's working
		/// directory will be set by its owner.<br></br>
		/// The user of the document can give an initial working directory for the
		/// document when it is loaded into the editor using the
		/// <c>DocTypeManager.OpenDocument(string filename, string workingDirectory)</c>
		/// method.
		/// </remarks>
		[System.Xml.Serialization.XmlIgnore]
		public string WorkingDirectory
		{
			get
			{
				return workingDirectory;
			}
			set
			{
				workingDirectory = value;
			}
		}

		/// <summary>
		/// Optional description field of the document.
		/// </summary>
		/// <remarks>
		/// The value of this property can be queried by the <c>DocTypeManager.DocDescribed</c> event.<br></br>
		/// When the document's description is changed, the owner of the document (project) must set the
		/// <c>DocTypeManager.UpdatedSinceLastSave</c> property to <c>true</c>.
		/// </remarks>
		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		/// <summary>
		/// Used by the owner of the document to indicate when two or more documents
		/// have the same name and should be disambiguated. 
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public int SameNameIndex { get; set; }

		/// <summary>
		/// Additional string displayed in the document list.
		/// </summary>
		/// <remarks>
		/// The value of this property can be queried by the <c>DocTypeManager.DocDescribed</c> event.<br></br>
		/// When the document's description is changed, the owner of the document (project) must set the
		/// <c>DocTypeManager.UpdatedSinceLastSave</c> property to <c>true</c>.
		/// </remarks>
		public virtual string DisplayName
		{
			get
			{
                return this.name;
            }
			set
			{
                // No default implementation
			}
        }

        /// <summary>
        /// Document's name with its chain of from group project.
        /// </summary>
        /// <returns>Document name prefixed by dotted path like "Group.name"</returns>
        public virtual string QualifiedName
        {
            get { return null; }
        }

        /// <summary>
        /// Full filename with extension but without path.
        /// </summary>
        /// <returns></returns>
        public virtual string FullPath
        {
            get { return null; }
        }

		/// <summary>
		/// Called by DocTypeManager.OnOpenDocument and OnNewDocument to pass in
		/// the doc's new environment (after creating the Document instance by Activator).
		/// </summary>
		public IDocumentEnvironment DocumentEnvironment { get; set; }

		/// <summary>
		/// One shared empty array lets StatusStripItems never return null.
		/// </summary>
		static readonly ToolStripItem[] emptyStatusStripItemArr = new ToolStripItem[0];
		[NonSerialized] private ToolStripItem[] statusStripItems = null;
		/// <summary>
		/// Gets (at save/restore of this document) the list of status bar items whose
		/// values should also be saved and restored upon setting this document active.<br/>
		/// The derived document class generates this list by calling <see cref="SetStatusStripItems"/>
		/// from its constructor, if there are any such items.
		/// </summary>
		public IEnumerable<ToolStripItem>
			StatusStripItems	{	get	{	return statusStripItems
												?? emptyStatusStripItemArr;	}	}


		#region events
		/// <summary>Summary description for Closed.</summary>
		public event System.EventHandler Closed;
		/// <summary>If DisplayName is changed (by SmartRetranslation), an event is raised.</summary>
		public event System.EventHandler DisplayNameChanged;
		#endregion events

		/// <summary>
		/// Create a new document to be edited.
		/// </summary>
		/// <param name="name"></param>
		/// <returns>
		/// Whether the new document was successfully created.
		/// </returns>
		public bool OnNewDocument(string name, IDocumentEnvironment docEnvironment)
		{
			this.DocumentEnvironment = docEnvironment;
			return OnNewDocument(name);
		}

		/// <summary>Closes the document and performes no event actions.</summary>
		public virtual void OnCloseDocument()
		{
			if (Closed != null)
				Closed(this, null);
		}

		/// <summary>
		/// This should be called by derived document classes, after the value of
		/// the DisplayName property has been changed for some reason.
		/// </summary>
		public virtual void FireDisplayNameChanged()
		{
			if (DisplayNameChanged != null)
				DisplayNameChanged(this, null);
		}

		public virtual string GetHelpContextId()
		{
			return String.Empty;
		}

        /// <summary>
        /// First step of a staged delete: each of the document's folders is renamed with a "todel -
        /// " prefix so it can later be committed or restored. Only folders are renamed, not loose
        /// files.
        /// </summary>
        public void OnPrepareCleanup(string workingDirectory)
        {
            renameDirectoryToTodel(workingDirectory, this.Name);
            renameDirectoryToTodel(workingDirectory, this.Name + ".preview");
            renameDirectoryToTodel(workingDirectory, this.Name + ".version");
        }

        private void renameDirectoryToTodel(string workingDirectory, string dirname)
        {
            string dirpath = workingDirectory + @"\" + dirname;
            if (Directory.Exists(dirpath))
            {
                string tmpDirPath = workingDirectory + @"\" + "todel - " + dirname;
                // A leftover staged folder from an earlier delete is removed first, since
                // Directory.Move fails when the destination already exists.
                if (Directory.Exists(tmpDirPath))
                {
                    foreach (string file in Directory.GetFiles(tmpDirPath))
                        IOHelper.DeleteFileRetry(file);
                    IOHelper.DeleteDirectoryRetry(tmpDirPath, true);
                }
                Directory.Move(dirpath, tmpDirPath);
            }
        }

        /// <summary>
        /// Matching uses the prefix "todel - Name", so files staged for another document whose name
        /// starts with this one, such as "Name2", are deleted too.
        /// </summary>
        public void OnCommitCleanup(string workingDirectory)
        {
            // IndexOf is culture-sensitive and case-sensitive; the prefix has to match from
            // position 0.
            string todelPathPrefix = workingDirectory + @"\" + "todel - " + this.Name;
            string[] files = Directory.GetFiles(workingDirectory);
            foreach (string file in files)
            {
                if (file.IndexOf(todelPathPrefix) == 0)
                {
                    IOHelper.DeleteFileRetry(file);
                }
            }
            string todelDirPath = workingDirectory + @"\" + "todel - " + this.Name;
            if (Directory.Exists(todelDirPath))
            {
                IOHelper.DeleteDirectoryRetry(todelDirPath, true);
            }
            todelDirPath = workingDirectory + @"\" + "todel - " + this.Name + ".preview";
            if (Directory.Exists(todelDirPath))
            {
                IOHelper.DeleteDirectoryRetry(todelDirPath, true);
            }
            todelDirPath = workingDirectory + @"\" + "todel - " + this.Name + ".version";
            if (Directory.Exists(todelDirPath))
            {
                IOHelper.DeleteDirectoryRetry(todelDirPath, true);
            }
        }

        /// <summary>
        /// Restores staged entries by replacing the prefix with the plain name. Anything already at
        /// the destination is deleted first, because both the move methods fail when the target
        /// exists.
        /// </summary>
        public void OnCancelCleanup(string workingDirectory)
        {
            string todelPathPrefix = workingDirectory + @"\" + "todel - " + this.Name;
            string[] files = Directory.GetFiles(workingDirectory);
            foreach (string file in files)
            {
                if (file.IndexOf(todelPathPrefix) == 0)
                {
                    string backFile = file.Replace(todelPathPrefix, workingDirectory + @"\" + this.Name);
                    if (File.Exists(backFile))
                    {
                        IOHelper.DeleteFileRetry(backFile);
                    }
                    IOHelper.MoveFileRetry(file, backFile);
                }
            }
            string[] dirs = Directory.GetDirectories(workingDirectory);
            foreach (string dir in dirs)
            {
                if (dir == todelPathPrefix || dir == todelPathPrefix + ".preview" || dir == todelPathPrefix + ".version")
                {
                    string backDir = dir.Replace(todelPathPrefix, workingDirectory + @"\" + this.Name);
                    if (Directory.Exists(backDir))
                    {
                        IOHelper.DeleteDirectoryRetry(backDir, true);
                    }
                    Directory.Move(dir, backDir);
                }
            }
        }
		
		/// <summary>
		/// Convenience method: returns the IParentForm for the document, by
		/// calling its <see cref="DocumentControl"/>'s calling thread I.e.
		/// child classes should initialize DocumentControl as soon as possible
		/// (e.g. when the document is created)
		/// </summary>
		protected IParentForm parentForm
		{
			get
			{
				if (this.DocumentControl != null)
				{
					// A new wrapper object is created on every access.
					IParentForm controlParentForm = RentaZo.Controls.ParentForm.CreateParentForm(this.DocumentControl.ParentForm);
					return controlParentForm;
				}
				else
					return RentaZo.Controls.ThreadParentFormHelper.CurrentThreadsParentForm;
			}
		}

		protected void SetStatusStripItems(ToolStripItem[] items)
		{
			// Calling this a second time throws, so the status items cannot be replaced once set.
			if (statusStripItems != null)
				throw new InvalidOperationException("Derived document must only call SetStatusStripItems once.");
			this.statusStripItems = items;
        }
		#endregion Standard Managable Document Properties and Events
	}
}
