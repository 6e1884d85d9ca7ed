/*
 * Common contract for parsed XLIFF pieces: write themselves as XML and list their ids.
 */
using System.Collections.Generic;
using RentaZo.DocConverterFramework;
using RentaZo.Common;
 
namespace RentaZo.DocConverters.XLIFF
{
	interface XLIFFElement
	{
		void  WriteToXmlStream(CloseTagValidatingXmlTextWriter dest);
		List<string> GetSegMrkIds();
	}
}
