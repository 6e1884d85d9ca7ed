/*
 * Turns a single-file report writer into a zip of several text files. The target path is taken
 * from the writer's underlying FileStream. Each dictionary entry is written to a UTF-8 file named
 * by its key in a scoped temp folder, and that folder's content is then zipped to the target path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Bridarix.Utils;
using RentaZo.Utils.Zip;

namespace RentaZo.Project.Reports
{
	public static class ReportExportUtils
	{
		public static void CreateZipPackage( TextWriter originalWriter, Dictionary<string, string> files )
		{
			var streamWriter = originalWriter as StreamWriter;
			if ( streamWriter == null )
				throw new InvalidOperationException( "Writer must be a StreamWriter writing to a file to support multi-file zip export." );

			var writerStream = streamWriter.BaseStream as FileStream;
			if ( writerStream == null )
				throw new InvalidOperationException( "The StreamWriter must be writing to a FileStream." );
			var targetFile = writerStream.Name;

			// Closing the writer first releases the file so ZipFolderContent can write to the same
			// path; the caller's writer cannot be used afterwards.
			originalWriter.Close();

			string tempFolder;
			using ( TempPathHelper.GetTempFolderForScope( out tempFolder ) )
			{
				foreach ( var item in files )
				{
					var tempName = Path.Combine( tempFolder, item.Key );
					using ( var writer = new StreamWriter( tempName, false, Encoding.UTF8 ) )
					{
						writer.Write( item.Value );
					}
				}

				ZipHelper.ZipFolderContent( tempFolder, targetFile );
			}
		}
	}
}
