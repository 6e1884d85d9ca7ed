using System;
using Bridarix.Utils;
using RentaZo.NGTB.LegacyApi.Internal;
using RentaZo.NGTB.Model;
using RentaZo.Termbase.Common;

namespace RentaZo.NGTB.LegacyApi;

/// <summary>
/// Modification-mode <see cref="IModifSession"/> on top of the V2 interactive edit sessions: each
/// call opens a session under the acting user, writes and commits it.
/// </summary>
internal sealed class ModifSessionAdapter : IModifSession
{
    private readonly ITermBase _tb;
    private MetaConversion.MetaSchema? _metaSchema;
    private bool _disposed;

    public ModifSessionAdapter(ITermBase tb)
    {
        _tb = tb;
    }

    private MetaConversion.MetaSchema? MetaSchema() =>
        _metaSchema ??= MetaConversion.MetaSchema.From(_tb.GetMetaDefinitions());

    private IInteractiveEditSession OpenWrite(string? user, bool userIsModerator)
    {
        if (_disposed) throw new ObjectDisposedException(nameof(ModifSessionAdapter));
        try
        {
            // Without a user (relationships) the session works as the term base's own user.
            return user is null ? _tb.InteractiveEditSession() : _tb.InteractiveEditSession(new SessionUser(user, userIsModerator));
        }
        catch (ReadOnlyException ex)
        {
            throw new TBReadOnlyException(ex.Message, -1);
        }
    }

    /// <summary>The entry's ID is ignored; the new ID is returned.</summary>
    public int AddEntry(TBEntry entry, bool userIsModerator)
    {
        using (IInteractiveEditSession session = OpenWrite(entry.Modifier ?? string.Empty, userIsModerator))
        {
            SatelliteBridge.Store(entry, session.StoreSatellite);
            EntryId id = session.AddEntry(Conversion.ToV2Entry(entry, entry.Modifier, MetaSchema()) with { Id = EntryId.None });
            session.Commit();
            return (int)id.Value;
        }
    }

    public TBEntry GetEntry(int entryId, string user, bool loadImage)
    {
        if (_disposed) throw new ObjectDisposedException(nameof(ModifSessionAdapter));
        using (IReadSession read = _tb.ReadSession(new SessionUser(user ?? string.Empty, false)))
        {
            Entry? v2 = read.GetEntry(new EntryId(entryId));
            if (v2 is null) return null!;
            TBEntry entry = Conversion.ToTbEntry(v2, MetaSchema());
            if (loadImage) SatelliteBridge.Load(entry, read.GetSatellite);
            return entry;
        }
    }

    public void UpdateEntry(TBEntry entry, bool userIsModerator)
    {
        using (IInteractiveEditSession session = OpenWrite(entry.Modifier ?? string.Empty, userIsModerator))
        {
            SatelliteBridge.Store(entry, session.StoreSatellite);
            session.UpdateEntry(Conversion.ToV2Entry(entry, entry.Modifier, MetaSchema()));
            session.Commit();
        }
    }

    /// <summary>All entries are deleted in one commit; an access-denied entry fails the whole call.</summary>
    public void DeleteEntries(int[] entryIds, string user, bool userIsModerator)
    {
        using (IInteractiveEditSession session = OpenWrite(user ?? string.Empty, userIsModerator))
        {
            try
            {
                foreach (int id in entryIds)
                    session.DeleteEntry(new EntryId(id));
                session.Commit();
            }
            catch (EntryAccessDeniedException ex)
            {
                throw new TBException(ex.Message);
            }
        }
    }

    public void AddRelationship(int sourceEntryId, int targetEntryID, TBEntryRelationshipType relationshipType)
    {
        using (IInteractiveEditSession session = OpenWrite(null, true))
        {
            session.AddRelationship(new Relationship(new EntryId(sourceEntryId), new EntryId(targetEntryID), (RelationshipType)(int)relationshipType));
            session.Commit();
        }
    }

    public void DeleteRelationship(int sourceEntryId, int targetEntryID, TBEntryRelationshipType relationshipType)
    {
        using (IInteractiveEditSession session = OpenWrite(null, true))
        {
            session.DeleteRelationship(new Relationship(new EntryId(sourceEntryId), new EntryId(targetEntryID), (RelationshipType)(int)relationshipType));
            session.Commit();
        }
    }

    public bool TryDispose()
    {
        _disposed = true;
        return true;
    }

    public bool TryDisposeDirect() => TryDispose();
    public void Touch() { }
    public DateTime LastAccessed => DateTime.UtcNow;
}
