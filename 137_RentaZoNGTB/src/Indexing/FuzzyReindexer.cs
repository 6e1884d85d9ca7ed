/*
 * Recomputes the fuzzy-normalized text of every term returned by the reindex query and refreshes
 * each term's trigram postings. All rows are first read into a list, and only then is each term
 * updated. This keeps the reader closed before the update commands run on the same connection. For
 * each row, the new fuzzy text is written back and then split into trigrams for the store.
 */
using System.Collections.Generic;
using System.Data.Common;
using RentaZo.NGTB.Fuzzy;
using RentaZo.NGTB.Storage;

namespace RentaZo.NGTB.Indexing
{
    /// <summary>
    /// Recomputes FuzzyNormalizedText for all terms and rebuilds the trigram
    /// index for each of them.
    /// </summary>
    internal static class FuzzyReindexer
    {
        public static void RebuildAll(DbConnection conn, Queries q, IndexStore index)
        {
            // Columns are read by ordinal: 0 is the term id, 1 the normalized text and 2 the
            // language.
            var rows = new List<(long Id, string Normalized, string? Lang)>();
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = q.SelectAllTermsForReindex;
                using var reader = cmd.ExecuteReader();
                while (reader.Read())
                    rows.Add((reader.GetInt64(0), reader.GetStringOrEmpty(1), reader.GetStringOrEmpty(2)));
            }

            foreach (var (id, normalized, lang) in rows)
            {
                // The fuzzy form is always derived again from the normalized text, so any stored
                // fuzzy value is overwritten, not reused.
                var fuzzy = IndexBuilder.ComputeFuzzyNormalized(normalized, lang);

                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = q.UpdateTermFuzzyNormalized;
                    cmd.AddParam("@fuzz", fuzzy);
                    cmd.AddParam("@tid", id);
                    cmd.ExecuteNonQuery();
                }

                // Trigrams come from the value just written, which keeps the trigram rows
                // consistent with the updated column.
                index.ReindexTrigrams(conn, id, lang, IndexBuilder.ExtractTrigrams(fuzzy));
            }

        }
    }
}
