/*
 * Saves and loads the rejected-segment export options as an XML file in the user's roaming
 * application-data folder, under the client application directory. Load never returns null: a
 * missing or unreadable file yields a new options object with default values, and deserialization
 * errors are swallowed. Save writes the given options to the same path.
 */
using System;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common;
using System.Xml.Serialization;

namespace RentaZo.Project.LogicAndData
{
	public static class LQAExportRejectedSegmentsPreferences
	{
		static string dataFileName = "Preferences-LQAExportRejected.xml";

		private static string fullDataFileName() {
			return Path.Combine( Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), AppDefines.ClientAppDirName ), dataFileName );
		}

		public static void Save( LQAExportRejectedSegmentsOptions lqaRejectedExportOpt ) {
			SerializationHelper.SerializeXML( lqaRejectedExportOpt, fullDataFileName() );
		}

		public static LQAExportRejectedSegmentsOptions Load() {
			LQAExportRejectedSegmentsOptions lqaRejectedExportOpt = null;

			// The path is built again for each call instead of being cached.
			if ( SafeSaveLoadFileStream.FileExists( fullDataFileName() ) ) {
				try {
					lqaRejectedExportOpt = (LQAExportRejectedSegmentsOptions)SerializationHelper.DeserializeXML( typeof( LQAExportRejectedSegmentsOptions ), fullDataFileName() );
				}
				catch ( Exception ) {
					lqaRejectedExportOpt = null;
				}
			}

			if ( lqaRejectedExportOpt == null ) {
				lqaRejectedExportOpt = new LQAExportRejectedSegmentsOptions();
			}

			return lqaRejectedExportOpt;
		}
	}
}
