using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using RentaZo.NGTB.LegacyImport.Internal;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Sessions;

namespace RentaZo.NGTB.LegacyImport;

/// <summary>Converts a legacy TermBase into the v2 storage format.</summary>
public static class LegacyTermBaseImporter
{
    /// <summary>
    /// Converts a legacy TermBase into a new v2 TermBase at <paramref name="newDbPath"/>.
    /// </summary>
    /// <param name="legacyDirectory">Directory holding the legacy TermBase files.</param>
    /// <param name="newDbPath">Path of the v2 TermBase to create.</param>
    /// <param name="progress">Optional progress callback, values 1..N per imported entry.</param>
    /// <param name="warnings">Optional sink for non-fatal conversion warnings (skipped entries,
    /// skipped relationships); the conversion itself still runs to completion.</param>
    /// <exception cref="InvalidDataException">Damaged or unsupported legacy data.</exception>
    public static void Convert(string legacyDirectory, string newDbPath,
                               IProgress<int>? progress = null, IProgress<string>? warnings = null)
    {
        LegacyGlobalInfoReader globalInfo = LegacyFormatReader.ReadGlobalInfo(legacyDirectory);
        // The new file is created writable and unlogged whatever the legacy flags say; ImportInto
        // later writes the legacy info unchanged through the bulk session.
        TermBaseInfo info = globalInfo.ToTermBaseInfo() with { IsLogged = false, ReadOnly = false };

        TermBase target = TermBase.Create(newDbPath, info);
        try
        {
            ImportInto(target, legacyDirectory, globalInfo, progress, warnings);
        }
        finally
        {
            // Release the converter's connections before handing the file to the caller.
            target.ReleaseFileLocks();
            target.Dispose();
        }
    }

    /// <summary>
    /// Imports a legacy TermBase into an open <paramref name="target"/> (a v2 TermBase, typically
    /// file-backed). Overwrites the target's settings and definitions, then adds every entry at a
    /// preserved legacy id, relationships (QTerm) and change-log history. Commits at the end and
    /// leaves the target open.
    /// </summary>
    /// <param name="legacyDirectory">Directory holding a legacy TermBase.</param>
    /// <param name="target">An open v2 TermBase to import into (empty).</param>
    /// <param name="progress">Optional progress callback, values 1..N per imported entry.</param>
    /// <param name="warnings">Optional sink for non-fatal conversion warnings (skipped entries,
    /// skipped relationships); the conversion itself still runs to completion.</param>
    /// <exception cref="InvalidDataException">Damaged or unsupported legacy data.</exception>
    public static void Import(string legacyDirectory, ITermBase target,
                              IProgress<int>? progress = null, IProgress<string>? warnings = null)
    {
        if (target is null)
        {
            throw new System.ArgumentNullException(nameof(target));
        }
        LegacyGlobalInfoReader globalInfo = LegacyFormatReader.ReadGlobalInfo(legacyDirectory);
        ImportInto(target, legacyDirectory, globalInfo, progress, warnings);
    }

    /// <summary>
    /// Imports a legacy TermBase into an already-open target within one bulk session.
    /// </summary>
    private static void ImportInto(
        ITermBase target, string legacyDirectory, LegacyGlobalInfoReader globalInfo,
        IProgress<int>? progress, IProgress<string>? warnings)
    {
        // An empty definition list is not saved, which leaves the target's existing definitions as
        // they are.
        var metaDefinitions = globalInfo.ToMetaDefinitions();
        if (metaDefinitions.Count > 0)
        {
            target.SaveMetaDefinitions(metaDefinitions);
        }

        // legacy id → v2 id, and the per-entry id maps, for relationship and change-log import.
        var entryMap = new Dictionary<uint, EntryId>();
        var cardMaps = new Dictionary<uint, LegacyEntryIdMap>();
        bool hadIssues = false;

        IBulkEditSession bulk = target.BulkEditSession();
        // Pending versions, reading back stored entries and change-log appends need the concrete
        // session; through a decorator, pending entries are stored as plain entries and no history
        // is imported.
        var engineSession = bulk as BulkEditSession; // present on TermBase, absent on decorators
        try
        {
            bulk.UpdateInfo(globalInfo.ToTermBaseInfo());
            // Without a warnings sink, report is null, so hadIssues stays false and no summary is
            // written.
            Action<string>? report = warnings is null ? null : message =>
            {
                hadIssues = true;
                warnings.Report(message);
            };

            try
            {
                // Raising the id counter before any entry is added keeps later allocations, such
                // as pending heads, from landing on retired legacy ids.
                bulk.EnsureNextEntryIdAtLeast(
                    LegacyFormatReader.ReadNextEntryId(legacyDirectory, globalInfo));
            }
            catch (Exception e) when (e is IOException or InvalidDataException or UnauthorizedAccessException)
            {
                report?.Invoke("Could not read the legacy entry-id range; entries with pending edits " +
                               "may be dropped and retired ids reused: " + e.Message);
            }

            int importedEntries = 0, skippedEntries = 0;
            foreach ((uint legacyId, LegacyParsedEntry source) in
                     LegacyFormatReader.ReadAllEntries(legacyDirectory, globalInfo, report))
            {
                try
                {
                    var cardMap = LegacyEntryIdMap.From(source);
                    Entry entry = ToV2Entry(source);
                    var legacyEntryId = new EntryId(legacyId);

                    EntryId storedId;
                    EntryId pinnedEntryId;
                    // Each pending state maps to a different storage shape; pinnedEntryId is the
                    // version whose term ids are captured below.
                    if (engineSession is null || source.PendingState == PendingState.None)
                    {
                        storedId = bulk.AddEntryAt(legacyEntryId, entry);
                        pinnedEntryId = storedId;
                    }
                    else if (source.PendingState == PendingState.NewBorn)
                    {
                        storedId = engineSession.AddPendingVersionAt(
                            legacyEntryId,
                            entry with { NeedsModeration = true, PendingState = PendingState.NewBorn },
                            source.Modifier ?? string.Empty,
                            null);
                        pinnedEntryId = storedId;
                    }
                    else if (source.OriginalSnapshot is not null)
                    {
                        // The approved original is stored at the legacy id, and the pending edit
                        // is added on top as a new head version linked to it.
                        Entry v1 = ToV2Entry(source.OriginalSnapshot) with
                        {
                            NeedsModeration = false,
                            PendingState = PendingState.None,
                        };
                        storedId = bulk.AddEntryAt(legacyEntryId, v1);
                        EntryId headId = engineSession.AddPendingVersion(
                            entry with { NeedsModeration = true, PendingState = source.PendingState },
                            source.Modifier ?? string.Empty,
                            storedId.Value);
                        pinnedEntryId = headId;
                    }
                    else
                    {
                        // Pending without the original view: the entry is stored with the
                        // moderation flag cleared.
                        report?.Invoke($"Entry (legacy id {legacyId}) is pending but has no original view; imported as approved.");
                        storedId = bulk.AddEntryAt(legacyEntryId, entry with { NeedsModeration = false, PendingState = PendingState.None });
                        pinnedEntryId = storedId;
                    }
                    // The maps are filled only after storage succeeds, so skipped entries have no
                    // relationships or history.
                    cardMaps[legacyId] = cardMap;
                    entryMap[legacyId] = storedId;
                    if (engineSession is not null)
                    {
                        Entry? committedEntry = engineSession.GetEntry(pinnedEntryId);
                        if (committedEntry is not null)
                        {
                            // Term ids are read from the stored entry, because ToV2Entry leaves
                            // them as sentinels.
                            cardMap.CaptureV2TermIds(source, committedEntry);
                        }
                    }
                    importedEntries++;
                    progress?.Report(importedEntries);
                }
                catch (Exception e)
                {
                    // Skipping one entry beats aborting the whole import.
                    skippedEntries++;
                    report?.Invoke($"Skipped entry (legacy id {legacyId}) that could not be stored: {e.Message}");
                }
            }

            int relationships = 0, skippedRelationships = 0;
            if (globalInfo.IsQTerm)
            {
                try
                {
                    foreach ((uint sourceId, uint targetId, uint relationshipType) in
                             LegacyRelationshipReader.Read(legacyDirectory, report))
                    {
                        try
                        {
                            // Relationships with an unknown endpoint, or one that points an entry
                            // at itself, are dropped silently and counted in neither total.
                            if (entryMap.TryGetValue(sourceId, out EntryId sourceEntry) &&
                                entryMap.TryGetValue(targetId, out EntryId targetEntry) &&
                                sourceEntry.Value != targetEntry.Value)
                            {
                                bulk.AddRelationship(new Relationship(
                                    sourceEntry, targetEntry, (RelationshipType)(int)relationshipType));
                                relationships++;
                            }
                        }
                        catch (Exception e)
                        {
                            // One bad relationship must not abort the import or cost the entries.
                            skippedRelationships++;
                            report?.Invoke($"Skipped relationship ({sourceId}→{targetId}, type {relationshipType}): {e.Message}");
                        }
                    }
                }
                catch (Exception e)
                {
                    // A damaged relationship list ends the relationship import; keep what imported.
                    report?.Invoke($"Relationship import stopped early ({relationships} imported): {e.Message}");
                }
            }

            // ---- change log ----
            // The legacy records are appended directly with their original times.
            int changeRecords = 0;
            // History can only be written through the concrete session; with decorators it is
            // skipped.
            if (engineSession is not null)
            {
                try
                {
                    foreach ((uint legacyEntryId, List<LegacyChangeLogEntry> history) in
                             LegacyChangeLogReader.Read(legacyDirectory))
                    {
                        try
                        {
                            if (!entryMap.TryGetValue(legacyEntryId, out EntryId entryId))
                            {
                                continue;
                            }
                            // Old values must be filled in before records are built, since
                            // TermEdited and meta edits read OldValueText.
                            ChangeLogReplay.PopulateOldValues(history);
                            cardMaps.TryGetValue(legacyEntryId, out LegacyEntryIdMap? cardMap);
                            foreach (LegacyChangeLogEntry legacy in history)
                            {
                                ChangeRecord? record = BuildChangeRecord(
                                    entryId, legacy, cardMap, globalInfo.MetaDefinitions);
                                if (record is null)
                                {
                                    continue;
                                }
                                engineSession.AppendLegacyChangeLogRecord(record);
                                changeRecords++;
                            }
                        }
                        catch (Exception e)
                        {
                            // One damaged change log must not cost the rest of the history.
                            report?.Invoke($"Skipped change-log history for legacy entry {legacyEntryId}: {e.Message}");
                        }
                    }
                }
                catch (Exception e)
                {
                    // A damaged change log stops the history import; keep what transcribed so far.
                    report?.Invoke($"Change-log import stopped early ({changeRecords} records): {e.Message}");
                }
            }

            // Everything added above is committed in this single call; an exception before it
            // leaves nothing committed.
            bulk.Commit();
            if (hadIssues && warnings is not null)
            {
                warnings.Report($"Legacy import summary: {importedEntries} entries imported"
                                + (skippedEntries > 0 ? $" ({skippedEntries} skipped)" : "")
                                + $"; {relationships} relationships"
                                + (skippedRelationships > 0 ? $" ({skippedRelationships} skipped)" : "")
                                + $"; {changeRecords} change-log records.");
            }
        }
        finally
        {
            // Disposal happens on both the success and failure paths.
            bulk.Dispose();
        }
    }

    // ---------------------------------------------------------------------
    // Parsed-entry → v2 model translation
    // ---------------------------------------------------------------------

    /// <summary>Translates one parsed legacy entry into a v2 entry with sentinel ids everywhere.</summary>
    internal static Entry ToV2Entry(LegacyParsedEntry p)
    {
        // All ids are left as sentinels here; the target assigns them when the entry is stored.
        var langItems = ImmutableArray.CreateBuilder<LangItem>(p.LangItems.Count);
        foreach (LegacyParsedLangItem li in p.LangItems)
        {
            var terms = ImmutableArray.CreateBuilder<Term>(li.Terms.Count);
            foreach (LegacyParsedTerm t in li.Terms)
            {
                terms.Add(new Term(
                    TermId.None,
                    t.Text,
                    t.CaseSense,
                    t.PartialMatch,
                    t.Forbidden,
                    t.Example,
                    new Grammar(t.GrammarGender, t.GrammarNumber, t.GrammarPartOfSpeech),
                    ImmutableArray.CreateRange(t.PrefixBoundaries),
                    ImmutableArray.CreateRange(t.CustomMetas),
                    ToUniqueId(t.LegacyId)));
            }
            langItems.Add(new LangItem(
                LangItemId.None,
                li.Lang,
                li.Definition,
                terms.ToImmutable(),
                ImmutableArray.CreateRange(li.CustomMetas),
                ToUniqueId(li.LegacyId)));
        }

        return new Entry(
            EntryId.None,
            p.Creator,
            p.CreatedUtc,
            p.Modifier,
            p.ModifTimeUtc,
            p.Domain,
            p.Subject,
            p.ClientId,
            p.ProjectId,
            p.Note,
            p.ImageCaption,
            p.ImageGuid is { } guid ? new SatelliteRef(guid) : null,
            langItems.ToImmutable(),
            ImmutableArray.CreateRange(p.CustomMetas),
            p.NeedsModeration,
            p.PendingState,
            p.NextUniqueId);
    }

    /// <summary>
    /// Non-negative legacy ids pass through; negative ones map to the uint.MaxValue sentinel.
    /// </summary>
    private static uint ToUniqueId(int legacyId) => legacyId >= 0 ? (uint)legacyId : uint.MaxValue;

    /// <summary>Builds a v2 change record from one legacy change-log entry; null for skipped ones.</summary>
    private static ChangeRecord? BuildChangeRecord(EntryId entryId, LegacyChangeLogEntry legacy,
                                                   LegacyEntryIdMap? cardMap,
                                                   IReadOnlyList<LegacyMetaDefinition> metaDefs)
    {
        // Language and term are resolved through the per-entry maps only.
        string? lang = null;
        string? termText = null;
        TermId termId = TermId.None;
        // Without a per-entry map the language and term stay unresolved: an empty code, null text
        // and TermId.None.
        if (cardMap is not null)
        {
            if (legacy.LanguageID >= 0)
            {
                cardMap.LangIdToCode.TryGetValue(legacy.LanguageID, out lang);
            }
            if (legacy.TermID >= 0)
            {
                cardMap.TermIdToText.TryGetValue(legacy.TermID, out termText);
                cardMap.LegacyToV2TermId.TryGetValue(legacy.TermID, out termId);
            }
        }

        string metaName = string.Empty;
        int metaScope = -1;
        // An out-of-range declaration id leaves the name empty and the scope at -1, so meta
        // records for it are dropped.
        if (legacy.MetaDeclarationId >= 0 && legacy.MetaDeclarationId < metaDefs.Count)
        {
            LegacyMetaDefinition def = metaDefs[legacy.MetaDeclarationId];
            metaName = def.Name ?? string.Empty;
            metaScope = (int)def.Scope;
        }
        LegacyMetaDefinition? metaDef = legacy.MetaDeclarationId >= 0 && legacy.MetaDeclarationId < metaDefs.Count
            ? metaDefs[legacy.MetaDeclarationId] : null;

        ChangeAction action;
        ChangeTarget? target;
        switch (legacy.ChangeType)
        {
            case LegacyChangeType.EntryAdded:
                action = ChangeAction.Add;
                target = new ChangeTarget.Entry();
                break;
            case LegacyChangeType.EntryDeleted:
                action = ChangeAction.Delete;
                target = new ChangeTarget.Entry();
                break;
            case LegacyChangeType.LanguageAdded:
                action = ChangeAction.Add;
                // For added languages the record's own value is used when the map has no code.
                target = new ChangeTarget.Language(lang ?? legacy.Value ?? string.Empty);
                break;
            case LegacyChangeType.LanguageDeleted:
                action = ChangeAction.Delete;
                target = new ChangeTarget.Language(lang ?? string.Empty);
                break;
            case LegacyChangeType.TermAdded:
                action = ChangeAction.Add;
                target = new ChangeTarget.Term(lang ?? string.Empty, termId, string.Empty, legacy.Value ?? string.Empty);
                break;
            case LegacyChangeType.TermDeleted:
                action = ChangeAction.Delete;
                target = new ChangeTarget.Term(lang ?? string.Empty, termId, termText, null);
                break;
            case LegacyChangeType.TermEdited:
                action = ChangeAction.Update;
                target = new ChangeTarget.Term(lang ?? string.Empty, termId, legacy.OldValueText, legacy.Value);
                break;
            case LegacyChangeType.MetaAdded:
                action = ChangeAction.Add;
                target = BuildMetaTarget(metaScope, metaName, lang, termId, legacy, metaDef);
                break;
            case LegacyChangeType.MetaDeleted:
            case LegacyChangeType.MetaEdited:
                action = legacy.ChangeType == LegacyChangeType.MetaEdited ? ChangeAction.Update : ChangeAction.Delete;
                target = BuildMetaTarget(metaScope, metaName, lang, termId, legacy, metaDef);
                break;
            default:
                return null; // unknown change type
        }

        if (target is null)
        {
            return null; // unknown meta scope
        }
        // Sequence 0 leaves number assignment to the log; the legacy time and modifier are kept.
        return new ChangeRecord(0, entryId, legacy.ModifTime, legacy.Modifier ?? string.Empty, action, target);
    }

    /// <summary>
    /// Builds the metadata change target for a meta-change record; null for scopes other than
    /// entry, language and term.
    /// </summary>
    private static ChangeTarget? BuildMetaTarget(int metaScope, string metaName, string? lang,
                                                 TermId termId, LegacyChangeLogEntry legacy,
                                                 LegacyMetaDefinition? def)
    {
        MetaValue oldValue = LegacyMetaValueParser.Parse(metaName, legacy.OldValueText, def);
        MetaValue newValue = LegacyMetaValueParser.Parse(metaName, legacy.MetaValueText, def);
        // Scope -1 and any scope without a case return null, so the caller drops the record.
        switch ((MetaScope)metaScope)
        {
            case MetaScope.Entry:
                return new ChangeTarget.EntryMeta(metaName, oldValue, newValue);
            case MetaScope.Language:
                return new ChangeTarget.LanguageMeta(lang ?? string.Empty, metaName, oldValue, newValue);
            case MetaScope.Term:
                return new ChangeTarget.TermMeta(lang ?? string.Empty, termId, metaName, oldValue, newValue);
            default:
                return null;
        }
    }
}
