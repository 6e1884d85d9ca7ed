using System;

namespace RentaZo.Project.ImportExport
{
	/// <summary>
	/// An aspect that holds an external document ID. You probably never need to use this since the absence of this setting
	/// means the document has an internal ID, and restoring from a backup sets a generated ID anyway.
	/// </summary>
	public class ExternalDocumentIdAspect : System.ICloneable
	{
		/// <summary>
		/// The external invariant ID of the document.
		/// </summary>
		public readonly string ExternalDocumentId;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="id">The ID</param>
		public ExternalDocumentIdAspect(string id)
		{
			// The id is stored as given; a null value is not rejected.
			this.ExternalDocumentId = id;
		}

		#region ICloneable Members

		/// <summary>
		/// Clone the aspect.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// A shallow copy is enough because the only field is a readonly string.
			return this.MemberwiseClone();
		}

		#endregion
	}
}
