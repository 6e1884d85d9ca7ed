/*
 * Loads per-language autocorrect rules and smart-quote replacements from files in a common
 * application-data folder and applies them to the end of a text fragment. Factory caches one
 * controller per language, and each Factory call re-reads the settings XML, the in-use rule files
 * and the smart-quote XML into the controller's two lists. Rules are bucketed by the last
 * character of their old text, so LongestRightSideMatch only scans rules that can end the source,
 * while ReplaceSmartQuotes and GetAposToFix scan the source's last word backwards.
 * InitialiseSupportedLangList must run before any controller loads smart quotes, because it fills
 * the static language list that SmartQuoteSupported reads. CodePages exposes localized code-page
 * display names through a lazily created resource manager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Collections.Specialized;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Common
{
	/// <summary>
	/// XML-serializable rule that maps one straight character to the text used when it opens and
	/// when it closes a quotation.
	/// </summary>
	[Serializable]
	public class CharReplacement
	{
		/// <summary>
		/// The char field is kept out of the XML and is stored through the string property straight
		/// instead.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public char original;
		public string leftReplacer;
		public string rightReplacer;
		/// <summary>
		/// The getter builds a one-character string from original; the setter keeps only value[0],
		/// so "\"" sets original to '"', extra characters are dropped and an empty string throws
		/// IndexOutOfRangeException.
		/// </summary>
		public string straight
		{
			// Need to return string due to serialization issues. Ouch.
			get
			{
				string s = "";
				s += original;
				return s;
			}
			set
			{
				original = value[0];
			}
		}
        /// <summary>
        /// initializes object without parameters
        /// </summary>
		public CharReplacement()
		{

		}
        /// <summary>
        /// initializes object from
        /// </summary>
        /// <param name="c">charcter to be used for replacement</param>
        /// <param name="left">replacement for left pointing quote</param>
        /// <param name="right">replacement for right pointing quote</param>
		public CharReplacement(char c, string left, string right)
		{
			original = c;
			leftReplacer = left;
			rightReplacer = right;
		}
	}

    /// <summary>
    /// Defines a  set per language
    /// </summary>
	[Serializable]
	public class SmartQuoteLanguageData
	{
		/// <summary>
		/// Compared by ReadCharRules first with the full language name and then with its major
		/// language.
		/// </summary>
		public string LangCode;
		/// <summary>
		/// ReadCharRules hands this list itself to the controller through its ref parameter, so the
		/// controller works on the deserialized list.
		/// </summary>
		public List<CharReplacement> Replacements;
	}

    /// <summary>
    /// list of smartquotes
    /// </summary>
	[Serializable]
	public class SmartQuoteData
	{
		/// <summary>
		/// Root of the smart-quote XML; initialized so that a fresh instance, used when the file is
		/// missing, has an empty list to loop over.
		/// </summary>
		public List<SmartQuoteLanguageData> AllData = new List<SmartQuoteLanguageData>();
	}

    /// <summary>
    /// provides functionality for automatic character replacements.
    /// so far functionality is rule based and designed for AutoCorrection.
    /// </summary>
    public class AutoCorrectControler
    {
        /// <summary>
        /// Cache of controllers keyed by language name; Factory returns the same instance for a
        /// repeated name and never caches a null language.
        /// </summary>
        static Dictionary<string, AutoCorrectControler> acList = new Dictionary<string, AutoCorrectControler>();

        /// <summary>
        /// Stays null until InitialiseSupportedLangList runs, so SmartQuoteSupported throws
        /// NullReferenceException before that call.
        /// </summary>
        private static List<string> smartQuoteLanguages;

        /// <summary>
        /// Copied from the settings on every updateSmartQuotes call.
        /// </summary>
        private bool smartQuoteEnabled = false;

        /// <summary>
        /// Extension of rule files; GetAllLists strips it from file names to get list names.
        /// </summary>
        private static string ruleSuffix = ".txt";

        /// <summary>
        /// Keyed by the last character of a rule's old text, each value holding every rule ending
        /// in that character, in the order added; duplicates are kept.
        /// </summary>
        private Dictionary<char, List<StringPair>> replaceList = null;
        /// <summary>
        /// Cleared by updateSmartQuotes and replaced by reference in ReadCharRules; stays empty
        /// when smart quotes are off or unsupported.
        /// </summary>
        private List<CharReplacement> smartquotationList = null;

        private static string AutoCorrectDirectory = null;
        public static string ConfigFilename = null;
        public static string SmartQuoteFileName = null;

        public string myLanguage;

        private static char[] leftParentheses = new char[] { '(', '{', '[' };

        /// <summary>
        /// Builds the rule-file folder under the common application-data folder and creates it when
        /// missing; the two XML paths use a fixed folder name, independent of ClientAppDirName.
        /// </summary>
        static AutoCorrectControler()
        {
            AutoCorrectDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                    + @"\" + AppDefines.ClientAppDirName + @"\AutoCorrect";
            // GetAllLists calls Directory.GetFiles on this folder and WriteRules creates files in
            // it, so it has to exist.
            if (!Directory.Exists(AutoCorrectDirectory))
            {
                Directory.CreateDirectory(AutoCorrectDirectory);
            }

            ConfigFilename = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                    + @"\RentaZo\AutoCorrect" + @"\AutoCorrectSettings.xml";

            SmartQuoteFileName = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                    + @"\RentaZo\AutoCorrect" + @"\SmartQuotes.xml";
        }

        /// <summary>
        /// Rebuilds the supported list on each call: every language whose major form, via
        /// Language.GetMajorLang, is a key in the AutoCorrectLanguages resources is added in its
        /// full form.
        /// </summary>
        public static void InitialiseSupportedLangList(StringCollection languages)
        {
            System.Resources.ResourceManager rm;
            System.Reflection.Assembly a = System.Reflection.Assembly.Load("RentaZo.Resources");
            rm = new System.Resources.ResourceManager("RentaZo.Resources.AutoCorrectLanguages", a);

            smartQuoteLanguages = new List<string>();

            foreach (string l in languages)
            {
                string m = Language.GetMajorLang(l);

                // Only whether a string exists for the key matters; its value is not used.
                string supported = rm.GetString(m);

                if (supported != null)
                {
                    smartQuoteLanguages.Add(l);
                }
            }
        }

        /// <summary>
        /// A language passes if it was listed itself or if its major form was listed.
        /// </summary>
        public static bool SmartQuoteSupported(string lang)
        {
            string lang2 = Language.GetMajorLang(lang);
            return smartQuoteLanguages.Contains(lang) || smartQuoteLanguages.Contains(lang2);
        }

        /// <summary>
        /// Every call rebuilds the returned controller's lists from disk, so settings changes take
        /// effect on the next call, at the cost of reading the files again.
        /// </summary>
        public static AutoCorrectControler Factory(string targetlanguage)
        {
            if (targetlanguage == null)
            {
                // A null language gets a new uncached controller whose lists are never loaded and
                // stay empty.
                return new AutoCorrectControler(null);
            }
            AutoCorrectControler ac;
            if (acList.ContainsKey(targetlanguage))
            {
                ac = acList[targetlanguage];
            }
            else
            {
                ac = new AutoCorrectControler(targetlanguage);
                acList.Add(targetlanguage, ac);
            }

            ac.RebuildInternalLists();
            return ac;
        }

        public Dictionary<char, List<StringPair>> ReplaceList
        {
            get { return replaceList; }
        }

        public List<CharReplacement> SmartquotationList
        {
            get { return smartquotationList; }
        }

        /// <summary>
        /// Reloads both lists; rule files of in-use lists are appended in settings order, so rules
        /// from several lists share one dictionary.
        /// </summary>
        public void RebuildInternalLists()
        {
            // Without this, repeated Factory calls for one cached language would add every rule
            // again.
            replaceList.Clear();

            AutoCorrectSettings settings = AutoCorrectSettings.DeserializeXML();

            updateSmartQuotes(settings);

            foreach (AutoCorrectListDescriptor ac in settings.AutoCorrectLists)
            {
                if (ac.IsInUse)
                {
                    // A list with no language applies to every controller.
                    if (ac.Lang == null || ac.Lang == myLanguage)
                    {
                        ReadRules(ac.Name, replaceList);
                    }
                }
            }
        }

        /// <summary>
        /// Loads replacements only when the language is supported and smart quotes are enabled;
        /// otherwise the list stays empty and ReplaceSmartQuotes returns null.
        /// </summary>
        private void updateSmartQuotes(AutoCorrectSettings acs)
        {
            smartquotationList.Clear();

            smartQuoteEnabled = acs.SmartQuotesEnabled;

            // SmartQuoteSupported is evaluated first, so it runs even when smart quotes are
            // disabled.
            if (SmartQuoteSupported(myLanguage) && smartQuoteEnabled)
            {
                ReadCharRules(myLanguage, ref smartquotationList);
            }
        }

        /// <summary>
        /// Reloads only the smart-quote list and leaves the replacement rules as they are.
        /// </summary>
        public void UpdateSmartQuotes()
        {
            AutoCorrectSettings settings = AutoCorrectSettings.DeserializeXML();

            updateSmartQuotes(settings);

        }

        /// <summary>
        /// Creates both collections empty, because RebuildInternalLists and updateSmartQuotes call
        /// Clear on them.
        /// </summary>
        protected AutoCorrectControler(string targetlanguage)
        {
            myLanguage = targetlanguage;
            replaceList = new Dictionary<char, List<StringPair>>();
            smartquotationList = new List<CharReplacement>();
        }

        /// <summary>
        /// Builds the same path that ReadRules, WriteRules and DeleteRules use for a list name.
        /// </summary>
        public static string GetRuleFileName(string name)
        {
            return AutoCorrectDirectory + @"\" + name + ruleSuffix;
        }

        /// <summary>
        /// Returns the descriptors from the settings followed by a not-in-use descriptor for each
        /// rule file whose name appears in none of them; a file "medical.txt" without a descriptor
        /// yields ("medical", false). Names are compared case-sensitively.
        /// </summary>
        public static List<AutoCorrectListDescriptor> GetAllLists(AutoCorrectSettings options)
        {
            List<AutoCorrectListDescriptor> result = new List<AutoCorrectListDescriptor>();

            foreach (AutoCorrectListDescriptor ac in options.AutoCorrectLists)
            {
                result.Add(ac);
            }

            foreach (string n in Directory.GetFiles(AutoCorrectDirectory, "*" + ruleSuffix))
            {
                string f = System.IO.Path.GetFileName(n);
                // "medical.txt" has 11 characters; dropping the 4 of ".txt" leaves "medical".
                string name = f.Substring(0, f.Length - ruleSuffix.Length);

                bool found = false;

                foreach (AutoCorrectListDescriptor ac in result)
                {
                    if (ac.Name == name)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    result.Add(new AutoCorrectListDescriptor(name, false));
                }
            }

            return result;
        }

        /// <summary>
        /// Overwrites the file in UTF-8 with one "old&lt;TAB&gt;new" line per rule, grouped by
        /// dictionary bucket; nothing is escaped, since ReadRules splits each line at tabs.
        /// </summary>
        public static void WriteRules(string name, Dictionary<char, List<StringPair>> replaceList)
        {
            StreamWriter sw = new StreamWriter(new FileStream(AutoCorrectDirectory + @"\" + name + ruleSuffix, FileMode.Create),
                System.Text.Encoding.UTF8);

            try
            {
                foreach (List<StringPair> p in replaceList.Values)
                {
                    foreach (StringPair s in p)
                    {
                        sw.Write(s.S1);
                        sw.Write('\t');
                        sw.WriteLine(s.S2);
                    }
                }
            }
            finally
            {
                // Runs even if a write throws, so the file handle is released.
                sw.Close();
            }
        }

        /// <summary>
        /// Does nothing when the file is missing.
        /// </summary>
        public static void DeleteRules(string name)
        {
            string fileName = AutoCorrectDirectory + @"\" + name + ruleSuffix;

            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }
        /// <summary>
        /// A missing file adds nothing; lines without a tab are skipped and fields after the second
        /// are ignored. Old values go through the static Add and are stored as read, without the
        /// lowercasing the instance Add applies.
        /// </summary>
        public static void ReadRules(string name, Dictionary<char, List<StringPair>> replaceList)
        {
            string fileName = AutoCorrectDirectory + @"\" + name + ruleSuffix;

            if (!File.Exists(fileName))
            {
                return;
            }

            StreamReader sr = new StreamReader(new FileStream(fileName, FileMode.Open),
                System.Text.Encoding.UTF8);
            try
            {

                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();

                    if (line == null)
                    {
                        break;
                    }

                    // "teh\tthe" splits into "teh" and "the"; a line starting with a tab gives an
                    // empty old value, which makes Add throw.
                    string[] pair = line.Split(new char[] { '\t' });
                    if (pair.Length > 1)
                    {
                        Add(replaceList, pair[0], pair[1]);
                    }
                }
            }
            finally
            {
                sr.Close();
            }
        }

        /// <summary>
        /// Files the rule under the last character of the old value, so "teh" goes to key 'h'; an
        /// empty old value throws IndexOutOfRangeException, and the result is always true.
        /// </summary>
        public static bool Add(Dictionary<char, List<StringPair>> myReplaceList, string oldValue, string newValue)
        {
            StringPair sp;
            sp = new StringPair(oldValue, newValue);
            char endChar = oldValue[oldValue.Length - 1];
            List<StringPair> l = null;
            if (myReplaceList.ContainsKey(endChar))
            {
                l = myReplaceList[endChar];
            }
            else
            {
                l = new List<StringPair>();
                myReplaceList.Add(endChar, l);
            }
            l.Add(sp);
            return true;
        }

        /// <summary>
        /// Lowercases the old value so it compares equal in LongestRightSideMatch, which lowercases
        /// the source end; the new value keeps its case.
        /// </summary>
        public bool Add(string oldValue, string newValue)
        {
            oldValue = oldValue.ToLower();
            return Add(replaceList, oldValue, newValue);
        }

        public StringPair LongestRightSideMatch(string source)
        {
            // An empty source has no last character to look up.
            if (source.Length == 0)
            {
                return null;
            }
            StringPair sp = null;
            char sourceEnd = char.ToLower(source[source.Length - 1]);
            if (!replaceList.ContainsKey(sourceEnd))
            {
                return null;
            }
            List<StringPair> l = replaceList[sourceEnd];
            foreach (StringPair i in l)
            {
                // Only the source tail is lowercased, so rules stored with uppercase letters never
                // match here.
                if (source.Length >= i.S1.Length && source.Substring(source.Length - i.S1.Length).ToLower() == i.S1)
                {
                    // Word-boundary test: the match must cover the whole source or follow a
                    // whitespace or punctuation character.
                    bool goOn = false;
                    if (source.Length == i.S1.Length)
                    {
                        goOn = true;
                    }
                    else
                    {
                        char c = source[source.Length - i.S1.Length - 1];
                        if (CharType.isWhiteSpace(c) || CharType.isPunctuation(c))
                        {
                            goOn = true;
                        }
                    }
                    if (goOn)
                    {
                        if (sp == null)
                        {
                            sp = i;
                        }
                        else if (sp.S1.Length < i.S1.Length)
                        {
                            sp = i;
                        }
                    }
                }
            }
            return sp;
        }

        /// <summary>
        /// Characters that are not letters count as neither upper nor lower case here and in
        /// HasLowerCaseLetter.
        /// </summary>
        private static bool HasUpperCaseLetter(string s)
        {
            foreach (char c in s)
            {
                if (char.IsUpper(c))
                {
                    return true;
                }
            }
            return false;
        }
        private static bool HasLowerCaseLetter(string s)
        {
            foreach (char c in s)
            {
                if (char.IsLower(c))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>Applies some rules to make sure the original format is kept as closely as possible.</summary>
        public static string ApplyUpperLowerTransformationRules(string toReplace, string newValue)
        {
            // A replacement that carries its own capitals is used unchanged, and so is any
            // replacement when the typed text has no capitals, e.g. "teh" gives "the". An empty
            // typed text also returns here, before any character is indexed.
            if (HasUpperCaseLetter(newValue))
            {
                return newValue;
            }
            if (!HasUpperCaseLetter(toReplace))
            {
                return newValue;
            }
            // All capitals: "TEH" gives "THE"; a single capital letter such as "T" also counts as
            // all capitals.
            if (!HasLowerCaseLetter(toReplace))
            {
                return newValue.ToUpper();
            }

            // Only the first letter capital: "Teh" gives "The"; mixed forms such as "tEh" fall
            // through unchanged. An empty replacement throws here.
            if (char.IsUpper(toReplace[0]) && !HasUpperCaseLetter(toReplace.Substring(1)))
            {
                return char.ToUpper(newValue[0]) + newValue.Substring(1);
            }

            return newValue;
        }

        /// <summary>
        /// Reads the smart-quote XML on each call; a missing file yields no data and leaves the
        /// passed list as it was. An exact language code match wins; otherwise the first entry for
        /// the major language is used.
        /// </summary>
        public static void ReadCharRules(string name, ref List<CharReplacement> smartquotationList)
        {
            SmartQuoteData sqd;
            if (File.Exists(SmartQuoteFileName))
            {
                sqd = (SmartQuoteData)SerializationHelper.DeserializeXML(typeof(SmartQuoteData), SmartQuoteFileName);
            }
            else
            {
                sqd = new SmartQuoteData();
            }

            bool foundlang = false;

            foreach (SmartQuoteLanguageData l in sqd.AllData)
            {
                if (l.LangCode == name)
                {
                    smartquotationList = l.Replacements;
                    foundlang = true;
                    break;
                }
            }
            // Fallback to the major language, used only when no entry carries the full code.
            if (!foundlang)
            {
                foreach (SmartQuoteLanguageData l in sqd.AllData)
                {
                    string s = Language.GetMajorLang(name);
                    if (l.LangCode == s)
                    {
                        smartquotationList = l.Replacements;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Index of the first rule whose straight character is c, or -1.
        /// </summary>
        private int isQuotationMatch(char c)
        {
            for (int i = 0; i < smartquotationList.Count; i++)
            {
                if (smartquotationList[i].original == c)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// True when c is the one-character left or right replacer of a rule for the apostrophe;
        /// multi-character replacers never match.
        /// </summary>
        private bool isReplacedApos(char c)
        {
            for (int i = 0; i < smartquotationList.Count; i++)
            {
                if (smartquotationList[i].rightReplacer.Length == 1 && smartquotationList[i].rightReplacer[0] == c
                    && smartquotationList[i].original == '\'')
                {
                    return true;
                }
                if (smartquotationList[i].leftReplacer.Length == 1 && smartquotationList[i].leftReplacer[0] == c
                    && smartquotationList[i].original == '\'')
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans the last word backwards for an already replaced apostrophe that has a
        /// non-apostrophe character after it, is not at the word start, does not follow another
        /// replaced apostrophe, and has a non-punctuation character somewhere before it, with only
        /// punctuation between. If ’ is the apostrophe replacer, "don’t" returns 3, while "dont’"
        /// and "’t" return -1. Whitespace ends the scan.
        /// </summary>
        public int GetAposToFix(string source)
        {
            bool mustWhite = false;
            bool gotWhite = false;
            int ret = -1;

            for (int i = source.Length - 1; i >= 0; i--)
            {
                char c = source[i];

                if (char.IsWhiteSpace(c))
                {
                    break;
                }
                // After a candidate, punctuation is skipped; the first other character confirms
                // the candidate, so gotWhite really marks that confirmation.
                if (ret != -1 && !char.IsPunctuation(c))
                {
                    gotWhite = true;
                    break;
                }
                if (isReplacedApos(c))
                {
                    // A replaced apostrophe seen before any other character from the end is
                    // treated as closing and ends the scan.
                    if (!mustWhite)
                    {
                        break;
                    }
                    if (i - 1 < 0)
                    {
                        break;
                    }
                    if (isReplacedApos(source[i - 1]))
                    {
                        break;
                    }
                    ret = i;
                }
                else if (ret == -1)
                {
                    mustWhite = true;
                }
            }
            if (gotWhite)
            {
                return ret;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// True for '(', '{' or '['.
        /// </summary>
        private static bool isLeftParenthesis(char c)
        {
            foreach (char e in leftParentheses)
            {
                if (e == c)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the rightmost smart-quote character in the last word and returns the text from it
        /// to the end with the quote swapped for its left or right replacer, or null. For "say \""
        /// the quote follows a space, so S2 starts with the left replacer; for "word\"" it gets the
        /// right replacer.
        /// </summary>
        public StringPair ReplaceSmartQuotes(string source)
        {
            for (int i = source.Length - 1; i >= 0; i--)
            {

                // The last character is exempt from the whitespace stop, so for "a \" " the
                // trailing space is skipped and the quote before it is still found.
                if (i < source.Length - 1)
                {
                    if (char.IsWhiteSpace(source[i]))
                    {
                        break;
                    }
                }

                int smartQuoteIndex = isQuotationMatch(source[i]);
                if (smartQuoteIndex > -1)
                {

                    StringPair match = new StringPair();
                    match.S1 = source.Substring(i);
                    // Opening position: start of text, after whitespace, or after an opening
                    // bracket.
                    if (i == 0 || char.IsWhiteSpace(source[i - 1]) || isLeftParenthesis(source[i - 1]))
                    {
                        match.S2 = smartquotationList[smartQuoteIndex].leftReplacer + source.Substring(i + 1);
                    }
                    else
                    {
                        match.S2 = smartquotationList[smartQuoteIndex].rightReplacer + source.Substring(i + 1);
                    }
                    return match;
                }
            }

            return null;
        }


    }

    /// <summary>
    /// CodePage: Statics
    /// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class CodePages 
	{
		
		/// <summary>
		/// Created on first use by ResourceManager and then reused.
		/// </summary>
		private static System.Resources.ResourceManager resourceMan;
		
		/// <summary>
		/// Null means ResourceManager.GetString uses the current UI culture.
		/// </summary>
		private static System.Globalization.CultureInfo resourceCulture;

		internal CodePages()
		{
		}
		
		/// <summary>
		/// Each property here looks up the localized name under its exact display-name key;
		/// ResourceManager returns null when the key is missing.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string DOS__Latin_1__850_ 
		{
            get 
			{
                return ResourceManager.GetString("DOS, Latin 1 (850)", resourceCulture);
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager 
		{
            get 
			{
                if (object.ReferenceEquals(resourceMan, null)) 
				{
                    // The base name must match the embedded resource in the assembly that contains
                    // CodePages.
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("RentaZo.Common.CodePages", typeof(CodePages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Setting this changes the lookup culture for every property of the class.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture 
		{
            get 
			{
                return resourceCulture;
            }
            set 
			{
                resourceCulture = value;
            }
        }
        /// <summary>
        /// The key includes spaces and parentheses exactly as in the resource file; the property
        /// name only replaces them with underscores.
        /// </summary>
        internal static string DOS__Latin_2__852_
		{
            get 
			{
                return ResourceManager.GetString("DOS, Latin 2 (852)", resourceCulture);
            }
        }
        internal static string IBM__Baltic__775_ 
		{
            get 
			{
                return ResourceManager.GetString("IBM, Baltic (775)", resourceCulture);
            }
        }
		internal static string IBM__Cyrillic__855_
		{
            get 
			{
                return ResourceManager.GetString("IBM, Cyrillic (855)", resourceCulture);
            }
        }
        internal static string IBM__Greek__737_ 
		{
            get 
			{
                return ResourceManager.GetString("IBM, Greek (737)", resourceCulture);
            }
        }
        internal static string IBM__Russian__866_ 
		{
            get 
			{
                return ResourceManager.GetString("IBM, Russian (866)", resourceCulture);
            }
        }
        internal static string IBM__Turkish__857_ 
		{
            get 
			{
                return ResourceManager.GetString("IBM, Turkish (857)", resourceCulture);
            }
        }
        internal static string IBM__US__437_ 
		{
            get 
			{
                return ResourceManager.GetString("IBM, US (437)", resourceCulture);
            }
        }
        internal static string Multilingual_Latin_I 
		{
            get 
			{
                return ResourceManager.GetString("Multilingual Latin I", resourceCulture);
            }
        }
        internal static string Unicode___Big_Endian 
		{
            get 
			{
                return ResourceManager.GetString("Unicode - Big Endian", resourceCulture);
            }
        }
        internal static string Unicode___Little_Endian 
		{
            get 
			{
                return ResourceManager.GetString("Unicode - Little Endian", resourceCulture);
            }
        }
        internal static string UTF_7 
		{
            get 
			{
                return ResourceManager.GetString("UTF-7", resourceCulture);
            }
        }
        internal static string UTF_8 
		{
            get 
			{
                return ResourceManager.GetString("UTF-8", resourceCulture);
            }
        }
        internal static string Windows__Baltic_Rim__1257_ 
		{
            get 
			{
                return ResourceManager.GetString("Windows, Baltic Rim (1257)", resourceCulture);
            }
        }
        internal static string Windows__Cyrillic__1251_ 
		{
            get 
			{
                return ResourceManager.GetString("Windows, Cyrillic (1251)", resourceCulture);
            }
        }
        internal static string Windows__Greek__1253_ 
		{
            get 
			{
                return ResourceManager.GetString("Windows, Greek (1253)", resourceCulture);
            }
        }
        internal static string Windows__Hebrew__1255_ 
		{
            get 
			{
                return ResourceManager.GetString("Windows, Hebrew (1255)", resourceCulture);
            }
        }
        internal static string Windows__Latin_1__1252_ 
		{
            get 
			{
                return ResourceManager.GetString("Windows, Latin 1 (1252)", resourceCulture);
            }
        }
        internal static string Windows__Latin_2__1250_ 
		{
            get 
			{
                return ResourceManager.GetString("Windows, Latin 2 (1250)", resourceCulture);
            }
        }
        internal static string Windows__Turkish__1254_ 
		{
            get 
			{
                return ResourceManager.GetString("Windows, Turkish (1254)", resourceCulture);
            }
        }
    }
}
