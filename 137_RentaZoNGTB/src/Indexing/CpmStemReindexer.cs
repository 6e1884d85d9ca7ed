/*
 * Brings a database to schema version 4 by re-running indexing for custom partial-match terms that
 * have stored prefix bounds. EnsureMigrated reads the stored version and returns early when it is
 * already 4 or more. Otherwise LoadCustomTerms reads every qualifying Term row, with its LangItem
 * language, into memory. Each row then goes through IndexBuilder's unindex and index calls against
 * one shared IndexStore, and only after that is the version written.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data.Common;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Storage;

namespace RentaZo.NGTB.Indexing;

/// <summary>
/// Schema v3 -> v4 re-stem migration. Re-runs IndexTerm for every CustomPartialMatch Term row
/// that has stored prefix bounds, then bumps SchemaVersion to 4.
/// </summary>
internal static class CpmStemReindexer
{
    private const int CpmStemSchemaVersion = 4;
    private const int CustomPartialMatch = 3;

    public static void EnsureMigrated(DbConnection conn, Queries q)
    {
        int current = ReadVersion(conn, q);
        // A missing or NULL version reads as 0, so such a database always runs the full pass,
        // while any database already at 4 returns without touching Term rows.
        if (current >= CpmStemSchemaVersion)
        {
            return;
        }

        var idx = new IndexStore(q);
        // All rows are read and the reader disposed before any reindexing writes run on the same
        // connection.
        var rows = LoadCustomTerms(conn);
        foreach (var (termId, lang, text, fuzzy, bounds) in rows)
        {
            // Each term is passed to UnindexTerm and then to IndexTerm with the same id, in that
            // order, using the stored normalized text, fuzzy text and bounds.
            IndexBuilder.UnindexTerm(idx, conn, termId);
            IndexBuilder.IndexTerm(idx, conn, termId, lang, text, fuzzy, PartialMatch.Custom, bounds);
        }

        // The version is written only after every row has been reindexed, so an exception in the
        // loop leaves the old version and the next call repeats the whole pass. Writing 4 also
        // makes UniqueIdReindexer's version check return early, so on a database below 3 that
        // backfill has to run before this one.
        using var upd = conn.CreateCommand();
        upd.CommandText = q.SetSchemaVersion;
        upd.AddParam("@v", CpmStemSchemaVersion);
        upd.ExecuteNonQuery();
    }

    private static int ReadVersion(DbConnection conn, Queries q)
    {
        using var sel = conn.CreateCommand();
        sel.CommandText = q.SelectSchemaVersion;
        object? v = sel.ExecuteScalar();
        return v is null or DBNull ? 0 : Convert.ToInt32(v);
    }

    private static List<(long id, string lang, string text, string fuzzy, ImmutableArray<int> bounds)> LoadCustomTerms(DbConnection conn)
    {
        var rows = new List<(long, string, string, string, ImmutableArray<int>)>();

        using var q = conn.CreateCommand();
        q.CommandText = "SELECT t.id, li.lang, t.text_normalized, t.text_fuzzy_normalized, t.prefix_bounds " +
                        "FROM Term t JOIN LangItem li ON t.langitem_id = li.id " +
                        "WHERE t.partial_match = @custom AND t.prefix_bounds IS NOT NULL";
        q.AddParam("@custom", CustomPartialMatch);
        using var r = q.ExecuteReader();
        while (r.Read())
        {
            // Column 4 is the packed prefix_bounds blob. Rows whose unpacked bounds are default or
            // empty are skipped, even though the query already excludes NULL.
            ImmutableArray<int> bounds = EntryStore.UnpackPrefixBounds(r.GetBlobOrNull(4));
            if (!bounds.IsDefaultOrEmpty)
            {
                rows.Add((r.GetInt64(0), r.GetStringOrEmpty(1), r.GetStringOrEmpty(2), r.GetStringOrEmpty(3), bounds));
            }
        }

        return rows;
    }
}
