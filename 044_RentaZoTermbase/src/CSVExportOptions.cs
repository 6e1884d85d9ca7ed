using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using RentaZo.Common;
using RentaZo.Languages;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
	#region Export element definitions

#if !__MonoCS__
	[XmlInclude(typeof(CSVExportValueSetFieldOptions))]
	[KnownType(typeof(CSVExportFieldOptions))]
	[KnownType(typeof(CSVExportMultiFieldOptions))]
	[KnownType(typeof(CSVExportValueSetFieldOptions))]
#endif	
	[Serializable]
	public class CSVExportFieldOptions : CSVExportElementOptions
	{
		private string fieldName;
		private string fieldTitle;

		public CSVExportFieldOptions() { }

		public CSVExportFieldOptions(bool exportField, string header, string fieldName)
			: base(exportField, header)
		{
			this.FieldName = fieldName;
		}

		public string FieldName
		{
			get { return fieldName; }
			set
			{
				fieldName = value;
				this.fieldTitle = RentaZoResourceManager.Instance.GetString("Termbase.Entry.Field." + fieldName + ".Title");
			}
		}

		[XmlIgnore]
		public string FieldTitle
		{
			get { return fieldTitle; }
			set { fieldTitle = value; }
		}

		public override CSVExportElementOptions Clone(bool withChildren)
		{
			CSVExportFieldOptions copy = new CSVExportFieldOptions();

			copy.Export = this.Export;
			copy.ColumnHeader = this.ColumnHeader;

			copy.FieldName = this.FieldName;
			copy.FieldTitle = this.FieldTitle;

			return copy;
		}

		public override string Title
		{
			get { return fieldTitle; }
		}

		public override string ShortTitle
		{
			get
			{
				return fieldTitle.Replace(" ", "");
			}
		}
	}

	[Serializable]
	public class NamedString : IEquatable<NamedString>
	{
		public string Name;
		public string Value;

		public NamedString() { }
		public NamedString(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as NamedString);
		}

		public bool Equals(NamedString other)
		{
			if (other == null)
			{
				return false;
			}

			return Value.Equals(other.Value);
		}

		public override int GetHashCode()
		{
			return Value != null ? Value.GetHashCode() : 0;
		}

		public override string ToString()
		{
			return Name;
		}

		public static bool operator ==(NamedString a, NamedString b)
		{
			if (Object.ReferenceEquals(a, null))
			{
				return Object.ReferenceEquals(b, null);
			}

			return a.Equals(b);
		}

		public static bool operator !=(NamedString a, NamedString b)
		{
			return !(a == b);
		}
	}

	/// <summary>
	/// CSVExport options class for fields that have fixed value sets (i.e. not their true
	/// values, but values that are interpreted as their values)
	/// </summary>
	[Serializable]
	public class CSVExportValueSetFieldOptions : CSVExportFieldOptions
	{
		protected SerializableDictionary<NamedString, string> valueMappings;

		public CSVExportValueSetFieldOptions() : base()
		{
			this.valueMappings = new SerializableDictionary<NamedString, string>();
		}

		public CSVExportValueSetFieldOptions(bool exportField, string header, string fieldName,
											 SerializableDictionary<NamedString, string> valueMappings)
			: base(exportField, header, fieldName)
		{
			this.valueMappings = new SerializableDictionary<NamedString, string>();

			foreach (KeyValuePair<NamedString, string> item in valueMappings)
			{
				this.valueMappings.Add(item.Key, item.Value);
			}
		}

		public SerializableDictionary<NamedString, string> ValueMappings
		{
			get { return valueMappings; }
			set { valueMappings = value; }
		}

		public override CSVExportElementOptions Clone(bool withChildren)
		{
			CSVExportValueSetFieldOptions copy = new CSVExportValueSetFieldOptions();

			copy.Export = this.Export;
			copy.ColumnHeader = this.ColumnHeader;

			copy.FieldName = this.FieldName;
			copy.FieldTitle = this.FieldTitle;

			copy.ValueMappings = new SerializableDictionary<NamedString, string>();
			foreach (KeyValuePair<NamedString, string> item in this.ValueMappings)
			{
				copy.ValueMappings.Add(item.Key, item.Value);
			}

			return copy;
		}
	}

	/// <summary>
	/// CSVExportOptions class for fields that are built from more than one low level
	/// NGTB or in-memory field
	/// </summary>
	[Serializable]
	public class CSVExportMultiFieldOptions : CSVExportFieldOptions
	{
		protected List<CSVExportElementOptions> innerFields;

		public CSVExportMultiFieldOptions()
			: base()
		{
			this.innerFields = new List<CSVExportElementOptions>();
		}

		public CSVExportMultiFieldOptions(bool exportField, string header, string fieldName)
			: base(exportField, header, fieldName)
		{
			this.innerFields = new List<CSVExportElementOptions>();
		}

		public List<CSVExportElementOptions> InnerFields
		{
			get { return innerFields; }
			set { innerFields = value; }
		}

		public override CSVExportElementOptions Clone(bool withChildren)
		{
			CSVExportMultiFieldOptions copy = new CSVExportMultiFieldOptions();

			copy.Export = this.Export;
			copy.ColumnHeader = this.ColumnHeader;

			copy.FieldName = this.FieldName;
			copy.FieldTitle = this.FieldTitle;

			copy.InnerFields = new List<CSVExportElementOptions>();
			foreach (CSVExportElementOptions item in this.InnerFields)
			{
				copy.InnerFields.Add(item.Clone());
			}

			return copy;

		}
	}

#if !__MonoCS__
	[XmlInclude(typeof(CSVExportEntryOptions))]
	[XmlInclude(typeof(CSVExportLanguageOptions))]
	[XmlInclude(typeof(CSVExportTermOptions))]
	[KnownType(typeof(CSVExportEntryOptions))]
	[KnownType(typeof(CSVExportLanguageOptions))]
	[KnownType(typeof(CSVExportTermOptions))]
#endif
	[Serializable]
	public abstract class CSVExportCompositeOptionsBase : CSVExportElementOptions
	{
		protected List<CSVExportElementOptions> children;

		public CSVExportCompositeOptionsBase() : base()
		{
			children = new List<CSVExportElementOptions>();
		}

		public CSVExportCompositeOptionsBase(bool exportField, string header) : base(exportField, header)
		{
			children = new List<CSVExportElementOptions>();
		}

		public List<CSVExportElementOptions> Children
		{
			get { return children; }
			set { children = value; }
		}
	}

	[Serializable]
	public class CSVExportEntryOptions : CSVExportCompositeOptionsBase
	{
		public CSVExportEntryOptions() : base()
		{
		}

		public CSVExportEntryOptions(bool exportField, string header) : base(exportField, header)
		{
		}

		public override string Title
		{
			get { return "Title.Entry"; }
		}

		public override string ShortTitle
		{
			get { return "Entry"; }
		}

		public override CSVExportElementOptions Clone(bool withChildren)
		{
			CSVExportEntryOptions copy = new CSVExportEntryOptions();

			copy.Export = this.Export;
			copy.ColumnHeader = this.ColumnHeader;

			copy.Children = new List<CSVExportElementOptions>();
			if (withChildren)
			{
				foreach (CSVExportElementOptions item in this.Children)
				{
					copy.Children.Add(item.Clone());
				}
			}

			return copy;

		}

		public static CSVExportEntryOptions GetDefaultOptions(Dictionary<string, int> languages, bool isQterm, bool tbIncludeImages)
		{
			CSVExportEntryOptions result = new CSVExportEntryOptions(true, "Entry");

			result.Children.Add(new CSVExportFieldOptions(true, "Entry_ID", "ID"));
			result.Children.Add(new CSVExportFieldOptions(true, "Entry_Subject", "Subject"));
			result.Children.Add(new CSVExportFieldOptions(true, "Entry_Domain", "Domain"));
			result.Children.Add(new CSVExportFieldOptions(true, "Entry_ClientID", "ClientID"));
			result.Children.Add(new CSVExportFieldOptions(true, "Entry_ProjectID", "ProjectID"));
			result.Children.Add(new CSVExportFieldOptions(true, "Entry_Created", "Created"));
			result.Children.Add(new CSVExportFieldOptions(true, "Entry_Creator", "Creator"));
			result.Children.Add(new CSVExportFieldOptions(true, "Entry_LastModified", "LastModified"));
			result.Children.Add(new CSVExportFieldOptions(true, "Entry_Modifier", "Modifier"));
			result.Children.Add(new CSVExportFieldOptions(true, "Entry_Note", "Note"));
			if ( !isQterm )
				result.Children.Add(new CSVExportFieldOptions(tbIncludeImages, "Entry_Image", "Image"));
			
			// In qTerm term bases, we output Image and ImageCaption together
			if ( isQterm )
			{
				result.Children.Add(new CSVExportFieldOptions(true, "Entry_Image", "Image"));
				result.Children.Add(new CSVExportFieldOptions(true, "Entry_ImageCaption", "ImageCaption"));
			}

			foreach (KeyValuePair<string, int> item in languages)
			{
				result.Children.Add(CSVExportLanguageOptions.GetDefaultOptions(result.ColumnHeader, item.Key, item.Value));
			}

			return result;
		}
		
		public static CSVExportEntryOptions GetSimpleDefaultOptions(bool isQterm = true, bool tbIncludeImages = false)
		{
			Dictionary<string, int> langs = new Dictionary<string, int>();
			langs.Add("", -1);

			return GetDefaultOptions(langs, isQterm, tbIncludeImages);
		}
	}

	[Serializable]
	public class CSVExportLanguageOptions : CSVExportCompositeOptionsBase
	{
		private string language;
		private string languageTitle;
		private string languageShortTitle;

		public CSVExportLanguageOptions() : base()
		{
		}

		public CSVExportLanguageOptions(bool exportField, string header, string language) : base(exportField, header)
		{
			this.Language = language;
		}

		public static CSVExportLanguageOptions GetDefaultOptions(string path, string language, int termCount)
		{
			CSVExportLanguageOptions result = new CSVExportLanguageOptions(true, path, language);

			result.Children.Add(new CSVExportFieldOptions(true, "[Language]_Def", "Definition"));

			if (termCount == -1)
			{
				result.Children.Add(CSVExportTermOptions.GetDefaultOptions(result.ColumnHeader, -1));
			}
			else
			{
				for (int i = 0; i < termCount; i++)
				{
					result.Children.Add(CSVExportTermOptions.GetDefaultOptions(result.ColumnHeader, i));
				}
			}

			return result;
		}

		public override string Title
		{
			get { return languageTitle; }
		}

		public override string ShortTitle
		{
			get { return languageShortTitle; }
		}

		public override CSVExportElementOptions Clone(bool withChildren)
		{
			CSVExportLanguageOptions copy = new CSVExportLanguageOptions();

			copy.Export = this.Export;
			copy.ColumnHeader = this.ColumnHeader;

			copy.Language = this.Language;

			copy.Children = new List<CSVExportElementOptions>();
			if (withChildren)
			{
				foreach (CSVExportElementOptions item in this.Children)
				{
					copy.Children.Add(item.Clone());
				}
			}

			return copy;
		}

		private void GenerateLanguageStrings()
		{
			if (language == "")
			{
				this.languageTitle = "Title.Language";
				this.languageShortTitle = "[Language]";
			}
			else
			{
				this.languageTitle = RentaZo.Languages.Language.GetLongName(language, "en");
				StringBuilder sb = new StringBuilder(languageTitle);
				sb.Replace("(", "");
				sb.Replace(")", "");
				sb.Replace(" ", "_");
				this.languageShortTitle = sb.ToString();
			}
		}


		public string Language
		{
			get { return language; }
			set
			{
				language = value;
				GenerateLanguageStrings();
			}
		}
	}

	[Serializable]
	public class CSVExportTermOptions : CSVExportCompositeOptionsBase
	{
		private int termIndex;

		public CSVExportTermOptions() : base()
		{
		}

		public CSVExportTermOptions(bool exportField, string header, int termIndex) : base(exportField, header)
		{
			this.termIndex = termIndex;
		}

		public static CSVExportTermOptions GetDefaultOptions(string path, int i)
		{
			SerializableDictionary<NamedString, string> caseMappings = new SerializableDictionary<NamedString, string>()
				{
					{new NamedString("Yes", TBCaseSense.Strict.ToString()), "CaseSense"},
					{new NamedString("No", TBCaseSense.Insensitive.ToString()), "CaseInsense"},
					{new NamedString("Permissive", TBCaseSense.Near.ToString()), "CasePermissive"},
				};

			SerializableDictionary<NamedString, string> forbiddenMappings = new SerializableDictionary<NamedString, string>()
				{
					{new NamedString("True", true.ToString()), "NonTerm"},
					{new NamedString("False", false.ToString()), ""},
				};

			SerializableDictionary<NamedString, string> prefixMappings = new SerializableDictionary<NamedString, string>()
				{
					{new NamedString("Yes", TBPartialMatch.Any.ToString()), "Prefix"},
					{new NamedString("50% minimum", TBPartialMatch.Half.ToString()), "HalfPrefix"},
					{new NamedString("No", TBPartialMatch.None.ToString()), "NoPrefix"},
					{new NamedString("Custom", TBPartialMatch.Custom.ToString()), "Custom"},
				};

			SerializableDictionary<NamedString, string> posMappings = new SerializableDictionary<NamedString, string>()
				{
					{new NamedString("<Not Set>", ""), ""},
					{new NamedString("<Not Set>", "------"), ""},
					{new NamedString("Noun", "Noun"), "Noun"},
					{new NamedString("Verb", "Verb"), "Verb"},
					{new NamedString("Adjective", "Adjective"), "Adj"},
					{new NamedString("Adverb", "Adverb"), "Adv"},
					{new NamedString("Other", "Other"), "PoSOther"},
				};

			SerializableDictionary<NamedString, string> genderMappings = new SerializableDictionary<NamedString, string>()
				{
					{new NamedString("<Not Set>", ""), ""},
					{new NamedString("<Not Set>", "------"), ""},
					{new NamedString("Masculine", "Masculine"), "Masc"},
					{new NamedString("Feminine", "Feminine"), "Fem"},
					{new NamedString("Neuter", "Neuter"), "Neu"},
				};

			SerializableDictionary<NamedString, string> numberMappings = new SerializableDictionary<NamedString, string>()
				{
					{new NamedString("<Not Set>", ""), ""},
					{new NamedString("<Not Set>", "------"), ""},
					{new NamedString("Singular", "Singular"), "Sg"},
					{new NamedString("Plural", "Plural"), "Pl"},
				};


			CSVExportTermOptions result = new CSVExportTermOptions(true, path + "_[Term]", i);
			result.Children.Add(new CSVExportFieldOptions(true, "[Language]", "WildText"));

			CSVExportMultiFieldOptions multiField = new CSVExportMultiFieldOptions(true, "Term_Info", "TermInfo");
			result.Children.Add(multiField);

			multiField.InnerFields.Add(new CSVExportValueSetFieldOptions(true, "Term_CaseSensitivity",
																			"CaseSense", caseMappings));
			multiField.InnerFields.Add(new CSVExportValueSetFieldOptions(true, "Term_GrammarGender",
																			"GrammarGender", genderMappings));
			multiField.InnerFields.Add(new CSVExportValueSetFieldOptions(true, "Term_GrammarNumber",
																			"GrammarNumber", numberMappings));
			multiField.InnerFields.Add(new CSVExportValueSetFieldOptions(true, "Term_GrammarPartOfSpeech",
																			"GrammarPartOfSpeech", posMappings));
			multiField.InnerFields.Add(new CSVExportValueSetFieldOptions(true, "Term_Forbidden",
																			"IsForbidden", forbiddenMappings));
			multiField.InnerFields.Add(new CSVExportValueSetFieldOptions(true, "Term_PrefixMatching",
																			"PartialMatch", prefixMappings));

			result.Children.Add(new CSVExportFieldOptions(true, "Term_Example", "Example"));

			return result;
		}

		public override string Title
		{
			get
			{
				if (termIndex == -1)
				{
					return "Term";
				}
				else
				{
					return "Term" + " #" + termIndex.ToString();
				}
			}
		}

		public override string ShortTitle
		{
			get
			{
				if (termIndex == -1)
				{
					return "[Term]";
				}
				else
				{
					return "Term" + termIndex.ToString();
				}
			}
		}

		public override CSVExportElementOptions Clone(bool withChildren)
		{
			CSVExportTermOptions copy = new CSVExportTermOptions();

			copy.Export = this.Export;
			copy.ColumnHeader = this.ColumnHeader;

			copy.TermIndex = this.TermIndex;

			copy.Children = new List<CSVExportElementOptions>();
			if (withChildren)
			{
				foreach (CSVExportElementOptions item in this.Children)
				{
					copy.Children.Add(item.Clone());
				}
			}

			return copy;
		}

		public int TermIndex
		{
			get { return termIndex; }
			set { termIndex = value; }
		}
	}

	#endregion

	#region Visitor

	public class CSVExportElementVisitor
	{
		private Stack<CSVExportElementOptions> depthPath = new Stack<CSVExportElementOptions>();

		public CSVExportElementVisitor(CSVExportElementOptions root)
		{
			depthPath.Push(root);
		}

		public CSVExportElementOptions CurrentNode
		{
			get
			{
				if (depthPath.Count == 0)
				{
					return null;
				}
				else
				{
					return depthPath.Peek();
				}
			}
		}

		/// <summary>
		/// Moves to the next current element, or returns false
		/// if there are no more elements
		/// </summary>
		public bool stepNext()
		{
			CSVExportElementOptions current = null;

			while (depthPath.Count > 0)
			{
				CSVExportCompositeOptionsBase container = depthPath.Peek() as CSVExportCompositeOptionsBase;

				if (container != null && container.Children.Count > 0)
				{
					for (int i = 0; i < container.Children.Count; i++)
					{
						if ((object)(i > 0 ? container.Children[i-1] : null) == (object)current)
						{
							depthPath.Push(container.Children[i]);
							return true;
						}
					}
				}

				current = depthPath.Pop();
			}

			// we ran out of children...
			return false;
		}

		public static CSVExportFieldOptions FindFieldExportOptions(CSVExportElementOptions root, string fieldName)
		{
			CSVExportElementVisitor visitor = new CSVExportElementVisitor(root);

			while (visitor.CurrentNode != null)
			{
				if (visitor.CurrentNode is CSVExportFieldOptions && ((CSVExportFieldOptions)visitor.CurrentNode).FieldName == fieldName )
				{
					return ((CSVExportFieldOptions)visitor.CurrentNode);
				}
				else if (visitor.CurrentNode is CSVExportMultiFieldOptions)
				{
					foreach (CSVExportElementOptions item in ((CSVExportMultiFieldOptions)visitor.CurrentNode).InnerFields)
					{
						if (item is CSVExportFieldOptions && ((CSVExportFieldOptions)item).FieldName == fieldName)
						{
							return (CSVExportFieldOptions)item;
						}
					}
				}

				visitor.stepNext();
			}

			return null;
		}
	}

	#endregion

	/// <summary>
	/// Contains data for exporting one or more TBs to CSV.
	/// </summary>
	[Serializable]
	public partial class CSVExportConfiguration
	{
		public string File;
		[XmlIgnore]
		public Encoding Encoding;
		public bool Multiline;
		public bool Zipped;
		public RentaZo.Termbase.Common.TBFilterInfo Filter;
		public CSVExportEntryOptions EntryOptions;

		public string FileNameInZip = null;

		/// <summary>
		/// The list of languages to export. If null, export all languages.
		/// </summary>
		public string[] Languages = null;

		public int CodePage
		{
			get { return Encoding.CodePage; }
			set { Encoding = System.Text.Encoding.GetEncoding(value); }
		}

		public char Delimiter = ',';
		public bool WriteHeader = true;

		public CSVExportConfiguration()
		{
		}

		/// <summary>
		/// Gets or sets whether the exporter exports explicit wildcard markers
		/// or simply the pure text of a term.
		/// Equivalent role to CSVImportConfiguration.ImportExplicitWildcards, but of course reversed.
		/// </summary>
		[XmlIgnore]
		public bool ExportWildcards
		{
			get
			{
				CSVExportFieldOptions options = CSVExportElementVisitor.FindFieldExportOptions(EntryOptions, "Text");
				return options == null;
			}
			set
			{
				CSVExportFieldOptions options = CSVExportElementVisitor.FindFieldExportOptions(EntryOptions, value ? "Text" : "WildText");

				if (options != null)
				{
					options.FieldName = value ? "WildText" : "Text";
				}

				CSVExportValueSetFieldOptions prefixing = CSVExportElementVisitor.FindFieldExportOptions(EntryOptions, "PartialMatch") as CSVExportValueSetFieldOptions;
				if (prefixing != null)
				{
					foreach (NamedString key in prefixing.ValueMappings.Keys)
					{
						if (key.Value == TBPartialMatch.Custom.ToString())
						{
							prefixing.ValueMappings[key] = value ? "Custom" : "";
							break;
						}
					}
				}
			}
		}

		public CSVExportConfiguration Clone(string file, string fileNameInZip)
		{
			CSVExportConfiguration result = new CSVExportConfiguration();

			result.File = file;
			result.FileNameInZip = fileNameInZip;
			result.Encoding = this.Encoding;
			result.CodePage = this.CodePage;
			result.Delimiter = this.Delimiter;
			result.WriteHeader = this.WriteHeader;
			result.Multiline = this.Multiline;
			result.Zipped = this.Zipped;
			result.Filter = this.Filter;
			result.EntryOptions = this.EntryOptions;
			result.Languages = this.Languages;
			result.ExportWildcards = this.ExportWildcards;
			
			return result;
		}

		public static void Save(CSVExportConfiguration config, string path)
		{
			using (System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write))
			{
				System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(CSVExportConfiguration));
				serializer.Serialize(stream, config);
			}
		}

		public static void Load(ref CSVExportConfiguration config, string path)
		{
			using (System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			{
				System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(CSVExportConfiguration));
				config = (CSVExportConfiguration)serializer.Deserialize(stream);
			}
		}
	}
}
