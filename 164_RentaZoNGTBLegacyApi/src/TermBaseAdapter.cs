using RentaZo.NGTB.LegacyApi.Internal;
using RentaZo.NGTB.LegacyImport;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Sessions;
using RentaZo.Termbase.Common;
using Bridarix.Utils;
using RentaZo.Common.ResFx.Heavy;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace RentaZo.NGTB.LegacyApi
{
    public sealed class TermBaseAdapter : global::RentaZo.Termbase.Common.ITermBase
    {
        private readonly ITermBase _v2;
        private bool _disposed;

        public TermBaseAdapter(ITermBase v2TermBase)
        {
            _v2 = v2TermBase ?? throw new ArgumentNullException(nameof(v2TermBase));
        }

        /// <summary>
        /// Merges the non-built-in definitions of <paramref name="metaDefs"/> into the v2 term base's
        /// metadata definitions. A definition with the same name (case-insensitive) and scope replaces
        /// the existing one; others are appended.
        /// </summary>
        public void RegisterCustomMetaDefinitions(TBMetaDefinitionData metaDefs)
        {
            // A null set or a null definition list saves nothing, and SaveMetaDefinitions is not
            // called.
            if (metaDefs == null || metaDefs.Definitions == null) return;

            // The stored definitions are copied into a mutable list and written back in one
            // SaveMetaDefinitions call, so the list is saved once per call.
            var v2Existing = new List<global::RentaZo.NGTB.Model.MetaDefinition>(_v2.GetMetaDefinitions());
            foreach (var d in metaDefs.Definitions)
            {
                // Built-in definitions are always supplied by MetaDefinitions from
                // LegacyBuiltInList. Skipping them here keeps them out of storage and avoids
                // listing them twice.
                if (d == null || d.BuiltIn) continue;
                var v2Def = Conversion.ToV2MetaDef(d);
                bool updated = false;
                // The match uses the converted v2 name and scope, ignoring case in the name. For
                // example, "note" at Term scope replaces a stored "Note" at Term scope, but a
                // "Note" at Entry scope is appended.
                for (int i = 0; i < v2Existing.Count; i++)
                {
                    if (string.Equals(v2Existing[i].Name, v2Def.Name, StringComparison.OrdinalIgnoreCase)
                        && v2Existing[i].Scope == v2Def.Scope)
                    {
                        v2Existing[i] = v2Def; updated = true; break;
                    }
                }
                if (!updated) v2Existing.Add(v2Def);
            }
            _v2.SaveMetaDefinitions(v2Existing);
        }

        // --- Static Create/Open methods (replacing Win32 statics) ---

        /// <summary>Create a new v2 term base at <paramref name="path"/>.</summary>
        public static global::RentaZo.Termbase.Common.ITermBase Create(string path, string name, string[] languages)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            global::RentaZo.NGTB.Model.TermBaseInfo info = global::RentaZo.NGTB.Model.TermBaseInfo.Create(name, languages);
            global::RentaZo.NGTB.TermBase v2Ntb = global::RentaZo.NGTB.TermBase.Create(path, info);
            return new TermBaseAdapter(v2Ntb);
        }


        /// <summary>Create a v2 term base from a TBGlobalInfo struct.</summary>
        public static global::RentaZo.Termbase.Common.ITermBase Create(TBGlobalInfo info)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            // A null Directory becomes an empty string before Directory.Exists is called.
            string path = ((global::RentaZo.Common.ResFx.GlobalInfo)info).Directory ?? string.Empty;
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            global::RentaZo.NGTB.Model.TermBaseInfo v2Info = Conversion.ToV2Info(info);
            global::RentaZo.NGTB.TermBase v2Ntb = global::RentaZo.NGTB.TermBase.Create(path, v2Info);
            return new TermBaseAdapter(v2Ntb);
        }

        /// <summary>Open an existing v2 term base.</summary>
        public static global::RentaZo.Termbase.Common.ITermBase Open(string path)
        {
            global::RentaZo.NGTB.TermBase v2Ntb = global::RentaZo.NGTB.TermBase.Open(path);
            return new TermBaseAdapter(v2Ntb);
        }

        /// <summary>Delete a v2 term base.</summary>
        public static void Delete(string path)
        {
            // Deletion runs through ExclusionTranslator, as Rename does, passing the same argument
            // 13.
            ExclusionTranslator.Run(() =>
            {
                global::RentaZo.NGTB.TermBase.Delete(path);
                return 0;
            }, 13);
        }

        // --- ITermBase implementation ---

        public string BasePath => _v2.Path;


        public TBGlobalInfo Info
        {
            get
            {
                TBGlobalInfo info = Conversion.ToTbGlobalInfo(_v2.Info, _v2.Path);
                info.NumberOfEntries = _v2.EntryCount;
                return info;
            }
        }

        public TBMetaDefinitionData MetaDefinitions
        {
            get
            {
                IReadOnlyList<global::RentaZo.NGTB.Model.MetaDefinition> customDefs = _v2.GetMetaDefinitions();

                // Surface the 24 well-known built-ins first so legacy callers
                // see the full metadata schema even when the v2 term base has
                // no stored definitions. Stored custom definitions extend the list.
                var all = new List<TBMetaDefinition>(BuiltInMetaDefinitions.Definitions);
                // With no stored definitions, only the 24 built-ins are returned. Otherwise custom
                // definitions follow them in their stored order.
                if (customDefs.Count == 0) return new TBMetaDefinitionData(all);

                foreach (var d in customDefs)
                {
                    all.Add(Conversion.ToTbMetaDef(d));
                }
                return new TBMetaDefinitionData(all);
            }
        }

        /// <summary>
        /// Returns a copy of the built-in metadata definitions surfaced to legacy callers
        /// (24 entries: 6 global, 9 entry, 1 language and 8 term scope).
        /// </summary>
        public static List<TBMetaDefinition> GetBuiltInMetaDefinitions()
            => new List<TBMetaDefinition>(BuiltInMetaDefinitions.Definitions);

        private static TBMetaDefinitionData BuildBuiltInMetaDefinitions()
        {
            var list = new List<TBMetaDefinition>(LegacyBuiltInList.Length);
            for (int i = 0; i < LegacyBuiltInList.Length; i++)
                list.Add(BuildOne(LegacyBuiltInList[i]));
            return new TBMetaDefinitionData(list);
        }

        private static TBMetaDefinition BuildOne(LegacyBuiltInRow row)
        {
            LegacyMetaTypeRegistry.Entry typeInfo = LegacyMetaTypeRegistry.ForDataType(row.DataType);
            TBMetaDefinition def = typeInfo.CreateDefinition();
            def.Name = row.Name;
            def.Scope = row.Scope;
            def.BuiltIn = true;
            def.ReadOnly = row.ReadOnly;
            def.Description = row.Description;
            // Every built-in is marked Unique and never Deleted. The default value is an empty
            // value from the type registry for the row's DataType.
            def.Unique = true;
            def.Required = row.Required;
            def.Deleted = false;
            def.DefaultValue = typeInfo.CreateEmptyValue();
            return def;
        }


        public TBMetaData CustomMetas
        {
            get
            {
                // The index is built only from Global-scope definitions, so the legacy conversion
                // of global values can look up their definitions.
                var index = MetaConversion.BuildScopeIndex(_v2.GetMetaDefinitions(), global::RentaZo.NGTB.Model.MetaScope.Global);
                return new TBMetaData(TBMetaScope.Global, MetaConversion.ToLegacy(_v2.GetGlobalMetas(), TBMetaScope.Global, index));
            }
        }

        public bool Intact
        {
            get
            {
                try
                {
                    using (IMaintenanceSession session = _v2.MaintenanceSession())
                        return session.CheckIntegrity();
                }
                catch (SessionExclusionException)
                {
                    // When another session holds exclusion, the check is skipped and the term base
                    // is reported intact rather than throwing.
                    return true; // Busy -> presume intact
                }
            }
        }

        public DateTime LastModified
        {
            get
            {
                DateTime last = _v2.LastModifiedUtc;
                // A v2 store that has never recorded a modification returns DateTime.MinValue. It
                // is reported as the current UTC time, so callers never see year 0001.
                return last == DateTime.MinValue ? DateTime.UtcNow : last;
            }
        }

        public IQuerySession GetQuerySession(bool batchQuery)
        {
            return ExclusionTranslator.Run(() =>
                (IQuerySession)new QuerySessionAdapter(_v2.ReadSession(), _v2));
        }

        public IModifSession GetModifSession()
        {
            return ExclusionTranslator.Run(() =>
                (IModifSession)new ModifSessionAdapter(_v2));
        }

        public IBuildSession GetBuildSession(LifecycleManagedResourceTag tag)
        {
            return ExclusionTranslator.Run(() =>
                (IBuildSession)new BuildSessionAdapter(_v2, this));
        }

        public IViewSession GetViewSession(string user, bool userIsModerator)
        {
            return ExclusionTranslator.Run(() =>
                (IViewSession)new ViewSessionAdapter(_v2, user, userIsModerator));
        }

        public IViewSession GetViewSession(string user, bool userIsModerator, LifecycleManagedResourceTag tag)
        {
            return ExclusionTranslator.Run(() =>
                (IViewSession)new ViewSessionAdapter(_v2, user, userIsModerator));
        }

        /// <summary>
        /// The ignoreReadOnly flag is not passed on, so this overload behaves the same as the one
        /// taking a tag.
        /// </summary>
        public IViewSession GetViewSession(string user, bool userIsModerator, LifecycleManagedResourceTag tag, bool ignoreReadOnly)
        {
            return GetViewSession(user, userIsModerator, tag);
        }

        public global::RentaZo.Termbase.Common.IMaintenanceSession GetMaintenanceSession()
        {
            return ExclusionTranslator.Run(() =>
                (global::RentaZo.Termbase.Common.IMaintenanceSession)new MaintenanceSessionAdapter(_v2));
        }

        // --- ILifecycleManaged / ITryDisposable ---

        public bool TryDispose()
        {
            if (_disposed)
                return true;
            // The flag is set before the v2 store is disposed, so later calls return true without
            // disposing again, even if this Dispose threw.
            _disposed = true;
            _v2.Dispose();
            return true;
        }

        public bool TryDisposeDirect()
        {
            return TryDispose();
        }

        public void Dispose()
        {
            TryDisposeDirect();
        }

        public void Touch()
        {
            // No-op; v2 term base doesn't need lifecycle tracking
        }

        /// <summary>
        /// Lifecycle access is not tracked, so every read returns the current time.
        /// </summary>
        public DateTime LastAccessed => DateTime.UtcNow;

        // === CLI-detected term base lifecycle ===

        /// <summary>
        /// Open a term base at <paramref name="path"/> whatever its format. A legacy term base is
        /// migrated in place first, then the resulting v2 term base is opened. Throws
        /// <see cref="TBException"/> if the path is neither, or if a leftover <c>.partial/</c>
        /// directory from a crashed conversion exists.
        ///
        /// <para>When <paramref name="progress"/> is non-null, the migration reports its phases there.</para>
        /// </summary>
        public static global::RentaZo.Termbase.Common.ITermBase OpenAuto(string path, IProgress<MigrationProgress> progress = null)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentNullException(nameof(path));
            switch (LegacyFormat.Detect(path))
            {
                case LegacyFormatState.V2:
                    return Open(path);
                case LegacyFormatState.V0:
                    MigrateInPlace(path, progress);
                    return Open(path);
                // A half-finished conversion is refused instead of converted again, so staged
                // files are never mixed with a fresh run.
                case LegacyFormatState.InProgressOrFailed:
                    throw new TBException(
                        "Term base at '" + path + "' has a leftover '.partial/' directory from a crashed " +
                        "conversion. Delete the '.partial/' folder and reopen, or run " +
                        "MemoQTBConvert --resume to restart the migration.");
                default:
                    throw new TBException("Not a rentaZo term base: '" + path + "'.");
            }
        }

        /// <summary>
        /// Converts a legacy term base to v2 in place, under the cross-process
        /// <see cref="ConversionLock"/>. Returns when the directory is already at v2.
        /// Throws <see cref="TBException"/> when the directory is not a term base, or when a
        /// stale <c>.partial/</c> exists from a crashed earlier attempt.
        /// </summary>
        /// <param name="path">Path to the term base directory.</param>
        /// <param name="progress">Optional phase progress.</param>
        public static void MigrateInPlace(string path, IProgress<MigrationProgress> progress = null)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentNullException(nameof(path));
            // The format is detected again inside the lock, so a second process that waited for
            // the lock sees V2 and returns without converting twice.
            using (ConversionLock.Acquire(path))
            {
                LegacyFormatState fmt = LegacyFormat.Detect(path);
                if (fmt == LegacyFormatState.V2)
                {
                    return;
                }
                if (fmt == LegacyFormatState.InProgressOrFailed)
                    throw new TBException(
                        "Term base at '" + path + "' has a leftover '.partial/' directory from a crashed " +
                        "conversion. Delete the '.partial/' folder and reopen.");
                if (fmt != LegacyFormatState.V0)
                    throw new TBException("Not a rentaZo term base: '" + path + "'.");

                // Conversion output is staged in .partial under the term base directory. The
                // directory's presence is what Detect reports as PartialInProgress until
                // CommitPartial or the rollback removes it.
                string partialDir = System.IO.Path.Combine(path, ".partial");
                var sw = Stopwatch.StartNew();
                int seen = 0;
                try
                {
                    progress?.Report(new MigrationProgress(0, "Reading legacy"));
                    Directory.CreateDirectory(partialDir);
                    // The callback records the latest count in seen, so "Finalizing" and both log
                    // records report the last number the importer passed in, or 0 if it never
                    // reported.
                    var entryProgress = new DelegatingProgress<int>(n =>
                    {
                        seen = n;
                        progress?.Report(new MigrationProgress(n, "Importing entries"));
                    });
                    LegacyTermBaseImporter.Convert(path, partialDir, entryProgress, warnings: null);
                    progress?.Report(new MigrationProgress(seen, "Finalizing"));
                    // The commit runs inside the try, so a failure while moving files is logged
                    // and rolled back like an import failure. Files already moved into the base
                    // directory stay there.
                    CommitPartial(path, partialDir);
                    sw.Stop();
                    MigrationLog.RecordSuccess(path, sw.Elapsed, seen);
                }
                catch (Exception ex)
                {
                    sw.Stop();
                    MigrationLog.RecordFailure(path, sw.Elapsed, seen, ex.GetType().Name + ": " + ex.Message);
                    // `.partial/` is the crash indicator - a successful commit removes it.
                    // Rollback MUST delete it, otherwise next Detect sees PartialInProgress
                    // and OpenAuto refuses the term base forever.
                    TryDelete(partialDir);
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes the legacy (v0) files from <paramref name="path"/> once the term base has been
        /// converted. Returns true when the files were removed; false when the directory is not a
        /// v2 term base or the v2 term base cannot be opened.
        /// </summary>
        public static bool TryRemoveLegacyFiles(string path)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentNullException(nameof(path));
            // Only a directory already detected as V2 is considered. Legacy, partial or unknown
            // directories keep their v0 files.
            if (LegacyFormat.Detect(path) != LegacyFormatState.V2) return false;
            // Only delete legacy files when the v2 term base opens and its info can be read.
            try
            {
                global::RentaZo.Termbase.Common.ITermBase t = Open(path);
                try { _ = t.Info; }
                finally { ((ITryDisposable)t).TryDispose(); }
            }
            catch
            {
                return false;
            }
            // Reached only after Open and the Info read succeeded and the handle was released. Any
            // File.Delete failure propagates, and some v0 files may already be gone.
            foreach (string f in LegacyFormat.EnumerateV0Files(path))
                File.Delete(f);
            return true;
        }

        // === Partial-directory commit + free helpers ===

        /// <summary>
        /// Finalize of an in-place convert: move every file in <paramref name="partialDir"/> up into
        /// <paramref name="basePath"/>, overwriting on collision. The <c>MemoQTB.mtb2</c> marker file
        /// is moved last, so it only appears once all other files are in place.
        /// </summary>
        private static void CommitPartial(string basePath, string partialDir)
        {
            string stagedMarker = System.IO.Path.Combine(partialDir, "MemoQTB.mtb2");
            if (!File.Exists(stagedMarker))
                throw new TBException(
                    "Conversion completed but 'MemoQTB.mtb2' was not produced.");

            foreach (string src in Directory.EnumerateFiles(partialDir))
            {
                string name = System.IO.Path.GetFileName(src);
                // The name is compared with ordinal case, so only the exact name "MemoQTB.mtb2" is
                // held back for the final move.
                if (string.Equals(name, "MemoQTB.mtb2", StringComparison.Ordinal)) continue; // marker last
                MoveOverwrite(src, System.IO.Path.Combine(basePath, name));
            }
            // The marker is moved only after every other staged file is in place. A crash before
            // this line leaves no marker in the base directory.
            MoveOverwrite(stagedMarker, System.IO.Path.Combine(basePath, "MemoQTB.mtb2"));
            // Staged files have been moved out, so removing .partial clears the crash marker. If
            // the delete fails, .partial stays behind and the next Detect reports
            // PartialInProgress.
            TryDelete(partialDir);
        }

        private static void MoveOverwrite(string source, string dest)
        {
            // Any existing file at the destination is deleted first, because File.Move fails if
            // the destination exists. Between the delete and the move, that file is missing from
            // the directory.
            if (File.Exists(dest)) File.Delete(dest);
            File.Move(source, dest);
        }

        private static void TryDelete(string directory)
        {
            try { if (Directory.Exists(directory)) Directory.Delete(directory, recursive: true); }
            catch { /* best-effort; the caller's TBException will surface anyway */ }
        }

        /// <summary>
        /// Throws unless <paramref name="path"/> is openable (v2, or legacy that will be
        /// migrated).
        /// </summary>
        public static void AssertCompatibleVersion(string path)
        {
            switch (LegacyFormat.Detect(path))
            {
                case LegacyFormatState.V2:
                case LegacyFormatState.V0:
                    return;
                case LegacyFormatState.InProgressOrFailed:
                    throw new TBException(
                        "Term base at '" + path + "' has a leftover '.partial/' from a crashed conversion.");
                default:
                    throw new TBException("Not a rentaZo term base: '" + path + "'.");
            }
        }

        /// <summary>Lightweight info read that triggers migration when the path is legacy.</summary>
        public static TBGlobalInfo GetInfo(string path)
        {
            // OpenAuto may convert a legacy directory in place, so reading info can change files
            // on disk.
            global::RentaZo.Termbase.Common.ITermBase tb = OpenAuto(path);
            try { return tb.Info; }
            finally { ((ITryDisposable)tb).TryDispose(); }
        }

        /// <summary>Update the term base's Name metadata in place. Migrates if needed.</summary>
        public static void Rename(string path, string newName)
        {
            // A legacy term base is converted first, so the rename runs against the v2 format.
            EnsureV2(path);
            ExclusionTranslator.Run(() =>
            {
                global::RentaZo.NGTB.TermBase.Rename(path, newName);
                return 0;
            }, 13);
        }

        /// <summary>Set the ReadOnly flag on the term base's manifest. Migrates if needed.</summary>
        public static void SetReadOnly(string path, bool readOnly)
        {
            EnsureV2(path);
            using (global::RentaZo.NGTB.TermBase tb = global::RentaZo.NGTB.TermBase.Open(path))
                tb.SetReadOnly(readOnly);
        }

        /// <summary>
        /// Legacy offline rights value, read from the term base setting "OfflineRights".
        /// Missing or unparsable values map to <see cref="int.MaxValue"/>. Migrates if needed.
        /// </summary>
        public static int GetOfflineRights(string path)
        {
            EnsureV2(path);
            using (global::RentaZo.NGTB.TermBase tb = global::RentaZo.NGTB.TermBase.Open(path))
            {
                string v = tb.GetSetting("OfflineRights");
                // The value is parsed with InvariantCulture so the result does not depend on the
                // machine's locale. For example, "5" gives 5, while "" or "abc" gives
                // int.MaxValue.
                if (!string.IsNullOrEmpty(v)
                    && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int val))
                    return val;
                return int.MaxValue;
            }
        }

        /// <summary>
        /// Only the Legacy state triggers migration. Partial or unknown directories fall through,
        /// and the following open or rename decides what happens.
        /// </summary>
        private static void EnsureV2(string path)
        {
            if (LegacyFormat.Detect(path) == LegacyFormatState.V0)
                MigrateInPlace(path);
        }


        #region Synthetic legacy built-in metadata

        /// <summary>
        /// Order matters: MetaDefinitions and GetBuiltInMetaDefinitions return these rows in this
        /// order, first 6 Global, then 9 Entry, 1 Language and 8 Term. Names repeat across scopes,
        /// for example Domain in both Global and Entry, so name and scope together identify a row.
        /// </summary>
        private static readonly LegacyBuiltInRow[] LegacyBuiltInList = new LegacyBuiltInRow[]
        {
            new LegacyBuiltInRow("Author", TBMetaScope.Global, 0, true, false, "TB author"),
            new LegacyBuiltInRow("Domain", TBMetaScope.Global, 0, true, false, "Default domain"),
            new LegacyBuiltInRow("Subject", TBMetaScope.Global, 0, true, false, "Default subject"),
            new LegacyBuiltInRow("Client", TBMetaScope.Global, 0, true, false, "Default client"),
            new LegacyBuiltInRow("Project", TBMetaScope.Global, 0, true, false, "Default project"),
            new LegacyBuiltInRow("Description", TBMetaScope.Global, 0, false, false, "TB description"),
            new LegacyBuiltInRow("Creator", TBMetaScope.Entry, 0, true, true, "Entry creator"),
            new LegacyBuiltInRow("CreateTime", TBMetaScope.Entry, 3, true, true, "Entry creation time"),
            new LegacyBuiltInRow("Domain", TBMetaScope.Entry, 0, true, false, "Entry domain"),
            new LegacyBuiltInRow("Subject", TBMetaScope.Entry, 0, true, false, "Entry subject"),
            new LegacyBuiltInRow("Client", TBMetaScope.Entry, 0, true, false, "Client ID"),
            new LegacyBuiltInRow("Project", TBMetaScope.Entry, 0, true, false, "Project ID"),
            new LegacyBuiltInRow("Note", TBMetaScope.Entry, 0, false, false, "Entry note"),
            new LegacyBuiltInRow("ImageCaption", TBMetaScope.Entry, 0, true, false, "Image caption"),
            new LegacyBuiltInRow("Image", TBMetaScope.Entry, 9, true, false, "Entry image"),
            new LegacyBuiltInRow("Definition", TBMetaScope.Language, 0, true, false, "Language definition"),
            new LegacyBuiltInRow("CaseSense", TBMetaScope.Term, 6, true, true, "Case sensitivity"),
            new LegacyBuiltInRow("Example", TBMetaScope.Term, 0, false, false, "Usage example"),
            new LegacyBuiltInRow("GrammarGender", TBMetaScope.Term, 0, false, false, "Grammatical gender"),
            new LegacyBuiltInRow("GrammarNumber", TBMetaScope.Term, 0, false, false, "Grammatical number"),
            new LegacyBuiltInRow("GrammarPartOfSpeech", TBMetaScope.Term, 0, false, false, "Part of speech"),
            new LegacyBuiltInRow("Forbidden", TBMetaScope.Term, 5, true, true, "Forbidden flag"),
            new LegacyBuiltInRow("PartialTreshold", TBMetaScope.Term, 7, true, true, "Partial match"),
            new LegacyBuiltInRow("PrefixBoundaries", TBMetaScope.Term, 8, true, true, "CPM boundaries"),
        };

        /// <summary>
        /// This field is declared after LegacyBuiltInList because static initializers run in
        /// textual order. Moved above it, BuildBuiltInMetaDefinitions would read a null array.
        /// </summary>
        private static readonly TBMetaDefinitionData BuiltInMetaDefinitions = BuildBuiltInMetaDefinitions();

        /// <summary>
        /// Lightweight row carrying the legacy-visible fields of a built-in metadata
        /// definition.
        /// </summary>
        private readonly struct LegacyBuiltInRow
        {
            public LegacyBuiltInRow(string name, TBMetaScope scope, int dataType, bool readOnly, bool required, string description)
            {
                Name = name;
                Scope = scope;
                DataType = dataType;
                ReadOnly = readOnly;
                Required = required;
                Description = description;
            }

            public string Name { get; }
            public TBMetaScope Scope { get; }
            public int DataType { get; }
            public bool ReadOnly { get; }
            public bool Required { get; }
            public string Description { get; }
        }


        /// <summary>Adapter for building progress</summary>
        private sealed class DelegatingProgress<T> : IProgress<T>
        {
            private readonly Action<T> _report;
            public DelegatingProgress(Action<T> report) { _report = report; }
            public void Report(T value) { _report(value); }
        }

        #endregion
    }
}
