/*
 * Adds, removes and lists directed relationships between two entries by running the prebuilt
 * statements from Queries on a connection the caller supplies and keeps open. Each call creates
 * and disposes its own command. EnsureQTerm is a separate guard that callers can run before these
 * methods.
 */
using System;
using System.Collections.Immutable;
using System.Data.Common;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Storage;

/// <summary>Data access for entry relationships.</summary>
internal sealed class RelationshipStore
{
    private readonly Queries _q;

    public RelationshipStore(Queries queries)
    {
        _q = queries;
    }

    /// <summary>
    /// Throws InvalidOperationException when the term base is not QTerm and does nothing otherwise.
    /// </summary>
    public static void EnsureQTerm(bool isQTerm)
    {
        if (!isQTerm)
        {
            throw new InvalidOperationException(
                "Relationships are only available on a QTerm term base (TermBaseInfo.IsQTerm). This term base is not a QTerm TB.");
        }
    }

    /// <summary>
    /// Rejects a self-link by comparing the raw ids before the database is touched, and stores the
    /// type as its integer value. Because the insert uses OR IGNORE, adding a triple that is
    /// already present raises no error.
    /// </summary>
    public void Add(DbConnection conn, Relationship relationship)
    {
        if (relationship.Source.Value == relationship.Target.Value)
        {
            throw new ArgumentException("A relationship cannot link an entry to itself (Source == Target).", nameof(relationship));
        }

        using DbCommand c = conn.CreateCommand();
        c.CommandText = _q.InsertRelationship;
        c.AddParam("@src", relationship.Source.Value);
        c.AddParam("@tgt", relationship.Target.Value);
        c.AddParam("@type", (int)relationship.Type);
        c.ExecuteNonQuery();
    }

    /// <summary>
    /// Deletes only a row that matches all three values; a relationship that does not exist changes
    /// nothing and raises no error.
    /// </summary>
    public void Delete(DbConnection conn, Relationship relationship)
    {
        using DbCommand c = conn.CreateCommand();
        c.CommandText = _q.DeleteRelationship;
        c.AddParam("@src", relationship.Source.Value);
        c.AddParam("@tgt", relationship.Target.Value);
        c.AddParam("@type", (int)relationship.Type);
        c.ExecuteNonQuery();
    }

    /// <summary>
    /// Returns relationships in which the entry is either source or target, rebuilding each one
    /// from columns 0 to 2 in the order the query lists them.
    /// </summary>
    public ImmutableArray<Relationship> SelectForEntry(DbConnection conn, EntryId entryId)
    {
        ImmutableArray<Relationship>.Builder builder = ImmutableArray.CreateBuilder<Relationship>();
        using (DbCommand c = conn.CreateCommand())
        {
            c.CommandText = _q.SelectRelationshipsForEntry;
            c.AddParam("@id", entryId.Value);
            using DbDataReader r = c.ExecuteReader();
            while (r.Read())
            {
                builder.Add(new Relationship(new EntryId(r.GetInt64(0)), new EntryId(r.GetInt64(1)), (RelationshipType)r.GetInt32(2)));
            }

            return builder.ToImmutable();
        }
    }
}
