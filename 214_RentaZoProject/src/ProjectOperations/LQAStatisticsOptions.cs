/*
 * Holds the user's settings for LQA statistics output: the save format, the separator choice,
 * per-document results, scope, view mode and grouping. The word count mode is written to XML under
 * its own element name.
 */
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils.Serialization;
using System.Xml.Serialization;

namespace RentaZo.Project.ProjectOperations
{
	public class LQAStatisticsOptions
	{
		public enum SaveFormat
		{
			HTML,
			CSVWithTable,
			CSV_TRADOS,
			CSV_RentaZo
		}

		public bool Comma
		{
			get { return comma; }
			set { comma = value; }
		}

		public LQAStatisticsOptions.SaveFormat Format
		{
			get { return format; }
			set { format = value; }
		}

		public bool ResultsPerDocument
		{
			get { return resultsPerDocument; }
			set { resultsPerDocument = value; }
		}

		public Scope ActualScope
		{
			get { return actualScope; }
			set { actualScope = value; }
		}

		public bool WorkOnView
		{
			get { return workOnView; }
			set { workOnView = value; }
		}

		public GroupingSelection GroupingSelection
		{
			get { return actualGroupingSelection; }
			set { actualGroupingSelection = value; }
		}
		/// <summary>
		/// Defaults: comma is on, per-document results and work-on-view are off, and format is HTML
		/// because that is the enum's first member.
		/// </summary>
		private bool comma = true;
		private SaveFormat format;
		private bool resultsPerDocument = false;
		private Scope actualScope;
		private bool workOnView = false;
		private GroupingSelection actualGroupingSelection;
		#region Macro settings

		/// <summary>
		/// The property is serialized under the element name "StatsWordOption" rather than its own
		/// name, and it defaults to 1.
		/// </summary>
		[XmlElement("StatsWordOption")]
		public short WordCountMode { get; set; } = 1;
		#endregion Macro settings
	}
}
