/*
 * A test helper that lets the user pick a folder and deserializes each file in it as a
 * DesktopDocSyncDump. The dumps are grouped by document Guid in the static Data dictionary.
 */
#region Using directives

using RentaZo.Common.Diagnostics;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using RentaZo.Common;
using Bridarix.Utils;

#endregion

namespace RentaZo.Project.Test {
	class DesktopDocSyncTest {

		public static Dictionary<Guid,DataForDoc> Data = new Dictionary<Guid,DataForDoc>();
		public class DataForDoc
		{
			public Guid DocumentGuid;
			public string DocumentName;
			public string TargetLang;
			public override string ToString()
			{
				// The format order puts the target language between the name and the Guid.
				return string.Format( "{0} {2} {1}", DocumentName, DocumentGuid, TargetLang );
			}
			public List<DesktopDocSyncDump> Dumps = new List<DesktopDocSyncDump>();
		}

		public static void Load()
		{
			FolderBrowserDialog f = new FolderBrowserDialog();
			if ( f.ShowDialog() == DialogResult.OK )
			{
				// Previous results are cleared only after the user confirms a folder. Cancelling
				// keeps the old data.
				Data.Clear();
				foreach ( FileInfo fi in new DirectoryInfo( f.SelectedPath ).GetFiles() )
				{
					try
					{
						DesktopDocSyncDump d = (DesktopDocSyncDump)SerializationHelper.DeserializeBinary( typeof( DesktopDocSyncDump ), fi.FullName );
						// The first dump seen for a Guid supplies the name and language. Later
						// dumps for that Guid are only appended.
						if ( !Data.ContainsKey( d.DocumentGuid ) )
						{
							Data.Add( d.DocumentGuid, new DataForDoc { DocumentGuid = d.DocumentGuid, DocumentName = d.DocumentName, TargetLang = d.TargetLang } );
						}
						Data[d.DocumentGuid].Dumps.Add( d );
					}
					catch {}
				}
			}
		}
	}
}
