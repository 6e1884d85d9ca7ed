/*
 * Holds the settings of a statistics run and is stored by XmlSerializer under the root
 * StatisticsPreferences. Most properties are mapped to element names that differ from their own
 * names. XML elements that match no member are kept in __forwardCompatibleElements, so they are
 * written back on save. The double tag weights are persisted only through invariant two-decimal
 * string properties. AnalysisWithMTOptions is not serialized, and whether it is null decides if
 * analysis with MT runs.
 */
using RentaZo.Project.ProjectOperations.AnalysisWithMT;
using System.Xml.Serialization;
using RentaZo.Common;

namespace RentaZo.Project {
	[XmlRoot("StatisticsPreferences")]
	public class StatisticsOptions {

		#region bool properties to preserve backward compatibility

		private bool disableCrossFileRepetition;
		
		private bool resultsPerDocument;

		private bool showCounts;

		private bool countTarget;

		private bool homogeneity;

		private bool analysisPerSource;

		private bool includeLockedRows;

		private bool includeWhitespaceCharCounts;

		private bool showWeightedCounts;

		/// <summary>
		/// XmlAnyElement collects elements with no matching member when reading and writes them out
		/// again when saving, so settings that this class does not know survive a load and save.
		/// </summary>
		[XmlAnyElement]
		public System.Xml.XmlElement[] __forwardCompatibleElements;

		/// <summary>
		/// The getter rounds to two decimals, so 1.237 is saved as "1.24". The setter only allows
		/// digits and a decimal point: "-0.5", "1e2", "1,5" or text with spaces fail to parse, and
		/// the previous value is then kept without any error.
		/// </summary>
		[XmlElement("WordWeight")]
		public string TagWordWeightString {
			get {
				return TagWordWeight.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
			}
			set {
				double d;
				if (double.TryParse(value, System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out d))
					TagWordWeight = d;
			}
		}

		/// <summary>
		/// Same parsing and rounding rules as TagWordWeightString, applied to TagCharWeight.
		/// </summary>
		[XmlElement("CharWeight")]
		public string TagCharWeightString {
			get {
				return TagCharWeight.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
			}
			set {
				double d;
				if (double.TryParse(value, System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out d))
					TagCharWeight = d;
			}
		}

		[XmlElement("DisableCrossFileRepetition")]
		public bool DisableCrossFileRepetition {
			get {
				return disableCrossFileRepetition;
			}
			set {
				disableCrossFileRepetition = value;
			}
		}

		[XmlElement("RepetitionPreferenceOver100")]
		public bool RepetitionPreferenceOver100 {
			get {
				return repetitionPreferenceOver100;
			}
			set {
				repetitionPreferenceOver100 = value;
			}
		}

		/// <summary>
		/// The XML element names differ from the property names; changing any XmlElement name stops
		/// existing saved settings from loading into that property.
		/// </summary>
		[XmlElement("StatsFileResults")]
		public bool ResultsPerDocument {
			get {
				return resultsPerDocument;
			}
			set {
				resultsPerDocument = value;
			}
		}

		[XmlElement("StatsShowCounts")]
		public bool ShowCounts {
			get {
				return showCounts;
			}
			set {
				showCounts = value;
			}
		}

		[XmlElement("StatsTargetCounts")]
		public bool CountTarget {
			get {
				return countTarget;
			}
			set {
				countTarget = value;
			}
		}

		[XmlElement("StatsStatusReport")]
		public bool StatusReport {
			get {
				return statusReport;
			}
			set {
				statusReport = value;
			}
		}

		[XmlElement("StatsTMAnalysis")]
		public bool Analysis {
			get {
				return analysis;
			}
			set {
				analysis = value;
			}
		}

		[XmlElement("StatsHomogeneity")]
		public bool Homogeneity {
			get {
				return homogeneity;
			}
			set {
				homogeneity = value;
			}
		}

		[XmlElement("StatsTMResults")]
		public bool AnalysisBySource {
			get {
				return analysisPerSource;
			}
			set {
				analysisPerSource = value;
			}
		}

		[XmlElement("StatsIncludeLockedRows")]
		public bool IncludeLockedRows {
			get {
				return includeLockedRows;
			}
			set {
				includeLockedRows = value;
			}
		}

		[XmlElement("StatsIncludeWhitespaceInCharCounts")]
		public bool IncludeWhitespaceCharCounts {
			get {
				return includeWhitespaceCharCounts;
			}
			set {
				includeWhitespaceCharCounts = value;
			}
		}

		/// <summary>
		/// Value 1 is shown as "RentaZo" and 2 as "Trados" in the diagnostic file, and the default
		/// is 1.
		/// </summary>
		[XmlElement("StatsWordOption")]
		public short WordCountMode {
			get {
				return wordCountMode;
			}
			set {
				wordCountMode = value;
			}
		}

		/// <summary>
		/// This is used when the user chooses rentaZo server count, as all the zeros calculated there need to be translated to actual weightened counts
		/// </summary>
		[XmlElement("StatsShowWeightedCounts")]
		public bool ShowWeightedCounts {
			get {
				return showWeightedCounts;
			}
			set {
				showWeightedCounts = value;
			}
		}

		#endregion

		/// <summary>
		/// Options are only permitted for RentaZo server statistics, while other statistical windows can also generate statistics, however, with some options like those to set the penalty values (as these are fixed)
		/// and target statistics creation (these are done with other windows)
		/// </summary>
		[XmlIgnore]
		public AnalysisWithMTOptions AnalysisWithMTOptions { get; set; }

		/// <summary>
		/// Computed from AnalysisWithMTOptions and excluded from XML.
		/// </summary>
		[XmlIgnore]
		public bool PerformAnalysisWithMT => AnalysisWithMTOptions != null;

		/// <summary>
		/// With no XmlElement attribute this is stored under its own property name; it is false
		/// when the element is missing.
		/// </summary>
		public bool CalculatePerUserProgress { get; set; }

		public bool CalculatePostTranslation { get; set; }

		private bool comma = true;

		/// <summary>
		/// Defaults to true through the field initializer when the XML has no Comma element.
		/// </summary>
		public bool Comma {
			get {
				return comma;
			}
			set {
				comma = value;
			}
		}

		private SaveFormat format;

		/// <summary>
		/// XmlSerializer writes the enum member name, so renaming a SaveFormat member breaks
		/// reading older files.
		/// </summary>
		public SaveFormat Format {
			get {
				return format;
			}
			set {
				format = value;
			}
		}

		/// <summary>
		/// Serialized under its own name and false by default.
		/// </summary>
		public bool CreateDiagnostics { get; set; }

		/// <summary>
		/// These fields are skipped by XmlSerializer and are set only through TagWordWeightString
		/// and TagCharWeightString, so they stay 0 when those elements are missing or cannot be
		/// parsed.
		/// </summary>
		[XmlIgnore]
		public double TagWordWeight;

		[XmlIgnore]
		public double TagCharWeight;

		/// <summary>
		/// XmlSerializer calls the default constructor and then sets only the elements that are
		/// present, so these initializers decide the value when an element is missing.
		/// </summary>
		private bool repetitionPreferenceOver100 = true;

		private bool statusReport = true;
		private bool analysis = true;

		private short wordCountMode = 1;

		public enum SaveFormat {
			HTML,
			CSVWithTable,
			CSV_TRADOS,
			CSV_RentaZo
		}
	}
}
