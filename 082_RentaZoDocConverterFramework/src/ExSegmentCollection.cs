/*
 * Holds a set of legacy helpers: XML readers for quality-assessment categories, severities and
 * scores, and per-character track-change maps that are compared across segments. It also maps
 * culture ids to language codes and file extensions, carries document import options, serializes
 * Word conversions behind one process-wide lock, and examines and persists WorldServer package
 * information. The track-change comparison builds a map from character index to change info for
 * each segment and checks every character against the info found at the start position. The
 * aggregate skeleton data is built by examining a package, written as XML into a zip in a common
 * storage folder, and read back through the matching save/load pair on the per-file info class.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverters.WorldServer.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older
{
    /// <summary>
    /// Built from a Category or SubCategory XML element. It keeps its direct subcategories keyed by
    /// Id, and each subcategory holds its own children in the same way, so the tree is walked one
    /// level per lookup.
    /// </summary>
    public class TQACategory
    {
        private string abbreviation;
        private string commentHint;
        private bool commentRequired;

        public readonly string Description;
        public readonly Guid Id;
        public readonly string Name;
        /// <summary>
        /// Holds only the direct children. GetSubCategory and GetSubCategoryGuid never search
        /// deeper levels.
        /// </summary>
        private Dictionary<Guid, TQACategory> subCategories;

        /// <summary>
        /// Every value starts empty and Id starts as Guid.Empty. Because the XML constructor chains
        /// here, a child element that is absent leaves its default in place.
        /// </summary>
        public TQACategory()
        {
            this.abbreviation = string.Empty;
            this.commentHint = string.Empty;
            this.commentRequired = false;
            this.Description = string.Empty;
            this.Id = new Guid();
            this.Name = string.Empty;
            this.subCategories = new Dictionary<Guid, TQACategory>();
        }

        /// <summary>
        /// Accepting SubCategory as well as Category lets readSubCategories reuse this constructor
        /// recursively for nested levels.
        /// </summary>
        public TQACategory(XmlElement categoryEl)
            : this()
        {
            if (categoryEl.LocalName != "Category" && categoryEl.LocalName != "SubCategory")
            {
                throw new Exception("Wrong element, cannot read assessment category nor subcaterogy!");
            }
            // Each child node is cast to XmlElement, so a text or comment child directly under the
            // element makes the foreach throw InvalidCastException.
            foreach (XmlElement child in categoryEl.ChildNodes)
            {
                switch (child.LocalName)
                {
                    case "Abbreviation":
                    {
                        this.abbreviation = child.InnerText;
                        continue;
                    }
                    case "CommentHint":
                    {
                        this.commentHint = child.InnerText;
                        continue;
                    }
                    case "CommentRequired":
                    {
                        // Only the exact lowercase text "true" sets the flag; "True" or "1" leave
                        // it false.
                        this.commentRequired = child.InnerText == "true";
                        continue;
                    }
                    case "Description":
                    {
                        this.Description = child.InnerText;
                        continue;
                    }
                    case "Id":
                    {
                        // The Guid constructor throws FormatException when the text is not a valid
                        // GUID.
                        this.Id = new Guid(child.InnerText);
                        continue;
                    }
                    case "Name":
                    {
                        this.Name = child.InnerText;
                        continue;
                    }
                    case "SubCategories":
                    {
                        // If the element contains more than one SubCategories child, the last one
                        // replaces the earlier ones.
                        this.subCategories = readSubCategories(child);
                        continue;
                    }
                    default:
                    {
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty dictionary when the list element is empty or has no SubCategory element
        /// anywhere beneath it. Otherwise each direct SubCategory child is parsed and keyed by its
        /// Id.
        /// </summary>
        private Dictionary<Guid, TQACategory> readSubCategories(XmlElement subCatListEl)
        {
            if (subCatListEl.LocalName != "SubCategories")
            {
                throw new Exception("Wrong element, no TQA subcategories here!");
            }
            Dictionary<Guid, TQACategory> subCats = new Dictionary<Guid, TQACategory>();
            // GetElementsByTagName searches all descendants, but the loop below only takes direct
            // children named SubCategory. Deeper ones are picked up by the recursive constructor
            // call.
            if (!(subCatListEl.IsEmpty || subCatListEl.GetElementsByTagName("SubCategory").Count == 0))
            {
                foreach (XmlElement child in subCatListEl.ChildNodes)
                {
                    if (child.LocalName == "SubCategory")
                    {
                        TQACategory newSubCategory = new TQACategory(child);
                        // Dictionary.Add throws on a duplicate key. Two subcategories that lack an
                        // Id both keep Guid.Empty and collide here.
                        subCats.Add(newSubCategory.Id, newSubCategory);
                    }
                }
            }
            return subCats;
        }

        /// <summary>
        /// Looks up one level only and returns null, not an exception, when the id is absent.
        /// </summary>
        public TQACategory GetSubCategory(Guid id)
        {
            if (subCategories.ContainsKey(id))
            {
                return subCategories[id];
            }
            return null;
        }

        /// <summary>
        /// Linear scan with case-sensitive, ordinal string equality. It returns the first match in
        /// dictionary enumeration order and throws when no direct subcategory has that name.
        /// </summary>
        public Guid GetSubCategoryGuid(string subCatName)
        {
            foreach (TQACategory tqaSubCategory in subCategories.Values)
            {
                if (tqaSubCategory.Name.Equals(subCatName))
                {
                    return tqaSubCategory.Id;
                }
            }
            throw new Exception("TQA subcategory not found!");
        }
    }
    /// <summary>
    /// Parsed from a Severity element. Children it does not recognize are skipped, and absent ones
    /// keep Guid.Empty, an empty name or order 0.
    /// </summary>
    public class TQASeverity
    {
        public readonly Guid Id;
        public readonly string Name;
        public readonly int Order;

        public TQASeverity()
        {
            this.Id = new Guid();
            this.Name = string.Empty;
            this.Order = 0;
        }

        public TQASeverity(XmlElement severityEl)
            : this()
        {
            if (severityEl.LocalName != "Severity")
            {
                throw new Exception("Wrong element, cannot read assessment severity!");
            }
            foreach (XmlElement child in severityEl.ChildNodes)
            {
                switch (child.LocalName)
                {
                    case "Id":
                    {
                        this.Id = new Guid(child.InnerText);
                        continue;
                    }
                    case "Name":
                    {
                        this.Name = child.InnerText;
                        continue;
                    }
                    case "Order":
                    {
                        // int.Parse throws FormatException on non-numeric text, so a malformed
                        // Order aborts the whole constructor.
                        this.Order = int.Parse(child.InnerText);
                        continue;
                    }
                    default:
                    {
                        continue;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Ties a severity to a category with a numeric value. Either id stays Guid.Empty when its
    /// child element is missing.
    /// </summary>
    public class TQAScore
    {
        public readonly Guid CategoryId;
        public readonly int ScoreValue;
        public readonly Guid SeverityId;

        public TQAScore()
        {
            this.CategoryId = new Guid();
            this.ScoreValue = 0;
            this.SeverityId = new Guid();
        }

        public TQAScore(XmlElement scoreEl)
            : this()
        {
            if (scoreEl.LocalName != "Score")
            {
                throw new Exception("Wrong element, cannot read assessment score!");
            }
            foreach (XmlElement child in scoreEl.ChildNodes)
            {
                switch (child.LocalName)
                {
                    case "CategoryId":
                    {
                        this.CategoryId = new Guid(child.InnerText);
                        continue;
                    }
                    case "ScoreValue":
                    {
                        // Same parsing rule as the severity Order: non-numeric text throws.
                        this.ScoreValue = int.Parse(child.InnerText);
                        continue;
                    }
                    case "SeverityId":
                    {
                        this.SeverityId = new Guid(child.InnerText);
                        continue;
                    }
                    default:
                    {
                        continue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Helper for converting and comparing track change related structures.
    /// </summary>
    public static class TrackChangeHelper
    {
        /// <summary>
        /// Expands section ranges into one entry per character index, with End exclusive. For
        /// example, an insertion over 2..5 by A and a deletion over 4..7 by B give plain insertions
        /// at 2 and 3, an insertion by A at 4 that embeds B's deletion, and plain deletions by B at
        /// 5 and 6.
        /// </summary>
        public static Dictionary<CharIndex, RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo> CreateTrackChangeInfos(ChangeTrackSection[] insertions,
            ChangeTrackSection[] deletions)
        {
            Dictionary<CharIndex, RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo> result = new Dictionary<CharIndex, RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo>();
            foreach (ChangeTrackSection insertion in insertions)
            {
                // Overlapping insertion sections reach Add with an index that is already present,
                // which throws ArgumentException.
                for (CharIndex i = insertion.Start; i < insertion.End; i++)
                {
                    result.Add(i, new RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo(insertion.Author, insertion.TimeStamp, false, null));
                }
            }
            foreach (ChangeTrackSection deletion in deletions)
            {
                for (CharIndex i = deletion.Start; i < deletion.End; i++)
                {
                    // A deleted character that was already inserted keeps the insertion's author
                    // and time and carries the deletion as its embedded info.
                    if (result.ContainsKey(i))
                    {
                        RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo exInfo = result[i];
                        // The replacement is built from exInfo's author, time and deletion flag
                        // only, so an embedded deletion already on exInfo is replaced by this one,
                        // not chained.
                        result[i] = new RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo(exInfo.Author, exInfo.TimeStamp, exInfo.IsDeletion,
                            new RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo(deletion.Author, deletion.TimeStamp, true, null));
                    }
                    else
                    {
                        result.Add(i, new RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo(deletion.Author, deletion.TimeStamp, true, null));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Takes the change info at posFrom in the first segment as the baseline and walks the
        /// characters from posFrom through posTo, which is inclusive and counted in the last
        /// segment. It returns true at the first character whose info differs from the baseline.
        /// Indexes are relative to each segment because each segment gets its own map.
        /// </summary>
        public static bool IsDifferentTrackChangeInfo(ExSegmentCollection segments, int posFrom, int posTo)
        {
            if (segments.Count == 0)
                return false;

            // Store change track info of start position for comparison
            RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo firstChangeTrackInfo = null;
            // The baseline stays null when the start character is untracked. Later characters then
            // count as different only when they do carry change info.
            Dictionary<CharIndex, RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo> firstTrackChangeInfos = createTrackChangeInfos(segments[0].Insertions,
                segments[0].Deletions);
            if (firstTrackChangeInfos.ContainsKey((CharIndex)posFrom))
            {
                firstChangeTrackInfo = firstTrackChangeInfos[(CharIndex)posFrom];
            }

            // Go over segments to make comparison for each character
            for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
            {
                // Create changeTrackInfo for current segment
                Dictionary<CharIndex, RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo> trackChangeInfos = createTrackChangeInfos(
                    segments[segmentIndex].Insertions, segments[segmentIndex].Deletions);

                // If first position is changed but current range has no change track, return true
                if (firstChangeTrackInfo != null && trackChangeInfos.Count == 0)
                    return true;
                
                // Only the first segment starts at posFrom; every later segment is scanned from
                // its first character.
                for (int charIndex = segmentIndex == 0 ? posFrom : 0; charIndex < segments[segmentIndex].TextWithTags.Length; charIndex++)
                {
                    // With a single segment, posFrom 2 and posTo 4, characters 2, 3 and 4 are
                    // compared and the check at 5 returns false.
                    if (segmentIndex == segments.Count - 1 && charIndex > posTo)
                        return false; //no difference found

                    // If segment is not last and character is whitespace, and rest of segment is whitespace too,
                    // then do not continue examination
                    if (segmentIndex < segments.Count - 1 &&
                        CharType.IsWhiteSpace(segments[segmentIndex].TextWithTags[charIndex]) &&
                        firstChangeTrackInfo != null &&
                        isOnlyWsUntilEnd(segments[segmentIndex].TextWithTags, charIndex))
                    {
                        // Trailing whitespace in a segment that is not the last is ignored only
                        // when the baseline is tracked, so an untracked gap between tracked
                        // segments does not count as a difference.
                        continue;
                    }

                    // A character with no entry in its segment's map is treated as untracked
                    // (null) and compared against the baseline that way.
                    RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo currentChangeTrackInfo = trackChangeInfos.ContainsKey(new CharIndex(charIndex)) ?
                        trackChangeInfos[new CharIndex(charIndex)] : null;
                    if (IsDifferentChangeTrackInfo(currentChangeTrackInfo, firstChangeTrackInfo))
                    {
                        return true;
                    }                    
                }
            }
            // Reached when the last segment ends before posTo, or when every character compared
            // equal.
            return false;
        }

        /// <summary>
        /// Return true if all characters are whitespaces until the end of text
        /// </summary>
        /// <param name="text"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private static bool isOnlyWsUntilEnd(string text, int pos)
        {
            // When pos equals the text length the loop does not run and the result is true.
            for (int i = pos; i < text.Length; i++)
            {
                if (!CharType.IsWhiteSpace(text[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Follows the same expansion and nesting rules as CreateTrackChangeInfos, but starts at
        /// the range's Start and stops before Range.End. Overlapping insertions throw in the same
        /// way.
        /// </summary>
        private static Dictionary<CharIndex, RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo> createTrackChangeInfos(ChangeTrackRange[] insertions,
            ChangeTrackRange[] deletions)
        {
            Dictionary<CharIndex, RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo> result = new Dictionary<CharIndex, RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo>();
            foreach (ChangeTrackRange insertion in insertions)
            {
                CharIndex i = insertion.Start;
                while (i < insertion.Range.End)
                {
                    result.Add(i, new RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo(insertion.Author, insertion.TimeStamp, false, null));
                    i++;
                }
            }
            foreach (ChangeTrackRange deletion in deletions)
            {
                CharIndex i = deletion.Start;
                while (i < deletion.Range.End)
                {
                    if (result.ContainsKey(i))
                    {
                        RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo exInfo = result[i];
                        result[i] = new RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo(exInfo.Author, exInfo.TimeStamp, exInfo.IsDeletion,
                            new RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo(deletion.Author, deletion.TimeStamp, true, null));
                    }
                    else
                    {
                        result.Add(i, new RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo(deletion.Author, deletion.TimeStamp, true, null));
                    }
                    i++;
                }
            }
            return result;
        }

        /// <summary>
        /// Two nulls are equal, and a null paired with a non-null is different. Otherwise author,
        /// time, deletion flag and then the embedded deletion chain are compared.
        /// </summary>
        public static bool IsDifferentChangeTrackInfo(RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo first, RentaZo.CoreStructures.SegmentBuilder.ChangeTrackInfo second)
        {
            if (first == null && second == null)
                return false;

            if (first == null && second != null)
                return true;
            if (first != null && second == null)
                return true;

            if (first.Author != second.Author)
                return true;
            if (first.TimeStamp != second.TimeStamp)
                return true;
            if (first.IsDeletion != second.IsDeletion)
                return true;

            // Recurses down the embedded chain. It stops when both embedded values are null or
            // when one side ends first, which counts as a difference.
            return TrackChangeHelper.IsDifferentChangeTrackInfo(first.EmbeddedDeletion, second.EmbeddedDeletion);
        }
    }

    public static class TransitPackageLanguageExtensionHelper
    {
        /// <summary>
        /// Resolves a numeric culture id through the language table. A single match returns its
        /// Microsoft code as is. With several matches, the first code must be non-empty; if the
        /// codes disagree, the entry whose three-letter ISO code contains a hyphen wins.
        /// </summary>
        public static String GetExtensionFromCultureId(String cultureId)
        {
            // Int32.Parse throws FormatException when the id is not numeric, before the table is
            // consulted.
            List<RentaZo.Languages.LanguageData.InnerLanguageDataItem> list = RentaZo.Languages.LanguageData.GetAllLanguagesFromCultureId(Int32.Parse(cultureId));

            if (list.Count() == 0)
                throw new Exception("Language with " + cultureId + " culture id is not supported.");

            if (list.Count() == 1)
                return list[0].MSLangCode;

            String firstMSLangCode = list[0].MSLangCode;

            if (firstMSLangCode.Equals(string.Empty))
                throw new Exception("Language with " + cultureId + " culture id has no Microsoft language code for file extension.");

            if (list.Any(x => x.MSLangCode != firstMSLangCode))
                return list.Find(x => x.IsoCode3Letter.Contains("-")).MSLangCode;

            return firstMSLangCode;
        }

        /// <summary>
        /// Five specific ids are replaced by fixed values; any other id is returned unchanged.
        /// </summary>
        public static string MapTransitSpecificCultureIdToMicrosoftLanguageCode(string cultureId)
        {
            switch (cultureId)
            {
                case "31751": return "7";
                case "31753": return "9";
                case "31754": return "10";
                case "31756": return "12";
                case "31763": return "1043";
                default: return cultureId;
            }
        }

        /// <summary>
        /// The same five ids map to fixed extensions. Every other id goes through the table lookup
        /// and may throw as that method does.
        /// </summary>
        public static string MapTransitSpecificCultureIdToNxtLanguageFileExtension(string cultureId)
        {
            switch (cultureId)
            {
                case "31751": return "DE1";
                case "31753": return "EN1";
                case "31754": return "ES1";
                case "31756": return "FR1";
                case "31763": return "NLS";
                default: return GetExtensionFromCultureId(cultureId);
            }
        } 
    }

    /// <summary>
    /// Carries the chosen import action together with the match data for update or reimport and the
    /// project's target languages.
    /// </summary>
    public class TranslationDocImportOptions: ICloneable
    {
        public enum ImportActions
        {
            ImportAsNew,
            Reimport,
            Update
        }

        public TranslationDocImportOptions.ImportActions ImportAction { get; set; }

        public DocumentMatchForUpdate MatchForUpdate { get; set; }

        public DocUpdateOptionsBase DocUpdateOptions { get; set; }

        /// <summary>
        /// The list can be replaced only by the constructor, but callers can still add to or remove
        /// from it.
        /// </summary>
        public List<DocumentMatchForReimport> MatchesForReimport { get; private set; }

        /// <summary>
        /// Target langs used in the project.
        /// </summary>
        public List<string> ProjectTargetLangs { get; private set; }

        public TranslationDocImportOptions()
        {
            MatchesForReimport = new List<DocumentMatchForReimport>();
            ProjectTargetLangs = new List<string>();
        }
        /// <summary>
        /// Creates an instance with the given reimport matches and project target languages.
        /// </summary>
        /// <param name="matchesForReimport">The matches for reimport.</param>
        public TranslationDocImportOptions(IEnumerable<DocumentMatchForReimport> matchesForReimport, List<String> projectTargetLangs)
            : this()
        {
            // A null sequence leaves the empty list made by the default constructor.
            if (matchesForReimport != null)
            {
                this.MatchesForReimport = matchesForReimport.ToList();
            }

            // List.AddRange throws ArgumentNullException when projectTargetLangs is null, so
            // callers must pass a list, even an empty one.
            this.ProjectTargetLangs.AddRange(projectTargetLangs);
        }

        /// <summary>
        /// MemberwiseClone is shallow: the clone shares the same reimport list, target language
        /// list and update option objects with the original.
        /// </summary>
        public object Clone()
        {
            return (TranslationDocImportOptions) MemberwiseClone();
        }
    }
    
    /// <summary>
    /// Both methods take the same static lock, so at most one Word load-and-save runs at a time
    /// across the whole process.
    /// </summary>
    public static class WordAsposeSingleThreadSaver
    {
        /// <summary>
        /// Shared by Save and SaveInSingleThread. It is static, so the serialization spans every
        /// caller in the process.
        /// </summary>
        static object locker = new object();

        public static void Save(string inputFilePath, string outputFilePath, Aspose.Words.Saving.SaveOptions saveOptions = null)
        {
            lock (locker)
            {
                // This assures that a license has been set up at the right place. It must be set up in each 
                // thread and process so it is set up here, in every save call.
                AsposeLicenseInit.AssureWordsLicenseSet();

                // The input document is loaded inside the lock as well, so loading is serialized
                // together with saving.
                Aspose.Words.Document doc = new Aspose.Words.Document(inputFilePath);
                if (saveOptions == null)
                {
                    // Without options the library picks the output format itself from the output
                    // path.
                    doc.Save(outputFilePath);
                }
                else
                {
                    doc.Save(outputFilePath, saveOptions);
                }
            }
        }

        /// <summary>
        /// Same locking and license steps as Save, but the caller names the output format
        /// explicitly instead of passing options.
        /// </summary>
        public static void SaveInSingleThread(string inputFilePath, string outputFilePath, Aspose.Words.SaveFormat saveFormat)
        {
            lock (locker)
            {
                // This assures that a license has been set up at the right place. It must be set up in each 
                // thread and process so it is set up here, in every save call.
                AsposeLicenseInit.AssureWordsLicenseSet();

                Aspose.Words.Document doc = new Aspose.Words.Document(inputFilePath);
                doc.Save(outputFilePath, saveFormat);
            }
        }
    }

    /// <summary>
    /// Aggregate information collected from all sources of a package
    /// about the created skeleton files that are associated with
    /// language-independent files that are not split.
    /// </summary>
    public class WorldServerAggregateSkeletonInfo
    {
        /// <summary>
        /// The XML is written under this entry name inside the zip, and LoadAggregateSkeletonInfo
        /// expects the same names when it extracts.
        /// </summary>
        private const string AggregateSkeletonInfoZip = "AggregateSkeletonInfo.zip";
        private const string AggregateSkeletonInfoXml = "AggregateSkeletonInfo.xml";
        private const string AggregateSkeletonInfoElement = "AggregateSkeletonInfo";

        private List<WorldServerLangIndependentFileInfo> langIndependentFileInfos;
        public List<WorldServerLangIndependentFileInfo> LangIndependentFileInfos
        {
            get { return langIndependentFileInfos; }
        }

        public WorldServerAggregateSkeletonInfo()
        {
            langIndependentFileInfos = new List<WorldServerLangIndependentFileInfo>();
        }

        /// <summary>
        /// Keeps the caller's list reference, so later changes to that list show up here.
        /// </summary>
        public WorldServerAggregateSkeletonInfo(List<WorldServerLangIndependentFileInfo> langIndependentFileInfos)
        {
            this.langIndependentFileInfos = langIndependentFileInfos;
        }

        /// <summary>
        /// Examines the package at the given path and records one entry per file found, each with a
        /// newly generated group id.
        /// </summary>
        public WorldServerAggregateSkeletonInfo(String originalPath)
            : this()
        {
            WorldServerExamineInfo fileInfo = getSplitAndNonSplitInformation(originalPath);

            foreach (var info in fileInfo.FileInformation)
            {
                // Guid.NewGuid makes the ids differ on every run. A file reported by both the
                // split and the non-split examination gets two entries with different ids.
                langIndependentFileInfos.Add(new WorldServerLangIndependentFileInfo(info.OriginalFileName, System.Guid.NewGuid()));
            }
        }

        /// <summary>
        /// Creates an aggregate skeleton object from the provided import options.
        /// </summary>
        /// <param name="importTask">Data regarding the document import that determines LangIndependentGroupIds for a documents.</param>
        public static void CreateAndSaveAggregateSkeletonInfo(ImportTask importTask)
        {
            // The skeleton info is built from the import's original path and then written into the
            // task's common storage folder.
            WorldServerAggregateSkeletonInfo aggregateSkeletonInfo = new WorldServerAggregateSkeletonInfo(
                importTask.ImportOptions.OriginalPath);
            // The storage object and its folder are created on demand, so this call also fills in
            // the task's CommonStorageFolder for later steps.
            if (importTask.CommonStorageFolder == null)
                importTask.CommonStorageFolder = new Sdk.CommonStorage();
            if (!importTask.CommonStorageFolder.Created)
                importTask.CommonStorageFolder.CreateFolder();

            aggregateSkeletonInfo.saveAggregateSkeletonInfo(importTask.CommonStorageFolder.Folder, Encoding.UTF8);
        }

        /// <summary>
        /// Get a source file's splitted and non-splitted project information to determine wich language independent file is splitted or not.
        /// </summary>        
        private static WorldServerExamineInfo getSplitAndNonSplitInformation(String originalPath)
        {
            // Treats .xlz and .wsxz, in any letter case, as zipped packages.
            bool isZipped = (Path.GetExtension(originalPath).ToUpperInvariant() == ".XLZ" ||
                 Path.GetExtension(originalPath).ToUpperInvariant() == ".WSXZ");
            List<WorldServerFileInformation> fileInfo = new List<WorldServerFileInformation>();
            // The package is examined twice, once without splitting and once with splitting, and
            // both result lists are concatenated.
            List<WorldServerFileInformation> nonSplittedFileInfo = WorldServerPackageImportHandler.GetInformationFromSourceFile(originalPath, isZipped, DocumentSplitMode.DoNotSplit);
            if (nonSplittedFileInfo != null)
                fileInfo.AddRange(nonSplittedFileInfo);

            fileInfo.AddRange(WorldServerPackageImportHandler.GetInformationFromSourceFile(originalPath, isZipped, DocumentSplitMode.Split));

            // NotSet marks that this combined list mixes results from both split modes.
            return new WorldServerExamineInfo(isZipped, DocumentSplitMode.NotSet, fileInfo);
        }

        /// <summary>
        /// Save an Aggregate Skeleton Info to a .xml file to the root of a storageDir.
        /// </summary>        
        private void saveAggregateSkeletonInfo(String storageDir, Encoding encoding)
        {
            // The XML is first written next to the zip in storageDir, then compressed and removed.
            String tempPath = Path.Combine(storageDir, AggregateSkeletonInfoXml);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = encoding;
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(tempPath, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement(AggregateSkeletonInfoElement);
                // The layout is AggregateSkeletonInfo, then LangIndependentFiles, then one
                // LangIndependentFile per entry. This is the shape LoadLangIndependentFileInfos
                // walks back.
                writer.WriteStartElement(WorldServerLangIndependentFileInfo.LangIndependentFilesElement);

                foreach (WorldServerLangIndependentFileInfo info in langIndependentFileInfos)
                    info.Save(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
            }

            // compress with sharplib
            RentaZo.Utils.Zip.ZipIOHelper.CompressFile(tempPath, Path.Combine(storageDir, AggregateSkeletonInfoZip), AggregateSkeletonInfoXml);

            // delete the uncompressed xml
            if (File.Exists(tempPath))
                Bridarix.Utils.IOHelper.DeleteFileRetry(tempPath);
        }

        /// <summary>
        /// Load an Aggregate Skeleton Info from a .xml file in the root a storageDir.
        /// </summary>        
        public static WorldServerAggregateSkeletonInfo LoadAggregateSkeletonInfo(String storageDir)
        {
            // A missing zip, or a zip without the expected XML entry, yields an empty info rather
            // than an exception.
            WorldServerAggregateSkeletonInfo aggregateSkeletonInfo = new WorldServerAggregateSkeletonInfo(new List<WorldServerLangIndependentFileInfo>());

            String zipName = Path.Combine(storageDir, AggregateSkeletonInfoZip);
            // if the Aggregate Skeleton doesn't exist, then just return no information
            if (!File.Exists(zipName)) return aggregateSkeletonInfo;

            string tempPath;
            // The extracted files live in a temporary folder that exists only for the scope of
            // this using block.
            using (Bridarix.Utils.TempPathHelper.GetTempFolderForScope(out tempPath))
            {
                // extract the .zip
                RentaZo.Utils.Zip.ZipIOHelper.ExtractFile(zipName, tempPath);

                var aggregatePackageXmlFile = Path.Combine(tempPath, AggregateSkeletonInfoXml);
                if (!File.Exists(aggregatePackageXmlFile))
                    return aggregateSkeletonInfo;

                using (System.IO.FileStream fileStream = System.IO.File.OpenRead(aggregatePackageXmlFile))
                {
                    using (XmlReader reader = XmlReader.Create(fileStream))
                    {
                        while (reader.Read())
                        {
                            switch (reader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    // Every LangIndependentFiles element encountered replaces the
                                    // list, so if there are several, the last one wins.
                                    switch (reader.Name)
                                    {
                                        case WorldServerLangIndependentFileInfo.LangIndependentFilesElement:
                                            // The reader is positioned on the start element here,
                                            // which is the precondition
                                            // LoadLangIndependentFileInfos checks.
                                            aggregateSkeletonInfo.langIndependentFileInfos = WorldServerLangIndependentFileInfo.LoadLangIndependentFileInfos(reader);
                                            break;
                                    }
                                    break;
                            }
                        }
                        reader.Close();
                    }
                }
            }
            return aggregateSkeletonInfo;
        }
    }

    /// <summary>
	/// A class that examines other reader file data to see how many and what type are readable.
	/// </summary>
	public class WorldServerExamineInfo
    {
        public readonly bool IsZipped;
        public readonly DocumentSplitMode SplitDocuments;
        public readonly List<WorldServerFileInformation> FileInformation;

        public WorldServerExamineInfo(bool isZipped, DocumentSplitMode splitDocuments, List<WorldServerFileInformation> fileInformation)
        {
            IsZipped = isZipped;
            SplitDocuments = splitDocuments;
            FileInformation = fileInformation;
        }
    }

    public class WorldServerFileExaminer
    {
        /// <summary>
        /// An xliff root counts as original SDLXLIFF only when this namespace is among those in
        /// scope.
        /// </summary>
        private const string SdlXliffNamespace = "http://sdl.com/FileTypes/SdlXliff/1.0";

        /// <summary>
        /// The list of well known (by simple extension checking) file extension.
        /// </summary>
        private static List<string> ValidWorldServerExtensions = new List<string>() { ".sdlxliff", ".xlf" };

        /// <summary>
        /// Other file extensions that we want to check by the content of the file. We want to display them in the UI but want to check first.
        /// </summary>
        private static List<string> ValidXliffExtensions = new List<string>() { ".xlif", ".xliff", ".xliffdoc" };

        /// <summary>
        /// Both stay false unless a check below sets them.
        /// </summary>
        public readonly bool IsValidWorldServerFile;
        public readonly bool IsSDLXLIFF;

        /// <summary>
        /// Create an instance that looks at a file (could be a file path or a zipentry name) to determine if it is a valid WorldServer file.
        /// </summary>
        /// <param name="filePath">The file to examine.</param>
        /// <param name="isZipentry">Is the file a zip entry.</param>
        public WorldServerFileExaminer(string filePath, bool isZipentry = false)
        {
            // Zip entries are judged by extension alone, accepting only .sdlxliff and .xlf; the
            // other XLIFF extensions and content sniffing are used only for files on disk.
            if (isZipentry)
            {
                string extension = Path.GetExtension(filePath).ToLowerInvariant();
                if (ValidWorldServerExtensions.Contains(extension))
                {
                    IsValidWorldServerFile = true;
                    IsSDLXLIFF = (extension == ".sdlxliff");
                }
            }
            else
            {
                string extension = Path.GetExtension(filePath).ToLowerInvariant();
                if (ValidWorldServerExtensions.Contains(extension) || ValidXliffExtensions.Contains(extension))
                {
                    IsValidWorldServerFile = true;
                    IsSDLXLIFF = (extension == ".sdlxliff");
                }
                else
                {
                    // A file with an unknown extension is opened and scanned for an xliff element;
                    // the result also decides the SDLXLIFF flag.
                    IsValidWorldServerFile = isValidFileWithModifiedExtension(filePath, out IsSDLXLIFF);
                }
            }
        }

        /// <summary>
        /// Check if a file is a valid WorldServer file based on examining the file content.
        /// </summary>
        /// <param name="filePath">The file path to examine.</param>
        /// <param name="isOriginallySDLXLIFF">Determines if a file is originally sdlxliff or not. If not, it could be something like an xlf or other.</param>
        /// <returns></returns>
        public static bool isValidFileWithModifiedExtension(string filePath, out bool isOriginallySDLXLIFF)
        {
            // Scans the whole file node by node. It returns true once any node named xliff is
            // seen, and it marks the file as SDLXLIFF when that node has the SDL namespace in
            // scope and exactly three namespaces in total.
            isOriginallySDLXLIFF = false;
            bool result = false;

            try
            {
                using (XmlTextReader reader = new XmlTextReader(new StreamReader(filePath)))
                {
                    // Clearing the resolver stops the reader from fetching external DTDs or
                    // entities while scanning.
                    reader.XmlResolver = null;
                    while (!reader.EOF)
                    {
                        try
                        {
                            // Web and file-not-found errors on a single read are ignored and
                            // scanning continues. Any other exception leaves through the outer
                            // catch.
                            reader.Read();
                        }
                        catch (System.Net.WebException) // test for errors in url reading
                        { //do nothing
                        }
                        catch (FileNotFoundException) // test for errors in file reading
                        { //do nothing                               
                        }

                        // The name is checked after every read, so the xliff end element matches
                        // as well. The flags are only ever set to true here, never reset.
                        switch (reader.Name)
                        {
                            case "xliff":
                                result = true;
                                // GetNamespacesInScope with All returns every namespace visible at
                                // this node, which is the set counted against three.
                                IDictionary<string, string> dic = reader.GetNamespacesInScope(System.Xml.XmlNamespaceScope.All);
                                //This is to make sure this is an original sdlxliff file. Sometimes files are exported with the xml element but no other namespase.
                                if (dic.Values.Contains(SdlXliffNamespace) && dic.Count == 3)
                                {
                                    isOriginallySDLXLIFF = true;
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
                //do nothing
            }
            // After an exception the result is whatever had been found before the failure, which
            // is false when no xliff node had been read.
            return result;
        }
    }

    /// <summary>
    /// Container for lang independent file information.
    /// </summary>
    public class WorldServerLangIndependentFileInfo
    {
        /// <summary>
        /// Public because LoadAggregateSkeletonInfo matches on this element name when deciding
        /// where to start loading.
        /// </summary>
        public const String LangIndependentFilesElement = "LangIndependentFiles";
        const String LangIndependentFileElement = "LangIndependentFile";
        const String DocumentNameAttribute = "DocumentName";
        const String LangIndependentGroupIdAttribute = "LangIndependentGroupId";

        public readonly string DocumentName;
        public readonly Guid LangIndependentGroupId;

        public WorldServerLangIndependentFileInfo(string documentName, Guid langIndependentGroupId)
        {
            DocumentName = documentName;
            LangIndependentGroupId = langIndependentGroupId;
        }

        /// <summary>
        /// Writes one empty element with both values as attributes. The group id uses Guid's
        /// default string form, which Guid.Parse reads back.
        /// </summary>
        public void Save(XmlWriter writer)
        {
            writer.WriteStartElement(LangIndependentFileElement);
            writer.WriteAttributeString(DocumentNameAttribute, DocumentName);
            writer.WriteAttributeString(LangIndependentGroupIdAttribute, LangIndependentGroupId.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// The reader must sit on a LangIndependentFiles start element, or ArgumentException is
        /// thrown. Reading continues until the matching end element and collects every
        /// LangIndependentFile element found along the way.
        /// </summary>
        public static List<WorldServerLangIndependentFileInfo> LoadLangIndependentFileInfos(XmlReader reader)
        {
            List<WorldServerLangIndependentFileInfo> listItems = new List<WorldServerLangIndependentFileInfo>();

            // Check if element is valid.
            if (reader.IsStartElement(LangIndependentFilesElement))
            {
                // If the element is empty do not read any further    
                if (reader.IsEmptyElement)
                {
                    // An empty element such as <LangIndependentFiles/> has no end tag, so it must
                    // return here rather than read past it.
                    return listItems;
                }

                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            {
                                // Matches by name at any depth inside the container, so a nested
                                // LangIndependentFile would be collected too.
                                if (reader.Name == LangIndependentFileElement)
                                {
                                    // A missing group id attribute gives null, which makes
                                    // Guid.Parse throw. A missing document name stays null in the
                                    // entry.
                                    WorldServerLangIndependentFileInfo item = new WorldServerLangIndependentFileInfo(
                                        reader.GetAttribute(DocumentNameAttribute),
                                        System.Guid.Parse(reader.GetAttribute(LangIndependentGroupIdAttribute)));

                                    listItems.Add(item);
                                }
                                break;
                            }
                        case XmlNodeType.EndElement:
                            {
                                if (reader.Name == LangIndependentFilesElement)
                                {
                                    // Returns with the reader on the container's end element,
                                    // leaving the caller's read loop to continue after it.
                                    return listItems;
                                }
                                break;
                            }
                    }
                }
            }
            else
            {
                throw new ArgumentException("The XmlReader's current node should be a LangIndependentFilesElement node.");
            }

            // Reached only when the input ends before the container's end element; entries read so
            // far are returned.
            return listItems;
        }
    }
}
