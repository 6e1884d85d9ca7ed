using System;
using System.Collections;
using RentaZo.ApplicationFramework;

namespace RentaZo.ApplicationFramework.Legacy
{
	/// <summary>
	/// Describes the mapping between a document type (a Document-derived class)
	/// and characteristics of this document type (like its default extension, or
	/// valid controller types that this document type may create and run.
	/// </summary>
	public class DocumentTypeMapping
	{
		/// <summary>
		/// Construct a new document type mapping object.
		/// </summary>
		/// <param name="documentType">Document type, a Document-derived class.</param>
		/// <param name="fileExtension">Extension that is appropriate for this document type
		/// (leading dot not necessary).</param>
		/// <param name="workingDirectory">Working directory for the document.</param>
		/// <param name="documentControlType">A DocumentControl-derived class that should
		/// be used to control documents of the document type specified in the 
		/// <see ref="documentType"/> parameter.</param>
		/// <param name="isDocPartOfProject">Indicates whether the document of this document type can be part of the translation project.</param>
		public DocumentTypeMapping(Type documentType, string fileExtension, string workingDirectory, Type documentControlType, bool isDocPartOfProject)
		{
			// sanity checks
			if(null == documentType || !documentType.IsSubclassOf(Type.GetType("RentaZo.ApplicationFramework.Document")))
				throw new ArgumentException("Invalid type specified, a Document derived type expected.", "documentType");
			// Any class derived from DocumentControl, at any depth, passes this check.
			// Type.GetType with a bare name resolves only in this assembly or
			// mscorlib.
			if(null == documentControlType || 
				(
					!documentControlType.IsSubclassOf(Type.GetType("RentaZo.ApplicationFramework.DocumentControl"))
				)
			   )
				throw new ArgumentException("Invalid type specified, a DocumentControl derived type expected.", "documentControlType");
			// A null or empty extension is rejected, but a leading dot is neither required nor
			// stripped, so the value is kept exactly as given.
			if(null == fileExtension || "" == fileExtension)
				throw new ArgumentException("Invalid file extension.", "fileExtension");

			this.documentType = documentType;
			this.documentControlType = documentControlType;
			this.fileExtension = fileExtension;
			// The working directory is never checked and may be null or empty.
			this.workingDirectory = workingDirectory;
			this.isDocPartOfProject = isDocPartOfProject;
		}
			
		/// <summary>
		/// Type of documents this mapping refers to.
		/// </summary>
		public Type DocumentType
		{
			get
			{
				return documentType;
			}
		}

		/// <summary>
		/// File extension for documents of this type.
		/// </summary>
		public string FileExtension
		{
			get
			{
				return fileExtension;
			}
		}

		/// <summary>
		/// Working directory for documents of this type.
		/// </summary>
		public string WorkingDirectory
		{
			get
			{
				return workingDirectory;
			}
		}


		/// <summary>
		/// Type of document controller appropriate for the document type of this mapping.
		/// </summary>
		public Type DocumentControlType
		{
			get
			{
				return documentControlType;
			}
		}

		/// <summary>
		/// Indicates whether the document of this document type can be part of the translation project.
		/// </summary>
		public bool IsDocPartOfProject
		{
			get
			{
				return isDocPartOfProject;
			}
		}


		private Type documentType;
		private string fileExtension;
		private string workingDirectory;
		private Type documentControlType;
		private bool isDocPartOfProject;
	}


	/// <summary>
	/// A strongly typed collection of document type mapping objects,
	/// keyed by their Document derived document type.
	/// </summary>
	public class DocumentTypeMappingTable : System.Collections.DictionaryBase
	{    
		/// <summary>
		/// Accessor for the indexer.
		/// </summary>
		public DocumentTypeMapping this[Type key]
		{
			get
			{
				// A missing key returns null instead of throwing, because Hashtable returns null
				// for absent keys.
				return((DocumentTypeMapping) Dictionary[key]);
			}
			set 
			{
				Dictionary[key] = value;
			}
		}
    
		/// <summary>
		/// Enumeration of document types used as the key of this collection.
		/// </summary>
		public ICollection Keys
		{
			get
			{
				return(Dictionary.Keys);
			}
		}

		/// <summary>
		/// Enumeration of values of this collection.
		/// </summary>
		public ICollection Values
		{
			get
			{
				return(Dictionary.Values);
			}
		}
    
		/// <summary>
		/// Add an element to the collection.
		/// </summary>
		/// <param name="key">A document type acting as the key to the element to be added.</param>
		/// <param name="value">A document type mapping to be added.</param>
		public void Add(Type key, DocumentTypeMapping value)
		{
			// Adding a key that is already present throws ArgumentException; the indexer setter
			// replaces the entry instead.
			Dictionary.Add(key, value);
		}

		/// <summary>
		/// Whether the collection contains a mapping for the document type
		/// specified in the <paramref name="key"/> parameter.
		/// </summary>
		/// <param name="key">A document type acting as the key.</param>
		/// <returns>True if a mapping for that document type is in the collection, false otherwise.</returns>
		public bool Contains(Type key)
		{
			return Dictionary.Contains(key);
		}

		/// <summary>
		/// Remove the element keyed by a given document type.
		/// </summary>
		/// <param name="key">The document type whose entry should be removed.</param>
		public void Remove(Type key)
		{
			Dictionary.Remove(key);
		}
    
		/// <summary>
		/// DictionaryBase calls OnValidate before OnInsert, so the type checks here run a second
		/// time on every Add.
		/// </summary>
		protected override void OnInsert(object key, Object value)
		{
			if(!(key is System.Type))
				throw new ArgumentException("key must be of type Type.","key");
			// The null test never fires, because "is" already returns false for null and the
			// exception above is thrown first.
			if(null == key || !((Type) key).IsSubclassOf(Type.GetType("RentaZo.ApplicationFramework.Document")))
				throw new ArgumentException("key must describe a Document derived type.","key");
			
			if(!(value is RentaZo.ApplicationFramework.DocumentTypeMapping) )
				throw new ArgumentException("value must be of type DocumentTypeMapping.","value");
		}

		/// <summary>
		/// A removal whose key fails these checks throws instead of silently doing nothing.
		/// </summary>
		protected override void OnRemove(Object key, Object value)
		{
			if(!(key is System.Type))
				throw new ArgumentException("key must be of type Type.","key");
			if(null == key || !((Type) key).IsSubclassOf(Type.GetType("RentaZo.ApplicationFramework.Document")))
				throw new ArgumentException("key must describe a Document derived type.","key");
		}
                   
		/// <summary>
		/// Assigning through the indexer to a key that is not yet present goes through OnInsert,
		/// not OnSet, so both paths must keep the same rules.
		/// </summary>
		protected override void OnSet(Object key, Object oldValue, Object newValue)
		{
			if(!(key is System.Type))
				throw new ArgumentException("key must be of type Type.","key");
			if(!((Type) key).IsSubclassOf(Type.GetType("RentaZo.ApplicationFramework.Document")))
				throw new ArgumentException("key must describe a Document derived type.","key");

			if(!(newValue is RentaZo.ApplicationFramework.DocumentTypeMapping) )
				throw new ArgumentException("value must be of type DocumentTypeMapping.","newValue");
		}
                   
		/// <summary>
		/// This runs for every add, set and remove, so a null value is rejected on remove as well.
		/// </summary>
		protected override void OnValidate(Object key, Object value)
		{
			if(!(key is System.Type))
				throw new ArgumentException("key must be of type Type.","key");
			if(!((Type) key).IsSubclassOf(Type.GetType("RentaZo.ApplicationFramework.Document")))
				throw new ArgumentException("key must describe a Document derived type.","key");

			if(!(value is RentaZo.ApplicationFramework.DocumentTypeMapping) )
				throw new ArgumentException("value must be of type DocumentTypeMapping.","value");
		}
	}
}
