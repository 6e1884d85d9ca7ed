/*
 * Moves termbase entry data in and out of a zip package that holds it under one entry named
 * "Entries". The writer copies a file into that entry, and the reader scans for it and copies it
 * out to a temporary file. Both build on a base class that supplies an exact-length stream copy
 * and temp-file helpers. Each side keeps its zip stream open until Close is called.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

using Bridarix.Utils;

namespace RentaZo.Termbase.Common
{
	public class TBSynchroPackageBase
	{
		/// <summary>
		/// Loops in 64 KB chunks until bytesToCopy bytes have been written; a source that runs dry
		/// first raises an IOException, so a short copy does not pass unnoticed.
		/// </summary>
		protected void StreamCopy( Stream destStream, Stream srcStream, long bytesToCopy )
		{
			long bytesLeft = bytesToCopy;
			const int copyBufferSize = 64 * 1024;
			byte[] copyBuffer = new byte[copyBufferSize];
			while ( bytesLeft > 0 )
			{
				int bytesRead = srcStream.Read( copyBuffer, 0, copyBufferSize );
				if ( bytesRead <= 0 )
				{
					throw new IOException( string.Format( "Reached end of buffer while there were still {0} bytes left to copy.", bytesLeft ) );
				}
				destStream.Write( copyBuffer, 0, bytesRead );
				bytesLeft -= bytesRead;
			}
		}

		public static string GetTempFileName( )
		{
			string result = TempPathHelper.GetTempFileNameC( null );
			// Deletes the file at the returned path so that only the name is handed out.
			File.Delete( result );
			return result;
		}

		public static void ReleaseTempFile( string path )
		{
			File.Delete( path );
		}

	}

	public class TBSynchroPackageReader : TBSynchroPackageBase
	{
		public TBSynchroPackageReader( string sourceFile )
		{
			zipperStream = new ZipInputStream( File.Open( sourceFile, FileMode.Open, FileAccess.Read ) );
		}

		public void FetchEntryData( out string entryFile )
		{
			ZipEntry ze = zipperStream.GetNextEntry( );
			// Scanning is forward only, so a second call on the same reader looks only at entries
			// after the one already read.
			while ( ze != null && ze.Name != "Entries" )
			{
				ze = zipperStream.GetNextEntry( );
			}
			if ( ze == null )
			{
				throw new Exception( "Could not find entry data in synchro package." );
			}
			using ( FileStream outStream = File.Open( entryFile = TempPathHelper.GetTempFileNameC( null ), FileMode.Open, FileAccess.Write ) )
			{
				StreamCopy( outStream, zipperStream, ze.Size );
			}
		}

		public void Close( )
		{
			zipperStream.Close( );
		}

		private ZipInputStream zipperStream;
	}

	public class TBSynchroPackageWriter : TBSynchroPackageBase
	{
		private ZipOutputStream zipperStream;
		public TBSynchroPackageWriter( string targetFile )
		{
			zipperStream = new ZipOutputStream( File.Create( targetFile ) );
			// Use standard zip, no ZIP64:
			zipperStream.UseZip64 = UseZip64.Off;
		}

		public void AddEntryData( string entryFile )
		{
			zipperStream.PutNextEntry( new ZipEntry( "Entries" ) );
			using ( FileStream entryStream = File.OpenRead( entryFile ) )
			{
				StreamCopy( zipperStream, entryStream, entryStream.Length );
			}
		}

		public void Close( )
		{
			zipperStream.Finish( );
			zipperStream.Close( );
		}
	}
}
