/*
 * Turns segmentation rule data (sentence break expressions with their exceptions, custom lists and
 * the CaseSensitiveAbbr flag) into resolved regex rules, finds the split offsets of plain text
 * with them, and converts that data to and from an XML resource. SegmentationHandler holds source
 * and target rule data, taken from setters, from 'SegRules' resources opened through the client
 * resource manager, or from a per-language file. Each Update*RegexList call validates custom list
 * names and the '#!#' markers in patterns, builds a regex list through RulePreprocesser and wraps
 * it in a FullyResolvedSegRule, which GetSplitPositions queries. Rule data must therefore be set
 * or opened, and the matching update run, before splitting. SegmentationResourceHandler reads and
 * writes the segRule XML layout and supplies the deployed default for a language.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.TranslationEnvironment.Common;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.ResFx;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;

namespace RentaZo.TranslationEnvironment.SegmentationRules
{
    /// <summary>
    /// Is responsible for creating the regular expression collection and segmenting input string.
    /// </summary>
    public class SegmentationHandler : ISegmentMatcher, IDisposable
    {
        #region IDisposable

        /// <summary>
        /// Closes every resource recorded by tryOpenAndGetResource, which adds a reference only
        /// after both opening it and reading its data succeeded.
        /// </summary>
        public void Dispose()
        {
            foreach (ResourceRef res in resources)
                GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(res.Url, res.Guid);
        }

        #endregion IDisposable

        #region Members

        //return value of OpenSegmentationRule method

        private SegmentationRulesData targetSegmentationRulesData;

        //stores rule preProcessRegexes
        private RulePreprocesser rulePreprocesser = new RulePreprocesser();

        /// <summary>
        /// Stored only; nothing in this class reads them for segmentation.
        /// LoadSourceSegmentationRulesData sets the source language, while the target one is set
        /// only through its property.
        /// </summary>
        private Language sourceSegmentationLanguage;
        private Language targetSegmentationLanguage;

        /// <summary>
        /// Return value of CreateRegexList method.
        /// </summary>
        private ListContainer sourceSentenceRegexList;

        private ListContainer targetSentenceRegexList;

        /// <summary>
        /// Built by the Update*RegexList methods. resolvedTargetRules stays null until
        /// UpdateTargetRegexList runs with target custom lists present, and until then
        /// GetSplitPositions uses the source rules for target text too.
        /// </summary>
        private FullyResolvedSegRule resolvedSourceRules;
        private FullyResolvedSegRule resolvedTargetRules;

        /// <summary>
        /// Starts as an empty object so the Source* properties can be read before any data is set;
        /// the target data has no such default and stays null until set or opened.
        /// </summary>
        private SegmentationRulesData sourceSegmentationRulesData = new SegmentationRulesData();

        /// <summary>
        /// Holds the resources connected to the instance.
        /// </summary>
        private List<ResourceRef> resources = new List<ResourceRef>();

        #endregion Members

        #region Methods

        /// <summary>
        /// Set by both validators to the string under check before they can throw, so after an
        /// InvalidSegmentationException it still holds the offending pattern or custom list name.
        /// </summary>
        public string StringBeingValidated;

        #region SetSegmentationRuleData

        /// <summary>
        /// Setting the language-pair-sensitive-data of the segment handler.
        /// </summary>
        public void SetSegmentationRuleData(SegmentationRulesData sourceData, SegmentationRulesData targetData)
        {
            // Both arguments are checked before either field is touched, so a null argument leaves
            // the handler unchanged.
            if (sourceData == null)
                throw new ArgumentNullException("sourceData");
            if (targetData == null)
                throw new ArgumentNullException("targetData");

            sourceSegmentationRulesData = sourceData;
            // The source rules are rebuilt before the target data is assigned; if source
            // validation throws, the target data and target rules keep their previous values.
            UpdateSourceRegexList();

            targetSegmentationRulesData = targetData;
            UpdateTargetRegexList();
        }

        public void SetSourceSegmentationRuleData(SegmentationRulesData sourceData)
        {
            if (sourceData == null)
                throw new ArgumentNullException("sourceData");

            sourceSegmentationRulesData = sourceData;
            UpdateSourceRegexList();
        }

        #endregion SetSegmentationRuleData

        #region UpdateRegexLists

        /// <summary>
        /// Validates every custom list name, sorts the list items, lets RulePreprocesser build the
        /// regex list, validates each rule expression and each of its exception entries, and only
        /// then replaces resolvedSourceRules. Setting a Source* property does not call this, so
        /// callers must.
        /// </summary>
        public void UpdateSourceRegexList()
        {
            // Without custom lists nothing is rebuilt and the previous resolved rules, possibly
            // none, stay in use.
            if (SourceRegexExtensionNames == null)
                return;

            for (int i = 0; i < SourceRegexExtensionNames.List.Count; ++i)
                validateRegexExtension(((ListContainer)SourceRegexExtensionNames.List[i]).Name.ToString());

            ListContainer sortedSourceRegexExtensonNames = sortAllCustomLists(SourceRegexExtensionNames);

            sourceSentenceRegexList = RulePreprocesser.CreateRegexList(SourceSentenceMatchPatterns, sortedSourceRegexExtensonNames, SourceCaseSensitiveAbbr, RegexOptions.Compiled);

            for (int i = 0; i < sourceSentenceRegexList.List.Count; ++i)
            {
                ListContainer listContainer = (ListContainer)sourceSentenceRegexList.List[i];
                validateSentenceMatchPattern(listContainer.Name.ToString());

                for (int j = 0; j < listContainer.List.Count; ++j)
                {
                    validateSentenceMatchPattern(listContainer.List[j].ToString());
                }
            }

            // Replaced only after every pattern passed validation, so a throw above leaves the
            // previous rules active.
            resolvedSourceRules = new FullyResolvedSegRule(sourceSentenceRegexList);
        }

        /// <summary>
        /// Same steps as UpdateSourceRegexList, applied to the target data.
        /// </summary>
        public void UpdateTargetRegexList()
        {
            // TargetRegexExtensionNames is also null when no target data was set, so calling this
            // before target data exists does nothing.
            if (TargetRegexExtensionNames == null)
                return;

            for (int i = 0; i < TargetRegexExtensionNames.List.Count; ++i)
                validateRegexExtension(((ListContainer)TargetRegexExtensionNames.List[i]).Name.ToString());

            ListContainer sortedTargetRegexExtensonNames = sortAllCustomLists(TargetRegexExtensionNames);

            targetSentenceRegexList = RulePreprocesser.CreateRegexList(TargetSentenceMatchPatterns, sortedTargetRegexExtensonNames, TargetCaseSensitiveAbbr, RegexOptions.Compiled);

            for (int i = 0; i < targetSentenceRegexList.List.Count; ++i)
            {
                ListContainer listContainer = (ListContainer)targetSentenceRegexList.List[i];
                validateSentenceMatchPattern(listContainer.Name.ToString());

                for (int j = 0; j < listContainer.List.Count; ++j)
                {
                    validateSentenceMatchPattern(listContainer.List[j].ToString());
                }
            }

            resolvedTargetRules = new FullyResolvedSegRule(targetSentenceRegexList);
        }

        #endregion UpdateRegexLists

        #region sortAllCustomLists

        /// <summary>
        /// This method sorts all custom lists by the alphabet
        /// </summary>
        /// <param name="RegexExtensionNames"></param>
        /// <returns></returns>
        private ListContainer sortAllCustomLists(ListContainer RegexExtensionNames)
        {
            // SplitTransform yields one inner container per custom list; each list's items are
            // sorted and then reversed into descending order, which puts an item such as 'Mrs'
            // ahead of its prefix 'Mr'.
            ListContainer inputList = rulePreprocesser.SplitTransform(RegexExtensionNames, false);

            foreach (ListContainer itemList in inputList.List)
            {
                itemList.List.Sort();
                itemList.List.Reverse();
            }

            // Joins the sorted lists back into the shape CreateRegexList takes.
            return rulePreprocesser.ConcatTransform(inputList, false);
        }

        #endregion sortAllCustomLists

        #region WhiteSpaceCount

        /// <summary>
        /// It counts all white spaces before and after the text.
        /// </summary>
        /// <param name="startCount">It stores the white space count of the text start.</param>
        /// <param name="endCount">It stores the white space count of the text end.</param>
        /// <param name="buffer">It's the input string.</param>
        public void WhiteSpaceCount(ref int startCount, ref int endCount, StringBuilder buffer)
        {
            // The end scan stops at startCount, so no character is counted twice: '  ab ' gives 2
            // and 1, while '   ' gives 3 and 0.
            startCount = endCount = 0;

            for (int i = 0; i < buffer.Length; i++)
            {
                if (Char.IsWhiteSpace(buffer[i]) == false)
                    break;

                startCount++;
            }

            for (int i = buffer.Length - 1; i >= startCount; i--)
            {
                if (Char.IsWhiteSpace(buffer[i]) == false)
                    break;

                endCount++;
            }
        }

        #endregion WhiteSpaceCount

        public bool IsOnlyWhiteSpace(string input)
        {
            // The pattern needs at least one character, so an empty string returns false.
            Regex whiteSpace = new Regex(@"^\s+$");
            return whiteSpace.IsMatch(input);
        }


        /// <summary>
        /// Returns the break offsets inside plainText for the source or target rules.
        /// MatchPositions gives each accepted break as the length of the text before it, sorted
        /// ascending.
        /// </summary>
        public IList<int> GetSplitPositions(string plainText, bool source)
        {
            List<int> split;
            // Target text falls back to the source rules while no target rules were built.
            if (source || resolvedTargetRules == null)
            {
                split = resolvedSourceRules.MatchPositions(plainText);
            }
            else
            {
                split = resolvedTargetRules.MatchPositions(plainText);
            }

            split = split.Distinct().ToList();

            //SegmentAtBeforePosition may assume that the whole text (so length == plainText.Length) is a 'split';
            //this would confuse the caller, which would take the whole plain text as the first 'sentence'.
            //(with no beginning, since SNIBT-beginning is also recognized by the matcher as a boundary)
            //removing this value will result in not finding this position in any case, which means that the
            //whole text is considered as a single element - which is the desired behavior
            split.Remove(0);
            // Example: for a 5-character text the list [0, 3, 5] becomes [3]; an empty result
            // leaves the text as one piece.
            split.Remove(plainText.Length);

            return split;
        }

        /// <summary>
        /// Checks if the predefined segmentation pattern works or not.
        /// </summary>
        private void validateSentenceMatchPattern(string pattern)
        {
            // '#' characters are paired in order, first with second, third with fourth, and each
            // pair with its enclosed text must be exactly '#!#', the division marker
            // FullyResolvedSegRule splits rules at. For example '(a)#!#b' passes, while '#x#'
            // throws InvalidSegmentationException.
            ArrayList firstIndex = new ArrayList();
            ArrayList secondIndex = new ArrayList();
            StringBeingValidated = pattern;

            bool matchNeeded = false;
            for (int i = 0; i < pattern.Length; i++)
            {
                if (pattern[i] == '#')
                {
                    if (matchNeeded)
                        secondIndex.Add(i);
                    else
                        firstIndex.Add(i);

                    matchNeeded = !matchNeeded;
                }
            }

            for (int j = 0; j < firstIndex.Count; j++)
            {
                int startIndex = (int)firstIndex[j];
                int length = (int)secondIndex[j] - (int)firstIndex[j] + 1;

                if (pattern.Substring(startIndex, length) != "#!#")
                {
                    throw new InvalidSegmentationException("TranslationEnvironment.NotAllowedSegmentationRule");
                }
            }
        }

        /// <summary>
        /// Validates a regular expression.
        /// </summary>
        private void validateRegexExtension(string extension)
        {
            StringBeingValidated = extension;
            // A name must start and end with '#', as in '#abbr#'; a lone '#' also passes, because
            // its first and last characters are the same one.
            if (extension[0] != '#' || extension[extension.Length - 1] != '#')
                throw new InvalidSegmentationException("TranslationEnvironment.NotAllowedRegularExpression");
        }

        #endregion Methods





        #region Properties

        public RulePreprocesser RulePreprocesser
        {
            get { return rulePreprocesser; }
        }

        /// <summary>
        /// The Source* and Target* properties read and write the stored rule data directly;
        /// changing them does not rebuild the resolved rules until the matching Update*RegexList is
        /// called.
        /// </summary>
        public bool SourceCaseSensitiveAbbr
        {
            get { return sourceSegmentationRulesData.CaseSensitiveAbbr; }
            set { sourceSegmentationRulesData.CaseSensitiveAbbr = value; }
        }

        /// <summary>
        /// The Target* accessors other than the TargetRegexExtensionNames getter dereference
        /// targetSegmentationRulesData directly, so they need target data to be set first.
        /// </summary>
        public bool TargetCaseSensitiveAbbr
        {
            get { return targetSegmentationRulesData.CaseSensitiveAbbr; }
            set { targetSegmentationRulesData.CaseSensitiveAbbr = value; }
        }

        public ListContainer SourceSentenceMatchPatterns
        {
            get { return sourceSegmentationRulesData.SentenceMatchPatterns; }
            set { sourceSegmentationRulesData.SentenceMatchPatterns = value; }
        }

        public ListContainer TargetSentenceMatchPatterns
        {
            get { return targetSegmentationRulesData.SentenceMatchPatterns; }
            set { targetSegmentationRulesData.SentenceMatchPatterns = value; }
        }

        public ListContainer SourceRegexExtensionNames
        {
            get { return sourceSegmentationRulesData.RegexExtensionNames; }
            set { sourceSegmentationRulesData.RegexExtensionNames = value; }
        }

        public ListContainer TargetRegexExtensionNames
        {
            get
            {
                // Returning null here lets UpdateTargetRegexList treat missing target data as
                // nothing to rebuild.
                if (targetSegmentationRulesData == null)
                    return null;
                return targetSegmentationRulesData.RegexExtensionNames;
            }
            set { targetSegmentationRulesData.RegexExtensionNames = value; }
        }

        public SegmentationRulesData SourceSegmentationRulesData
        {
            get { return sourceSegmentationRulesData; }
            set { sourceSegmentationRulesData = value; }
        }

        public SegmentationRulesData TargetSegmentationRulesData
        {
            get { return targetSegmentationRulesData; }
            set { targetSegmentationRulesData = value; }
        }

        public Language SourceSegmentationLanguage
        {
            get { return sourceSegmentationLanguage; }
            set { sourceSegmentationLanguage = value; }
        }

        public Language TargetSegmentationLanguage
        {
            get { return targetSegmentationLanguage; }
            set { targetSegmentationLanguage = value; }
        }

        /// <summary>The files the option page saves the source and target rules to (its caller sets them).</summary>
        public string SourceFilePath { get; set; }

        public string TargetFilePath { get; set; }

        /// <summary>
        /// Loads the global rules of a language as the source rules (the options page's language choice): from the
        /// language's SegmentationRules file, else the language's own rules, else the default ones.
        /// </summary>
        public void LoadSourceSegmentationRulesData(Language language)
        {
            // The path is kept even when no file exists there, so a later GlobalSettingsSave
            // writes to it.
            SourceFilePath = ConfigManager.ConfigItems["SegmentationRules"].GetFilePath(language);
            SegmentationRulesData data = null;
            if (File.Exists(SourceFilePath))
                data = SerializationHelper.DeserializeBinary(typeof(SegmentationRulesData), SourceFilePath) as SegmentationRulesData;
            sourceSegmentationRulesData = data ?? SegmentationRulesData.CreateLang(language) ?? SegmentationRulesData.CreateDefault();
            sourceSegmentationLanguage = language;
            // Rebuilds the source rules at once, so GetSplitPositions uses the loaded data.
            UpdateSourceRegexList();
        }

        /// <summary>Saves the source rules to the file they were loaded from (the options page's Apply).</summary>
        public void GlobalSettingsSave()
        {
            // Writes the binary serialized form that LoadSourceSegmentationRulesData reads, not
            // the XML layout of SegmentationResourceHandler, to whatever SourceFilePath holds,
            // normally the path set by that load.
            SerializationHelper.SerializeBinary(sourceSegmentationRulesData, SourceFilePath);
        }

        #endregion Properties

        #region OpenSegmentationRules

        /// <summary>
        /// It opens the given source and target segmentation rule resources and stores their data,
        /// unless they are already open.
        /// </summary>
        /// <exception>Rethrows the exception raised while opening a resource.</exception>
        public void OpenSegmentationRules(ResourceRef sourceSegRule, ResourceRef targetSegRule)
        {
            // None of the Open methods rebuilds the regex lists; an Update*RegexList call must
            // follow for the new data to take effect in GetSplitPositions.
            if (sourceSegRule == null || targetSegRule == null)
                throw new ArgumentNullException();

            Exception openException = null;
            SegmentationRulesData openedData;
            // A resource already in resources is not opened again and its data is not reread, so
            // the field keeps its value; the && skips tryOpenAndGetResource in that case, leaving
            // openException null.
            if (!resources.Contains(sourceSegRule) && tryOpenAndGetResource(sourceSegRule, out openedData, out openException))
                sourceSegmentationRulesData = openedData;
            // A source failure is thrown before the target is tried, so the target resource is
            // then not opened.
            if (openException != null)
                throw openException;

            if (!resources.Contains(targetSegRule) && tryOpenAndGetResource(targetSegRule, out openedData, out openException))
                targetSegmentationRulesData = openedData;
            if (openException != null)
                throw openException;

        }
        /// <summary>
        /// Same open-once rule as OpenSegmentationRules, for the target side only.
        /// </summary>
        public void OpenTargetSegmentationRule(ResourceRef segRule)
        {
            if (segRule == null)
                throw new ArgumentNullException();

            Exception openException = null;
            SegmentationRulesData openedData;
            if (!resources.Contains(segRule) && tryOpenAndGetResource(segRule, out openedData, out openException))
                targetSegmentationRulesData = openedData;
            if (openException != null)
                throw openException;
        }

        public void OpenSourceSegmentationRule(ResourceRef sourceSegRule)
        {
            if (sourceSegRule == null)
                throw new ArgumentNullException();

            Exception openException = null;
            SegmentationRulesData openedData;
            if (!resources.Contains(sourceSegRule) && tryOpenAndGetResource(sourceSegRule, out openedData, out openException))
                sourceSegmentationRulesData = openedData;
            if (openException != null)
                throw openException;
        }

        /// <summary>
        /// Returns true with the data only when OpenResource and GetData both succeed and the
        /// result casts to SegmentationRulesData; any exception is handed back in openException
        /// rather than thrown.
        /// </summary>
        private bool tryOpenAndGetResource(ResourceRef resourceRef, out SegmentationRulesData data, out Exception openException)
        {
            data = null;
            openException = null;
            bool opened = false;
            try
            {
                GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource(resourceRef.Url, "SegRules", resourceRef.Guid);
                // Marks the resource as open, so the catch block closes it again when GetData or
                // the cast fails after this point.
                opened = true;
                data = (SegmentationRulesData)GlobalServiceManager.Instance.BaseServices.ClientResourceManager.GetData(resourceRef.Url, "SegRules", resourceRef.Guid);
                // Recorded only on success, so Dispose closes the resources this method left open
                // and the Open methods recognise them later.
                resources.Add(resourceRef);
                return true;
            }
            catch (Exception ex)
            {
                if (opened)
                    GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(resourceRef.Url, resourceRef.Guid);
                openException = ex;
                return false;
            }
        }

        #endregion OpenSegmentationRules
    }
	#region SegmentationResourceHandler

	/// <summary>
	/// Resource-type handler for 'SegRules', the type name SegmentationHandler passes to the client
	/// resource manager; it converts rule data to and from the XML stream and supplies per-language
	/// defaults.
	/// </summary>
	public class SegmentationResourceHandler : AtomicResourceHandlerBase
	{
		#region Constructor

		public SegmentationResourceHandler()
			: base(new ResourceTypeInfo("SegRules",
			                            ResourceSharingMode.Global,
			                            LanguageMode.Single,
			                            null,
			                            null,
			                            true,
			                            ResourceAssociationType.PerLanguageOrOtherObject,   // one a language, as the project, its translation environments and the defaults page load it
			                            ResourceAssociationMultiplicity.Single,
			                            true,
			                            true,
			                            null,
			                            ResourceTypeInfo.DefaultDataVersion,
			                            5))
		{
		}

		#endregion Constructor

		#region AtomicResourceHandlerBase overrides

		/// <summary>
		/// Creates a new instance of the resource info inherited class.
		/// If needed, it reads additional info from the parameters.
		/// </summary>
		/// <param name="pars"></param>
		/// <returns></returns>
		public override ResourceInfo CreateResourceInfo(params object[] pars)
		{
			// The parameters are ignored; ResourceInfoWithLang carries the language code
			// CreateDefaultResourceObject matches on.
			return new ResourceInfoWithLang();
		}

		/// <summary>
		/// This default object is used for ALL the linked document types, since we don't know which type do we have.
		/// </summary>
		/// <param name="resInfo"></param>
		public override object CreateDefaultResourceObject(ResourceInfo resInfo)
		{
			if (resInfo == null)
				throw new ArgumentException(
					"The segmentation rule is initialized with the default language specific rules; " +
					"to do this a resource info is needed to create the default object.");

			string type = "SegRules";
			// Picks the deployed default resource whose language code equals the one in resInfo.
			ResourceRef res = ResourceManager.Instance.GetDeployedDefaultResource(
				type,
				defres => defres.GetAsResourceInfoWithLang().LanguageCode == resInfo.GetAsResourceInfoWithLang().LanguageCode);

			// The default is opened just for this read; GetData runs inside try so the resource is
			// closed even when reading fails.
			ResourceManager.Instance.OpenResourceForReadAll_DeployedDefaultsOnly(type, res.Guid);
			try
			{
				return ResourceManager.Instance.GetData(type, res.Guid);
			}
			finally
			{
				ResourceManager.Instance.ResourceDataManager.CloseResource(res.Guid, null);
			}
		}

		/// <summary>
		/// Loads the segmentation rule data content.
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="resourceInfo"></param>
		public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
		{
			// Expects the layout SaveDataContent writes: a segRule root with caseSensitive,
			// rules/rule/expression and exceptions/exception, customLists/customList/expression
			// and items/item, and sampleText. Unknown elements are skipped, and an absent section
			// keeps the value the new SegmentationRulesData starts with.
			SegmentationRulesData srd = new SegmentationRulesData();
			XmlTextReader reader = new XmlTextReader(stream);
			// With no resolver, DTDs and external entities referenced by the stream are not
			// fetched.
			reader.XmlResolver = null;
			try
			{
				// ReadElement skips the declaration and leading whitespace; any other root element
				// name throws.
				if (ReadElement(reader) && reader.Name.Equals("segRule"))
				{
					if (!reader.IsEmptyElement)
					do
					{
						reader.Read();
						// Only element starts are acted on; text, whitespace and end tags between
						// them are passed over until the segRule end tag.
						if (reader.NodeType == XmlNodeType.Element)
						{
							string name = reader.Name;
							switch (name)
							{
								case "caseSensitive":
									reader.Read();
									if (reader.NodeType == XmlNodeType.Text)
									{
										bool caseSensitiveAbbr;
										if (!bool.TryParse(reader.Value, out caseSensitiveAbbr))
										{
											// An unparsable value counts as true; bool.TryParse
											// accepts 'true' or 'false' in any letter case, so
											// 'yes' becomes true.
											caseSensitiveAbbr = true;
										}
										srd.CaseSensitiveAbbr = caseSensitiveAbbr;
									}
									break;
								case "rules":
									ReadRules(reader, ref srd);
									break;
								case "customLists":
									ReadCustomLists(reader, ref srd);
									break;
								case "sampleText":
									reader.Read();
									if (reader.NodeType == XmlNodeType.Text)
									{
										srd.SampleText = reader.Value;
									}
									break;
								default:
									break;
							}
						}
					} while (!(reader.Name.Equals("segRule") && reader.NodeType == XmlNodeType.EndElement));
				}
				else
					throw new Exception("Invalid root element");
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				reader.Close();
			}

			return srd;
		}

		/// <summary>
		/// Reads the sentence matched patterns from the input xml.
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		private void ReadRules(XmlTextReader reader, ref SegmentationRulesData srd)
		{
			ListContainer container = new ListContainer();

			if (!reader.IsEmptyElement)
			do
			{
				reader.Read();
				if ((reader.NodeType == XmlNodeType.Element))
				{
					if (reader.Name.Equals("rule"))
					{
						ReadRule(reader, ref container);
					}
				}
			} while (!(reader.Name.Equals("rules") && reader.NodeType == XmlNodeType.EndElement));

			srd.SentenceMatchPatterns = container;
		}

		/// <summary>
		/// Reads the sentence matched patterns from the input xml.
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		private void ReadRule(XmlTextReader reader, ref ListContainer lc)
		{
			string expression = string.Empty;
			string exceptions = string.Empty;

			if (!reader.IsEmptyElement)
			do
			{
				reader.Read();
				if ((reader.NodeType == XmlNodeType.Element))
				{
					if (reader.Name.Equals("expression"))
					{
						reader.Read();
						if (reader.NodeType == XmlNodeType.Text)
						{
							expression = reader.Value;
						}
					}
					else if (reader.Name.Equals("exceptions"))
					{
						if (!reader.IsEmptyElement)
						do
						{
							reader.Read();
							if ((reader.NodeType == XmlNodeType.Element))
							{
								if (reader.Name.Equals("exception"))
								{
									reader.Read();
									if (reader.NodeType == XmlNodeType.Text)
									{
										// Exception texts are joined with '|' and the outer bars
										// trimmed below, so exceptions '(a)' and '(b)' become
										// '(a)|(b)'. FullyResolvedSegRule later splits that string
										// at the ')|(' joints back into separate regexes, which
										// needs each exception in parentheses.
										exceptions += ("|" + reader.Value);
									}
								}
							}
						} while (!(reader.Name.Equals("exceptions") && reader.NodeType == XmlNodeType.EndElement));

						exceptions = exceptions.Trim(new char[] { '|' });
					}
				}
			} while (!(reader.Name.Equals("rule") && reader.NodeType == XmlNodeType.EndElement));

			// A rule without an expression is dropped together with its exceptions; a rule without
			// exceptions gets an empty list, so each container holds at most one joined string.
			if (!expression.Equals(string.Empty))
			{
				ListContainer temp = new ListContainer();
				if (!exceptions.Equals(string.Empty))
					temp.Add(exceptions);
				temp.Name = expression;
				lc.List.Add(temp);
				// Names is kept parallel to List, one entry per rule.
				lc.Names.Add(expression);
			}
		}

		private void ReadCustomLists(XmlTextReader reader, ref SegmentationRulesData srd)
		{
			ListContainer container = new ListContainer();

			if (!reader.IsEmptyElement)
			do
			{
				reader.Read();
				if ((reader.NodeType == XmlNodeType.Element))
				{
					if (reader.Name.Equals("customList"))
					{
						ReadCustomList(reader, ref container);
					}
				}
			} while (!(reader.Name.Equals("customLists") && reader.NodeType == XmlNodeType.EndElement));

			srd.RegexExtensionNames = container;
		}

		private void ReadCustomList(XmlTextReader reader, ref ListContainer lc)
		{
			string expression = string.Empty;
			string items = string.Empty;
			StringBuilder itemBuilder = new StringBuilder();

			if (!reader.IsEmptyElement)
			do
			{
				reader.Read();
				if ((reader.NodeType == XmlNodeType.Element))
				{
					if (reader.Name.Equals("expression"))
					{
						reader.Read();
						if (reader.NodeType == XmlNodeType.Text)
						{
							expression = reader.Value;
						}
					}
					else if (reader.Name.Equals("items"))
					{
						if (!reader.IsEmptyElement)
						do
						{
							reader.Read();

							if ((reader.NodeType == XmlNodeType.Element))
							{
								if (reader.Name.Equals("item"))
								{
									reader.Read();

									if (reader.NodeType == XmlNodeType.Text ||
										reader.NodeType == XmlNodeType.Whitespace ||
										reader.NodeType == XmlNodeType.SignificantWhitespace)
									{
										// A literal '|' inside an item is parked as a carriage
										// return so it is not taken for a separator, and after
										// trimming becomes the escaped regex bar '\|'. Items 'a'
										// and 'b|c' give '|a|b' plus the parked bar and 'c', then
										// the trimmed form, then 'a|b\|c'. Whitespace-only items
										// are kept as items.
										items += ("|" + reader.Value.Replace('|', '\r'));
									}
								}
							}
						} while (!(reader.Name.Equals("items") && reader.NodeType == XmlNodeType.EndElement));

						items = items.Trim(new char[] { '|' });
						items = items.Replace("\r", "\\|");
					}
				}
			} while (!(reader.Name.Equals("customList") && reader.NodeType == XmlNodeType.EndElement));

			if (!expression.Equals(string.Empty))
			{
				ListContainer temp = new ListContainer();
				// Unlike ReadRule, one items string is always stored, even when it is empty.
				temp.Add(items);
				temp.Name = expression;
				lc.List.Add(temp);
				lc.Names.Add(expression);
			}
		}

		/// <summary>
		/// Read the first element-type node from the reader
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		private bool ReadElement(XmlTextReader reader)
		{
			// Reads past the declaration, comments and whitespace to the first element start;
			// returns false if an end tag or the end of the stream comes first.
			reader.Read();
			do
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element: return true;
					case XmlNodeType.EndElement: return false;
				}
			} while (reader.Read());

			return false;
		}

		/// <summary>
		/// Saves the text segmentation rule data content.
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="data"></param>
		public override void SaveDataContent(Stream stream, Object data)
		{
			// Writes the layout LoadDataContent reads, indenting by hand with
			// WriteNewLineWithSpace; the version attribute is not read back on load.
			SegmentationRulesData srd = data as SegmentationRulesData;
			XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);

			try
			{
				writer.WriteStartDocument();

				WriteNewLineWithSpace(writer, 0);
				writer.WriteStartElement("segRule");
				writer.WriteAttributeString("version", "1.0");

				WriteNewLineWithSpace(writer, 1);
				writer.WriteStartElement("caseSensitive");
				writer.WriteValue(srd.CaseSensitiveAbbr);
				writer.WriteEndElement();

				WriteNewLineWithSpace(writer, 1);
				writer.WriteStartElement("rules");

				foreach (ListContainer lc in srd.SentenceMatchPatterns.List)
				{
					WriteNewLineWithSpace(writer, 2);
					writer.WriteStartElement("rule");

					WriteNewLineWithSpace(writer, 3);
					writer.WriteStartElement("expression");
					writer.WriteValue(lc.Name);
					writer.WriteEndElement();

					WriteNewLineWithSpace(writer, 3);
					writer.WriteStartElement("exceptions");

					foreach (string exception in lc.List)
					{
						WriteNewLineWithSpace(writer, 4);
						writer.WriteStartElement("exception");
						// Parentheses are added only when the rule holds more than one exception
						// string and this one is not already wrapped, so a list of 'a' and '(b)'
						// is written as '(a)' and '(b)'. A loaded rule holds one joined string
						// such as '(a)|(b)', written unchanged as one exception element that reads
						// back to the same string.
						bool surroundedByParanthesis = IsSurroundedByParanthesis(exception);
						if (!surroundedByParanthesis && lc.List.Count != 1)
							writer.WriteString("(");
						writer.WriteValue(exception);
						if (!surroundedByParanthesis && lc.List.Count != 1)
							writer.WriteString(")");
						writer.WriteEndElement();
					}
					WriteNewLineWithSpace(writer, 3);
					writer.WriteEndElement();
					WriteNewLineWithSpace(writer, 2);
					writer.WriteEndElement();
				}
				WriteNewLineWithSpace(writer, 1);
				writer.WriteEndElement();

				WriteNewLineWithSpace(writer, 1);
				writer.WriteStartElement("customLists");

				foreach (ListContainer lc in srd.RegexExtensionNames.List)
				{
					WriteNewLineWithSpace(writer, 2);
					writer.WriteStartElement("customList");

					WriteNewLineWithSpace(writer, 3);
					writer.WriteStartElement("expression");
					writer.WriteValue(lc.Name);
					writer.WriteEndElement();

					WriteNewLineWithSpace(writer, 3);
					writer.WriteStartElement("items");
					if (lc.List.Count > 0)
					{
						// Reverses the loader's escaping: '\|' is parked as a carriage return, the
						// string is split at the remaining bars, and each part gets its literal
						// '|' back, so 'a|b\|c' is written as items 'a' and 'b|c'.
						string items = ((string)lc.List[0]).Replace("\\|", "\r");

						// An empty items string leaves an items element holding only indentation,
						// which the loader reads back as an empty string.
						if (!string.IsNullOrEmpty(items))
						{
							items = items.Trim(new char[] { '|' });
							string[] parts = items.Split('|');
							foreach (string part in parts)
							{
								WriteNewLineWithSpace(writer, 4);
								writer.WriteStartElement("item");
								writer.WriteValue(part.Replace("\r", "|"));
								writer.WriteEndElement();
							}
						}
					}
					WriteNewLineWithSpace(writer, 3);
					writer.WriteEndElement();
					WriteNewLineWithSpace(writer, 2);
					writer.WriteEndElement();
				}

				WriteNewLineWithSpace(writer, 1);
				writer.WriteEndElement();

				WriteNewLineWithSpace(writer, 1);
				writer.WriteStartElement("sampleText");
				writer.WriteValue(srd.SampleText);
				writer.WriteEndElement();

				WriteNewLineWithSpace(writer, 0);
				writer.WriteEndDocument();
			}
			finally
			{
				writer.Close();
			}
		}

		#endregion AtomicResourceHandlerBase overrides

		#region Private methods

		/// <summary>
		/// True only when the first character is '(' and its matching ')' is the last one: '(a)'
		/// and '(a\))' are wrapped, '(a)|(b)' is not, since depth returns to zero at index 2, and
		/// '(a' is not, since depth ends at one. A backslash skips the next character, so escaped
		/// brackets are not counted.
		/// </summary>
		private bool IsSurroundedByParanthesis(string exception)
		{
			if (exception.Length == 0)
				return false;

			if (exception[0] != '(')
				return false;

			//checking for surrounding parenthesises
			int parenthesisCount = 0;
			for (int i = 0; i < exception.Length; ++i)
			{
				switch (exception[i])
				{
					case '(':
						++parenthesisCount;
						break;
					case ')':
						--parenthesisCount;
						if ((0 == parenthesisCount) && (i != exception.Length - 1)) //we are on a parenthesis but not the ending one here
							return false;
						break;
					case '\\': //in case of an escaped char, let's skip the next character
						++i;
						break;
					default:
						break;
				}
			}

			return (parenthesisCount == 0);
		}

		/// <summary>
		/// Each level adds two spaces after a newline; the loaders ignore this whitespace because
		/// they act only on element nodes, apart from the text read directly inside an item.
		/// </summary>
		private void WriteNewLineWithSpace(XmlTextWriter writer, int spaceCount)
		{
			writer.WriteWhitespace(Environment.NewLine);
			for (int i = 0; i < spaceCount; i++)
			{
				writer.WriteWhitespace("  ");
			}
		}

		#endregion Private methods
	}

	#endregion SegmentationResourceHandler
}
