// Missing from the first commit (no part holds it; 222 has an internal class of the name of its own): written from its callers.
using System.Collections.Generic;
using System.Drawing;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.TBInterfaces;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// A term match that a terminology plugin returned for the segment, shown among the hits
	/// (written from its callers: 209's TBAddinManager, 022/177's hit lists, the HTML formatter).
	/// </summary>
	public class TerminologyHit : IHighlightSourceWithPosition, ITextPairProvider
	{
		public TerminologyHit(string externalId, Segment sourceTerm, Segment targetTerm, int startPosInSegment, int lengthInSegment,
			string sourceLanguage, string targetLanguage, string pluginName, string pluginID, int confidence,
			List<Metadata> entryLevelMetadata, List<Metadata> languageLevelMetadataSource, List<Metadata> languageLevelMetadataTarget,
			List<Metadata> termLevelMetadataSource, List<Metadata> termLevelMetadataTarget, string prettyPrintHtml, Color color, string xml)
		{
			ExternalId = externalId;
			SourceTerm = sourceTerm;
			TargetTerm = targetTerm;
			StartPosInSegment = new CharIndex(startPosInSegment);
			LengthInSegment = lengthInSegment;
			SourceLanguage = sourceLanguage;
			TargetLanguage = targetLanguage;
			PluginName = pluginName;
			PluginID = pluginID;
			Confidence = confidence;
			EntryLevelMetadata = entryLevelMetadata;
			LanguageLevelMetadataSource = languageLevelMetadataSource;
			LanguageLevelMetadataTarget = languageLevelMetadataTarget;
			TermLevelMetadataSource = termLevelMetadataSource;
			TermLevelMetadataTarget = termLevelMetadataTarget;
			PrettyPrintHtml = prettyPrintHtml;
			Color = color;
			XML = xml;
		}

		public string ExternalId { get; }
		public Segment SourceTerm { get; }
		public Segment TargetTerm { get; }
		public CharIndex StartPosInSegment { get; }
		public int LengthInSegment { get; }
		public string SourceLanguage { get; }
		public string TargetLanguage { get; }
		public string PluginName { get; }
		public string PluginID { get; }
		public int Confidence { get; }
		public List<Metadata> EntryLevelMetadata { get; }
		public List<Metadata> LanguageLevelMetadataSource { get; }
		public List<Metadata> LanguageLevelMetadataTarget { get; }
		public List<Metadata> TermLevelMetadataSource { get; }
		public List<Metadata> TermLevelMetadataTarget { get; }
		public string PrettyPrintHtml { get; }
		public Color Color { get; }
		/// <summary>The TaaS entry's XML (null for other plugins).</summary>
		public string XML { get; }

		public Segment GetText1 => SourceTerm;
		public Segment GetText2 => TargetTerm;
		public string Description => PluginName;

		public string GetTooltip() => "Plugin name: " + PluginName + "\n";

		public ITextPairProvider GetCreatorObject() => this;
	}
}
