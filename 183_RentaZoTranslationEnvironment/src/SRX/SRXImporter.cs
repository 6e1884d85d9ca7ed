/*
 * Reads an SRX segmentation rules file into language rules and map rules held by a
 * LanguageRuleImportHelper, plus a few header flags. Callers take the shared Instance, call
 * OpenSRXFile, then call Import. Import walks the XML once, closes the reader and the file, and
 * has the helper set rule names. Rules and language maps attach to the most recently added
 * language rule or map rule, so their order in the file decides where they go.
 */
using System.Collections.Specialized;
using System.IO;
using System.Xml;

namespace RentaZo.TranslationEnvironment.SRX
{
	public class SRXImporter
	{
		private static SRXImporter instance;

		private FileStream fs;

		private XmlTextReader reader;

		private string srxVersion = "1.0";

		private bool segmentSubFlows = true;

		private bool includeStart = false;

		private bool includeEnd = true;

		private bool includeIsolated = true;

		private bool detailedSRX = false;

		private LanguageRuleImportHelper languageRuleImportHelper = new LanguageRuleImportHelper();

		/// <summary>
		/// Creates the single instance on first access and returns that same instance afterwards,
		/// so flags from one import remain for the next caller.
		/// </summary>
		public static SRXImporter Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new SRXImporter();
				}
				return instance;
			}
		}

		public LanguageRuleCollection LanguageRules
		{
			get
			{
				return languageRuleImportHelper.LanguageRules;
			}
		}

		public bool DetailedSRX => detailedSRX;

		public StringCollection LanguageRuleNames
		{
			get
			{
				StringCollection ruleNames = new StringCollection();
				if (languageRuleImportHelper.LanguageRules == null)
				{
					return ruleNames;
				}
				foreach (LanguageRule languageRule in languageRuleImportHelper.LanguageRules)
				{
					ruleNames.Add(languageRule.LanguageRulename);
				}
				return ruleNames;
			}
		}

		/// <summary>
		/// Only the exact value "yes" gives true; "no", other spellings and a missing attribute all
		/// give false.
		/// </summary>
		private bool stringToBool(string s)
		{
			return s == "yes";
		}

		/// <summary>
		/// Returns quietly when the file does not exist, and on an open error closes whatever it
		/// opened. With XmlResolver set to null, external resources are not fetched.
		/// </summary>
		public void OpenSRXFile(string url)
		{
			if (!File.Exists(url))
			{
				return;
			}
			try
			{
				fs = File.OpenRead(url);
				reader = new XmlTextReader(fs);
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.All;
			}
			catch
			{
				if (reader != null)
				{
					reader.Close();
				}
				if (fs != null)
				{
					fs.Close();
				}
			}
		}

		public void Reset()
		{
			languageRuleImportHelper.Reset();
		}

		/// <summary>
		/// Needs a reader from OpenSRXFile. The finally block closes that reader, so each Import
		/// needs a new OpenSRXFile call.
		/// </summary>
		public void Import()
		{
			Reset();
			try
			{
			while (reader.Read())
			{
				string name = reader.Name;
				switch (name)
				{
				case "srx":
				{
					if (reader.NodeType != XmlNodeType.Element)
					{
						break;
					}
					srxVersion = reader.GetAttribute("version");
					continue;
				}
				case "header":
				{
					if (reader.NodeType != XmlNodeType.Element)
					{
						break;
					}
					segmentSubFlows = stringToBool(reader.GetAttribute("segmentsubflows"));
					continue;
				}
				case "formathandle":
				{
					bool include = stringToBool(reader.GetAttribute("include"));
					string type = reader.GetAttribute("type");
					if (type == "start")
					{
						includeStart = include;
						continue;
					}
					if (type == "end")
					{
						includeEnd = include;
						continue;
					}
					if (type == "isolated")
					{
						includeIsolated = include;
						continue;
					}
					break;
				}
				case "rule":
				{
					Rule rule = new Rule();
					rule.Break = stringToBool(reader.GetAttribute("break"));
					// A self-closing rule element is skipped and never added to a language rule.
					if (reader.IsEmptyElement)
					{
						continue;
					}
					bool inBeforeBreak = false;
					bool inAfterBreak = false;
					// Reads up to the closing rule tag and keeps text inside beforebreak or
					// afterbreak. End tags clear the flags because their node type is not Element,
					// and whitespace nodes are not Text, so they are ignored. For example, <rule
					// break="no"><beforebreak>\.</beforebreak><afterbreak>\s</afterbreak></rule>
					// gives Break false, BeforeBreak "\." and AfterBreak "\s".
					while (reader.Read())
					{
						if (reader.Name == "beforebreak")
						{
							inBeforeBreak = reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement;
						}
						else if (reader.Name == "afterbreak")
						{
							inAfterBreak = reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement;
						}
						else if (reader.NodeType == XmlNodeType.Text)
						{
							if (inBeforeBreak)
							{
								rule.BeforeBreak = reader.Value;
							}
							else if (inAfterBreak)
							{
								rule.AfterBreak = reader.Value;
							}
						}
						if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "rule")
						{
							break;
						}
					}
					languageRuleImportHelper.AddRuleToLastLanguageRule(rule);
					continue;
				}
				case "languagerule":
				{
					if (reader.NodeType != XmlNodeType.Element)
					{
						break;
					}
					LanguageRule languageRule = new LanguageRule();
					languageRule.LanguageRulename = reader.GetAttribute("languagerulename");
					languageRuleImportHelper.AddLanguageRule(languageRule);
					continue;
				}
				case "languagemap":
				{
					if (reader.NodeType != XmlNodeType.Element)
					{
						break;
					}
					LanguageMap languageMap = new LanguageMap();
					languageMap.LanguagePattern = reader.GetAttribute("languagepattern");
					languageMap.LanguageRuleName = reader.GetAttribute("languagerulename");
					languageRuleImportHelper.AddLanguageMapToLastMapRule(languageMap);
					continue;
				}
				case "maprules":
				{
					// An unnamed maprules element adds a map rule only in SRX version 2.0; maprule
					// elements add named map rules in any version.
					if (reader.NodeType != XmlNodeType.Element || !(srxVersion == "2.0"))
					{
						break;
					}
					MapRule mapRule = new MapRule();
					languageRuleImportHelper.AddMapRule(mapRule);
					continue;
				}
				case "maprule":
				{
					if (reader.NodeType != XmlNodeType.Element)
					{
						break;
					}
					MapRule namedMapRule = new MapRule();
					namedMapRule.MapRuleName = reader.GetAttribute("maprulename");
					languageRuleImportHelper.AddMapRule(namedMapRule);
					continue;
				}
				}
				// Each comment overwrites the flag, so the last comment in the file decides
				// whether the SRX counts as detailed.
				if (reader.NodeType == XmlNodeType.Comment)
				{
					detailedSRX = reader.Value == "SRXTYPE:DETAILED";
				}
			}
			}
			finally
			{
			if (reader != null)
			{
				reader.Close();
			}
			if (fs != null)
			{
				fs.Close();
			}
			}
			// Runs only when reading finished without an exception.
			languageRuleImportHelper.SetRuleNames();
		}
	}
}
