using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Security;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Writes a local light resource into the zip that a server imports (BeginImportFromZip) and that
	/// LightResourceImporterFromZip reads: one entry "0" holding the handler's serialized one-item list, binary-formatted
	/// only for servers older than EliminateBinaryFormatterPart11_6 (as RemoteLightResourceImporter uploads it).
	/// Held by no part; written for ShareLightResourceOnServerController.
	/// </summary>
	public class LightResourceExporterToZip : JobBase
	{
		private readonly string resourceTypeName;
		private readonly Guid resourceGuid;
		private readonly string filePathToExportTo;
		private readonly string serverUrl;

		public LightResourceExporterToZip(string resourceTypeName, Guid resourceGuid, string filePathToExportTo, string serverUrl)
			: base(null)
		{
			this.resourceTypeName = resourceTypeName;
			this.resourceGuid = resourceGuid;
			this.filePathToExportTo = filePathToExportTo;
			this.serverUrl = serverUrl;
		}

		public override void DoJob()
		{
			IDataWithTimestamp data;
			ResourceManager.Instance.OpenResource(resourceTypeName, resourceGuid);
			try
			{
				data = ResourceManager.Instance.GetData(resourceTypeName, resourceGuid);
			}
			finally
			{
				ResourceManager.Instance.CloseResource(resourceGuid);
			}
			bool useBinaryFormatter = !ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_6, serverUrl);
			byte[] bytes = ResourceManager.Instance.GetHandler(resourceTypeName).SerializeList(new List<IDataWithTimestamp> { data }, useBinaryFormatter);
			using (ZipOutputStream zip = new ZipOutputStream(new FileStream(filePathToExportTo, FileMode.Create, FileAccess.Write)))
			{
				zip.UseZip64 = UseZip64.Off;
				zip.PutNextEntry(new ZipEntry("0"));
				zip.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
