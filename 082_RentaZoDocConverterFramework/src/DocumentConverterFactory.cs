/*
 * Finds document converter plug-in assemblies on disk, reads their assembly-level converter and
 * override attributes, and hands out converter instances, file-dialog filter strings, extension
 * lists and configuration lookups built from that metadata. The static constructor fixes the
 * ordered list of assembly files once. ConverterCache then loads each assembly, keeps the first
 * ConverterAttribute per assembly along with a map of class overrides, and builds instances on
 * demand, substituting an override class when one is registered. Lookups by file extension, filter
 * name or configuration either scan the cache with a PredicateWithParam or instantiate every
 * converter afresh through GetAllConverters, while a ConverterPool lets callers reuse one set of
 * instances. Several lazily filled static lists and dictionaries cache derived results under
 * locks, and DocumentConverterFactoryWrapper exposes the static API as a singleton
 * IDocumentConverterFactory.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Threading;

using System.Globalization;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// All state is static and the assembly list is set up by the static constructor, so every
    /// member sees the same assembly list for the life of the process.
    /// </summary>
    public static class DocumentConverterFactory
    {
        /// <summary>
        /// Returns the single wrapper instance, for callers that need the factory as an
        /// IDocumentConverterFactory value rather than as static calls.
        /// </summary>
        public static DocumentConverterFactoryWrapper DocConverterFactoryInstance
        {
            get { return DocumentConverterFactoryWrapper.Instance; }
        }

        /// <summary>
        /// Each member forwards to the static method of the same purpose; the wrapper holds no
        /// state of its own.
        /// </summary>
        public class DocumentConverterFactoryWrapper : IDocumentConverterFactory
        {
            /// <summary>
            /// Created together with the class; the private constructor means this is the only
            /// instance the class itself makes.
            /// </summary>
            public static DocumentConverterFactoryWrapper Instance = new DocumentConverterFactoryWrapper();

            private DocumentConverterFactoryWrapper()
            {
            }

            public ConverterPool CreateConverterPool()
            {
                return DocumentConverterFactory.CreateConverterPool();
            }

            public IDocumentConverter[] GetAllConverters()
            {
                return DocumentConverterFactory.GetAllConverters();
            }

            public IDocumentConverter GetConverterByFilterName(string filterName, ConverterPool converterPool = null)
            {
                return DocumentConverterFactory.GetConverterByFilterName(filterName, converterPool);
            }

            public DocumentConverterConfigurationBase GetConverterConfigFromXmlText(string filterConfigXml, string filtername = null)
            {
                return DocumentConverterFactory.GetConverterConfigFromXmlText(filterConfigXml, filtername);
            }

            public IDocumentConverter GetConverterForConfiguration(DocumentConverterConfigurationBase configuration)
            {
                // Passes a null pool, so only listed converters are searched, each as a freshly
                // created instance.
                return DocumentConverterFactory.GetConverterForConfiguration(configuration, null);
            }

            public IDocumentConverter GetConverterForConfiguration(DocumentConverterConfigurationBase configuration, ConverterPool converterPool)
            {
                return DocumentConverterFactory.GetConverterForConfiguration(configuration, converterPool);
            }

            public string[] GetSupportedExtensionsForEmbeddedDocuments()
            {
                // Each call returns a new sorted array built from the cached extension list.
                return SupportedExtensionsForEmbeddedDocuments;
            }

            public string[] GetSupportedExtensionsForEmbeddedImages()
            {
                return SupportedExtensionsForEmbeddedImages;
            }

            public string GetLocalizedFileType(IDocumentConverter conv)
            {
                return DocumentConverterFactory.GetLocalizedFileType(conv);
            }

            public string GetLocalizedFilterNameByQualifiedName(string filterName)
            {
                return DocumentConverterFactory.GetLocalizedFilterNameByQualifiedName(filterName);
            }

            public IDocumentConverter GetConverter(string filePath)
            {
                return DocumentConverterFactory.GetConverter(filePath);
            }

            public string[] GetSupportedExtensionsOfFilter(string filterName)
            {
                return DocumentConverterFactory.GetSupportedExtensionsOfFilter(filterName);
            }

            public IDocumentConverter[] GetExtractedFilters(string topLevelFilterName)
            {
                return DocumentConverterFactory.GetExtractedFilters(topLevelFilterName);
            }

            public IDocumentConverter[] GetCompositeCapableFitlers()
            {
                return DocumentConverterFactory.GetCompositeCapableFitlers();
            }
        }

        /// <summary>
        /// Holds converter metadata gathered once from every assembly file. The single instance is
        /// built on first use of this nested type, which can only happen through outer members, so
        /// assemblyFiles has already been filled by the outer static constructor.
        /// </summary>
        private class ConverterCache
        {
            /// <summary>
            /// Pairs an assembly path with the ConverterAttribute chosen for it, so later lookups
            /// can call Assembly.LoadFrom on the path when a converter is needed.
            /// </summary>
            private class ConverterAssemblyInfo
            {
                public readonly string AssemblyName;
                public readonly ConverterAttribute ConverterAttribute;

                public ConverterAssemblyInfo(string assemblyName, ConverterAttribute converterAttribute)
                {
                    AssemblyName = assemblyName;
                    ConverterAttribute = converterAttribute;
                }
            }

            /// <summary>
            /// Names the class that replaces a base converter class and the assembly file that
            /// contains it.
            /// </summary>
            private class ConverterOverrideInfo
            {
                public readonly string AssemblyName;
                public readonly string OverrideClassName;

                public ConverterOverrideInfo(string assemblyName, string overrideClassName)
                {
                    AssemblyName = assemblyName;
                    OverrideClassName = overrideClassName;
                }
            }

            private static readonly ConverterCache instance = new ConverterCache();

            private readonly ConverterAssemblyInfo[] converterAssemblyInfos;
            /// <summary>
            /// Keyed by base converter class name. When several assemblies override the same base
            /// class, the one later in assemblyFiles order wins, because the indexer overwrites
            /// earlier entries.
            /// </summary>
            private readonly Dictionary<string, ConverterOverrideInfo> overridesByBaseClassName;

            private ConverterCache()
            {
                List<ConverterAssemblyInfo> converterAssemblyInfos = new List<ConverterAssemblyInfo>();
                Dictionary<string, ConverterOverrideInfo> overridesByBaseClassName = new Dictionary<string, ConverterOverrideInfo>();

                // Walks the assembly files in their sorted order, which decides both which
                // overrides win and the order in which predicate lookups meet converters.
                foreach (string assemblyFile in assemblyFiles)
                {
                    Assembly converterAssembly = Assembly.LoadFrom(assemblyFile);
                    bool converterAttributeFound = false;

                    foreach (Attribute attr in converterAssembly.GetCustomAttributes(true))
                    {
                        ConverterOverrideAttribute overrideAttribute = attr as ConverterOverrideAttribute;

                        // An override attribute that names a base class is recorded as a
                        // replacement; any other attribute is tested as a ConverterAttribute.
                        if (overrideAttribute != null && ! string.IsNullOrEmpty(overrideAttribute.BaseConverterClassName))
                        {
                            overridesByBaseClassName[overrideAttribute.BaseConverterClassName] =
                                new ConverterOverrideInfo(assemblyFile, overrideAttribute.OverrideClassName);
                        }
                        else
                        {
                            ConverterAttribute converterAttr = attr as ConverterAttribute;
                            // Only the first ConverterAttribute of an assembly enters the cache.
                            // GetAllConverters and GetConverterAttributes read every
                            // ConverterAttribute, so an assembly with two converters shows both
                            // there but only one here.
                            if (converterAttr != null && ! converterAttributeFound)
                            {
                                converterAssemblyInfos.Add(new ConverterAssemblyInfo(assemblyFile, converterAttr));
                                converterAttributeFound = true;
                            }
                        }
                    }
                }

                this.converterAssemblyInfos = converterAssemblyInfos.ToArray();
                this.overridesByBaseClassName = overridesByBaseClassName;
            }

            /// <summary>
            /// Builds a converter for a cached attribute. If an override is registered under the
            /// attribute's class name, the override class is created from its own assembly;
            /// otherwise the named class is created from the base assembly. CreateInstance returns
            /// null for an unknown type name, and that null is turned into a TypeLoadException.
            /// </summary>
            internal static IDocumentConverter CreateConverterInstance(Assembly baseAssembly, ConverterAttribute baseAttr)
            {
                IDocumentConverter docConv;
                ConverterOverrideInfo overrideInfo;
                if (instance.overridesByBaseClassName.TryGetValue(baseAttr.ClassName, out overrideInfo))
                {
                    Assembly overrideAssembly = Assembly.LoadFrom(overrideInfo.AssemblyName);

                    docConv = (IDocumentConverter) overrideAssembly.CreateInstance(overrideInfo.OverrideClassName);
                    if (docConv == null)
                    {
                        throw new TypeLoadException("Override converter type " + overrideInfo.OverrideClassName + " not found in assembly " + overrideInfo.AssemblyName + ".");
                    }
                }
                else
                {
                    docConv = (IDocumentConverter) baseAssembly.CreateInstance(baseAttr.ClassName);
                    if (docConv == null)
                    {
                        throw new TypeLoadException("Converter type " + baseAttr.ClassName + " not found in assembly " + baseAssembly.FullName + ".");
                    }
                }

                // FilterName is always set to the base class name, even for an override instance,
                // so lookups by filter name and by configuration ConverterName keep matching the
                // base name.
                docConv.FilterName = baseAttr.ClassName;

                return docConv;
            }

            public static Type[] GetAllFilterConfigTypes()
            {
                // Yields one entry per cached assembly, in assembly order; null config types are
                // dropped in the next step.
                Type[] filterConfigTypes = instance.converterAssemblyInfos.
                    Select(ai => ai.ConverterAttribute.FilterConfigType).ToArray();

                filterConfigTypes = filterConfigTypes.Where(f => f != null).ToArray();
                return filterConfigTypes;
            }

            /// <summary>
            /// Returns a new instance for the first cached attribute the predicate accepts, or null
            /// when none does.
            /// </summary>
            public static IDocumentConverter GetDocConverter(PredicateWithParam<ConverterAttribute> predicate, object param)
            {
                ConverterAttribute convertAttr;

                Assembly docConverterAssembly = GetMatchingConverterAssembly(predicate, param, out convertAttr);

                if (docConverterAssembly != null)
                {
                    return CreateConverterInstance(docConverterAssembly, convertAttr);
                }
                return null;
            }

            /// <summary>
            /// An iterator over at most one converter, the first match. Nothing runs until the
            /// sequence is enumerated, and each enumeration creates a new instance.
            /// </summary>
            public static IEnumerable<IDocumentConverter> GetAllMatchingDocConverters(PredicateWithParam<ConverterAttribute> predicate, object param)
            {
                ConverterAttribute convertAttr;

                Assembly docConverterAssembly = GetMatchingConverterAssembly(predicate, param, out convertAttr);

                if (docConverterAssembly != null)
                {
                    yield return CreateConverterInstance(docConverterAssembly, convertAttr);
                }
            }

            /// <summary>
            /// Stops at the first accepting attribute, so assembly order breaks ties between
            /// converters that claim the same extension or name. convertAttr stays null whenever
            /// the returned assembly is null.
            /// </summary>
            internal static Assembly GetMatchingConverterAssembly(PredicateWithParam<ConverterAttribute> predicate, object param, out ConverterAttribute convertAttr)
            {
                convertAttr = null;
                Assembly assembly = null;

                foreach (var info in instance.converterAssemblyInfos)
                {
                    if (predicate(info.ConverterAttribute, param))
                    {
                        convertAttr = info.ConverterAttribute;
                        assembly = Assembly.LoadFrom(info.AssemblyName);
                        break;
                    }
                }

                return assembly;
            }

            /// <summary>
            /// Lazily projected, so each enumeration reads the cached array without loading any
            /// assembly.
            /// </summary>
            internal static IEnumerable<ConverterAttribute> GetConverterInfos()
            {
                return instance.converterAssemblyInfos.Select(x => x.ConverterAttribute);
            }
        }

        /// <summary>
        /// Lets static methods serve as predicates, with the value to match passed separately, such
        /// as matchByFileExtension receiving a file path.
        /// </summary>
        public delegate bool PredicateWithParam<T>(T obj, object param);

        /// <summary>
        /// Computed on the first call to GetConverterNames. With PublicationOnly, several threads
        /// may run the factory at once, and the first array to finish is the one every caller then
        /// sees.
        /// </summary>
        private static Lazy<string[]> ConverterClassNames = new Lazy<string[]>(
            () => ConverterCache.GetConverterInfos()
                    .Select(c => c.ClassName)
                    .ToArray(),
            LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Full paths of the converter assemblies in load order. Set once by the static constructor
        /// and read by the cache and by every scanning method.
        /// </summary>
        private static string[] assemblyFiles;

        /// <summary>
        /// A lazily filled cache that also serves as its own lock object. If it ends up empty, it
        /// is rebuilt on the next call.
        /// </summary>
        private static List<string> supportedExtensions = new List<string>();

        private static List<string> supportedImageExtensions = new List<string>();

        /// <summary>
        /// Caches the localized display name for each qualified filter name; entries are never
        /// removed.
        /// </summary>
        private static Dictionary<string, string> qualifiedFilterNames2LocalizedFilterName = new Dictionary<string, string>();

        private static List<string> multilingualFilters = new List<string>();

        private static List<string> multidocFilters = new List<string>();

        /// <summary>
        /// Maps filter-name constants to converter class names. XmlFlood sub-filters are kept in a
        /// separate table keyed by the floodfilter value, and
        /// ensureFiltersNameToConverterNamesTableCreated fills both tables once.
        /// </summary>
        private static Dictionary<string, string> filterNamesToNonXmlFloodConverterNames = new Dictionary<string, string>();
        private static Dictionary<string, string> xmlfloodNamesToConverterNames = new Dictionary<string, string>();
        /// <summary>
        /// Volatile, so the unlocked first check in ensureFiltersNameToConverterNamesTableCreated
        /// sees the flag only after the table writes that precede it.
        /// </summary>
        private static volatile bool filterNamesTablesCreated;

        /// <summary>
        /// Creates every converter once and keeps the listed and non-listed sets in the pool. The
        /// composite-capable array is dropped here, but its instances also sit in one of the two
        /// kept sets.
        /// </summary>
        public static ConverterPool CreateConverterPool()
        {
            IDocumentConverter[] listingConverters, nolistingConverters, compositeCapableConverters;
            GetAllConverters(out listingConverters, out nolistingConverters, out compositeCapableConverters);
            ConverterPool pool = new ConverterPool(listingConverters, nolistingConverters);
            return pool;
        }

        static DocumentConverterFactory()
        {
            // The directory of this assembly, taken from its CodeBase URI and converted to a local
            // path.
            string baseDir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

            // A DocumentConverters\bin folder two levels up is tried first; when it exists, it is
            // searched together with the base directory.
            string devBinDir = Path.Combine(baseDir, "..", "..", "DocumentConverters", "bin");

            List<string> dirs;
            if (Directory.Exists(devBinDir))
            {
                // baseDir is listed first, so when two folders hold a file of the same name,
                // readAllFiles keeps the copy in baseDir.
                dirs = new List<string>() {baseDir, devBinDir};
            }
            else
            {
                string docConvertersDir = Path.Combine(baseDir, "DocConverters");
                // Otherwise only a DocConverters subfolder is searched. If that folder is missing
                // too, the path is baseDir\DocConverters\.., which resolves to baseDir itself.
                dirs = new List<string>() {Directory.Exists(docConvertersDir) ? docConvertersDir : Path.Combine(docConvertersDir, "..")};
            }

            // The assembly list is fixed here; files added to the folders later are not seen by
            // this process.
            assemblyFiles = readAllFiles(dirs);
        }

        /// <summary>
        /// Collects the files matching the converter assembly name pattern from each directory,
        /// keeps only the first file of each name, and returns their full paths in a fixed order.
        /// </summary>
        private static string[] readAllFiles(List<string> dirs)
        {
            // Get all file infos of all directories without double occurrences
            List<FileInfo> fis = new List<FileInfo>();
            foreach (string str in dirs)
            {
                DirectoryInfo di = new DirectoryInfo(str);
                var fs = di.GetFiles("RentaZo.DocConverters.*.dll");
                foreach (var file in fs)
                {
                    // existing is true when no file of this name has been added yet, so a name
                    // found in an earlier directory shadows the same name in later ones.
                    var existing = fis.All(fi => fi.Name != file.Name);
                    if (existing)
                        fis.Add(file);
                }
            }

            // Get the full names in a list
            List<string> fullNames = fis.Select(fi => fi.FullName).ToList();

            // Five assemblies are pinned to the front in a fixed order (XML, PlainText, MIF2,
            // MSExcel, XLSX), tested with Contains on the full path, and the rest follow by
            // string.CompareTo. Example: paths ending in Zeta.dll, XLSX.dll and XML.dll come out
            // as XML, XLSX, Zeta. Because the cache scans in this order, the pinned converters win
            // first-match lookups.
            fullNames.Sort((a, b) => {
                // Equal paths must compare as 0 before the pinned checks; otherwise a pinned path
                // compared with itself would return -1.
                if (a == b)
                    return 0;

                if (a.Contains("RentaZo.DocConverters.XML.dll"))
                    return -1;

                if (b.Contains("RentaZo.DocConverters.XML.dll"))
                    return 1;
    
                if (a.Contains("RentaZo.DocConverters.PlainText.dll"))
                    return -1;

                if (b.Contains("RentaZo.DocConverters.PlainText.dll"))
                    return 1;

                if (a.Contains("RentaZo.DocConverters.MIF2.dll"))
                    return -1;

                if (b.Contains("RentaZo.DocConverters.MIF2.dll"))
                    return 1;

                if (a.Contains("RentaZo.DocConverters.MSExcel.dll"))
                    return -1;

                if (b.Contains("RentaZo.DocConverters.MSExcel.dll"))
                    return 1;

                if (a.Contains("RentaZo.DocConverters.XLSX.dll"))
                    return -1;

                if (b.Contains("RentaZo.DocConverters.XLSX.dll"))
                    return 1;

                return a.CompareTo(b);
            });

            // Convert back to an array
            return fullNames.ToArray();
        }

        /// <summary>
        /// Loads every assembly file on each call and returns all ConverterAttributes found, in
        /// assembly order. This includes several attributes from one assembly and those marked
        /// NoListing.
        /// </summary>
        public static List<ConverterAttribute> GetConverterAttributes()
        {
            List<ConverterAttribute> converterAttrs = new List<ConverterAttribute>();
            string assemblyFile = null;
            Assembly converterAssembly = null;
            ConverterAttribute converterAttr = null;

            for (int i = 0; i < assemblyFiles.Length; i++)
            {
                assemblyFile = assemblyFiles[i];
                converterAssembly = Assembly.LoadFrom(assemblyFile);
                foreach (Attribute attr in converterAssembly.GetCustomAttributes(true))
                {
                    converterAttr = attr as ConverterAttribute;
                    if (converterAttr != null)
                        converterAttrs.Add(converterAttr);
                }
            }

            return converterAttrs;
        }

        /// <summary>
        /// Builds a distinct set of wildcard patterns from listed converters with a non-empty
        /// SupportedFiles, leaving out image converters unless includeImages is set. The returned
        /// list follows HashSet order and is not sorted.
        /// </summary>
        public static List<string> GetAllSupportedFileTypes(bool includeImages = false, bool includeBilinguals = true)
        {
            HashSet<string> supportedTypes = new HashSet<string>();
            var types = GetConverterAttributes();
            for (int i = 0; i < types.Count; i++)
            {
                if (!types[i].NoListing && !string.IsNullOrEmpty(types[i].SupportedFiles))
                {
                    if (!types[i].IsImage || includeImages)
                    {
                        string target = types[i].SupportedFiles;
                        // Trimming ';' first keeps empty strings out of the split at the ends; for
                        // example "*.htm;*.html;" gives "*.htm" and "*.html".
                        var trimTarget = target.Trim(';');
                        string[] splits = trimTarget.Split(';');
                        supportedTypes.UnionWith(splits);
                    }
                }
            }
            // The two bilingual patterns are added by name, since no converter attribute supplies
            // them.
            if (includeBilinguals)
            {
                supportedTypes.Add("*.mqxliff");
                supportedTypes.Add("*.mqxlz");
            }
            return supportedTypes.ToList();
        }

        /// <summary>
        /// Gets an OpenFile dialog-compliant file filter string for all doc converters.
        /// </summary>
        public static string GetFileFilters(bool includeAllFiles, bool includeBilinguals, out int defaultIndex)
        {
            // Collects each listed SupportedFiles string unchanged, for the combined "all
            // supported" entry built after sorting.
            List<string> fileExtensions = new List<string>();

            defaultIndex = 0;
            List<string> filters = new List<string>();
            string assemblyFile = null;
            Assembly converterAssembly = null;
            ConverterAttribute converterAttr = null;

            for (int i = 0; i < assemblyFiles.Length; i++)
            {
                assemblyFile = assemblyFiles[i];
                converterAssembly = Assembly.LoadFrom(assemblyFile);
                foreach (Attribute attr in converterAssembly.GetCustomAttributes(true))
                {
                    converterAttr = attr as ConverterAttribute;
                    if (converterAttr != null && !converterAttr.NoListing &&
                      !string.IsNullOrEmpty(converterAttr.SupportedFiles))
                    {
                        // defaultIndex counts each description|pattern pair added. Once the
                        // combined entry is appended after all of them, defaultIndex holds that
                        // entry's 1-based position, matching the FilterIndex numbering of file
                        // dialogs.
                        defaultIndex++;
                        StringBuilder descr = new StringBuilder();
                        // The description is the localized text under "DocConverter.FilterFiles."
                        // plus the attribute's ExtensionDescriptionLocalizable key, followed by
                        // the fixed suffix, then '|' and the patterns.
                        descr.Append(RentaZoResourceManager.Instance.GetString(
                          "DocConverter.FilterFiles." + converterAttr.ExtensionDescriptionLocalizable));
                        // fix string appended to the end...
                        descr.Append(converterAttr.ExtensionDescriptionFix);
                        descr.Append("|");
                        descr.Append(converterAttr.SupportedFiles);
                        fileExtensions.Add(converterAttr.SupportedFiles);
                        filters.Add(descr.ToString());
                    }
                }
            }

            // Adds four fixed bilingual entries, each counted in defaultIndex. Only the six
            // XLIFF-family patterns join the combined list; the .doc, .rtf and .bak patterns are
            // not added to it here.
            if (includeBilinguals)
            {
                defaultIndex++;
                filters.Add(RentaZoResourceManager.Instance.GetString(
                "Project.AllSupportedBilingualFormats.FilterText") +
                  " (*.doc, *.rtf, *.bak, *.xlf, *.xlif, *.xliff, *.xlz, *.mqxliff, *.mqxlz)|*.doc;*.rtf;*.bak;*.xlf;*.xlif;*.xliff;*.xlz;*.mqxliff;*.mqxlz");
                defaultIndex++;
                filters.Add(RentaZoResourceManager.Instance.GetString(
                  "Project.BilingualRTFDocuments.FilterText") + " (*.doc, *.rtf, *.bak)|*.doc;*.rtf;*.bak");
                defaultIndex++;
                filters.Add(RentaZoResourceManager.Instance.GetString(
                  "Project.BilingualXLIFFDocuments.FilterText") + " (*.xlf, *.xlif, *.xliff, *.xlz, *.mqxliff, *.mqxlz)|*.xlf;*.xlif;*.xliff;*.xlz;*.mqxliff;*.mqxlz");
                defaultIndex++;
                filters.Add(RentaZoResourceManager.Instance.GetString(
                  "Project.TwoColumnRTF.FileType") + " (*.rtf)|*.rtf");

                fileExtensions.Add("*.xlf");
                fileExtensions.Add("*.xlif");
                fileExtensions.Add("*.xliff");
                fileExtensions.Add("*.xlz");
                fileExtensions.Add("*.mqxliff");
                fileExtensions.Add("*.mqxlz");
            }

            // Sorting reorders the pairs alphabetically by description without changing their
            // count, so defaultIndex stays valid.
            filters.Sort();

            StringBuilder sb = new StringBuilder(string.Join("|", filters.ToArray()));

            // Add one more for the "all files" filter
            defaultIndex++;
            // Example: 3 converter entries plus the 4 bilingual ones give 7 pairs, and the
            // increment above makes defaultIndex 8, the position of the combined entry appended
            // here.
            sb.Append("|");
            // The description shows only the first five SupportedFiles strings, each with ';'
            // turned into ", ", followed by "..."; the pattern part joins all of them with ';'.
            // For example, "*.doc;*.rtf" appears as "*.doc, *.rtf".
            string allFilesFilterDescr = RentaZoResourceManager.Instance.GetString(
              "DocConverter.FilterFiles.AllSupportedFiles") +
              " (" + string.Join(", ", fileExtensions.Take(5).Select(t => t.Replace(";", ", ")).ToArray()) + "...)";
            sb.Append(allFilesFilterDescr);
            sb.Append("|");
            sb.Append(string.Join(";", fileExtensions.ToArray()));

            // The any-file entry comes last and is not counted in defaultIndex, so the default
            // remains the combined supported-files entry.
            if (includeAllFiles)
            {
                string allFilesFilter = RentaZoResourceManager.Instance.GetString(
                  "DocConverter.FilterFiles.AllFiles");
                if (sb.Length != 0)
                    sb.Append("|");
                sb.Append(allFilesFilter + " (*.*)|*.*");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns a new instance from the first cached converter whose SupportedFiles lists this
        /// file's extension, or null.
        /// </summary>
        public static IDocumentConverter GetConverter(string filePath)
        {
            return getConverter(matchByFileExtension, filePath);
        }

        public static IEnumerable<IDocumentConverter> GetAllMatchingDocConverters(string filePath)
        {
            return ConverterCache.GetAllMatchingDocConverters(matchByFileExtension, filePath);
        }

        /// <summary>
        /// Without a pool, the cache is searched and a new instance or null is returned. With a
        /// pool, the pooled instance is returned, listed converters before non-listed ones, and a
        /// name missing from the pool raises ApplicationException.
        /// </summary>
        public static IDocumentConverter GetConverterByFilterName(string filterName, ConverterPool converterPool = null)
        {
            if (converterPool == null)
                return getConverter(matchByFilterName, filterName);

            foreach (var conv in converterPool.ListingConverters)
            {
                if (conv.FilterName == filterName)
                    return conv;
            }
            foreach (var conv in converterPool.NonListingConverters)
            {
                if (conv.FilterName == filterName)
                    return conv;
            }

            throw new ApplicationException(string.Format("This should not happen. Filter name: {0}", filterName));
        }

        public static Type[] GetAllFilterConfigTypes()
        {
            return ConverterCache.GetAllFilterConfigTypes();
        }

        public static string[] GetConverterNames()
        {
            // Class names of the cached attributes, one per assembly that has a
            // ConverterAttribute, in assembly order.
            return ConverterClassNames.Value;
        }

        public static IDocumentExaminer GetExaminerByFilterName(string filterName)
        {
            // Null when no converter has that class name, or when the one found does not implement
            // IDocumentExaminer.
            return getConverter(matchByFilterName, filterName) as IDocumentExaminer;
        }

        public static IDocumentExaminer GetExaminerByFileName(string fileName)
        {
            // The sequence holds at most one converter, so SingleOrDefault yields it when it is an
            // examiner and null otherwise.
            return (IDocumentExaminer)GetAllMatchingDocConverters(fileName).
                SingleOrDefault(documentConverter => documentConverter is IDocumentExaminer);
        }

        public static IDocumentConverter GetConverterByXmlSetting(string xmlConfigString)
        {
            // Only listed converters are tried, each as a fresh instance.
            return GetConverterForConfigurationByConfigString(GetAllConverters(), xmlConfigString);
        }
        public static IDocumentConverter GetConverterForConfigurationByConfigString(IEnumerable<IDocumentConverter> docConverters, string xmlConfigString)
        {
            foreach (var docConv in docConverters)
            {
                // A new reader per converter is needed because IsMyConfiguration may consume the
                // text it reads.
                using (TextReader tr = new StringReader(xmlConfigString))
                {
                    if (docConv.IsMyConfiguration(tr))
                        return docConv;
                }
            }

            return null;
        }

        public static string[] SupportedExtensionsForEmbeddedDocuments
        {
            get
            {
                // Filled on first call from cached attributes of converters that are neither
                // bilingual nor multilingual; the lock guards both the fill and the cleanup.
                lock (supportedExtensions)
                {
                    if (supportedExtensions.Count == 0)
                    {
                        var convertorInfos = ConverterCache.GetConverterInfos();
                        foreach (var convertorInfo in convertorInfos)
                            if (!convertorInfo.IsBilingual &&
                                !convertorInfo.IsMultilingual)
                            {
                                // Stripping '*' turns "*.doc;*.rtf;" into ".doc", ".rtf" and an
                                // empty string, which RemoveAll then drops.
                                var trimTarget = convertorInfo.SupportedFiles.Replace("*", "");
                                supportedExtensions.AddRange(trimTarget.Split(';'));
                            }
                    }
                    // The cleanup runs on every call, but only the first fill can add empty
                    // entries.
                    supportedExtensions.RemoveAll(str => string.IsNullOrEmpty(str));
                    // A new distinct, sorted array is returned, so callers never receive the
                    // shared list itself.
                    return supportedExtensions.Distinct().OrderBy(x => x).ToArray();
                }
            }
        }

        public static string[] SupportedExtensionsForEmbeddedImages
        {
            get
            {
                lock (supportedImageExtensions)
                {
                    if (supportedImageExtensions.Count == 0)
                    {
                        // Unlike the document list, this reads attributes from every assembly file
                        // and takes the first with IsImage. With no image converter, null is
                        // returned and nothing is cached, so the next call scans again.
                        ConverterAttribute imageConverterInfo = GetConverterAttributes().FirstOrDefault(ca => ca.IsImage);
                        if (imageConverterInfo == null)
                            return null;

                        var trimTarget = imageConverterInfo.SupportedFiles.Replace("*", "");
                        supportedImageExtensions.AddRange(trimTarget.Split(';'));
                    }
                    supportedImageExtensions.RemoveAll(str => string.IsNullOrEmpty(str));
                    return supportedImageExtensions.Distinct().OrderBy(x => x).ToArray();
                }
            }
        }

        /// <summary>
        /// Returns the filter's extensions without '*' and without empties; "*.htm;*.html" gives
        /// ".htm" and ".html". An unknown class name gives an empty array.
        /// </summary>
        public static string[] GetSupportedExtensionsOfFilter(string filterName)
        {
            foreach (var attrs in ConverterCache.GetConverterInfos())
            {
                if (attrs.ClassName == filterName)
                {
                    return attrs.SupportedFiles.Replace("*", "").Split(';').Where(str => !string.IsNullOrEmpty(str)).Distinct().ToArray();
                }
            }
            return new string[] { };
        }
        private static IDocumentConverter getConverter(PredicateWithParam<ConverterAttribute> predicate, object param)
        {
            return ConverterCache.GetDocConverter(predicate, param);
        }

        /// <summary>
        /// Casts param to string and matches the attribute's class name exactly, including case.
        /// </summary>
        private static bool matchByFilterName(ConverterAttribute convertAttr, object param)
        {
            return convertAttr.ClassName == (string)param;
        }

        /// <summary>
        /// Matches when the lowercased extension of the path equals one of the SupportedFiles
        /// entries with its first character removed; the parsing assumes each entry starts with a
        /// single '*'.
        /// </summary>
        private static bool matchByFileExtension(ConverterAttribute convertAttr, object param)
        {
            var ext = Path.GetExtension((string)param).ToLower(CultureInfo.InvariantCulture);
            // A path without an extension is looked up as "null", so an entry "*null" claims
            // extensionless files.
            if (ext == "")
                ext = "null";

            List<string> extensions = new List<string>();

            var instr = convertAttr.SupportedFiles;
            int index = instr.IndexOf(';');
            int lastIndex = 0;
            // Trace for "*.doc;*.docx": the first ';' is at 5, giving Substring(1, 4) = ".doc";
            // lastIndex becomes 6, no further ';' is found, and the tail from index 7 gives
            // ".docx".
            while (index != -1)
            {
                extensions.Add(instr.Substring(lastIndex + 1, index - lastIndex - 1));
                lastIndex = index + 1;
                index = instr.IndexOf(';', index + 1);
            }
            // The tail is added only when something follows its leading character, so a trailing
            // ';' adds no empty entry.
            if (lastIndex + 1 < instr.Length)
                extensions.Add(instr.Substring(lastIndex + 1));

            // The attribute side is not lowercased, so an entry written with capitals never
            // matches.
            return extensions.Contains(ext);
        }

        /// <summary>
        /// Creates one new instance per ConverterAttribute of every assembly and sorts each into
        /// the listed or NoListing set. Extractor-capable instances are also recorded in the third
        /// array, which shares instances with the other two.
        /// </summary>
        public static void GetAllConverters(out IDocumentConverter[] listingConverters,
          out IDocumentConverter[] nolistingConverters, out IDocumentConverter[] compositeCapableConverters)
        {
            List<IDocumentConverter> converters = new List<IDocumentConverter>();
            List<IDocumentConverter> converters2 = new List<IDocumentConverter>();
            List<IDocumentConverter> converters3 = new List<IDocumentConverter>();
            string assemblyFile = null;
            Assembly converterAssembly = null;
            ConverterAttribute converterAttr = null;

            for (int i = 0; i < assemblyFiles.Length; i++)
            {
                assemblyFile = assemblyFiles[i];
                converterAssembly = Assembly.LoadFrom(assemblyFile);
                foreach (Attribute attr in converterAssembly.GetCustomAttributes(true))
                {
                    converterAttr = attr as ConverterAttribute;
                    if (converterAttr != null)
                    {
                        List<IDocumentConverter> cs = converters;
                        if (converterAttr.NoListing)
                            cs = converters2;

                        // Creation failures are swallowed per converter, so a converter that
                        // throws during creation, including one refusing activation, is left out
                        // while the rest are still returned.
                        try
                        {
                            // Create an instance
                            IDocumentConverter conv = ConverterCache.CreateConverterInstance(converterAssembly, converterAttr);
                            cs.Add(conv);

                            if (converterAttr.EmbeddedObjectExtractor)
                            {
                                converters3.Add(conv);
                            }
                        }
                        catch (NotActivatedException)
                        {
                            //do not add activator to converters
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            // Put the PPTX filter next to the old PowerPoint filter
            int firstMicrosoftWordFilter = -1;
            // The listed converters are then reordered by their ToString text. A PPTX entry, a
            // DOCX entry and an XLSX entry are each moved to sit directly after a matching
            // older-format anchor entry, when both entries are present.
            for (int i = 0; i < converters.Count; i++)
            {
                if (converters[i].ToString() == "Microsoft PowerPoint Filter")
                {
                    firstMicrosoftWordFilter = i;
                    break;
                }
            }
            if (firstMicrosoftWordFilter >= 0)
            {
                int newMicrosoftWordFilter1 = -1;
                for (int i = 0; i < converters.Count; i++)
                {
                    if (converters[i].ToString() == "PPTX Filter")
                    {
                        newMicrosoftWordFilter1 = i;
                        break;
                    }
                }
                if (newMicrosoftWordFilter1 >= 0)
                {
                    // After RemoveAt, an entry that was after the anchor lands at anchor + 1. An
                    // entry that was before the anchor shifts the anchor down by one, so inserting
                    // at the old anchor index also places it right after. Example: [A, Anchor, B,
                    // PPTX] becomes [A, Anchor, PPTX, B], and [PPTX, A, Anchor] becomes [A,
                    // Anchor, PPTX].
                    var val = converters[newMicrosoftWordFilter1];
                    converters.RemoveAt(newMicrosoftWordFilter1);
                    if (newMicrosoftWordFilter1 > firstMicrosoftWordFilter)
                        converters.Insert(firstMicrosoftWordFilter + 1, val);
                    else
                        converters.Insert(firstMicrosoftWordFilter, val);
                }
            }

            // Do the same for Word
            firstMicrosoftWordFilter = -1;
            for (int i = 0; i < converters.Count; i++)
            {
                // Either of two display names counts as the anchor for the DOCX entry, whichever
                // appears first.
                if (converters[i].ToString() == "Microsoft Word Filter" || converters[i].ToString() == "Bilingual DOC/RTF Filter")
                {
                    firstMicrosoftWordFilter = i;
                    break;
                }
            }
            if (firstMicrosoftWordFilter >= 0)
            {
                int newMicrosoftWordFilter2 = -1;
                for (int i = 0; i < converters.Count; i++)
                {
                    if (converters[i].ToString() == "DOCX Filter")
                    {
                        newMicrosoftWordFilter2 = i;
                        break;
                    }
                }
                if (newMicrosoftWordFilter2 >= 0)
                {
                    var val = converters[newMicrosoftWordFilter2];
                    converters.RemoveAt(newMicrosoftWordFilter2);
                    if (newMicrosoftWordFilter2 > firstMicrosoftWordFilter)
                        converters.Insert(firstMicrosoftWordFilter + 1, val);
                    else
                        converters.Insert(firstMicrosoftWordFilter, val);
                }
            }

            // The same move is applied to the XLSX entry; the non-listed and composite-capable
            // arrays keep creation order.
            int firstMicrosoftExcelFilter = -1;
            for (int i = 0; i < converters.Count; i++)
            {
                if (converters[i].ToString() == "Microsoft Excel Filter")
                {
                    firstMicrosoftExcelFilter = i;
                    break;
                }
            }
            if (firstMicrosoftExcelFilter >= 0)
            {
                int newMicrosoftExcelFilter3 = -1;
                for (int i = 0; i < converters.Count; i++)
                {
                    if (converters[i].ToString() == "XLSX Filter")
                    {
                        newMicrosoftExcelFilter3 = i;
                        break;
                    }
                }
                if (newMicrosoftExcelFilter3 >= 0)
                {
                    var val = converters[newMicrosoftExcelFilter3];
                    converters.RemoveAt(newMicrosoftExcelFilter3);
                    if (newMicrosoftExcelFilter3 > firstMicrosoftExcelFilter)
                        converters.Insert(firstMicrosoftExcelFilter + 1, val);
                    else
                        converters.Insert(firstMicrosoftExcelFilter, val);
                }
            }

            IDocumentConverter[] all = new IDocumentConverter[converters.Count];
            converters.CopyTo(all, 0);

            listingConverters = converters.ToArray();
            nolistingConverters = converters2.ToArray();
            compositeCapableConverters = converters3.ToArray();
        }

        /// <summary>
        /// Gets a list of all listed doc converters.
        /// </summary>
        public static IDocumentConverter[] GetAllConverters()
        {
            // Builds every converter, including the non-listed and extractor sets, and returns
            // only the listed array.
            IDocumentConverter[] l1, l2, l3;
            GetAllConverters(out l1, out l2, out l3);
            return l1;
        }

        /// <summary>
        /// Without a pool, only listed converters are searched, as fresh instances. With a pool,
        /// its listed converters come first and then its non-listed ones. No match raises
        /// ApplicationException rather than returning null.
        /// </summary>
        public static IDocumentConverter GetConverterForConfiguration(DocumentConverterConfigurationBase configuration, ConverterPool converterPool = null)
        {
            IDocumentConverter[] listingConverters = converterPool == null ? GetAllConverters() : converterPool.ListingConverters;
            foreach (IDocumentConverter conv in listingConverters)
            {
                if (matchesConfiguration(conv, configuration))
                    return conv;
            }
            if (converterPool != null)
            {
                foreach (IDocumentConverter conv in converterPool.NonListingConverters)
                {
                    if (matchesConfiguration(conv, configuration))
                        return conv;
                }
            }
            throw new ApplicationException("No converter found for this config.");
        }

        private static bool matchesConfiguration(IDocumentConverter converter, DocumentConverterConfigurationBase configuration)
        {
            // A configuration matches either the base class name stored in FilterName or the
            // runtime type's full name, so a configuration naming an override class also finds it.
            return configuration.ConverterName == converter.FilterName || configuration.ConverterName == converter.GetType().FullName;
        }

        public static DocConverterFramework.Sdk.ImportMetaData GetMetadataFromXmlText(string xmlText)
        {
            // Expects a Resource root with Guid, Name and Description children. A missing node
            // leaves SelectSingleNode returning null, so the InnerText read throws, and a
            // malformed Guid throws FormatException.
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the XML is
            // loaded.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlText);
            Guid guid = new Guid(xmlDoc.SelectSingleNode("Resource/Guid").InnerText);
            string Name = xmlDoc.SelectSingleNode("Resource/Name").InnerText;
            string descr = xmlDoc.SelectSingleNode("Resource/Description").InnerText;
            return new DocConverterFramework.Sdk.ImportMetaData(guid, Name, descr, null);
        }

        public static DocumentConverterConfigurationBase GetConverterConfigFromXmlText(string filterConfigXml, string filtername = null)
        {
            return getConverterConfigFromXmlText(filterConfigXml, filtername);
        }

        /// <summary>
        /// Performs the same search, but returns the OrigConfig of the converter's default
        /// configuration, loaded with the given XML.
        /// </summary>
        public static DocumentConverterConfigurationBase GetOriginalConverterConfigFromXmlText(string filterConfigXml, string filtername = null)
        {
            return getConverterConfigFromXmlText(filterConfigXml, filtername, true);
        }

        /// <summary>
        /// Instantiates every converter, listed and hidden, and tries them in that order,
        /// optionally only those whose FilterName equals filtername. For the first one that
        /// recognizes the XML, it fills a default configuration from that XML; it returns null when
        /// none does.
        /// </summary>
        private static DocumentConverterConfigurationBase getConverterConfigFromXmlText(string filterConfigXml, string filtername, bool getOrigConfig = false)
        {
            IDocumentConverter[] listbles, hiddens, temp;
            GetAllConverters(out listbles, out hiddens, out temp); // get all converters, but we shouldn't loose the converter attribute
            List<IDocumentConverter> convertersWithAttribute = new List<IDocumentConverter>();
            convertersWithAttribute.AddRange(listbles);
            convertersWithAttribute.AddRange(hiddens);
            foreach (IDocumentConverter docConv in convertersWithAttribute)
            {
                if (filtername != null && docConv.FilterName != filtername)
                {
                    continue;
                }
                using (StringReader sr = new StringReader(filterConfigXml))
                {
                    if (docConv.IsMyConfiguration(sr))
                    {
                        DocumentConverterConfigurationBase config;
                        // Both kinds of default are requested with null arguments; the XML content
                        // then overwrites them through LoadDataContent.
                        if (getOrigConfig)
                            config = docConv.GetDefaultConfiguration(null, null).OrigConfig;
                        else
                            config = docConv.GetDefaultConfiguration(null, null);

                        // The text is written through a StreamWriter with its default encoding.
                        // Flush pushes the bytes into the MemoryStream and Seek rewinds it;
                        // without these, LoadDataContent would read from the end and find nothing.
                        using (var stream = new MemoryStream())
                        using (var sw = new StreamWriter(stream))
                        {

                            sw.Write(filterConfigXml);
                            sw.Flush();
                            stream.Seek(0, System.IO.SeekOrigin.Begin);
                            config.LoadDataContent(stream);
                        }

                        return config;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Instantiates every converter and returns only those whose attribute sets
        /// EmbeddedObjectExtractor.
        /// </summary>
        public static IDocumentConverter[] GetCompositeCapableFitlers()
        {
            IDocumentConverter[] listbles, hiddens, compcaps;
            GetAllConverters(out listbles, out hiddens, out compcaps);
            return compcaps;
        }

        /// <summary>
        /// Finds the first assembly, in load order, holding a ConverterAttribute for the top-level
        /// class name. It reads that assembly's EmbeddedObjectProviderAttribute class names and
        /// resolves each to an instance from one new pool. An unknown top-level name gives an empty
        /// array.
        /// </summary>
        public static IDocumentConverter[] GetExtractedFilters(string topLevelFilterName)
        {
            Assembly converterAssembly = null;

            for (int i = 0; i < assemblyFiles.Length; i++)
            {
                string assemblyFile = assemblyFiles[i];
                Assembly a = Assembly.LoadFrom(assemblyFile);

                foreach (Attribute attr in a.GetCustomAttributes(true))
                {
                    var converterAttr = attr as ConverterAttribute;
                    if (converterAttr != null && converterAttr.ClassName == topLevelFilterName)
                    {
                        converterAssembly = a;
                        break;
                    }
                }

                if (converterAssembly != null)
                    break;
            }

            if (converterAssembly == null)
                return new IDocumentConverter[0];

            List<string> extractedFilterNames = new List<string>();

            foreach (Attribute attr in converterAssembly.GetCustomAttributes(true))
            {
                var embedAttr = attr as EmbeddedObjectProviderAttribute;
                if (embedAttr != null)
                    extractedFilterNames.Add(embedAttr.ConverterClassName);
            }

            // Once we have the extracted filter names, we need to get the corresponding filter objects
            ConverterPool pool = CreateConverterPool();
            // Each name must exist in the pool, since GetConverterByFilterName with a pool throws
            // ApplicationException for a missing one.
            List<IDocumentConverter> extractedFilters = new List<IDocumentConverter>();
            foreach (string extractedFilterName in extractedFilterNames)
            {
                extractedFilters.Add(GetConverterByFilterName(extractedFilterName, pool));
            }

            return extractedFilters.ToArray();
        }

        /// <summary>
        /// A null converter gives null; otherwise the lookup uses the same resource key scheme as
        /// GetFileFilters, applied to the converter's own key.
        /// </summary>
        internal static string GetLocalizedFileType(IDocumentConverter conv)
        {
            if (conv == null)
                return null;

            return RentaZoResourceManager.Instance.GetString("DocConverter.FilterFiles." + conv.ExtensionDescriptionLocalizable);
        }

        /// <summary>
        /// Null, empty and one reserved name return an empty string without any lookup. Other names
        /// are resolved once through a new converter instance and cached, under a lock on the cache
        /// dictionary.
        /// </summary>
        public static string GetLocalizedFilterNameByQualifiedName(string filterName)
        {
            lock (qualifiedFilterNames2LocalizedFilterName)
            {
                if (string.IsNullOrEmpty(filterName) || string.Equals(filterName, "rentazo"))
                    return string.Empty;

                if (!qualifiedFilterNames2LocalizedFilterName.ContainsKey(filterName))
                {
                    IDocumentConverter converter = GetConverterByFilterName(filterName, null);
                    LocalizedConverter lc = new LocalizedConverter(converter);
                    qualifiedFilterNames2LocalizedFilterName.Add(filterName, lc.LocalizedName);
                }
                return qualifiedFilterNames2LocalizedFilterName[filterName];
            }
        }

        /// <summary>
        /// Class names of cached converters flagged IsMultilingual, filled on first call; the
        /// shared list itself is returned.
        /// </summary>
        public static IEnumerable<string> MultilingualFilters
        {
            get
            {
                lock (multilingualFilters)
                {
                    if (multilingualFilters.Count == 0)
                    {
                        foreach (var info in ConverterCache.GetConverterInfos())
                        {
                            if (info.IsMultilingual)
                                multilingualFilters.Add(info.ClassName);
                        }
                    }
                    return multilingualFilters;
                }
            }
        }

        /// <summary>
        /// An empty name also raises ArgumentNullException.
        /// </summary>
        public static bool IsMultilingualFilterByName(string filterName)
        {
            if (string.IsNullOrEmpty(filterName))
                throw new ArgumentNullException("filterName");
            return MultilingualFilters.Contains(filterName);
        }

        /// <summary>
        /// A list of reflectively-determined Multidoc filter class names
        /// </summary>
        public static IEnumerable<string> MultidocFilters
        {
            // A filter counts as Multidoc when its config type implements IMultiDocConfig. Every
            // cached converter whose config type has the same full name is added, matched by name
            // rather than by Type identity.
            get
            {
                lock (multidocFilters)
                {
                    if (multidocFilters.Count == 0)
                    {
                        foreach (Type filterConfig in ConverterCache.GetAllFilterConfigTypes())
                        {
                            if (!filterConfig.GetInterfaces().Contains(typeof(IMultiDocConfig)))
                                continue;

                            var matchingInfos = ConverterCache.GetConverterInfos().
                                Where(inf => inf.FilterConfigType != null && inf.FilterConfigType.FullName == filterConfig.FullName);
                            foreach (var info in matchingInfos)
                            {
                                multidocFilters.Add(info.ClassName);
                            }
                        }
                    }

                    return multidocFilters;
                }
            }
        }

        /// <summary>
        /// Returns a value indicating whether a filter specified by class name is a Multidoc filter.
        /// </summary>
        public static bool IsMultidocFilterByName(string filterName)
        {
            if (string.IsNullOrEmpty(filterName))
                throw new ArgumentNullException("filterName");
            return MultidocFilters.Contains(filterName);
        }

        /// <summary>
        /// Reads the stream only up to its root element and maps the root's filtername attribute to
        /// a converter class name. The StreamReader disposes the stream, so the caller's stream is
        /// closed afterwards.
        /// </summary>
        static public string GetConverterNameForFilterConfigurationStream(System.IO.Stream xmlFilterConfigurationStream)
        {
            ensureFiltersNameToConverterNamesTableCreated();

            string converterName;
            using (StreamReader reader = new StreamReader(xmlFilterConfigurationStream))
            using (XmlTextReader xmlReader = new XmlTextReader(reader))
            {
                xmlReader.XmlResolver = null;

                //skip the root node
                bool nodeFound = false;
                string filterName = null;
                // Reads until the first element, the root, and stops there. A stream with no
                // element leaves filterName null and raises ApplicationException.
                while (!nodeFound && !xmlReader.EOF)
                {
                    xmlReader.Read();
                    if (xmlReader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        nodeFound = true;
                        if (xmlReader.MoveToAttribute("filtername"))
                            filterName = xmlReader.Value;
                    }
                }

                if (filterName == null)
                    throw new ApplicationException("Attribute \"filtername\" not found!");

                // For the XmlFlood filter, the converter is chosen by the floodfilter attribute of
                // the same root element and looked up in the fixed table. All other names go
                // through the table built from the name constants, and unknown names raise
                // ArgumentException.
                if (filterName == "XmlFlood filter")
                {
                    if (!xmlReader.MoveToAttribute("floodfilter"))
                        throw new ApplicationException("Attribute \"floodfilter\" not found!");

                    if (!xmlfloodNamesToConverterNames.ContainsKey(xmlReader.Value))
                        throw new ArgumentException("Unknown filter name \"" + xmlReader.Value + "\"!");

                    converterName = xmlfloodNamesToConverterNames[xmlReader.Value];
                }
                else
                {
                    if (!filterNamesToNonXmlFloodConverterNames.ContainsKey(filterName))
                        throw new ArgumentException("Unknown filter name \"" + filterName + "\"!");

                    converterName = filterNamesToNonXmlFloodConverterNames[filterName];
                }

            }

            return converterName;
        }

        /// <summary>
        /// Builds the lookup tables once: a volatile flag gives the fast path, and a lock with a
        /// second check ensures concurrent first callers fill the tables only one time.
        /// </summary>
        static private void ensureFiltersNameToConverterNamesTableCreated()
        {
            if (filterNamesTablesCreated)
                return;

            lock (filterNamesToNonXmlFloodConverterNames)
            {
                if (filterNamesToNonXmlFloodConverterNames.Count == 0)
                {
                    //Converter names
                    Type converterNames = typeof(DocConverterNames);
                    Dictionary<string, string> converterNamesDict = new Dictionary<string, string>();
                    // Collects the public static string fields of DocConverterNames by field name;
                    // GetRawConstantValue requires them to be const fields.
                    foreach (var field in converterNames.GetFields())
                    {
                        if (field.FieldType.Equals(typeof(string)) &&
                            field.IsStatic && field.IsPublic)
                        {
                            string val = field.GetRawConstantValue() as string;
                            string fieldName = field.Name;
                            // The TTX converter is left out of the name table.
                            if (val == "RentaZo.DocConverters.TTX.TTXConverter")
                                continue; //skip TTX, because we use that one for structureless targets
                            converterNamesDict.Add(fieldName, val);
                        }
                    }
                    //Filter names
                    Type filterNames = typeof(FilterConfigNames);
                    // Each FilterConfigNames constant is paired with the DocConverterNames
                    // constant of the same field name, so the two classes must use matching field
                    // names; a filter field with no partner raises ApplicationException. Example:
                    // a field Foo with value "Foo filter" maps "Foo filter" to the value of
                    // DocConverterNames.Foo.
                    foreach (var field in filterNames.GetFields())
                    {
                        if (field.FieldType.Equals(typeof(string)) &&
                            field.IsStatic && field.IsPublic)
                        {
                            string val = field.GetRawConstantValue() as string;
                            // The XmlFlood entry is skipped here because its converter depends on
                            // the floodfilter attribute, which is handled by the table below.
                            if (val == "XmlFlood filter")
                                continue;
                            if (!converterNamesDict.ContainsKey(field.Name))
                                throw new ApplicationException("There is nor corresponfing doc converter name for filter name \"" + val + "\"!");

                            string convName = converterNamesDict[field.Name];

                            filterNamesToNonXmlFloodConverterNames.Add(val, convName);
                        }
                    }

                    //hardcoded xmlflood converter names
                    xmlfloodNamesToConverterNames.Add("AuthorIT", "RentaZo.DocConverters.AuthorIT.AuthorITConverter");
                    xmlfloodNamesToConverterNames.Add("DITA", "RentaZo.DocConverters.DITA.DITAConverter");
                    xmlfloodNamesToConverterNames.Add("Excel2003", "RentaZo.DocConverters.Excel2003Xml.Excel2003XmlConverter");
                    xmlfloodNamesToConverterNames.Add("FreeMind", "RentaZo.DocConverters.FreeMind.FreeMindConverter");
                    xmlfloodNamesToConverterNames.Add("Visio", "RentaZo.DocConverters.MicrosoftVisioCharts.MicrosoftVisioChartsConverter");
                    xmlfloodNamesToConverterNames.Add("HHC_HHK", "RentaZo.DocConverters.MSHelpWorkshop.MSHelpWorkshopConverter");
                    xmlfloodNamesToConverterNames.Add("RESX", "RentaZo.DocConverters.RESXFlood.RESXConverter");
                    xmlfloodNamesToConverterNames.Add("SVG", "RentaZo.DocConverters.ScalableVectorGraphics.ScalableVectorGraphicsConverter");
                    xmlfloodNamesToConverterNames.Add("Typo3", "RentaZo.DocConverters.Typo3.Typo3Converter");
                    // Set last, after both tables are complete, so the unlocked check never lets a
                    // caller read half-filled tables.
                    filterNamesTablesCreated = true;
                }
            }
        }
    }
}
