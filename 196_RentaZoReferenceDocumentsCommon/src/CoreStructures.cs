using System;
using System.Xml.Serialization;

using System.Runtime.Serialization;

using RentaZo.CoreStructures;
using RentaZo.Security.Model;
using RentaZo.Common.Framework;

using Bridarix.Utils;

namespace RentaZo.ReferenceDocuments.Common
{
  /// <summary>
  /// Exception thrown when a corpus, reference document or index cannot be located.
  /// </summary>
  [Serializable]
	public class NoSuchDocumentException : Exception
	{
		/// <summary>
		/// Serializable exception: the protected constructor below lets it cross serialization
		/// boundaries with its message intact.
		/// </summary>
		public NoSuchDocumentException()
			: base( "The requested document does not exist in the corpus" ) { }

		protected NoSuchDocumentException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
			: base( info, context ) { }
	}

  /// <summary>
  /// Exception thrown when a document is not accessible because it is already locked.
  /// </summary>
  [Serializable]
	public class DocumentLockedException : Exception
	{
		/// <summary>
		/// Raised when a lock is requested for a document someone else already holds.
		/// </summary>
		public DocumentLockedException()
			: base( "The document is already locked for editing" ) { }

		protected DocumentLockedException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
			: base( info, context ) { }
	}

  /// <summary>
  /// Exception thrown when an attempt to do a read-write operation is made without holding the write lock.
  /// </summary>
  [Serializable]
	public class NoWriteLockException : Exception
	{
		/// <summary>
		/// The message covers both a write lock never taken and one that has expired.
		/// </summary>
		public NoWriteLockException()
			: base( "No write lock on document, or write lock has expired" ) { }

		protected NoWriteLockException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
			: base( info, context ) { }
	}

  /// <summary>
  /// Exception thrown when an attempt to modify a document-read only reference document is made.
  /// </summary>
  [Serializable]
	public class DocReadOnlyException : Exception
	{
		/// <summary>
		/// Raised for edits to a document whose RefDocInfo.ReadOnly is set.
		/// </summary>
		public DocReadOnlyException()
			: base( "Cannot modify document because it is read-only" ) { }

		protected DocReadOnlyException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
			: base( info, context ) { }
	}
}
