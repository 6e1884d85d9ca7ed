using System;

using RentaZo.Common;

namespace RentaZo.DocConverterFramework
{
	/// <summary>
	/// Implemented by converters that can reopen the source document to update it.
	/// </summary>
	public interface IDocumentConverterSupportsUpdateDoc
	{
		void OpenDocumentToGetOriginalData(string docPath);
		Guid OriginalDocumentGuid {get;}

		// One of 071's DocumentTypes values (a byte, as DocumentStaticInfo.DocumentType holds it).
		byte OriginalDocumentType {get;}

	}
}
