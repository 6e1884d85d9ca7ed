/*
 * Holds six alignment preferences and saves them as XML in a per-user application-data folder.
 * Load always returns an object: it falls back to a fresh default instance when the file is absent
 * or unreadable. Save writes the current field values back to the same path.
 */
using System;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common;
namespace RentaZo.ReferenceDocuments.Alignment {
	/// <summary>
	/// User preferences of the alignment, stored as XML.
	/// </summary>
	public class AlignmentOptions {
		bool itagAnchors = false;
		bool fmtAnchors = false;
		bool performTBBasedAlignment = false;

		public bool ITagAnchors {
			get { return itagAnchors; }
			set { itagAnchors = value; }
		}
		public bool FmtAnchors {
			get { return fmtAnchors; }
			set { fmtAnchors = value; }
		}
		public bool PerformTBBasedAlignment {
			get { return performTBBasedAlignment; }
			set { performTBBasedAlignment = value; }
		}
		public bool PerformTBLookupNow {
			get { return performTBLookupNow; }
			set { performTBLookupNow = value; }
		}
		public int MinimalTermLength {
			get { return minimalTermLength; }
			set { minimalTermLength = value; }
		}
		public bool PrimaryOnly {
			get { return primaryOnly; }
			set { primaryOnly = value; }
		}

		/// <summary>
		/// These are the defaults used by the parameterless constructor and by Load's fallback:
		/// lookup on, minimal term length 5, primary only. The three anchor and TB flags declared
		/// above default to false.
		/// </summary>
		bool performTBLookupNow = true;
		int minimalTermLength = 5;
		bool primaryOnly = true;
		
		public AlignmentOptions() {	}

		public AlignmentOptions(bool itagAnchors, bool fmtAnchors, bool performTBBasedAlignment, bool performTBLookupNow, int minimalTermLength, bool primaryOnly) {
			this.itagAnchors = itagAnchors;
			this.fmtAnchors = fmtAnchors;
			this.performTBBasedAlignment = performTBBasedAlignment;
			this.performTBLookupNow = performTBLookupNow;
			this.minimalTermLength = minimalTermLength;
			this.primaryOnly = primaryOnly;
		}

		public void Save() {
			// Any exception from serialization is caught and dropped, so Save never throws and the
			// caller gets no sign that the file was not written.
			try {
				SerializationHelper.SerializeXML(this, fullDataFileName());
			} catch {
			}
		}

		public static AlignmentOptions Load() {
			AlignmentOptions o = null;
			if ( SafeSaveLoadFileStream.FileExists(fullDataFileName()) ) {
				// A file that exists but fails to deserialize gives null here, which the next line
				// replaces with defaults.
				o = SerializationHelper.DeserializeXMLFallbackToNullOnError<AlignmentOptions>(fullDataFileName());
			}
			if ( o == null ) o = new AlignmentOptions();
			return o;
		}

		static string fullDataFileName() {
			// The path is the application-data folder, then the client directory name, then the
			// fixed file name.
			string fullFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName);

			fullFilePath = Path.Combine(fullFilePath, dataFileName);

			return fullFilePath;
		}
		static string dataFileName = "Preferences-align.xml";
	}
}
