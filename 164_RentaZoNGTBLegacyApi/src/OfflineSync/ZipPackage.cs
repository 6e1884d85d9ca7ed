/*
 * Pack creates the output's parent directory if needed, then adds one file through a
 * TBSynchroPackageWriter. Unpack fetches the entry through a TBSynchroPackageReader and returns
 * the name it reports. Both close their object in finally, so it is closed even when the call
 * throws.
 */
using System.IO;
using RentaZo.Termbase.Common;

namespace RentaZo.NGTB.LegacyApi.OfflineSync;

internal static class ZipPackage
{
	public static void Pack(string outputZip, string innerFilePath)
	{
		string directoryName = Path.GetDirectoryName(outputZip);
		if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
		{
			Directory.CreateDirectory(directoryName);
		}
		TBSynchroPackageWriter tBSynchroPackageWriter = new TBSynchroPackageWriter(outputZip);
		try
		{
			tBSynchroPackageWriter.AddEntryData(innerFilePath);
		}
		finally
		{
			tBSynchroPackageWriter.Close();
		}
	}

	public static string Unpack(string zipPath)
	{
		TBSynchroPackageReader tBSynchroPackageReader = new TBSynchroPackageReader(zipPath);
		try
		{
			tBSynchroPackageReader.FetchEntryData(out string fullName);
			return fullName;
		}
		finally
		{
			tBSynchroPackageReader.Close();
		}
	}
}
