/*
 * Bundles a RefDocInfo with its ImportTask and a file name in settable properties.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.Transport
{
	public class RefDocInfoWrapper
	{
		public RefDocInfo RefDocInfo { get; set; }

		public ImportTask ImportTask { get; set; }

		public string FileName { get; set; }
	}
}
