using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.TranslationEnvironment.VeldeViklation
{
	/// <summary>
	/// Applies one auto-translation rule set (VeldeViklationData) to a segment. A rule is a regex (the list's name)
	/// with a replacement ($n group references); a #name# marker in it stands for the "|" alternatives of the
	/// TranslationSource list of that name (each one, when matched, is put in the replacement as the TranslationDest
	/// alternative at the same position) or of the RegexExtensionNames list (a plain regex alternation). The metric
	/// converters turn an amount with a unit into the target unit.
	/// </summary>
	public class VeldeViklationHandler
	{
		private VeldeViklationData veldeViklationData;
		private readonly RulePreprocesser rulePreprocesser = new RulePreprocesser();
		private readonly List<KeyValuePair<Regex, string>> rules = new List<KeyValuePair<Regex, string>>();
		private readonly Dictionary<string, string> wordTranslations = new Dictionary<string, string>();

		public VeldeViklationHandler(VeldeViklationData veldeViklationData)
		{
			this.veldeViklationData = veldeViklationData;
			UpdateRegexList();
		}

		/// <summary>A handler of empty lists (the option page's preview sets its data afterwards).</summary>
		public VeldeViklationHandler() : this(new VeldeViklationData())
		{
		}

		public VeldeViklationData VeldeViklationData { get { return veldeViklationData; } set { veldeViklationData = value; } }

		/// <summary>Splits and joins the lists for the option page's list controls.</summary>
		public RulePreprocesser RulePreprocesser { get { return rulePreprocesser; } }

		public ListContainer VeldeViklateList { get { return veldeViklationData.VeldeViklateList; } set { veldeViklationData.VeldeViklateList = value; } }

		public ListContainer RegexExtensionNames { get { return veldeViklationData.RegexExtensionNames; } set { veldeViklationData.RegexExtensionNames = value; } }

		public ListContainer TranslationSource { get { return veldeViklationData.TranslationSource; } set { veldeViklationData.TranslationSource = value; } }

		public ListContainer TranslationDest { get { return veldeViklationData.TranslationDest; } set { veldeViklationData.TranslationDest = value; } }

		public ArrayList MetricsConverterList { get { return veldeViklationData.MetricsConverterList; } set { veldeViklationData.MetricsConverterList = value; } }

		/// <summary>The file the older option page (183's VeldeViklationControl) saves the data to; its caller sets it.</summary>
		public string FilePath { get; set; }

		/// <summary>
		/// Loads the global rules of a language pair (the global option page's language choice) from the pair's
		/// VeldeViklationData configuration file, else the default rules; that file is where GlobalSettingsSave writes.
		/// </summary>
		public void LoadVeldeViklationData(RentaZo.Common.LanguagePair languagePair)
		{
			FilePath = RentaZo.Common.ConfigManager.ConfigItems["VeldeViklationData"].GetFilePath(languagePair);
			VeldeViklationData data = null;
			if (System.IO.File.Exists(FilePath))
				data = SerializationHelper.DeserializeBinary(typeof(VeldeViklationData), FilePath) as VeldeViklationData;
			if (data == null)
			{
				data = new VeldeViklationData();
				data.CreateDefaultData(languagePair);
			}
			veldeViklationData = data;
			UpdateRegexList();
		}

		/// <summary>Saves the rules to the file they were loaded from (the global option page's Apply).</summary>
		public void GlobalSettingsSave()
		{
			SerializationHelper.SerializeBinary(veldeViklationData, FilePath);
		}

		/// <summary>The pattern whose check failed last (the option page names it in its message).</summary>
		public string StringBeingValidated;

		/// <summary>
		/// Compiles the rules of the data; a rule whose pattern is not a valid regex is skipped.
		/// </summary>
		public void UpdateRegexList()
		{
			rules.Clear();
			wordTranslations.Clear();
			Dictionary<string, string> markers = new Dictionary<string, string>();
			if (veldeViklationData.TranslationSource != null)
				for (int i = 0; i < veldeViklationData.TranslationSource.List.Count; i++)
				{
					ListContainer sourceList = (ListContainer)veldeViklationData.TranslationSource.List[i];
					string[] sources = ((string)sourceList.List[0]).Split('|');
					int d = veldeViklationData.TranslationDest == null ? -1 : veldeViklationData.TranslationDest.FindName((string)sourceList.Name);
					string[] dests = d < 0 ? new string[0] : ((string)((ListContainer)veldeViklationData.TranslationDest.List[d]).List[0]).Split('|');
					for (int j = 0; j < sources.Length && j < dests.Length; j++)
						wordTranslations[sources[j]] = dests[j];
					markers[(string)sourceList.Name] = "(?:" + string.Join("|", Array.ConvertAll(sources, Regex.Escape)) + ")";
				}
			if (veldeViklationData.RegexExtensionNames != null)
				foreach (ListContainer extension in veldeViklationData.RegexExtensionNames.List)
					markers[(string)extension.Name] = "(?:" + (string)extension.List[0] + ")";
			if (veldeViklationData.VeldeViklateList == null)
				return;
			foreach (ListContainer rule in veldeViklationData.VeldeViklateList.List)
			{
				string pattern = (string)rule.Name;
				foreach (KeyValuePair<string, string> marker in markers)
					pattern = pattern.Replace(marker.Key, marker.Value);
				try
				{
					rules.Add(new KeyValuePair<Regex, string>(new Regex(pattern), rule.List.Count > 0 ? (string)rule.List[0] : "$0"));
				}
				catch (ArgumentException)
				{
				}
			}
		}

		public List<VeldeViklatableHit> Lookup(Segment input, ref List<Highlight> highLights, NonVeldeVikLookUpOptions nonVeldeVikLookUpOptions)
		{
			return new List<VeldeViklatableHit>(ChangeTrackedLookupExecuter.Instance.LookupAndCreateHighlights<VeldeViklatableHit>(input,
				lookup, nonVeldeVikLookUpOptions.PerformOnOriginalView, ref highLights));
		}

		private List<VeldeViklatableHit> lookup(Segment segment)
		{
			List<VeldeViklatableHit> hits = new List<VeldeViklatableHit>();
			string text = segment.FinalPlainText;
			foreach (KeyValuePair<Regex, string> rule in rules)
				foreach (Match match in rule.Key.Matches(text))
					if (match.Length > 0)
						addHit(hits, segment, match, Regex.Replace(rule.Value, @"\$(\d+)", g => translateGroup(match.Groups[int.Parse(g.Groups[1].Value)].Value)));
			if (veldeViklationData.MetricsConverterList != null)
				foreach (MetricConverter converter in veldeViklationData.MetricsConverterList)
					foreach (Match match in converter.getRegex().Matches(text))
						addHit(hits, segment, match, match.Result(converter.getReplacePattern(match, null).Replace("\uE000$", "${").Replace("\uE000", "}")));
			return hits;
		}

		private string translateGroup(string value)
		{
			string translation;
			return wordTranslations.TryGetValue(value, out translation) ? translation : value;
		}

		private static void addHit(List<VeldeViklatableHit> hits, Segment segment, Match match, string translation)
		{
			IntRange range = SegmentExtensions.FinalPlainTextRange2FinalRange(segment, IntRange.CreateFromStartLength(match.Index, match.Length));
			hits.Add(new VeldeViklatableHit(match.Value, translation, (CharIndex)range.Start, match.Length));
		}
	}
}
