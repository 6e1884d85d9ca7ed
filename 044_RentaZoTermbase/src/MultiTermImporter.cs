/*
 * Imports a termbase export into a termbase through abstract hooks that derived classes implement.
 * The export can be a .zip holding a .xdt definition file, a .xml data file and a media folder; an
 * unpacked folder; or a lone .xml file. Prepare must run before ImportIntoTB. It locates the files
 * and builds the field table (metas), from the .xdt for a new or truncated termbase, or from three
 * fixed fields for an existing one. It then pre-reads the XML once to size progress and count how
 * often each field repeats. ImportIntoTB reads the XML again and builds one entry per conceptGrp
 * through the recursive ReadGrp, passing each entry to AddEntry. Every warning goes both to the
 * job log and to RecordedWarnings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using System.Linq;
using RentaZo.Termbase.Common;
using System.Globalization;
using RentaZo.Common.Job;
using Bridarix.Utils;
using RentaZo.Languages;
using RentaZo.Common.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Termbase.Common.Server;

namespace RentaZo.Termbase
{
    public abstract partial class MultiTermImporter<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Set only by the new-termbase constructor; both other constructors leave it null.
        /// </summary>
        private readonly TBCreateInfo createInfo;
        /// <summary>
        /// Given by the existing and truncated constructors. The new-termbase constructor leaves it
        /// null, yet ReadGrp reads its Languages for every language group of a new termbase, so it
        /// must be assigned before ImportIntoTB runs.
        /// </summary>
        protected TBGlobalInfo tbInfo;

        /// <summary>
        /// For a .zip source, Unzipify appends "_extract" to this path, and from then on it names
        /// the folder that the files are searched in.
        /// </summary>
        private string sourceFileOrFolder;
        /// <summary>
        /// When true, spaces become underscores both in .xdt tree node names and in XML descrip
        /// types, so the two sides produce matching field names.
        /// </summary>
        private readonly bool underscorize;
        /// <summary>
        /// When true, the pre-read pass adds picklist values that are missing from the definition
        /// to the field's picks, with a warning, so that the import pass accepts them.
        /// </summary>
        private readonly bool autoExpandMultiplePicklist;
        /// <summary>
        /// Starting Modifier of every imported entry; a non-empty modification transaction in the
        /// XML replaces it for that entry.
        /// </summary>
        private readonly string modifier;
        protected MTImportType importType;

        /// <summary>
        /// Set by Unzipify; it stays null for an existing termbase when no .xdt is found, which
        /// ReadLanguages and BuildFields would need, but those run only for new or truncated
        /// termbases.
        /// </summary>
        private string xdtPath;
        private string xmlPath;
        /// <summary>
        /// Null when no media folder is found; ImportValue then reports every image value as a
        /// missing file.
        /// </summary>
        private string mediaDir;
        /// <summary>
        /// Locale strings read from the Languages section of the .xdt by ReadLanguages.
        /// </summary>
        private List<string> languages;
        /// <summary>
        /// Fields declared in the .xdt TerminologyFields section, keyed by their plain,
        /// non-underscorized name; ReadNode clones them into metas.
        /// </summary>
        private Dictionary<string, Meta> rawMetas;
        /// <summary>
        /// Fields keyed by their full prefixed name, such as "Source_Note". ReadGrp imports a
        /// descrip only when its name is here and the field is allowed at the current scope. Each
        /// Count is raised during pre-read to the largest number of repetitions seen in one group.
        /// </summary>
        private Dictionary<string, Meta> metas;
        /// <summary>
        /// Becomes true together with the next flag, once the pre-read sees a Status value of
        /// "Forbidden" or "None". After that, later Status values are no longer examined.
        /// </summary>
        private bool hasStatusFieldForSettingForbiddenSet = false;
        /// <summary>
        /// When true, the import pass turns a Status value of "Forbidden" into the boolean
        /// Forbidden field and does not import Status as an ordinary field.
        /// </summary>
        private bool hasStatusFieldForSettingForbidden = false;
        /// <summary>
        /// Every warning passed through LogAndRecordWarning is also added here, with its key and
        /// arguments.
        /// </summary>
        public TBImportWarnings RecordedWarnings { get; } = new TBImportWarnings();
        
        /// <summary>
        /// Field names already reported as unknown; each unknown name is recorded once, normally
        /// during the pre-read, so the import pass does not warn again.
        /// </summary>
        private readonly List<string> noSuchMetas = new List<string>();
        private const string StatusMetaName = "Status";
        private const string StatusForbiddenValue = "Forbidden";

        /// <summary>
        /// Values longer than this are cut to this many characters by AssertMaxFieldLength.
        /// </summary>
        private const int maxFieldLength = 4096;
        /// <summary>
        /// Optional renaming of fields per scope, null when none is passed. ReadGrp indexes it
        /// directly by scope, so when it is given it must hold a list for each scope at which a
        /// known descrip occurs.
        /// </summary>
        private readonly Dictionary<TBMetaScope, List<BeginImportFromMultiTermParams.MappedField>> newMetas;
        /// <summary>
        /// Entry fields that AddMetaDef accepts alongside an existing definition without checking
        /// its type. For boolean, date and integer fields, it then adds no numbered copies, and for
        /// picklists it skips the value comparison; string and image fields ignore this list.
        /// </summary>
        private readonly Dictionary<TBMetaScope, List<string>> metasWithoutConflictCheck = new Dictionary<TBMetaScope, List<string>>
        {
            { TBMetaScope.Entry, new List<string> { "Domain", "Subject", "Client", "Project" } }
        };

        /// <summary>
        /// Sets up an import that creates a new termbase from createInfo; tbInfo stays null here.
        /// </summary>
        protected MultiTermImporter(TBCreateInfo createInfo, string sourceFileOrFolder, bool underscorize, bool autoExpandMultiplePicklist, Dictionary<TBMetaScope, List<BeginImportFromMultiTermParams.MappedField>> mappedFields = null)
        {
            // Rejects an empty path as well as null.
            if (string.IsNullOrEmpty(sourceFileOrFolder))
            {
                throw new ArgumentNullException("sourceFileOrFolder");
            }

            importType = MTImportType.CreateNewTB;
            this.tbInfo = null;
            this.createInfo = createInfo ?? throw new ArgumentNullException("createInfo");
            this.sourceFileOrFolder = sourceFileOrFolder;
            this.underscorize = underscorize;
            this.autoExpandMultiplePicklist = autoExpandMultiplePicklist;
            this.newMetas = mappedFields;

            this.modifier = Bridarix.Utils.Utils.StringExtensions.FirstNotNullOrEmpty(new string[] { createInfo.AuthorInfo, Environment.UserName });

            SetupJobInfo();
        }

        /// <summary>
        /// Sets up an import into an existing termbase. No field mapping can be passed, so newMetas
        /// stays null. A non-empty executor becomes the modifier; otherwise the termbase author is
        /// used.
        /// </summary>
        protected MultiTermImporter(TBGlobalInfo tbInfo, string filePath, string executor, bool underscorize, bool autoExpandMultiplePicklist)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("sourceFile");
            }

            importType = MTImportType.UseExistingTB;
            this.tbInfo = tbInfo ?? throw new ArgumentNullException("tbInfo");
            this.createInfo = null;
            this.sourceFileOrFolder = filePath;
            this.underscorize = underscorize;
            this.autoExpandMultiplePicklist = autoExpandMultiplePicklist;

            this.modifier = string.IsNullOrEmpty(executor) ? tbInfo.AuthorInfo : executor;

            SetupJobInfo();
        }

        /// <summary>
        /// Sets up an import into a termbase that has been emptied beforehand; fields are read from
        /// the .xdt as for a new termbase.
        /// </summary>
        protected MultiTermImporter(TBGlobalInfo tbInfo, string sourceFileOrFolder, bool underscorize, bool autoExpandMultiplePicklist, Dictionary<TBMetaScope, List<BeginImportFromMultiTermParams.MappedField>> mappedFields = null)
        {
            if (string.IsNullOrEmpty(sourceFileOrFolder))
            {
                throw new ArgumentNullException("sourceFileOrFolder");
            }

            importType = MTImportType.UseTruncatedTB;
            this.tbInfo = tbInfo ?? throw new ArgumentNullException("tbInfo");
            this.createInfo = null;
            this.sourceFileOrFolder = sourceFileOrFolder;
            this.underscorize = underscorize;
            this.autoExpandMultiplePicklist = autoExpandMultiplePicklist;
            this.newMetas = mappedFields;

            this.modifier = Bridarix.Utils.Utils.StringExtensions.FirstNotNullOrEmpty(new string[] { tbInfo.AuthorInfo, Environment.UserName });

            SetupJobInfo();
        }

        /// <summary>
        /// Tags the job as a termbase import and sets its localized caption.
        /// </summary>
        private void SetupJobInfo()
        {
            JobInfo.JobTypeId = JobTypeIds.ImportTB;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Import.TB.Caption");
        }

        /// <summary>
        /// The order is required. Unzipify sets xdtPath and xmlPath, and BuildFields fills metas.
        /// PreRead needs metas and raises each field's per-scope Count. AddMetaDef reads those
        /// counts to add numbered copies, so PreRead must come before the termbase is created or
        /// updated.
        /// </summary>
        private void PrepareAndCreateTB()
        {
            this.Unzipify();

            this.ReadLanguages();
            this.BuildFields();

            this.PreRead();

            this.CreateOrUpdateTB(true);
        }

        /// <summary>
        /// No .xdt is read here. The field table holds only Definition at every scope, Image at
        /// entry scope, and the boolean Forbidden at term scope. Any other descrip in the XML is
        /// therefore recorded as unknown and not imported.
        /// </summary>
        private void PrepareExistingTB()
        {
            this.Unzipify();

            Meta definition = new Meta
            {
                Name = "Definition",
                Type = MetaValueType.String
            };
            definition.IsLevel[TBMetaScope.Entry] = true;
            definition.IsLevel[TBMetaScope.Language] = true;
            definition.IsLevel[TBMetaScope.Term] = true;

            Meta image = new Meta
            {
                Name = "Image",
                Type = MetaValueType.Image
            };
            image.IsLevel[TBMetaScope.Entry] = true;
            image.IsLevel[TBMetaScope.Language] = false;
            image.IsLevel[TBMetaScope.Term] = false;

            Meta statusIsForbidden = new Meta
            {
                Name = StatusForbiddenValue,
                Type = MetaValueType.Bool
            };
            statusIsForbidden.IsLevel[TBMetaScope.Entry] = false;
            statusIsForbidden.IsLevel[TBMetaScope.Language] = false;
            statusIsForbidden.IsLevel[TBMetaScope.Term] = true;
            // Both Status flags are cleared so that the following PreRead decides them afresh.
            hasStatusFieldForSettingForbiddenSet = false;
            hasStatusFieldForSettingForbidden = false;

            this.metas = new Dictionary<string, Meta>
            {
                {"Definition", definition},
                {"Image",image },
                {StatusForbiddenValue, statusIsForbidden}
            };

            // Here the pre-read only sets progress maximums, the Status flags and the repetition
            // counts of the three fixed fields; no termbase definitions are created.
            this.PreRead();
        }

        /// <summary>
        /// Same steps as creating a new termbase, but CreateOrUpdateTB is called with false, so the
        /// definitions are applied to the emptied termbase.
        /// </summary>
        private void PrepareAfterTruncation()
        {
            this.Unzipify();

            this.ReadLanguages();
            this.BuildFields();

            this.PreRead();

            this.CreateOrUpdateTB(false);
        }

        /// <summary>
        /// Checks, prepares, unzips the import.
        /// </summary>
        protected void Prepare()
        {
            // Dispatches on the import type chosen by the constructor; any other value throws.
            if (importType == MTImportType.CreateNewTB)
            {
                PrepareAndCreateTB();
            }
            else if (importType == MTImportType.UseExistingTB)
            {
                PrepareExistingTB();
            }
            else if (importType == MTImportType.UseTruncatedTB)
            {
                PrepareAfterTruncation();
            }
            else
            {
                throw new ApplicationException("Unexpected case.");
            }
        }

        /// <summary>
        /// Imports the previously checked and unzipped import into a prepared tb file.
        /// TB creation, updating, and is handled by the derived classes.
        /// </summary>
        protected void ImportIntoTB()
        {
            JobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("TB.Import.MultiTerm.Step"));
            JobInfo.LogInfo(CommonProgressTexts.Begin);
            // One context serves the whole run: ReadGrp resets its counters at the start of each
            // group and replaces Entry on each conceptGrp.
            GrpContext ctx = new GrpContext(this.metas);

            // Opens the XML a second time; the first pass was PreRead.
            XmlReader r = XmlReader.Create(File.OpenRead(xmlPath));

            int bigEntryCount = 0;
            // Each conceptGrp is handed over as its own subtree reader, so ReadGrp cannot read
            // past the end of that entry.
            while (r.ReadToFollowing("conceptGrp"))
            {
                // Cancelling stops at an entry boundary. Entries already passed to AddEntry stay,
                // and neither the Done message nor the term-count warning is logged.
                if (jobInfo.IsCancelled)
                {
                    return;
                }
                ReadGrp(r.ReadSubtree(), "", TBMetaScope.Entry, false, ctx);

                // An existing termbase can receive languages it lacks, so these are added before
                // the entry is stored.
                if (importType == MTImportType.UseExistingTB)
                {
                    CheckAndAddNewLanguagesToTB(ctx);
                    TBHelper.HandleDefinitionAsOnlyMeta(ctx.Entry);
                }

                // The flag stays true unless some language holds more than 63 terms. An entry with
                // 64 terms in one language is counted and skipped; one with 63 is stored.
                bool isBig = true;
                foreach (TBItem lItem in ctx.Entry.Languages)
                {
                    if (lItem.Terms.Count > 63)
                    {
                        bigEntryCount++;
                        isBig = false;
                        break;
                    }
                }

                if (isBig)
                {
                    this.AddEntry(ctx.Entry);
                }

                // Progress advances for every conceptGrp, skipped or not, matching the maximum
                // that PreRead counted.
                ++this.JobInfo.CurrentProgress;
                ++this.JobInfo.CurrentGlobalProgress;
            }

            JobInfo.LogInfo(CommonProgressTexts.Done);
            // A single warning reports how many entries were skipped.
            if (bigEntryCount > 0)
            {
                LogAndRecordWarning("ToManyTerms", bigEntryCount.ToString());
            }
        }

        /// <summary>
        /// Collects the entry's language keys that tbInfo does not list and passes them to the
        /// derived class in one call. A warning per new language is logged only for a QTerm
        /// termbase.
        /// </summary>
        private void CheckAndAddNewLanguagesToTB(GrpContext ctx)
        {
            List<string> newLanguages = ctx.Entry.Languages.WhereLanguage(l => !tbInfo.Languages.Contains(l.Key)).Select(l => l.Key).ToList();
            if (newLanguages.Count > 0)
            {
                this.AddLanguagesToTB(newLanguages);
                if (tbInfo != null && tbInfo.IsQTerm)
                {
                    foreach (string l in newLanguages)
                    {
                        LogAndRecordWarning("NewLanguage", l, ctx.EntryId.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the source into xmlPath, xdtPath and mediaDir. A .zip is extracted beside
        /// itself and then searched like a folder. A .xml is used directly, with a sibling media
        /// folder. A folder is searched directly, and then mediaDir stays null. Other extensions
        /// throw, and so does a path that is neither a file nor a folder.
        /// </summary>
        private void Unzipify()
        {
            bool alreadyUnzipped = false;
            if (File.Exists(sourceFileOrFolder))
            {
                string ext = Path.GetExtension(sourceFileOrFolder);
                if (ext == ".zip")
                {
                    // The zip stream is closed in the finally block, even when extraction fails.
                    ZipInputStream s = new ZipInputStream(File.OpenRead(sourceFileOrFolder));

                    sourceFileOrFolder += "_extract";
                    try
                    {
                        ZipEntry theEntry;
                        while ((theEntry = s.GetNextEntry()) != null)
                        {
                            var unzipPath = ZipEntryPathResolver.Resolve(this.sourceFileOrFolder, theEntry.Name);
                            var directory = Path.GetDirectoryName(unzipPath);

                            // The target folder is created before the directory check, so
                            // directory entries also get their folder.
                            if (!Directory.Exists(directory))
                            {
                                Directory.CreateDirectory(directory);
                            }

                            // Entry names ending in "/" are directories and have no data to copy.
                            if (theEntry.Name.EndsWith("/"))
                            {
                                continue;
                            }

                            var streamWriter = new FileStream(unzipPath, FileMode.Create, FileAccess.Write);

                            int size;
                            byte[] data = new byte[65536];
                            // Copies in 64 KB chunks until Read returns 0; the last, empty write
                            // changes nothing.
                            do
                            {
                                size = s.Read(data, 0, data.Length);
                                streamWriter.Write(data, 0, size);
                            } while (size > 0);

                            streamWriter.Close();
                        }
                        // The media folder is taken only when the archive produced exactly one
                        // subfolder; with none or several, image values later fail with
                        // CannotFindFile.
                        string[] dirs = Directory.GetDirectories(sourceFileOrFolder);
                        this.mediaDir = dirs.Length == 1 ? dirs[0] : null;
                    }
                    catch (Exception ex_)
                    {
                        // Any failure during extraction, including file system errors, is rethrown
                        // wrapped as an unzip error.
                        throw new Exception("Unzip error.", ex_);
                    }
                    finally
                    {
                        s.Close();
                    }
                }
                else if (ext == ".xml")
                {
                    xmlPath = sourceFileOrFolder;
                    xdtPath = null;
                    // A plain data file brings no definition file, which only an existing
                    // termbase can do without.
                    if (importType != MTImportType.UseExistingTB)
                    {
                        throw new MultiTermImportException(MultiTermImportErrorCode.XdtFileMissing);
                    }
                    string mediaDirName = Path.Combine(Path.GetDirectoryName(sourceFileOrFolder), "media_" + Path.GetFileNameWithoutExtension(sourceFileOrFolder));
                    if (Directory.Exists(mediaDirName))
                    {
                        mediaDir = mediaDirName;
                    }
                    alreadyUnzipped = true;
                }
                else
                {
                    throw new Exception("Unsupported file extension. Supported file types are .zip and .xml.");
                }
            }
            else if (!Directory.Exists(sourceFileOrFolder))
            {
                throw new Exception(string.Format("Directory not found: {0}", this.sourceFileOrFolder));
            }

            // For a folder, or a zip that has just been extracted, only the top level is searched,
            // because Directory.GetFiles without a search option does not recurse.
            if (!alreadyUnzipped)
            {
                string[] xdtPaths = Directory.GetFiles(sourceFileOrFolder, "*.xdt");

                // A new or truncated termbase takes its languages and fields from the definition
                // file; an existing termbase goes on without one and leaves xdtPath as it was.
                if (xdtPaths.Length == 1)
                {
                    xdtPath = xdtPaths[0];
                }
                else if (importType != MTImportType.UseExistingTB)
                {
                    throw new MultiTermImportException(MultiTermImportErrorCode.XdtFileMissing);
                }

                string[] xmlPaths = Directory.GetFiles(sourceFileOrFolder, "*.xml");
                // No .xml file or more than one is an error for every import type.
                if (xmlPaths.Length != 1)
                {
                    throw new MultiTermImportException(MultiTermImportErrorCode.XmlFileMissing);
                }
                xmlPath = xmlPaths[0];
            }
        }

        /// <summary>
        /// Collects the text of every ItemLocale below the first Languages element of the .xdt. If
        /// there is no Languages element, the reader is not on an element and ReadSubtree throws
        /// InvalidOperationException.
        /// </summary>
        private void ReadLanguages()
        {
            this.languages = new List<string>();

            XmlReader r = XmlReader.Create(File.OpenRead(this.xdtPath));
            
            r.ReadToFollowing("Languages");
            r = r.ReadSubtree();

            while (r.ReadToFollowing("ItemLocale"))
            {
                this.languages.Add(r.ReadString());
            }
        }

        /// <summary>
        /// Walks one Node of the .xdt Tree and then its child Nodes recursively. NodeType 0, 2 and
        /// 3 switch the scope to entry, language or term and clear the prefix. Type 1 is a field.
        /// It extends the prefix with the node's text and registers a clone of the declared field
        /// under that prefixed name, valid at the current scope. Children inherit the updated
        /// prefix and scope.
        /// </summary>
        private void ReadNode(XmlReader r, string prefix, TBMetaScope scope)
        {
            // The node's own TextChild is expected before its child Nodes, because the first
            // TextChild anywhere in the subtree is taken.
            r.ReadToFollowing("TextChild");
            string node = r.ReadString();

            r.ReadToFollowing("NodeType");
            switch (r.ReadString())
            {
                case "0":
                    scope = TBMetaScope.Entry;
                    prefix = "";
                    break;
                case "1":
                    // Nested fields are joined with "_": field "Note" under field "Source" gives
                    // "Source_Note", the same name ReadGrp builds from nested descripGrps.
                    prefix = prefix == "" ? "" : prefix + "_";
                    prefix += underscorize ? node.Replace(' ', '_') : node;
                    if (!metas.ContainsKey(prefix))
                    {
                        // rawMetas is looked up by the plain node text. A field in the tree but
                        // not declared in TerminologyFields throws KeyNotFoundException. The clone
                        // shares the Picks list with its template.
                        Meta m = rawMetas[node].Clone();
                        m.Name = prefix;
                        metas.Add(prefix, m);
                    }
                    // The level is set on every visit, so a field placed under several scopes is
                    // allowed at each of them.
                    metas[prefix].IsLevel[scope] = true;
                    break;
                case "2":
                    scope = TBMetaScope.Language;
                    prefix = "";
                    break;
                case "3":
                    scope = TBMetaScope.Term;
                    prefix = "";
                    break;
                default:
                    break;
            }

            while (r.ReadToFollowing("Node"))
            {
                this.ReadNode(r.ReadSubtree(), prefix, scope);
            }
        }

        /// <summary>
        /// Reads the .xdt twice with fresh readers. The first pass turns each TerminologyFields
        /// Node into a Meta in rawMetas. The second walks the Tree from its root Node to fill metas
        /// with prefixed, scoped fields.
        /// </summary>
        private void BuildFields()
        {
            this.rawMetas = new Dictionary<string, Meta>();

            // reading Terminology Fields
            XmlReader r = XmlReader.Create(File.OpenRead(this.xdtPath));

            r.ReadToFollowing("TerminologyFields");
            r = r.ReadSubtree();

            while (r.ReadToFollowing("Node"))
            {
                // Disposing the subtree reader moves the outer reader past this Node, so the next
                // iteration finds the next field.
                using (var rf = r.ReadSubtree())
                {
                    Meta m = new Meta();

                    rf.ReadToFollowing("TextChild");
                    m.Name = rf.ReadString();
                    rf.ReadToFollowing("Type");
                    switch (rf.ReadString())
                    {
                        case "Text":
                            m.Type = MetaValueType.String;
                            break;
                        case "Number":
                            m.Type = MetaValueType.Integer;
                            break;
                        case "Boolean":
                            m.Type = MetaValueType.Bool;
                            break;
                        case "Date":
                            m.Type = MetaValueType.Date;
                            break;
                        // Every picklist becomes a multiple picklist; values repeated in the .xdt
                        // are kept once.
                        case "Picklist":
                            m.Type = MetaValueType.MultiplePicklist;
                            m.Picks = new List<string>();
                            while (rf.ReadToFollowing("PicklistValue"))
                            {
                                string v = rf.ReadString();
                                if (!m.Picks.Contains(v))
                                {
                                    m.Picks.Add(v);
                                }
                            }
                            break;
                        case "Multimedia File":
                            m.Type = MetaValueType.Image;
                            break;
                    }
                    // The description is optional and defaults to the empty string.
                    m.Description = rf.ReadToFollowing("Description") ? rf.ReadString() : "";


                    // A field name declared twice makes Dictionary.Add throw ArgumentException.
                    this.rawMetas.Add(m.Name, m);
                }
            }

            // reading Tree
            this.metas = new Dictionary<string, Meta>();

            r = XmlReader.Create(File.OpenRead(this.xdtPath));
            r.ReadToFollowing("Tree");
            r = r.ReadSubtree();

            // Only the first Node under Tree is read directly; ReadNode reaches all the others
            // through recursion.
            r.ReadToFollowing("Node");
            this.ReadNode(r.ReadSubtree(), "", TBMetaScope.Entry);
        }


        /// <summary>
        /// Handles one group element, read from a subtree reader that starts before that element.
        /// conceptGrp, languageGrp and termGrp set the scope, clear the prefix and zero that
        /// scope's counters. Outside the pre-read they also create the entry, language or term.
        /// transacGrp records creator, modifier and dates. descripGrp handles one field and its
        /// nested fields and returns. Other groups recurse into their allowed children, let the
        /// pre-read raise the counts in metas, and on closing attach the language or term to its
        /// parent.
        /// </summary>
        private void ReadGrp(XmlReader r, string prefix, TBMetaScope scope, bool preReading, GrpContext ctx)
        {
            // Moves from the start of the subtree onto its root element, whose name picks the
            // case.
            r.Read();

            switch (r.Name)
            {
                case "conceptGrp":
                    scope = TBMetaScope.Entry;
                    prefix = "";
                    // Only counters for the scope being entered are zeroed. Entry counts therefore
                    // keep running while its languages are read, and each count measures
                    // repetitions within one group.
                    for (int i = 0; i < ctx.CountMetas.Count; i++)
                    {
                        KeyValuePair<string, Meta> kvp = ctx.CountMetas.ElementAt(i);
                        ctx.CountMetas[kvp.Key].Count[scope] = 0;
                    }

                    // Each pass has its own context, so entry numbers in warnings match between
                    // the pre-read and the import, starting at 1.
                    ctx.EntryId++;
                    if (!preReading)
                    {
                        ctx.Entry = new TBEntry { Modifier = AssertMaxFieldLength(this.modifier, "Modifier", ctx.EntryId) };
                    }

                    break;
                case "languageGrp":
                    scope = TBMetaScope.Language;
                    prefix = "";
                    for (int i = 0; i < ctx.CountMetas.Count; i++)
                    {
                        KeyValuePair<string, Meta> kvp = ctx.CountMetas.ElementAt(i);
                        ctx.CountMetas[kvp.Key].Count[scope] = 0;
                    }

                    // The language is taken from the "lang" attribute, falling back to "type". If
                    // neither maps, a warning is logged and the TBItem has a null language, which
                    // is later dropped with its terms.
                    r.ReadToFollowing("language");
                    if (!preReading)
                    {
                        string lang = LanguageData.MultiTermLanguageForImport(r["lang"].ToUpper()) ?? LanguageData.MultiTermLanguageForImport(r["type"].ToUpper());
                        if (lang == null)
                        {
                            LogAndRecordWarning("UnknownLangCode", r["lang"], r["type"]);
                        }

                        ctx.Language = new TBItem(lang);
                    }

                    break;
                case "termGrp":
                    scope = TBMetaScope.Term;
                    prefix = "";
                    for (int i = 0; i < ctx.CountMetas.Count; i++)
                    {
                        KeyValuePair<string, Meta> kvp = ctx.CountMetas.ElementAt(i);
                        ctx.CountMetas[kvp.Key].Count[scope] = 0;
                    }

                    // The term text is cut to the field limit before the term is created.
                    r.ReadToFollowing("term");
                    if (!preReading)
                    {
                        ctx.Term = new TBTerm(AssertMaxFieldLength(r.ReadString(), "Term", ctx.EntryId));
                    }

                    break;
                // Only the first transac is examined. An origination sets Creator, even to empty.
                // A modification sets Modifier only when non-empty. Its date is parsed and marked
                // as UTC without conversion.
                case "transacGrp":
                    bool? isCreator = null;

                    if (!preReading && r.ReadToFollowing("transac"))
                    {
                        switch (r.GetAttribute("type"))
                        {
                            case "origination":
                                // creator
                                isCreator = true;
                                ctx.Entry.Creator = r.ReadString();
                                break;
                            case "modification":
                                // last modifier
                                isCreator = false;
                                string modifier = r.ReadString();
                                if (modifier != "")
                                {
                                    ctx.Entry.Modifier = modifier;
                                }
                                break;
                        }

                        if (isCreator.HasValue)
                        {
                            if (r.ReadToFollowing("date"))
                            {
                                DateTime dt;
                                bool success = ParseDateTime(r.ReadString(), isCreator.Value ? "Created" : "Modified", ctx.EntryId, out dt);
                                if (success)
                                {
                                    dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc);

                                    if (isCreator.Value)
                                    {
                                        ctx.Entry.Created = dt;
                                    }
                                    else
                                    {
                                        ctx.Entry.LastModified = dt;
                                    }
                                }

                            }
                        }
                    }
                    // Drains the rest of the group, so the child loop below finds nothing and
                    // nested content of the transaction is ignored.
                    while (r.Read())
                    {
                    }
                    break;
                // The field name is the parent prefix plus "_" plus the type attribute. A
                // descripGrp "Note" inside a descripGrp "Source" gives "Source_Note". The value is
                // all text nodes inside the descrip element, joined.
                case "descripGrp":
                    r.ReadToFollowing("descrip");
                    var nameFromXml = r["type"];

                    var prefix2 = prefix == "" ? "" : prefix + "_";
                    string name = prefix2 + (this.underscorize ? nameFromXml.Replace(' ', '_') : nameFromXml);
                    string value = ReadElementAllText(r);

                    // The pre-read decides once whether Status values carry the forbidden flag;
                    // any Status value of "Forbidden" or "None" is enough.
                    if (nameFromXml == StatusMetaName && preReading && !hasStatusFieldForSettingForbiddenSet)
                    {
                        if (value == StatusForbiddenValue || value == "None")
                        {
                            hasStatusFieldForSettingForbidden = true;
                            hasStatusFieldForSettingForbiddenSet = true;
                        }
                    }

                    // setting forbidden flag only if provided by the user
                    if (nameFromXml == StatusMetaName && !preReading && hasStatusFieldForSettingForbidden)
                    {
                        if (value == StatusForbiddenValue)
                        {
                            ctx.AddMeta(value, scope, new TBBooleanValue(true));
                        }
                    }
                    else if (metas.ContainsKey(name) && metas[name].IsLevel[scope])
                    {
                        Meta m = ctx.CountMetas[name];
                        m.Count[scope]++;

                        if (!preReading)
                        {
                            // A mapping entry renames MappedFieldName to FieldName. With a mapping
                            // A from B, a descrip A is skipped, and a descrip B is stored under
                            // the name A. A mapping whose target is Forbidden does not suppress
                            // its source.
                            var mapped_field = this.newMetas?[scope].FirstOrDefault(field => field.FieldName == name);
                            bool isMappedToOtherField = mapped_field != null && mapped_field.FieldName != mapped_field.MappedFieldName && mapped_field.FieldName != StatusForbiddenValue;
                            if (!isMappedToOtherField)
                            {
                                var metaField = this.newMetas?[scope].FirstOrDefault(field => field.MappedFieldName == name);
                                // The value is cut to the field limit and converted. ImportValue
                                // returns null after warning on an invalid value, and then nothing
                                // is stored.
                                var values = ImportValue(AssertMaxFieldLength(value, metas[name].Name, ctx.EntryId), metas[name], ctx.EntryId, metaField);
                                if (values != null)
                                {
                                    foreach (var v in values)
                                    {
                                        // Repetitions of a non-picklist field get numbered names.
                                        // With Count at 2, the second "Note" is stored as
                                        // "Note_1", matching the copies AddMetaDef defines.
                                        // Picklist values always share one name, and a mapped
                                        // field always uses the mapped name.
                                        if (m.Count[scope] > 1 && m.Type != MetaValueType.MultiplePicklist)
                                        {
                                            // While Status controls the forbidden flag, a descrip
                                            // typed "Forbidden" itself is not imported.
                                            if (!(nameFromXml == StatusForbiddenValue && hasStatusFieldForSettingForbidden))
                                            {
                                                ctx.AddMeta(metaField != null ? metaField.FieldName : $"{name}_{m.Count[scope] - 1}", scope, v);
                                            }
                                        }
                                        else
                                        {
                                            if (!(nameFromXml == StatusForbiddenValue && hasStatusFieldForSettingForbidden))
                                            {
                                                ctx.AddMeta(metaField != null ? metaField.FieldName : name, scope, v);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Because every clone shares one Picks list, values added here also
                            // reach the fields in metas before the termbase definitions are built.
                            // Where is evaluated lazily, so a value repeated within one field,
                            // such as "x|x", is added only once.
                            if (this.autoExpandMultiplePicklist && m.Type == MetaValueType.MultiplePicklist)
                            {
                                var newPicks = SplitMulitiPicklistField(value).Where(v => !m.Picks.Contains(v));
                                foreach (var v in newPicks)
                                {
                                    m.Picks.Add(v);
                                    LogAndRecordWarning("ValueAddedToPicklist", v, m.Name, ctx.EntryId.ToString());
                                }
                            }
                        }
                    }
                    else if (name != "" && !this.noSuchMetas.Contains(name))
                    {
                        if (tbInfo != null && tbInfo.IsQTerm)
                        {
                            LogAndRecordWarning("MetaNotFound", name);
                        }

                        this.noSuchMetas.Add(name);
                    }
                    // Nested descripGrps are read with this field's name as their prefix. The
                    // return skips the generic child loop and the count update, which run for the
                    // enclosing group instead.
                    while (r.ReadToFollowing("descripGrp"))
                    {
                        this.ReadGrp(r.ReadSubtree(), name, scope, preReading, ctx);
                    }
                    return;
                default:
                    break;
            }

            // Recurses only into allowed children. descripGrp is read at any scope; transacGrp and
            // languageGrp only directly in an entry; termGrp only in a language. Anything else is
            // read past without effect.
            while (r.Read())
            {
                if (r.Name == "descripGrp" ||
                    (scope == TBMetaScope.Entry && r.Name == "transacGrp") ||
                    (scope == TBMetaScope.Entry && r.Name == "languageGrp") ||
                    (scope == TBMetaScope.Language && r.Name == "termGrp"))
                {
                    this.ReadGrp(r.ReadSubtree(), prefix, scope, preReading, ctx);
                }
            }

            // In the pre-read, each field's count in metas rises to the largest value seen in one
            // group. Three "Note" fields in one term make metas["Note"].Count[Term] equal to 3.
            foreach (var kvp in ctx.CountMetas)
            {
                if (preReading && metas[kvp.Key].Count[scope] < kvp.Value.Count[scope])
                {
                    metas[kvp.Key].Count[scope] = kvp.Value.Count[scope];
                }
            }

            switch (scope)
            {
                case TBMetaScope.Language:
                    if (!preReading)
                    {
                        // A language with an unmapped code is dropped together with its terms.
                        if (ctx.Language.Language != null)
                        {
                            // For a new termbase, a language the termbase does not list is skipped
                            // with its terms, with a warning naming the entry.
                            if (importType == MTImportType.CreateNewTB && !tbInfo.Languages.Contains(ctx.Language.Language))
                            {
                                LogAndRecordWarning("LangMissingFromXdt", ctx.Language.Language, ctx.EntryId.ToString());
                                return;
                            }

                            // A second group for the same language in one entry is dropped with
                            // its terms; only the first is kept.
                            if (ctx.Entry.Languages.ContainsStrict(ctx.Language.Language))
                            {
                                LogAndRecordWarning("LangDuplication", ctx.Language.Language, ctx.EntryId.ToString());
                                return;
                            }
                            else
                            {
                                ctx.Entry.Languages.Add(ctx.Language);
                            }
                        }
                    }
                    break;
                case TBMetaScope.Term:
                    if (!preReading)
                    {
                        // Each finished term is appended to the current language; the finished
                        // entry is picked up by ImportIntoTB from the context.
                        ctx.Language.Terms.Add(ctx.Term);
                    }
                    break;
            }
        }

        /// <summary>
        /// Parses with the current culture; on failure it logs the value with the "Created" or
        /// "Modified" label and the entry number.
        /// </summary>
        private bool ParseDateTime(string value, string metaName, int entryId, out DateTime dt)
        {
            if (!DateTime.TryParse(value, out dt))
            {
                LogAndRecordWarning("InvalidValue", value, metaName, entryId.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Splits on "|" and "," and trims each part: "a | b,c" gives "a", "b" and "c". Empty parts
        /// are kept as empty strings.
        /// </summary>
        private List<string> SplitMulitiPicklistField(string field)
        {
            return field.Split(new char[] { '|', ',' }).Select(s => s.Trim()).ToList();
        }

        /// <summary>
        /// The first full pass over the XML, with preReading true and its own context. It raises
        /// the progress maximums once per conceptGrp. It also updates repetition counts and
        /// picklist values in metas, the Status flags and the unknown-name list.
        /// </summary>
        private void PreRead()
        {
            GrpContext context = new GrpContext(this.metas);

            XmlReader r = XmlReader.Create(File.OpenRead(this.xmlPath));

            while (r.ReadToFollowing("conceptGrp"))
            {
                this.ReadGrp(r.ReadSubtree(), "", TBMetaScope.Entry, true, context);

                ++this.JobInfo.MaxProgress;
                ++this.JobInfo.MaxGlobalProgress;
            }
        }

        /// <summary>
        /// A value of exactly 4096 characters is kept. A 5000-character value is cut to its first
        /// 4096 characters, with a warning naming the field and entry.
        /// </summary>
        private string AssertMaxFieldLength(string field, string fieldName, int entryID)
        {
            if (field.Length > maxFieldLength)
            {
                LogAndRecordWarning("LargeValue", fieldName, maxFieldLength.ToString(), entryID.ToString());
                return field.Substring(0, maxFieldLength);
            }
            return field;
        }

        /// <summary>
        /// Collects the Text nodes found until the end tag with the same name, compared
        /// case-insensitively, and leaves the reader on that end tag. Other node types are ignored.
        /// </summary>
        private string ReadElementAllText(XmlReader r)
        {
            if (r.NodeType != XmlNodeType.Element)
            {
                throw new InvalidOperationException("The current node type of the XmlReader must be Element.");
            }
            StringBuilder stringBuilder = new StringBuilder();
            string name = r.Name;
            while (r.Read() && (r.NodeType != XmlNodeType.EndElement || string.Compare(r.Name, name, StringComparison.OrdinalIgnoreCase) != 0))
            {
                if (r.NodeType == XmlNodeType.Text)
                {
                    stringBuilder.Append(r.Value);
                }
            }
            return stringBuilder.ToString();
        }


        /// <summary>
        /// Adds definitions for one field at one scope. Any exception from the lookup counts as no
        /// existing definition. A missing definition gets the base one. An existing definition of
        /// another type is rejected with a MetaDuplication warning and false. Non-picklist fields
        /// also get numbered copies from name_1 to name_{Count-1}, matching the names ReadGrp
        /// stores repetitions under.
        /// </summary>
        private bool AddMetaDef(TBMetaDefinitionData metaDefs, Meta meta, TBMetaScope scope)
        {
            TBMetaDefinition def = null;

            try
            {
                def = metaDefs.LookupDefinition(scope, meta.Name);
            }
            catch { }

            switch (meta.Type)
            {
                case MetaValueType.Bool:
                    if (def == null)
                    {
                        metaDefs.Definitions.Add(new TBBooleanMetaDefinition(meta.Name, scope, false, false, meta.Description, false, false, null, false));
                    }
                    else if (metasWithoutConflictCheck.ContainsKey(scope) && metasWithoutConflictCheck[scope].Contains(meta.Name))
                    {
                        break;
                    }
                    else if (!(def is TBBooleanMetaDefinition))
                    {
                        LogAndRecordWarning("MetaDuplication", meta.Name);
                        return false;
                    }
                    // With Count 3, this adds Note_1 and Note_2; a Count of 0 or 1 adds nothing.
                    for (int i = 1; i < meta.Count[scope]; i++)
                    {
                        metaDefs.Definitions.Add(new TBBooleanMetaDefinition($"{meta.Name}_{i}", scope, false, false, meta.Description, false, false, null, false));
                    }

                    break;
                case MetaValueType.Date:
                    if (def == null)
                    {
                        metaDefs.Definitions.Add(new TBDateTimeMetaDefinition(meta.Name, scope, false, false, meta.Description, false, false, null, false));
                    }
                    else if (metasWithoutConflictCheck.ContainsKey(scope) && metasWithoutConflictCheck[scope].Contains(meta.Name))
                    {
                        break;
                    }
                    else if (!(def is TBDateTimeMetaDefinition))
                    {
                        LogAndRecordWarning("MetaDuplication", meta.Name);
                        return false;
                    }
                    for (int i = 1; i < meta.Count[scope]; i++)
                    {
                        metaDefs.Definitions.Add(new TBDateTimeMetaDefinition($"{meta.Name}_{i}", scope, false, false, meta.Description, false, false, null, false));
                    }

                    break;
                case MetaValueType.Image:
                    if (def == null)
                    {
                        metaDefs.Definitions.Add(new TBImageMetaDefinition(meta.Name, scope, false, false, meta.Description, false, false, null, false));
                    }
                    else
                    {
                        if (!(def is TBImageMetaDefinition))
                        {
                            LogAndRecordWarning("MetaDuplication", meta.Name);
                            return false;
                        }
                    }
                    for (int i = 1; i < meta.Count[scope]; i++)
                    {
                        metaDefs.Definitions.Add(new TBImageMetaDefinition($"{meta.Name}_{i}", scope, false, false, meta.Description, false, false, null, false));
                    }

                    break;
                case MetaValueType.Integer:
                    if (def == null)
                    {
                        metaDefs.Definitions.Add(new TBIntegerMetaDefinition(meta.Name, scope, false, false, meta.Description, false, false, null, false));
                    }
                    else if (metasWithoutConflictCheck.ContainsKey(scope) && metasWithoutConflictCheck[scope].Contains(meta.Name))
                    {
                        break;
                    }
                    else if (!(def is TBIntegerMetaDefinition))
                    {
                        LogAndRecordWarning("MetaDuplication", meta.Name);
                        return false;
                    }
                    for (int i = 1; i < meta.Count[scope]; i++)
                    {
                        metaDefs.Definitions.Add(new TBIntegerMetaDefinition($"{meta.Name}_{i}", scope, false, false, meta.Description, false, false, null, false));
                    }

                    break;
                // Picklists never get numbered copies, because all their values are stored under
                // one name.
                case MetaValueType.MultiplePicklist:
                    if (def == null)
                    {
                        metaDefs.Definitions.Add(new TBValueSetMetaDefinition(meta.Name, scope, false, false, meta.Description, false, false, null, meta.Picks, false));
                    }
                    else
                    {
                        if (!metasWithoutConflictCheck.ContainsKey(scope) || !metasWithoutConflictCheck[scope].Contains(meta.Name))
                        {
                            if (def is TBValueSetMetaDefinition valueSetConflicter)
                            {
                                //May only combine compatible Vset fields
                                if (!(meta.Picks.TrueForAll(i => valueSetConflicter.AllowedValues.Contains(i)) && valueSetConflicter.AllowedValues.TrueForAll(i => meta.Picks.Contains(i))))
                                {
                                    LogAndRecordWarning("MetaDuplication", meta.Name);
                                    return false;
                                }
                            }
                            else if (!(def is TBCaseSenseMetaDefinition || def is TBPartialMatchMetaDefinition))
                            {
                                LogAndRecordWarning("MetaDuplication", meta.Name);
                                return false;
                            }
                        }
                    }
                    break;
                case MetaValueType.String:
                    if (def == null)
                    {
                        metaDefs.Definitions.Add(new TBStringMetaDefinition(meta.Name, scope, false, false, meta.Description, false, false, null, false));
                    }
                    else
                    {
                        if (!(def is TBStringMetaDefinition))
                        {
                            LogAndRecordWarning("MetaDuplication", meta.Name);
                            return false;
                        }
                    }
                    for (int i = 1; i < meta.Count[scope]; i++)
                    {
                        metaDefs.Definitions.Add(new TBStringMetaDefinition($"{meta.Name}_{i}", scope, false, false, meta.Description, false, false, null, false));
                    }

                    break;
            }
            return true;
        }


        /// <summary>
        /// It can return multiple values in case of multiple picklist field, so it returns an array.
        /// The aggregation of multiple metas happens in ReadGrp.
        /// </summary>
        private TBPolymorphicValue[] ImportValue(string input, Meta meta, int entryId, BeginImportFromMultiTermParams.MappedField newMeta)
        {
            switch (meta.Type)
            {
                case MetaValueType.Date:
                    if (!DateTime.TryParse(input, out DateTime dt))
                    {
                        string format = "yyyy-MM-dd-HH:mm:ss";
                        if (!DateTime.TryParseExact(input, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                        {
                            LogAndRecordWarning("InvalidValue", input, meta.Name, entryId.ToString());
                            return null;
                        }
                        else
                        {
                            return new TBPolymorphicValue[] { new TBDateTimeValue(dt) };
                        }


                    }
                    else
                    {
                        return new TBPolymorphicValue[] { new TBDateTimeValue(dt) };
                    }
                case MetaValueType.Bool:
                    if (!bool.TryParse(input, out bool b))
                    {
                        if (input == "X")
                        {
                            return new TBPolymorphicValue[] { new TBBooleanValue(false) };
                        }
                        else if (input == "√")
                        {
                            return new TBPolymorphicValue[] { new TBBooleanValue(true) };
                        }
                        else
                        {
                            LogAndRecordWarning("InvalidValue", input, meta.Name, entryId.ToString());
                            return null;
                        }
                    }
                    else
                    {
                        return new TBPolymorphicValue[] { new TBBooleanValue(b) };
                    }
                // Images need a media folder. Only the first of several "|"-separated file names
                // is used, and each extra name is reported.
                case MetaValueType.Image:
                    if (mediaDir == null)
                    {
                        LogAndRecordWarning("CannotFindFile", input, meta.Name, entryId.ToString());
                        return null;
                    }
                    var split = input.Split('|');
                    if (split.Length > 1)
                    {
                        input = split.First();
                        for (int i = 1; i < split.Length; i++)
                        {
                            LogAndRecordWarning("OnlyOneImage", split[i], meta.Name, entryId.ToString());
                        }
                    }
                    
                    string path = Path.Combine(mediaDir, input);
                    // A name that resolves outside the media folder, such as "../x.png", is
                    // treated like a missing file.
                    if (!IsPathInsideFolder(mediaDir, path) || !File.Exists(path))
                    {
                        LogAndRecordWarning("CannotFindFile", input, meta.Name, entryId.ToString());
                        return null;
                    }

                    TBImage image = TBImage.FromFile(path);
                    return new TBPolymorphicValue[] { new TBImageValue(new TBSatelliteProxy<TBImage>(image)) };

                case MetaValueType.Integer:
                    if (!int.TryParse(input, out int number))
                    {
                        LogAndRecordWarning("InvalidValue", input, meta.Name, entryId.ToString());
                        return null;
                    }
                    return new TBPolymorphicValue[] { new TBIntegerValue(number) };
                case MetaValueType.MultiplePicklist:
                    List<string> values = new List<string>();

                    foreach (string subInput in input.Split(new char[] { '|', ',' }))
                    {
                        string inputTrimmed = subInput.Trim();
                        if (!meta.Picks.Contains(inputTrimmed))
                        {
                            LogAndRecordWarning("InvalidValue", inputTrimmed, meta.Name, entryId.ToString());
                        }
                        else
                        {
                            values.Add(inputTrimmed);
                        }
                    }
                    // When the mapping target is Forbidden, the picklist becomes one boolean, true
                    // when any accepted value is among MappedValues.
                    if (newMeta != null && newMeta.FieldName == StatusForbiddenValue)
                    {
                        bool newValue = values.Any(v => newMeta.MappedValues.Any(mv => mv == v));
                        return new TBPolymorphicValue[] { new TBBooleanValue(newValue) };
                    }
                    else
                    {
                        // One string value per accepted pick; when every pick was rejected this is
                        // an empty array, not null, so nothing is stored.
                        var result = new TBPolymorphicValue[values.Count];
                        for (int i = 0; i < result.Length; i++)
                        {
                            result[i] = new TBStringValue(values[i]);
                        }
                        return result;
                    }
                case MetaValueType.String:
                    return new TBPolymorphicValue[] { new TBStringValue(input) };
            }
            // A field type without a case here yields null without a warning.
            return null;
        }

        /// <summary>
        /// Compares full paths case-insensitively. The base always ends with one separator, so a
        /// folder "media2" does not count as inside "media". Any exception from resolving the paths
        /// returns false.
        /// </summary>
        private static bool IsPathInsideFolder(string baseDir, string path)
        {
            try
            {
                string baseFull = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The warning text comes from the resource key "MultiTermImporter.Warning." plus the key,
        /// formatted with args.
        /// </summary>
        private void LogAndRecordWarning(string key, params string[] args)
        {
            this.JobInfo.LogWarningLocalized(ExceptionMessageSources.None, "MultiTermImporter.Warning."+key, args);
            this.RecordedWarnings.Add(new TBImportWarning(key, args));
        }

        /// <summary>
        /// A field definition. The IsLevel and Count indexers map each TBMetaScope to one of three
        /// private fields; any other scope reads as false or 0, and writes to it are ignored.
        /// </summary>
        private class Meta
        {
            public string Name;
            public string Description;
            public MetaValueType Type;
            public List<string> Picks;

            private bool IsEntryLevel;
            private bool IsLanguageLevel;
            private bool IsTermLevel;

            private int EntryLevelCount;
            private int LanguageLevelCount;
            private int TermLevelCount;

            /// <summary>
            /// Each instance builds its own wrappers in the constructor, so a clone's level flags
            /// and counts change independently of the original's.
            /// </summary>
            public readonly LevelWrapper IsLevel;
            public readonly CountWrapper Count;

            public Meta()
            {
                this.IsLevel = new LevelWrapper(this);
                this.Count = new CountWrapper(this);
            }

            /// <summary>
            /// Copies the level flags and counts; the Picks list is shared, not copied.
            /// </summary>
            public Meta Clone()
            {
                return new Meta()
                {
                    Name = this.Name,
                    Description = this.Description,
                    Type = this.Type,
                    Picks = this.Picks,
                    IsEntryLevel = this.IsEntryLevel,
                    IsLanguageLevel = this.IsLanguageLevel,
                    IsTermLevel = this.IsTermLevel,
                    EntryLevelCount = this.EntryLevelCount,
                    LanguageLevelCount = this.LanguageLevelCount,
                    TermLevelCount = this.TermLevelCount
                };
            }

            public class LevelWrapper
            {
                private readonly Meta meta;

                internal LevelWrapper(Meta m)
                {
                    this.meta = m;
                }
                public bool this[TBMetaScope scope]
                {
                    get
                    {
                        switch (scope)
                        {
                            case TBMetaScope.Entry:
                                return this.meta.IsEntryLevel;
                            case TBMetaScope.Language:
                                return this.meta.IsLanguageLevel;
                            case TBMetaScope.Term:
                                return this.meta.IsTermLevel;
                            default:
                                return false;
                        }
                    }
                    set
                    {
                        switch (scope)
                        {
                            case TBMetaScope.Entry:
                                this.meta.IsEntryLevel = value;
                                break;
                            case TBMetaScope.Language:
                                this.meta.IsLanguageLevel = value;
                                break;
                            case TBMetaScope.Term:
                                this.meta.IsTermLevel = value;
                                break;
                        }
                    }
                }
            }

            public class CountWrapper
            {
                private readonly Meta meta;

                internal CountWrapper(Meta m)
                {
                    this.meta = m;
                }
                public Int32 this[TBMetaScope scope]
                {
                    get
                    {
                        switch (scope)
                        {
                            case TBMetaScope.Entry:
                                return this.meta.EntryLevelCount;
                            case TBMetaScope.Language:
                                return this.meta.LanguageLevelCount;
                            case TBMetaScope.Term:
                                return this.meta.TermLevelCount;
                            default:
                                return 0;
                        }
                    }
                    set
                    {
                        switch (scope)
                        {
                            case TBMetaScope.Entry:
                                this.meta.EntryLevelCount = value;
                                break;
                            case TBMetaScope.Language:
                                this.meta.LanguageLevelCount = value;
                                break;
                            case TBMetaScope.Term:
                                this.meta.TermLevelCount = value;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Per-pass reading state. CountMetas holds clones of the fields for per-group counting, so
        /// counting does not touch metas, although picklist additions do through the shared Picks
        /// lists. Entry, Language and Term are the objects currently being built.
        /// </summary>
        private class GrpContext
        {
            public Dictionary<string, Meta> CountMetas;
            public TBEntry Entry;
            public int EntryId;
            public TBItem Language;
            public TBTerm Term;

            public GrpContext(Dictionary<string, Meta> metas)
            {
                this.CountMetas = new Dictionary<string, Meta>(metas.Count);
                foreach (var kvp in metas)
                {
                    this.CountMetas.Add(kvp.Key, kvp.Value.Clone());
                }
            }

            /// <summary>
            /// Routes a value to a typed property of the current entry, language or term when its
            /// name is known, and to CustomMetas otherwise. The casts expect the matching value
            /// type. For a repeated name, such as a multi-value Domain picklist, the last value
            /// wins. At term scope, CaseSense, PartialTreshold and PrefixBoundaries are dropped.
            /// </summary>
            public void AddMeta(string name, TBMetaScope scope, TBPolymorphicValue val)
            {
                TBMetaInfo m = new TBMetaInfo(name, scope, val);

                switch (scope)
                {
                    case TBMetaScope.Entry:
                        if (name == "Creator")
                        {
                            this.Entry.Creator = ((TBStringValue)val).Value;
                        }
                        else if (name == "CreateTime")
                        {
                            this.Entry.Created = ((TBDateTimeValue)val).Value.Value;
                        }
                        else if (name == "Domain")
                        {
                            this.Entry.Domain = ((TBStringValue)val).Value;
                        }
                        else if (name == "Subject")
                        {
                            this.Entry.Subject = ((TBStringValue)val).Value;
                        }
                        else if (name == "Client")
                        {
                            this.Entry.ClientID = ((TBStringValue)val).Value;
                        }
                        else if (name == "Project")
                        {
                            this.Entry.ProjectID = ((TBStringValue)val).Value;
                        }
                        else if (name == "Note")
                        {
                            this.Entry.Note = ((TBStringValue)val).Value;
                        }
                        else if (name == "ImageCaption")
                        {
                            this.Entry.ImageCaption = ((TBStringValue)val).Value;
                        }
                        else if (name == "Image")
                        {
                            this.Entry.Image = ((TBImageValue)val).Value;
                        }
                        else
                        {
                            this.Entry.CustomMetas.MetaInfos.Add(m);
                        }
                        break;
                    case TBMetaScope.Language:
                        if (name == "Definition")
                        {
                            this.Language.Definition = ((TBStringValue)val).Value;
                        }
                        else
                        {
                            this.Language.CustomMetas.MetaInfos.Add(m);
                        }
                        break;
                    case TBMetaScope.Term:
                        if (name == "CaseSense")
                        {
                        }
                        else if (name == "Example")
                        {
                            this.Term.Example = ((TBStringValue)val).Value;
                        }
                        else if (name == "GrammarGender")
                        {
                            this.Term.GrammarGender = ((TBStringValue)val).Value;
                        }
                        else if (name == "GrammarNumber")
                        {
                            this.Term.GrammarNumber = ((TBStringValue)val).Value;
                        }
                        else if (name == "GrammarPartOfSpeech")
                        {
                            this.Term.GrammarPartOfSpeech = ((TBStringValue)val).Value;
                        }
                        else if (name == StatusForbiddenValue)
                        {
                            // Set from a Status of "Forbidden" or from a picklist mapped to
                            // Forbidden.
                            this.Term.IsForbidden = ((TBBooleanValue)val).Value.Value;
                        }
                        else if (name == "PartialTreshold")
                        {
                        }
                        else if (name == "PrefixBoundaries")
                        {
                        }
                        else
                        {
                            this.Term.CustomMetas.MetaInfos.Add(m);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Chosen by the constructor used: a new termbase, an existing one, or one emptied before
        /// the import.
        /// </summary>
        protected enum MTImportType
        {
            CreateNewTB,
            UseExistingTB,
            UseTruncatedTB
        }

        protected abstract TBGlobalInfo CreateTB(TBCreateInfo tbinfo);

        protected abstract TBGlobalInfo UpdateTBMetaDefinitions(TBMetaDefinitionData metaDefinitions);

        protected abstract void AddLanguagesToTBBeforeImport(List<string> newLangs);

        /// <summary>
        /// Called during ImportIntoTB for an existing termbase with the entry's languages that
        /// tbInfo does not list.
        /// </summary>
        protected abstract void AddLanguagesToTB(List<string> newLangs);

        /// <summary>
        /// Called once per entry in which no language holds more than 63 terms.
        /// </summary>
        protected abstract void AddEntry(TBEntry tbEntry);
    }
}
