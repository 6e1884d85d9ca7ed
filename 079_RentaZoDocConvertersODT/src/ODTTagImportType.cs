/*
 * Enum of the three import kinds an ODT tag can take: InlineTag, SegBreak and
 * InlineTagSegBreakAfter.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.CoreStructures;
using System.IO.Abstractions;
using RentaZo.Utils.Zip;
using RentaZo.DocConverters;

namespace RentaZo.DocConverters.ODT
{
	public enum ODTTagImportType { InlineTagSegBreakAfter,InlineTag,SegBreak }
}
