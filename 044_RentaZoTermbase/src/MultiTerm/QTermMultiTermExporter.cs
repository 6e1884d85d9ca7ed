/*
 * Exports a termbase as a zip file holding a structure definition (.xdt), an entry data file
 * (.xml), a localization file (.xdl) and any media files, in the formats MultiTerm reads. Export
 * runs the steps in a fixed order: init sets the file paths, createXDT converts the termbase meta
 * definitions into metaDefMap and mtLangMap, createXML and its writer methods use those maps to
 * emit each entry, and zipFiles packs everything. Image metas are written to a media folder while
 * entries are written, and that folder is zipped last. The config's field mapping decides which
 * fields appear and under which names.
 */
namespace RentaZo.Termbase.MultiTerm
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Resources;
	using System.Text;
	using System.Xml;
	using System.Xml.Linq;
	using ICSharpCode.SharpZipLib.Zip;
	using Bridarix.Utils;
	using RentaZo.Common.Job;
	using RentaZo.Languages;
	using RentaZo.Termbase.Common;
	using RentaZo.Termbase.Common.Server;
	using RentaZo.Termbase.Common.Server.MultiTermExport;

	/// <summary>
	/// Abstract job base for the export. The job's Result is always a MultiTermExportResult, which
	/// collects warnings raised during the run. The instance keeps per-run state in fields, so
	/// Export calls on one instance should not overlap.
	/// </summary>
	public abstract class QTermMultiTermExporter<TGuiContext> : global::RentaZo.Common.Job.JobBaseWithExecutionContext<TGuiContext> where TGuiContext : global::RentaZo.Common.Job.IGuiContext
	{
		/// <summary>
		/// Label field name used in the .xdl when the field mapping gives the Forbidden field no
		/// target name.
		/// </summary>
		private const string DefaultForbiddenFieldName = "Status";

		/// <summary>
		/// Picklist value for forbidden terms when the mapping's ForbiddenTrueValue is null or
		/// empty; toMTMetaDef and writeTerm both use it, so the declared picklist and the written
		/// values agree.
		/// </summary>
		private const string DefaultForbiddenTrueValue = "Forbidden";

		private const string DefaultForbiddenFalseValue = "None";

		/// <summary>
		/// Export options: selected languages, field mapping and renames, filter, output language,
		/// and the OmitRentazoMeta and UnderscorizePicklistValues switches.
		/// </summary>
		protected global::RentaZo.Termbase.MultiTerm.QTermMultiTermExportConfig config;

		/// <summary>
		/// Built by createXDT. It maps each exported termbase meta (name, scope and smallest index
		/// in its group) to its source definition and its converted MultiTerm definition. writeMeta
		/// and isMultiple read it.
		/// </summary>
		protected global::System.Collections.Generic.Dictionary<global::RentaZo.Termbase.MultiTerm.TBMetaDefinitionKey, global::RentaZo.Termbase.MultiTerm.TBMetaDefExportDescriptor> metaDefMap;

		/// <summary>
		/// MultiTerm field definitions in creation order, with names made unique ignoring case by
		/// addToMTDefListWithConflictResolution.
		/// </summary>
		protected global::System.Collections.Generic.List<global::RentaZo.Termbase.MultiTerm.MTMetaDef> mtMetaDefList;

		/// <summary>
		/// Keyed by termbase language code, holding only exported languages that have a MultiTerm
		/// code. writeEntry drops any language missing from it.
		/// </summary>
		protected global::System.Collections.Generic.Dictionary<string, global::RentaZo.Termbase.MultiTerm.MTLang> mtLangMap;

		protected global::RentaZo.Termbase.Common.ITermBase termBase;

		protected global::RentaZo.Termbase.Common.ITBExportHandler exportHandler;

		/// <summary>
		/// Case-sense enum to MultiTerm text. The values become the picklist items in toMTMetaDef,
		/// and exportMeta uses the same lookup for term values, so the two always match.
		/// </summary>
		protected static global::System.Collections.Generic.Dictionary<global::RentaZo.Termbase.Common.TBCaseSense, string> caseSenseValueMap = new Dictionary<TBCaseSense, string>
		{
			{ TBCaseSense.Insensitive, "Insensitive" },
			{ TBCaseSense.Near, "Near" },
			{ TBCaseSense.Strict, "Strict" }
		};

		/// <summary>
		/// Partial-match enum to MultiTerm text. It is used both for the picklist definition and
		/// for written values. Exact maps to "None" and HalfPrefix to "Half".
		/// </summary>
		protected static global::System.Collections.Generic.Dictionary<global::RentaZo.Termbase.Common.TBPartialMatch, string> partialMatchValueMap = new Dictionary<TBPartialMatch, string>
		{
			{ TBPartialMatch.Any, "Any" },
			{ TBPartialMatch.Custom, "Custom" },
			{ TBPartialMatch.HalfPrefix, "Half" },
			{ TBPartialMatch.Exact, "None" }
		};

		/// <summary>
		/// Decides per entry ID whether an entry passes the database-property criterion; createXML
		/// skips entries for which it returns false.
		/// </summary>
		protected global::RentaZo.Termbase.Common.IDbPropCriterionEvaluator dbPropCriterionEvaluator;

		/// <summary>
		/// Text written as the Type of each TerminologyFields node. Both Number sources, integer
		/// and floating point, map through MTMetaValueType.Number.
		/// </summary>
		protected static global::System.Collections.Generic.Dictionary<global::RentaZo.Termbase.MultiTerm.MTMetaValueType, string> mtMetaValueTypeMap = new Dictionary<MTMetaValueType, string>
		{
			{ MTMetaValueType.Boolean, "Boolean" },
			{ MTMetaValueType.Date, "Date" },
			{ MTMetaValueType.Multimedia, "Multimedia File" },
			{ MTMetaValueType.Number, "Number" },
			{ MTMetaValueType.Picklist, "Picklist" },
			{ MTMetaValueType.Text, "Text" }
		};

		/// <summary>
		/// XML-Data datatypes namespace; addNodeToTBStructure and addNodeToTerminologyFields put
		/// its "dt" attribute on each child element.
		/// </summary>
		protected static global::System.Xml.Linq.XNamespace dt_ns = "urn:schemas-microsoft-com:datatypes";

		protected string logSource;

		protected string tmpFolder;

		protected string outputZipPath;

		protected global::System.Reflection.Assembly resourceAssembly;

		protected global::System.Resources.ResourceManager mtStringsResMan;

		protected string xdtFilePath;

		protected string xmlFilePath;

		protected string xdlFilePath;

		protected string mediaDirPath;

		protected string mediaFolderName;

		protected string[] rentazoSpecificMetas;

		/// <summary>
		/// Only stores the config and sets up the result object; the paths and maps are filled
		/// later by Export.
		/// </summary>
		public QTermMultiTermExporter(global::RentaZo.Termbase.MultiTerm.QTermMultiTermExportConfig config)
		{
			logSource = "QTermMultiTermExporter";
			// Product-specific field names. When OmitRentazoMeta is set, they are left out of the
			// structure and the term writer skips them.
			rentazoSpecificMetas = new string[] { "CaseSense", "Forbidden", "PartialTreshold", "GrammarGender", "GrammarNumber", "GrammarPartOfSpeech" };
			this.config = config;
			// Result is typed by the base class. The MultitermExportResult property below casts it
			// back, which works because it is set here.
			Result = new MultiTermExportResult();
		}

		public global::RentaZo.Termbase.Common.Server.MultiTermExport.MultiTermExportResult MultitermExportResult
		{
			get { return (MultiTermExportResult)Result; }
		}

		/// <summary>
		/// Stores the collaborators in fields and then runs the steps. createXML needs metaDefMap
		/// and mtLangMap from createXDT, and zipFiles needs the media files that createXML writes,
		/// so the order cannot change.
		/// </summary>
		public void Export(global::RentaZo.Termbase.Common.ITBExportHandler exportHandler, global::RentaZo.Termbase.Common.IDbPropCriterionEvaluator dbPropCriterionEvaluator, global::RentaZo.Termbase.Common.ITermBase termBase, string tmpFolder, string outputZipPath)
		{
			this.exportHandler = exportHandler;
			this.dbPropCriterionEvaluator = dbPropCriterionEvaluator;
			this.termBase = termBase;
			this.tmpFolder = tmpFolder;
			this.outputZipPath = outputZipPath;
			// Paths depend on exportHandler.Info.Name and tmpFolder, so init must follow the
			// assignments above.
			init();
			createXDT();
			createXML();
			createXDL();
			zipFiles();
		}

		/// <summary>
		/// All three output files and the media folder sit directly in tmpFolder. For example, a
		/// termbase named "X" gives X.xdt, X.xml, X.xdl and media_X.
		/// </summary>
		private void init()
		{
			// Loads the resource assembly by name. Its ResourceManager supplies the localized
			// labels that createXDL writes.
			resourceAssembly = Assembly.Load("RentaZo.Resources");
			mtStringsResMan = new ResourceManager("RentaZo.Resources.ManualDialogTexts", resourceAssembly);
			xdtFilePath = Path.Combine(tmpFolder, exportHandler.Info.Name + ".xdt");
			xmlFilePath = Path.Combine(tmpFolder, exportHandler.Info.Name + ".xml");
			xdlFilePath = Path.Combine(tmpFolder, exportHandler.Info.Name + ".xdl");
			mediaFolderName = "media_" + exportHandler.Info.Name;
			mediaDirPath = Path.Combine(tmpFolder, mediaFolderName);
		}

		/// <summary>
		/// Fills the embedded .xdt template with field definitions, the entry, language and term
		/// tree, the languages and the field renames, then saves it. It also builds metaDefMap,
		/// mtMetaDefList and mtLangMap, which later steps need.
		/// </summary>
		private void createXDT()
		{
			XDocument xdt;
			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Termbase.MultiTerm.MultiTerm.qTerm.xdt"))
			using (XmlReader reader = XmlReader.Create(stream))
			{
				xdt = XDocument.Load(reader);
			}

			metaDefMap = new Dictionary<TBMetaDefinitionKey, TBMetaDefExportDescriptor>();
			mtMetaDefList = new List<MTMetaDef>();
			// These audit fields are not exported as fields. The creator and modifier data reach
			// the output as transacGrp elements in writeEntry and writeTerm instead.
			List<string> notExportedMetas = new List<string> { "Creator", "CreateTime", "Modifier", "LastModified" };

			// Each definition keeps its original position. Integer-vector definitions, unscoped
			// definitions and audit fields are dropped. The rest are grouped by their converted
			// MTMetaDef, so definitions that convert to equal MultiTerm definitions share one
			// MultiTerm field.
			var groupedDefs = termBase.MetaDefinitions.Definitions
				.Select((d, i) => new { Definition = d, Idx = i })
				.Where(defWithIdx => defWithIdx.Definition.GetType() != typeof(TBIntegerVectorMetaDefinition))
				.Where(defWithIdx => defWithIdx.Definition.Scope != TBMetaScope.None)
				.Where(defWithIdx => !notExportedMetas.Contains(defWithIdx.Definition.Name))
				.GroupBy(defWithIdx => toMTMetaDef(defWithIdx.Definition, config))
				.ToList();

			foreach (var group in groupedDefs)
			{
				// Each group gets one MultiTerm definition, renamed if its name clashes. Every
				// member of the group points at that same instance.
				MTMetaDef mtMetaDef = addToMTDefListWithConflictResolution(group.Key, mtMetaDefList);
				foreach (var defWithIdx in group)
				{
					// All members of a group in the same scope share the smallest index. For
					// example, members at positions 3 and 7 in Term scope both get 3, which fixes
					// where their shared node sits in the tree below.
					int minIdxInScope = group
						.Where(m => m.Definition.Scope == defWithIdx.Definition.Scope)
						.Min(m => m.Idx);
					metaDefMap.Add(
						new TBMetaDefinitionKey(defWithIdx.Definition.Name, defWithIdx.Definition.Scope, minIdxInScope),
						new TBMetaDefExportDescriptor(defWithIdx.Definition, mtMetaDef));
				}
			}

			// One field definition per MultiTerm definition, in creation order. With
			// OmitRentazoMeta, the product-specific names are left out.
			XElement terminologyFields = xdt.Element("Output").Element("Object").Element("TerminologyFields");
			foreach (MTMetaDef mtMetaDef in mtMetaDefList)
			{
				if (!config.OmitRentazoMeta || !rentazoSpecificMetas.Contains(mtMetaDef.Name))
				{
					addNodeToTerminologyFields(terminologyFields, mtMetaDef, config);
				}
			}

			// Case-insensitive so that one level never gets two nodes whose names differ only in
			// case. It is cleared before each level.
			HashSet<string> addedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

			// The template nests Entry, Language and Term nodes, each being the first "Node" child
			// of the one above. Metas are added in the order of their first position in the source
			// definitions.
			XElement entryNode = xdt.Element("Output").Element("Object").Element("Tree").Element("Node");
			foreach (TBMetaDefinitionKey key in metaDefMap.Keys.Where(k => k.Scope == TBMetaScope.Entry).OrderBy(k => k.MinIdxInScope))
			{
				if (!config.OmitRentazoMeta || !rentazoSpecificMetas.Contains(key.MetaName))
				{
					TBMetaDefExportDescriptor descriptor = metaDefMap[key];
					if (!addedNames.Contains(descriptor.MtMetaDef.Name))
					{
						addNodeToTBStructure(entryNode, descriptor.TbMetaDefinition, descriptor.MtMetaDef, isMultiple(key));
						addedNames.Add(descriptor.MtMetaDef.Name);
					}
				}
			}

			addedNames.Clear();
			// Same pass for language-level metas, under the template's language node.
			XElement languageNode = entryNode.Element("Node");
			foreach (TBMetaDefinitionKey key in metaDefMap.Keys.Where(k => k.Scope == TBMetaScope.Language).OrderBy(k => k.MinIdxInScope))
			{
				if (!config.OmitRentazoMeta || !rentazoSpecificMetas.Contains(key.MetaName))
				{
					TBMetaDefExportDescriptor descriptor = metaDefMap[key];
					if (!addedNames.Contains(descriptor.MtMetaDef.Name))
					{
						addNodeToTBStructure(languageNode, descriptor.TbMetaDefinition, descriptor.MtMetaDef, isMultiple(key));
						addedNames.Add(descriptor.MtMetaDef.Name);
					}
				}
			}

			addedNames.Clear();
			// Same pass for term-level metas, under the template's term node.
			XElement termNode = languageNode.Element("Node");
			foreach (TBMetaDefinitionKey key in metaDefMap.Keys.Where(k => k.Scope == TBMetaScope.Term).OrderBy(k => k.MinIdxInScope))
			{
				if (!config.OmitRentazoMeta || !rentazoSpecificMetas.Contains(key.MetaName))
				{
					TBMetaDefExportDescriptor descriptor = metaDefMap[key];
					if (!addedNames.Contains(descriptor.MtMetaDef.Name))
					{
						addNodeToTBStructure(termNode, descriptor.TbMetaDefinition, descriptor.MtMetaDef, isMultiple(key));
						addedNames.Add(descriptor.MtMetaDef.Name);
					}
				}
			}

			// Languages of the termbase that the config selects, in termbase order. The query is
			// enumerated again by each use below.
			IEnumerable<string> exportedLanguages = termBase.Info.Languages.Cast<string>()
				.Where(lang => config.Languages.Contains(lang));

			// Selected languages with no MultiTerm code only produce a warning, logged and added
			// to the result's event list. They are left out of mtLangMap, so their data is not
			// exported.
			foreach (string lang in exportedLanguages.Where(lang => LanguageData.MultiTermLanguageForExport(lang) == null))
			{
				Log.WriteWarning(string.Format("Language '{0}' doesn't have a MultiTerm language code.", lang), logSource, null);
				MultitermExportResult.EventList.Add(new LanguageProblemTBExportEvent(TBExportEventType.CannotMapLanguageWarning, lang));
			}

			// The MultiTerm language string is split at the first ';' into a code and a long name.
			// For example, "ab;Name" gives Code "ab" and LongName "Name".
			mtLangMap = exportedLanguages
				.Select(lang => new { Lang = lang, Language = LanguageData.MultiTermLanguageForExport(lang) })
				.Where(a => a.Language != null && config.Languages.Contains(a.Lang))
				.Select(a => new
				{
					RentaZoCode = a.Lang,
					MTCode = a.Language.Substring(0, a.Language.IndexOf(';')),
					MTLongName = a.Language.Substring(a.Language.IndexOf(';') + 1)
				})
				.ToDictionary(i => i.RentaZoCode, i => new MTLang(i.MTCode, i.MTLongName));

			// Each language adds a locale, text and IsTargetOnly triple, in mtLangMap order.
			XElement languagesElement = xdt.Element("Output").Element("Object").Element("Languages");
			foreach (MTLang mtLang in mtLangMap.Values)
			{
				languagesElement.Add(new XElement("ItemLocale", mtLang.Code));
				languagesElement.Add(new XElement("ItemText", mtLang.LongName));
				languagesElement.Add(new XElement("IsTargetOnly", "false"));
			}

			// The template must hold exactly one such AttributeType each for languages and
			// locales, or Single throws. Their values become the long names or codes joined by
			// '|'.
			xdt.Descendants("AttributeType")
				.Single(xe => xe.Attribute("name").Value == "type" && xe.Attribute("type").Value == "languages")
				.Add(new XAttribute("values", string.Join("|", mtLangMap.Values.Select(l => l.LongName).ToArray())));
			xdt.Descendants("AttributeType")
				.Single(xe => xe.Attribute("name").Value == "lang" && xe.Attribute("type").Value == "locales")
				.Add(new XAttribute("values", string.Join("|", mtLangMap.Values.Select(l => l.Code).ToArray())));

			// Mappings that rename a field change the matching "type" AttributeType in the
			// template, so the template's built-in field names follow the config. Audit fields are
			// skipped.
			IEnumerable<MappedExportField> renamedFields = config.FieldMapping.MappedFields
				.SelectMany(m => m.Value)
				.Where(m => m.FieldName != m.MappedFieldName);
			foreach (MappedExportField mapping in renamedFields)
			{
				if (!notExportedMetas.Contains(mapping.FieldName))
				{
					XElement attributeType = xdt.Descendants("AttributeType")
						.FirstOrDefault(xe => xe.Attribute("name").Value == "type" && xe.Attribute("values").Value == mapping.FieldName);
					if (attributeType != null)
					{
						attributeType.Attribute("values").Value = mapping.MappedFieldName;
					}
				}
			}

			// Written as UTF-8 through XmlTextWriter to the path set in init.
			using (XmlTextWriter writer = new XmlTextWriter(xdtFilePath, Encoding.UTF8))
			{
				xdt.Save(writer);
			}
		}

		/// <summary>
		/// A field may repeat on its node when it is a value set, or when more than one source
		/// definition in that scope maps to the same MultiTerm name.
		/// </summary>
		private bool isMultiple(global::RentaZo.Termbase.MultiTerm.TBMetaDefinitionKey metaDefKey)
		{
			TBMetaDefExportDescriptor desc = metaDefMap[metaDefKey];
			if (desc.TbMetaDefinition.GetType() == typeof(TBValueSetMetaDefinition))
			{
				return true;
			}
			return metaDefMap.Values.Count(d => d.MtMetaDef.Name == desc.MtMetaDef.Name && d.TbMetaDefinition.Scope == metaDefKey.Scope) > 1;
		}

		/// <summary>
		/// On a case-insensitive name clash, appends "_1", "_2" and so on until the name is free.
		/// For example, with "Note" and "Note_1" taken, a new "note" becomes "note_2". It renames
		/// the passed definition in place and adds it to the list.
		/// </summary>
		private static global::RentaZo.Termbase.MultiTerm.MTMetaDef addToMTDefListWithConflictResolution(global::RentaZo.Termbase.MultiTerm.MTMetaDef mtMetaDef, global::System.Collections.Generic.List<global::RentaZo.Termbase.MultiTerm.MTMetaDef> mtMetaDefList)
		{
			if (mtMetaDefList.Any(m => string.Compare(m.Name, mtMetaDef.Name, StringComparison.OrdinalIgnoreCase) == 0))
			{
				string resolvedMTMetaName;
				int counter = 1;
				do
				{
					resolvedMTMetaName = string.Format("{0}_{1}", mtMetaDef.Name, counter++);
				}
				while (mtMetaDefList.Any(m => string.Compare(m.Name, resolvedMTMetaName, StringComparison.OrdinalIgnoreCase) == 0));
				mtMetaDef.Name = resolvedMTMetaName;
			}
			mtMetaDefList.Add(mtMetaDef);
			return mtMetaDef;
		}

		/// <summary>
		/// Appends one tree node. Mandatory and Readonly come from the source definition, Multiply
		/// from isMultiple, and the text is the MultiTerm field name.
		/// </summary>
		private static void addNodeToTBStructure(global::System.Xml.Linq.XElement rootNode, global::RentaZo.Termbase.Common.TBMetaDefinition qTermMetaDef, global::RentaZo.Termbase.MultiTerm.MTMetaDef mtMetaDef, bool isMultiple)
		{
			rootNode.Add(new XElement("Node",
				new XAttribute("ID", "0"),
				new XElement("TextChild", mtMetaDef.Name, new XAttribute(dt_ns + "dt", "string")),
				new XElement("NodeType", "1", new XAttribute(dt_ns + "dt", "i4")),
				new XElement("Mandatory", qTermMetaDef.Required ? "1" : "0", new XAttribute(dt_ns + "dt", "boolean")),
				new XElement("Multiply", isMultiple ? "1" : "0", new XAttribute(dt_ns + "dt", "boolean")),
				new XElement("Readonly", qTermMetaDef.ReadOnly ? "1" : "0", new XAttribute(dt_ns + "dt", "boolean")),
				new XElement("labels", new XAttribute(dt_ns + "dt", "string")),
				new XElement("description", qTermMetaDef.Description, new XAttribute(dt_ns + "dt", "string"))));
		}

		/// <summary>
		/// Picklist values are written in the order of mtMetaDef.Values. They are underscorized
		/// under the same switch that writeMeta uses, so the written data matches the declared
		/// list.
		/// </summary>
		private static void addNodeToTerminologyFields(global::System.Xml.Linq.XElement root, global::RentaZo.Termbase.MultiTerm.MTMetaDef mtMetaDef, global::RentaZo.Termbase.MultiTerm.QTermMultiTermExportConfig config)
		{
			XElement node = new XElement("Node",
				new XAttribute("ID", "0"),
				new XElement("TextChild", mtMetaDef.Name, new XAttribute(dt_ns + "dt", "string")),
				new XElement("Structure",
					new XElement("Type", mtMetaValueTypeMap[mtMetaDef.ValueType]),
					new XElement("History", "F")));
			if (mtMetaDef.ValueType == MTMetaValueType.Picklist)
			{
				XElement structure = node.Element("Structure");
				foreach (string value in mtMetaDef.Values)
				{
					structure.Add(new XElement("PicklistValue", config.UnderscorizePicklistValues ? underscorizePicklistValue(value) : value));
				}
			}
			root.Add(node);
		}

		/// <summary>
		/// Replaces only spaces. For example, "not used" becomes "not_used".
		/// </summary>
		private static string underscorizePicklistValue(string val)
		{
			return val.Replace(' ', '_');
		}

		/// <summary>
		/// Converts one termbase definition to a MultiTerm one. A renaming mapping for the same
		/// scope and name supplies the name. Without one, a trailing "_digits" suffix is trimmed,
		/// so definitions that differ only by that suffix can end up in one group.
		/// </summary>
		private static global::RentaZo.Termbase.MultiTerm.MTMetaDef toMTMetaDef(global::RentaZo.Termbase.Common.TBMetaDefinition metaDef, global::RentaZo.Termbase.MultiTerm.QTermMultiTermExportConfig config)
		{
			MappedExportField mapping = config.FieldMapping.MappedFields[metaDef.Scope]
				.FirstOrDefault(m => m.FieldName != m.MappedFieldName && m.FieldName == metaDef.Name);
			MTMetaDef mtMetaDef = new MTMetaDef
			{
				Name = mapping != null ? mapping.MappedFieldName : trimMetaName(metaDef.Name),
				Values = null
			};
			Type metaDefType = metaDef.GetType();
			// Forbidden is checked by name before the type checks, so it always becomes a two-item
			// picklist holding the configured or default true and false strings.
			if (metaDef.Name == "Forbidden")
			{
				mtMetaDef.ValueType = MTMetaValueType.Picklist;
				mtMetaDef.Values = new List<string>
				{
					string.IsNullOrEmpty(config.FieldMapping.ForbiddenTrueValue) ? DefaultForbiddenTrueValue : config.FieldMapping.ForbiddenTrueValue,
					string.IsNullOrEmpty(config.FieldMapping.ForbiddenFalseValue) ? DefaultForbiddenFalseValue : config.FieldMapping.ForbiddenFalseValue
				};
			}
			else if (metaDefType == typeof(TBBooleanMetaDefinition))
			{
				mtMetaDef.ValueType = MTMetaValueType.Boolean;
			}
			else if (metaDefType == typeof(TBIntegerMetaDefinition))
			{
				mtMetaDef.ValueType = MTMetaValueType.Number;
			}
			else if (metaDefType == typeof(TBFloatingPointMetaDefinition))
			{
				mtMetaDef.ValueType = MTMetaValueType.Number;
			}
			else if (metaDefType == typeof(TBStringMetaDefinition))
			{
				mtMetaDef.ValueType = MTMetaValueType.Text;
			}
			else if (metaDefType == typeof(TBDateTimeMetaDefinition))
			{
				mtMetaDef.ValueType = MTMetaValueType.Date;
			}
			else if (metaDefType == typeof(TBImageMetaDefinition))
			{
				mtMetaDef.ValueType = MTMetaValueType.Multimedia;
			}
			else if (metaDefType == typeof(TBCaseSenseMetaDefinition))
			{
				mtMetaDef.ValueType = MTMetaValueType.Picklist;
				mtMetaDef.Values = caseSenseValueMap.Values.ToList();
			}
			else if (metaDefType == typeof(TBPartialMatchMetaDefinition))
			{
				mtMetaDef.ValueType = MTMetaValueType.Picklist;
				mtMetaDef.Values = partialMatchValueMap.Values.ToList();
			}
			else if (metaDefType == typeof(TBValueSetMetaDefinition))
			{
				mtMetaDef.ValueType = MTMetaValueType.Picklist;
				// Copies the allowed values into a new list, so renaming or underscorizing leaves
				// the source definition untouched.
				mtMetaDef.Values = ((TBValueSetMetaDefinition)metaDef).AllowedValues.Select(s => s).ToList();
			}
			else
			{
				// Unreachable from createXDT, which filters these out. The distinct exception
				// marks an integer-vector definition passed in from elsewhere.
				if (metaDefType == typeof(TBIntegerVectorMetaDefinition))
				{
					throw new NotSupportedException("Int vector metas are not MT exported.");
				}
				throw new ArgumentException("Unknown meta type.");
			}
			return mtMetaDef;
		}

		/// <summary>
		/// Strips a "_" followed by one or more digits at the end. "Field_12" becomes "Field",
		/// while "Field_", "Field" and "123" stay as they are because no underscore precedes the
		/// digits.
		/// </summary>
		private static string trimMetaName(string metaName)
		{
			int idx = metaName.Length - 1;
			while (idx >= 0 && char.IsDigit(metaName[idx]))
			{
				idx--;
			}
			if (idx >= 0 && metaName[idx] == '_' && idx != metaName.Length - 1)
			{
				return metaName.Substring(0, idx);
			}
			return metaName;
		}

		/// <summary>
		/// Writes the mtf root and one conceptGrp per qualifying entry. If the job is cancelled, it
		/// stops early and the using block closes the writer.
		/// </summary>
		private void createXML()
		{
			using (XmlWriter xmlWriter = XmlWriter.Create(xmlFilePath))
			{
				xmlWriter.WriteStartElement("mtf");
				// With a filter configured, the handler is re-filtered and sorted by internal
				// order before ItemCount and GetItem are read.
				if (config.FilterInfo != null)
				{
					exportHandler.ChangeFilterSort(TBSortDimension.Internal, TBSortOrder.Ascending, new TBFilter { CustomCriterion = config.FilterInfo.Criterion });
				}
				for (int i = 0; i < exportHandler.ItemCount; i++)
				{
					if (JobInfo.IsCancelled)
					{
						return;
					}
					ItemDescriptor item = exportHandler.GetItem(i);
					// An entry qualifies only if it exists and has a selected language, and the
					// database-property evaluator accepts its ID.
					bool hasExportedLanguage = item.Entry != null
						&& item.Entry.Languages.WhereLanguage(l => config.Languages.Contains(l.Key)).Any();
					if (hasExportedLanguage && dbPropCriterionEvaluator.IsTrue(item.Entry.ID))
					{
						writeEntry(item, xmlWriter);
					}
				}
				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes the concept ID, a fixed entry class, the entry-level creation and modification
		/// records, the built-in and custom entry metas, and then one languageGrp per exported
		/// language.
		/// </summary>
		private void writeEntry(global::RentaZo.Termbase.Common.ItemDescriptor itemDesc, global::System.Xml.XmlWriter xmlWriter)
		{
			TBEntry entry = itemDesc.Entry;
			xmlWriter.WriteStartElement("conceptGrp");
			xmlWriter.WriteElementString("concept", entry.ID.ToString());
			xmlWriter.WriteStartElement("system");
			xmlWriter.WriteAttributeString("type", "entryClass");
			xmlWriter.WriteString("Unspecified");
			xmlWriter.WriteEndElement();
			// The history is folded per term here and used by writeTerm for term-level transaction
			// groups.
			TransacInfoCollections transacInfos = getTransacInfos(itemDesc.History);
			writeCreation(xmlWriter, entry.Creator, entry.Created);
			writeModification(xmlWriter, entry.Modifier, entry.LastModified);
			// Each built-in entry field is written only when it has a value and the field mapping
			// lists it for Entry scope.
			if (!string.IsNullOrEmpty(entry.ClientID) && shouldExportMeta("Client", TBMetaScope.Entry))
			{
				writeMeta(xmlWriter, new TBMetaInfo("Client", TBMetaScope.Entry, new TBStringValue(entry.ClientID)));
			}
			if (!string.IsNullOrEmpty(entry.Domain) && shouldExportMeta("Domain", TBMetaScope.Entry))
			{
				writeMeta(xmlWriter, new TBMetaInfo("Domain", TBMetaScope.Entry, new TBStringValue(entry.Domain)));
			}
			if (entry.Image != null && shouldExportMeta("Image", TBMetaScope.Entry))
			{
				writeMeta(xmlWriter, new TBMetaInfo("Image", TBMetaScope.Entry, new TBImageValue(entry.Image)));
			}
			if (!string.IsNullOrEmpty(entry.ImageCaption) && shouldExportMeta("ImageCaption", TBMetaScope.Entry))
			{
				writeMeta(xmlWriter, new TBMetaInfo("ImageCaption", TBMetaScope.Entry, new TBStringValue(entry.ImageCaption)));
			}
			if (!string.IsNullOrEmpty(entry.Note) && shouldExportMeta("Note", TBMetaScope.Entry))
			{
				writeMeta(xmlWriter, new TBMetaInfo("Note", TBMetaScope.Entry, new TBStringValue(entry.Note)));
			}
			if (!string.IsNullOrEmpty(entry.ProjectID) && shouldExportMeta("Project", TBMetaScope.Entry))
			{
				writeMeta(xmlWriter, new TBMetaInfo("Project", TBMetaScope.Entry, new TBStringValue(entry.ProjectID)));
			}
			if (!string.IsNullOrEmpty(entry.Subject) && shouldExportMeta("Subject", TBMetaScope.Entry))
			{
				writeMeta(xmlWriter, new TBMetaInfo("Subject", TBMetaScope.Entry, new TBStringValue(entry.Subject)));
			}
			foreach (TBMetaInfo meta in entry.CustomMetas.MetaInfos)
			{
				if (shouldExportMeta(meta.Name, TBMetaScope.Entry))
				{
					writeMeta(xmlWriter, meta);
				}
			}
			// A null or empty language list in the config lets every language through. The
			// mtLangMap check below still drops languages without a MultiTerm code.
			IEnumerable<TBItem> languages = entry.Languages
				.WhereLanguage(l => config.Languages == null || config.Languages.Length == 0 || config.Languages.Contains(l.Key))
				.Select(l => l.Value);
			foreach (TBItem lang in languages)
			{
				if (mtLangMap.ContainsKey(lang.Language))
				{
					writeLang(xmlWriter, lang, transacInfos);
				}
			}
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Folds the entry history into per-term creation and latest-modification data. A null
		/// history gives an empty collection.
		/// </summary>
		private global::RentaZo.Termbase.MultiTerm.TransacInfoCollections getTransacInfos(global::RentaZo.Termbase.Common.TBEntryAtomicModificationEx[] modifications)
		{
			TransacInfoCollections transacInfos = new TransacInfoCollections();
			if (modifications != null)
			{
				foreach (TBEntryAtomicModificationEx modification in modifications)
				{
					// Every create record that targets a term overwrites Created and Creator.
					// So the last matching record in array order wins.
					if (modification.Action == TBModifAction.Create && modification.Target == TBModifTarget.Term)
					{
						if (transacInfos.TermTransacInfos.ContainsKey(modification.TermID))
						{
							TransacInfo info = transacInfos.TermTransacInfos[modification.TermID];
							info.Created = modification.ModifTime;
							info.Creator = modification.Modifier;
						}
						else
						{
							transacInfos.TermTransacInfos[modification.TermID] = new TransacInfo
							{
								Created = modification.ModifTime,
								Creator = modification.Modifier
							};
						}
					}
					// Term modifications and any term-meta change count as modifications. Only the
					// one with the newest time is kept, so for records at times 10 and 9 the
					// record at 10 wins whatever their order.
					if ((modification.Target == TBModifTarget.Term && modification.Action == TBModifAction.Modify) || modification.Target == TBModifTarget.TermMeta)
					{
						if (transacInfos.TermTransacInfos.ContainsKey(modification.TermID))
						{
							TransacInfo info = transacInfos.TermTransacInfos[modification.TermID];
							if (!info.LastModified.HasValue || info.LastModified.Value < modification.ModifTime)
							{
								info.LastModified = modification.ModifTime;
								info.Modifier = modification.Modifier;
							}
						}
						else
						{
							transacInfos.TermTransacInfos[modification.TermID] = new TransacInfo
							{
								LastModified = modification.ModifTime,
								Modifier = modification.Modifier
							};
						}
					}
				}
			}
			return transacInfos;
		}

		/// <summary>
		/// A field is exported only if the mapping for that scope lists it by its source name,
		/// whether or not it is renamed.
		/// </summary>
		private bool shouldExportMeta(string metaName, global::RentaZo.Termbase.Common.TBMetaScope scope)
		{
			return config.FieldMapping.MappedFields[scope].Any(m => m.FieldName == metaName);
		}

		/// <summary>
		/// Writes the language code and long name, then the definition and custom language metas,
		/// then every term of that language.
		/// </summary>
		private void writeLang(global::System.Xml.XmlWriter xmlWriter, global::RentaZo.Termbase.Common.TBItem lang, global::RentaZo.Termbase.MultiTerm.TransacInfoCollections transacInfos)
		{
			xmlWriter.WriteStartElement("languageGrp");
			xmlWriter.WriteStartElement("language");
			xmlWriter.WriteAttributeString("lang", mtLangMap[lang.Language].Code);
			xmlWriter.WriteAttributeString("type", mtLangMap[lang.Language].LongName);
			xmlWriter.WriteEndElement();
			if (!string.IsNullOrEmpty(lang.Definition) && shouldExportMeta("Definition", TBMetaScope.Language))
			{
				writeMeta(xmlWriter, new TBMetaInfo("Definition", TBMetaScope.Language, new TBStringValue(lang.Definition)));
			}
			foreach (TBMetaInfo meta in lang.CustomMetas.MetaInfos)
			{
				if (shouldExportMeta(meta.Name, TBMetaScope.Language))
				{
					writeMeta(xmlWriter, meta);
				}
			}
			foreach (TBTerm term in lang.Terms)
			{
				writeTerm(xmlWriter, term, transacInfos);
			}
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes the term text and its metas. Transaction groups for the term come last, and only
		/// for fields that have both a time and a user.
		/// </summary>
		private void writeTerm(global::System.Xml.XmlWriter xmlWriter, global::RentaZo.Termbase.Common.TBTerm term, global::RentaZo.Termbase.MultiTerm.TransacInfoCollections transacInfos)
		{
			xmlWriter.WriteStartElement("termGrp");
			// Characters not allowed in XML are removed from the term text, so the writer does not
			// throw on them.
			string termText = new string(term.Text.Where(ch => XmlConvert.IsXmlChar(ch)).ToArray());
			xmlWriter.WriteElementString("term", termText);
			// When OmitRentazoMeta is set, product-specific term fields are skipped, matching
			// their absence from the structure file.
			if (!config.OmitRentazoMeta)
			{
				if (shouldExportMeta("CaseSense", TBMetaScope.Term))
				{
					writeMeta(xmlWriter, new TBMetaInfo("CaseSense", TBMetaScope.Term, new TBCaseSenseValue(term.CaseSense)));
				}
				if (!string.IsNullOrEmpty(term.GrammarGender) && shouldExportMeta("GrammarGender", TBMetaScope.Term))
				{
					writeMeta(xmlWriter, new TBMetaInfo("GrammarGender", TBMetaScope.Term, new TBStringValue(term.GrammarGender)));
				}
				if (!string.IsNullOrEmpty(term.GrammarNumber) && shouldExportMeta("GrammarNumber", TBMetaScope.Term))
				{
					writeMeta(xmlWriter, new TBMetaInfo("GrammarNumber", TBMetaScope.Term, new TBStringValue(term.GrammarNumber)));
				}
				if (!string.IsNullOrEmpty(term.GrammarPartOfSpeech) && shouldExportMeta("GrammarPartOfSpeech", TBMetaScope.Term))
				{
					writeMeta(xmlWriter, new TBMetaInfo("GrammarPartOfSpeech", TBMetaScope.Term, new TBStringValue(term.GrammarPartOfSpeech)));
				}
				if (shouldExportMeta("Forbidden", TBMetaScope.Term))
				{
					// Uses the same configured-or-default strings as the Forbidden picklist built
					// in toMTMetaDef.
					string forbiddenValue = term.IsForbidden
						? (!string.IsNullOrEmpty(config.FieldMapping.ForbiddenTrueValue) ? config.FieldMapping.ForbiddenTrueValue : DefaultForbiddenTrueValue)
						: (!string.IsNullOrEmpty(config.FieldMapping.ForbiddenFalseValue) ? config.FieldMapping.ForbiddenFalseValue : DefaultForbiddenFalseValue);
					writeMeta(xmlWriter, new TBMetaInfo("Forbidden", TBMetaScope.Term, new TBStringValue(forbiddenValue)));
				}
				if (shouldExportMeta("PartialTreshold", TBMetaScope.Term))
				{
					writeMeta(xmlWriter, new TBMetaInfo("PartialTreshold", TBMetaScope.Term, new TBPartialMatchValue(term.PartialMatch)));
				}
			}
			if (!string.IsNullOrEmpty(term.Example) && shouldExportMeta("Example", TBMetaScope.Term))
			{
				writeMeta(xmlWriter, new TBMetaInfo("Example", TBMetaScope.Term, new TBStringValue(term.Example)));
			}
			foreach (TBMetaInfo meta in term.CustomMetas.MetaInfos)
			{
				if (shouldExportMeta(meta.Name, TBMetaScope.Term))
				{
					writeMeta(xmlWriter, meta);
				}
			}
			if (transacInfos.TermTransacInfos.ContainsKey(term.ID))
			{
				TransacInfo info = transacInfos.TermTransacInfos[term.ID];
				if (info.Created.HasValue && info.Creator != null)
				{
					writeCreation(xmlWriter, info.Creator, info.Created.Value);
				}
				if (info.LastModified.HasValue && info.Modifier != null)
				{
					writeModification(xmlWriter, info.Modifier, info.LastModified.Value);
				}
			}
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes one descripGrp whose type is the MultiTerm field name, which may be renamed or
		/// deduplicated. A null value from exportMeta writes nothing, while an empty string still
		/// writes an empty descrip.
		/// </summary>
		private void writeMeta(global::System.Xml.XmlWriter xmlWriter, global::RentaZo.Termbase.Common.TBMetaInfo meta)
		{
			// The lookup uses the name and scope only, and throws if metaDefMap holds no matching
			// key.
			TBMetaDefExportDescriptor descriptor = metaDefMap[new TBMetaDefinitionKey(meta.Name, meta.Scope)];
			string value = exportMeta(meta.Value);
			if (value != null)
			{
				// Underscorized only for picklists, to match the values written into the structure
				// file.
				if (config.UnderscorizePicklistValues && descriptor.MtMetaDef.ValueType == MTMetaValueType.Picklist)
				{
					value = underscorizePicklistValue(value);
				}
				xmlWriter.WriteStartElement("descripGrp");
				xmlWriter.WriteStartElement("descrip");
				xmlWriter.WriteAttributeString("type", descriptor.MtMetaDef.Name);
				xmlWriter.WriteString(value);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Turns a meta value into text by its exact runtime type, so a subclass falls through to
		/// ArgumentException. Null nullable values become "". Images are saved to the media folder
		/// and their file name is returned.
		/// </summary>
		private string exportMeta(global::RentaZo.Termbase.Common.TBPolymorphicValue value)
		{
			Type valueType = value.GetType();
			if (valueType == typeof(TBStringValue))
			{
				return ((TBStringValue)value).Value;
			}
			if (valueType == typeof(TBIntegerValue))
			{
				// Integers are formatted with the current culture's default format.
				int? intValue = ((TBIntegerValue)value).Value;
				if (!intValue.HasValue)
				{
					return "";
				}
				return intValue.ToString();
			}
			if (valueType == typeof(TBFloatingPointValue))
			{
				double? doubleValue = ((TBFloatingPointValue)value).Value;
				if (!doubleValue.HasValue)
				{
					return "";
				}
				// The invariant culture keeps the decimal separator the same on every
				// machine.
				return doubleValue.Value.ToString(CultureInfo.InvariantCulture);
			}
			if (valueType == typeof(TBBooleanValue))
			{
				bool? boolValue = ((TBBooleanValue)value).Value;
				if (!boolValue.HasValue)
				{
					return "";
				}
				return boolValue.Value ? "true" : "false";
			}
			if (valueType == typeof(TBDateTimeValue))
			{
				DateTime? dateValue = ((TBDateTimeValue)value).Value;
				if (!dateValue.HasValue)
				{
					return "";
				}
				return dateTimeToString(dateValue.Value);
			}
			if (valueType == typeof(TBImageValue))
			{
				TBSatelliteProxy<TBImage> image = ((TBImageValue)value).Value;
				if (image == null)
				{
					return "";
				}
				return exportImage(image);
			}
			if (valueType == typeof(TBCaseSenseValue))
			{
				TBCaseSense? caseSense = ((TBCaseSenseValue)value).Value;
				if (!caseSense.HasValue)
				{
					return "";
				}
				return caseSenseValueMap[caseSense.Value];
			}
			if (valueType == typeof(TBPartialMatchValue))
			{
				TBPartialMatch? partialMatch = ((TBPartialMatchValue)value).Value;
				if (!partialMatch.HasValue)
				{
					return "";
				}
				return partialMatchValueMap[partialMatch.Value];
			}
			if (valueType == typeof(TBIntegerVectorValue))
			{
				throw new NotSupportedException("Int vector metas are not MT exported.");
			}
			throw new ArgumentException("Unknown meta value type.");
		}

		/// <summary>
		/// Loads the image from the handler if it is not yet loaded, then writes its bytes into the
		/// media folder under its recommended file name. An existing file with that name is
		/// replaced. zipFiles later packs the folder.
		/// </summary>
		private string exportImage(global::RentaZo.Termbase.Common.TBSatelliteProxy<global::RentaZo.Termbase.Common.TBImage> image)
		{
			if (!image.IsLoaded)
			{
				image.LoadResource((TBImage)exportHandler.GetSatelliteResource(image.ID));
			}
			if (!Directory.Exists(mediaDirPath))
			{
				Directory.CreateDirectory(mediaDirPath);
			}
			using (FileStream fileStream = new FileStream(Path.Combine(mediaDirPath, image.RecommendedFilename), FileMode.Create))
			{
				image.Data.ImageBytes.WriteTo(fileStream);
			}
			return image.RecommendedFilename;
		}

		private static void writeModification(global::System.Xml.XmlWriter xmlWriter, string modifier, global::System.DateTime lastModified)
		{
			writeCreationOrModification(xmlWriter, modifier, lastModified, "modification");
		}

		private static void writeCreation(global::System.Xml.XmlWriter xmlWriter, string creator, global::System.DateTime created)
		{
			writeCreationOrModification(xmlWriter, creator, created, "origination");
		}

		/// <summary>
		/// Writes a transacGrp with the user as the transac text and the time in sortable form.
		/// </summary>
		private static void writeCreationOrModification(global::System.Xml.XmlWriter xmlWriter, string user, global::System.DateTime dateTime, string transacType)
		{
			xmlWriter.WriteStartElement("transacGrp");
			xmlWriter.WriteStartElement("transac");
			xmlWriter.WriteAttributeString("type", transacType);
			xmlWriter.WriteString(user);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteElementString("date", dateTimeToString(dateTime));
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// "s" is the sortable pattern: year-month-day, "T", then hours, minutes and seconds, with
		/// no time zone.
		/// </summary>
		private static string dateTimeToString(global::System.DateTime dateTime)
		{
			return dateTime.ToString("s");
		}

		/// <summary>
		/// Fills the embedded .xdl template with labels that map MultiTerm field names to texts in
		/// config.OutputLang. The order of the entries is fixed, including the two empty ones.
		/// </summary>
		private void createXDL()
		{
			XDocument xdl;
			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Termbase.MultiTerm.MultiTerm.qTerm.xdl"))
			using (XmlReader reader = XmlReader.Create(stream))
			{
				xdl = XDocument.Load(reader);
			}

			// Throws if OutputLang is not a valid culture name. The same culture picks both the
			// resource strings and the language long names.
			CultureInfo culture = new CultureInfo(config.OutputLang);
			XElement root = xdl.Descendants("LocalizationXML").Single();
			addLocEntry(root, "Created by", mtStringsResMan.GetString("Termbase.Entry.Field.Creator.Title", culture));
			addLocEntry(root, "Created on", mtStringsResMan.GetString("Termbase.Entry.Field.Created.Title", culture));
			addLocEntry(root, "Modified by", mtStringsResMan.GetString("Termbase.Entry.Field.Modifier.Title", culture));
			addLocEntry(root, "Modified on", mtStringsResMan.GetString("Termbase.Entry.Field.LastModified.Title", culture));
			addLocEntry(root, "Entry class", mtStringsResMan.GetString("Termbase.Entry.Field.Class", culture));
			addLocEntry(root, "Entry number", mtStringsResMan.GetString("Termbase.Entry.Field.Number", culture));
			addLocEntry(root, "Entry level", mtStringsResMan.GetString("Termbase.Entry.Field.Level", culture));
			addLocEntry(root, "", "");
			// Loops over every language of the handler, not only the selected ones. Each label is
			// keyed by the MultiTerm long name.
			foreach (string lang in exportHandler.Info.Languages)
			{
				string mtLanguage = LanguageData.MultiTermLanguageForExport(lang);
				if (mtLanguage != null)
				{
					mtLanguage = mtLanguage.Substring(mtLanguage.IndexOf(';') + 1);
					addLocEntry(root, mtLanguage, RentaZo.Languages.Language.GetLongName(lang, culture));
				}
			}
			addLocEntry(root, "Term", mtStringsResMan.GetString("Termbase.Entry.Field.Term", culture));
			addLocEntry(root, "", "");
			addLocEntry(root, "ID", mtStringsResMan.GetString("Termbase.Entry.Field.ID.Title", culture));
			addLocEntry(root, "Note", mtStringsResMan.GetString("Termbase.Entry.Field.Note.Title", culture));
			addLocEntry(root, "Project", mtStringsResMan.GetString("Termbase.Entry.Field.ProjectID.Title", culture));
			addLocEntry(root, "Client", mtStringsResMan.GetString("Termbase.Entry.Field.ClientID.Title", culture));
			addLocEntry(root, "Domain", mtStringsResMan.GetString("Termbase.Entry.Field.Domain.Title", culture));
			addLocEntry(root, "Subject", mtStringsResMan.GetString("Termbase.Entry.Field.Subject.Title", culture));
			addLocEntry(root, "Definition", mtStringsResMan.GetString("Termbase.Entry.Field.Definition.Title", culture));
			addLocEntry(root, "Usage example", mtStringsResMan.GetString("Termbase.Entry.Field.Example.Title", culture));
			// The Forbidden label follows the mapped field name, falling back to "Status" when no
			// mapping or no name is given.
			MappedExportField forbiddenMapping = config.FieldMapping.MappedFields[TBMetaScope.Term]
				.FirstOrDefault(m => m.FieldName == "Forbidden");
			string forbiddenFieldName = forbiddenMapping != null ? forbiddenMapping.MappedFieldName : null;
			if (string.IsNullOrEmpty(forbiddenFieldName))
			{
				forbiddenFieldName = DefaultForbiddenFieldName;
			}
			addLocEntry(root, forbiddenFieldName, mtStringsResMan.GetString("Termbase.Entry.Field.Forbidden", culture));
			addLocEntry(root, "Part of speech", mtStringsResMan.GetString("Termbase.Entry.Field.PartOfSpeech", culture));
			addLocEntry(root, "Number (grammar)", mtStringsResMan.GetString("Termbase.Entry.Field.NumberGrammar", culture));
			addLocEntry(root, "Gender (grammar)", mtStringsResMan.GetString("Termbase.Entry.Field.GenderGrammar", culture));
			addLocEntry(root, "Image", mtStringsResMan.GetString("Termbase.Entry.Field.Image.Title", culture));
			using (XmlTextWriter writer = new XmlTextWriter(xdlFilePath, Encoding.UTF8))
			{
				xdl.Save(writer);
			}
		}

		/// <summary>
		/// Adds a label element whose field attribute is the MultiTerm field name and whose text is
		/// the localized value.
		/// </summary>
		private static void addLocEntry(global::System.Xml.Linq.XElement root, string fieldName, string value)
		{
			root.Add(new XElement("label", new XAttribute("field", fieldName), value));
		}

		/// <summary>
		/// Packs the three files at the zip root and the media files under the media folder name.
		/// Cancellation is checked only between media files.
		/// </summary>
		protected void zipFiles()
		{
			using (ZipOutputStream zip = new ZipOutputStream(File.Create(outputZipPath)))
			{
				// Zip64 is turned off and the highest compression level is used.
				zip.UseZip64 = UseZip64.Off;
				zip.SetLevel(9);
				addFileToZipStream(zip, Path.GetFileName(xdtFilePath), xdtFilePath);
				addFileToZipStream(zip, Path.GetFileName(xmlFilePath), xmlFilePath);
				addFileToZipStream(zip, Path.GetFileName(xdlFilePath), xdlFilePath);
				if (Directory.Exists(mediaDirPath))
				{
					foreach (string mediaFile in Directory.GetFiles(mediaDirPath))
					{
						if (JobInfo.IsCancelled)
						{
							return;
						}
						// Cuts the path so it starts at the media folder name. For example,
						// tmp/media_X/a.png becomes media_X/a.png.
						addFileToZipStream(zip, mediaFile.Substring(mediaDirPath.Length - mediaFolderName.Length), mediaFile);
					}
				}
				zip.Finish();
				zip.Close();
			}
		}

		/// <summary>
		/// Adds one entry stamped with the current local time, marks its name as Unicode, and
		/// copies the file's bytes into it.
		/// </summary>
		private void addFileToZipStream(global::ICSharpCode.SharpZipLib.Zip.ZipOutputStream zip, string filePathInZip, string fullFilePath)
		{
			zip.PutNextEntry(new ZipEntry(filePathInZip) { DateTime = DateTime.Now, IsUnicodeText = true });
			using (FileStream fileStream = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read))
			{
				IOHelper.CopyStreamToStream(fileStream, zip);
			}
		}
	}
}
