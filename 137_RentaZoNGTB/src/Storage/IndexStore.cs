/*
 * Writes and reads per-term search index rows using SQL text held by a Queries object, on an open
 * connection the caller supplies. Each row gets its own command. IndexTerm adds a term's word
 * rows, trigram rows and one trigram-count row. ReindexTrigrams deletes and rewrites only the
 * trigram rows and the count. UnindexTerm deletes all three kinds of row. The load methods read
 * every row for one main language into tuple lists that the caller assembles. No transaction is
 * opened here, so whether a multi-statement write happens as one unit depends on the caller.
 */
using System.Collections.Immutable;
using System.Data.Common;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Storage;

// Word index + trigram index, main-language scoped.
internal sealed class IndexStore
{
    /// <summary>
    /// The only state in this class; every command text comes from it.
    /// </summary>
    private readonly Queries _q;
    public IndexStore(Queries queries) { _q = queries; }

    // Index one term's words + its COMPLETE trigram set. Also records the term's
    // total trigram count.
    public void IndexTerm(DbConnection conn, long termId, string mainLang,
        IReadOnlyList<(uint WordHash, int Position, bool IsFirst, int WordCount)> words,
        IReadOnlyCollection<string> trigrams)
    {
        // Each tuple becomes one row, with Position, IsFirst and WordCount stored exactly as
        // given.
        foreach (var (wordHash, position, isFirst, wordCount) in words)
        {
            using var cmd = conn.CreateCommand();
            cmd.CommandText = _q.InsertWordIndex;
            cmd.AddParam("@tid", termId);
            cmd.AddParam("@lang", mainLang);
            // The hash is widened to long so the full unsigned range stays non-negative:
            // 0xFFFFFFFF is stored as 4294967295, not -1. LoadWordIndex casts it back with (uint).
            cmd.AddParam("@hash", (long)wordHash);
            cmd.AddParam("@pos", position);
            // The flag is stored as 1 or 0, and LoadWordIndex reads it back with != 0.
            cmd.AddParam("@first", isFirst ? 1 : 0);
            cmd.AddParam("@wc", wordCount);
            cmd.ExecuteNonQuery();
        }

        // Trigram rows carry the language, but the count row written below is keyed only by term
        // id.
        foreach (var tg in trigrams)
        {
            using var cmd = conn.CreateCommand();
            cmd.CommandText = _q.InsertTrigramIndex;
            cmd.AddParam("@lang", mainLang);
            cmd.AddParam("@tg", tg);
            cmd.AddParam("@tid", termId);
            cmd.ExecuteNonQuery();
        }

        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.UpsertTermTrigramCount;
            cmd.AddParam("@tid", termId);
            // The stored count is the collection's Count. If the collection holds duplicates, each
            // copy is counted.
            cmd.AddParam("@c", trigrams.Count);
            cmd.ExecuteNonQuery();
        }
    }

    // Rebuild ONLY the trigram index for a term, from a COMPLETE trigram set (the caller must
    // pass the full set, not a diff).
    public void ReindexTrigrams(DbConnection conn, long termId, string mainLang,
        IReadOnlyCollection<string> trigrams)
    {
        // Old trigram rows are removed first so that trigrams the term no longer has disappear.
        // Word index rows are left untouched.
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.DeleteTrigramIndexForTerm;
            cmd.AddParam("@tid", termId);
            cmd.ExecuteNonQuery();
        }
        // The count row is removed and then written again at the end. An empty trigram set still
        // leaves a row with count 0.
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.DeleteTermTrigramCountForTerm;
            cmd.AddParam("@tid", termId);
            cmd.ExecuteNonQuery();
        }
        foreach (var tg in trigrams)
        {
            using var cmd = conn.CreateCommand();
            cmd.CommandText = _q.InsertTrigramIndex;
            cmd.AddParam("@lang", mainLang);
            cmd.AddParam("@tg", tg);
            cmd.AddParam("@tid", termId);
            cmd.ExecuteNonQuery();
        }
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.UpsertTermTrigramCount;
            cmd.AddParam("@tid", termId);
            cmd.AddParam("@c", trigrams.Count);
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// All three deletes use only the term id, with no language parameter.
    /// </summary>
    public void UnindexTerm(DbConnection conn, long termId)
    {
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.DeleteWordIndexForTerm;
            cmd.AddParam("@tid", termId);
            cmd.ExecuteNonQuery();
        }
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.DeleteTrigramIndexForTerm;
            cmd.AddParam("@tid", termId);
            cmd.ExecuteNonQuery();
        }
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.DeleteTermTrigramCountForTerm;
            cmd.AddParam("@tid", termId);
            cmd.ExecuteNonQuery();
        }
    }

    // Load the word index for the main language: (termId,hash,position,isFirst,wordCount).
    public List<(long TermId, uint WordHash, int Position, bool IsFirst, int WordCount)> LoadWordIndex(
        DbConnection conn, string mainLang)
    {
        var list = new List<(long, uint, int, bool, int)>();
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.SelectWordIndexByLang;
            cmd.AddParam("@lang", mainLang);
            using var r = cmd.ExecuteReader();
            // Columns are read by position: term id, hash, position, first flag, word count. The
            // query's column order must match.
            while (r.Read())
                list.Add((r.GetInt64(0), (uint)r.GetInt64(1), r.GetInt32(2), r.GetInt32(3) != 0, r.GetInt32(4)));
        }
        return list;
    }

    // Load the full trigram index for the main language: (trigram -> termId) plus (termId -> total trigram count).
    public (List<(string Tg, long TermId)> TgRows, List<(long TermId, int Count)> CountRows) LoadTrigramIndex(
        DbConnection conn, string mainLang)
    {
        // Trigram rows and count rows come from two separate queries. The caller pairs them by
        // term id.
        var tgRows = new List<(string, long)>();
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.SelectTrigramIndexByLang;
            cmd.AddParam("@lang", mainLang);
            using var r = cmd.ExecuteReader();
            while (r.Read())
                tgRows.Add((r.GetStringOrEmpty(0), r.GetInt64(1)));
        }
        var countRows = new List<(long, int)>();
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.SelectTermTrigramCountsByLang;
            cmd.AddParam("@lang", mainLang);
            using var r = cmd.ExecuteReader();
            while (r.Read())
                countRows.Add((r.GetInt64(0), r.GetInt32(1)));
        }
        return (tgRows, countRows);
    }

    // Load per-term info for the main language: (termId, entryId, text, normalized, bucket, packed, firstBitmap, unsetBits, charset, PrefixIds).
    public List<(long TermId, long EntryId, string Text, string Normalized, int Bucket, int Packed, string FirstBitmap, int UnsetBits, string HasWordsCharset, ImmutableArray<int> PrefixIds)> LoadTermInfo(
        DbConnection conn, string mainLang)
    {
        // Column 9 is read as a blob, or null, and handed to EntryStore.UnpackPrefixBounds to
        // produce the prefix ids.
        var list = new List<(long, long, string, string, int, int, string, int, string, ImmutableArray<int>)>();
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.SelectTermInfoByLang;
            cmd.AddParam("@lang", mainLang);
            using var r = cmd.ExecuteReader();
            while (r.Read())
                list.Add((r.GetInt64(0), r.GetInt64(1), r.GetStringOrEmpty(2), r.GetStringOrEmpty(3), r.GetInt32(4), r.GetInt32(5), r.GetStringOrEmpty(6), r.GetInt32(7), r.GetStringOrEmpty(8), EntryStore.UnpackPrefixBounds(r.GetBlobOrNull(9))));
        }
        return list;
    }

    // One normalized text per term of the main language.
    public List<string> LoadNormalizedTermTexts(DbConnection conn, string mainLang)
    {
        // Rows are returned in the order the query yields them, one string per row.
        var texts = new List<string>();
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.SelectNormalizedTermTextsByLang;
            cmd.AddParam("@lang", mainLang);
            using var r = cmd.ExecuteReader();
            while (r.Read())
                texts.Add(r.GetStringOrEmpty(0));
        }
        return texts;
    }
}
