using System;

namespace RentaZo.Project
{
	/// <summary>
	/// Thrown where the import controllers reach a branch their earlier checks rule out (written
	/// from TranslationDocImportControllerBase's calls).
	/// </summary>
	[Serializable]
	public class UnexpectedExecutionPathException : Exception
	{
		public UnexpectedExecutionPathException()
			: base( "Unexpected execution path." )
		{
		}
	}
}
