/*
 * Reads a zip handoff package: lists entries through a filter, opens an entry as a stream, or
 * deserializes an XML entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters
{
	public interface IHandoffPackageSource
	{
		TResult DeserializeFromXmlEntry<TResult>(string entryName);
		IEnumerable<ZipEntry> GetEntries(Func<ZipEntry, bool> filter);
		Stream GetZipEntryStream(string name);
	}
}
