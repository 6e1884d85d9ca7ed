using System;

namespace RentaZo.ApplicationFramework
{
	// A property bag name-value pairs based document open parameter
	// This class only rises up the interface's implementation so even more classes like this one can be implemented if necessary
	public class BasicDocumentOpenParam : IDocumentOpenParam
	{
		/// <summary>
		/// Both fields are fixed at construction. The environment may be null when only a path is
		/// given.
		/// </summary>
		private readonly String filePath;
		private readonly IDocumentEnvironment docEnvironment;

		public String FilePath
		{
			get { return this.filePath; }
		}

		protected IDocumentEnvironment DocumentEnvironment
		{
			get { return this.docEnvironment; }
		}

		/// <summary>
		/// This explicit implementation exposes the same environment to interface callers, while
		/// the class itself keeps it protected.
		/// </summary>
		IDocumentEnvironment IDocumentOpenParam.DocumentEnvironment
		{
			get { return this.docEnvironment; }
		}

		/// <summary>
		/// The chained constructor already sets filePath, so the assignment in this body repeats
		/// it.
		/// </summary>
		public BasicDocumentOpenParam( String filePath ) : this( filePath, null )
		{
			this.filePath = filePath;
		}

		public BasicDocumentOpenParam( String filePath, IDocumentEnvironment documentEnvironment )
		{
			this.filePath = filePath;
			this.docEnvironment = documentEnvironment;
		}
	}
}
