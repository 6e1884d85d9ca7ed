using System.Collections.Immutable;
using System.Data.Common;
using System.Text;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Storage;

// Persists MetaDefinition rows (name, scope, kind, description,
// ReadOnly/Unique/Required flags, default value, AllowedValues list).
//
// Whole-set-replace semantics: SaveAll deletes every existing row first, then inserts the new
// set.
//
// AllowedValues is stored as a comma-joined string with backslash escaping for embedded
// commas and backslashes. An empty column means "no permitted values".
//
// Each definition carries a per-TB DeclarationId.
internal sealed class MetaDefinitionStore
{
    private readonly Queries _q;
    public MetaDefinitionStore(Queries queries) { _q = queries; }

    // Freshly allocated DeclarationIds start at this value.
    internal const int FirstCustomDeclarationId = 32;

    public IReadOnlyList<MetaDefinition> LoadAll(DbConnection conn)
    {
        var list = new List<MetaDefinition>();
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.SelectAllMetaDefinitions;
            using var r = cmd.ExecuteReader();
            while (r.Read())
            {
                var name = r.GetStringOrEmpty(0);
                var scope = (MetaScope)r.GetInt32(1);
                var kind = (MetaKind)r.GetInt32(2);
                var description = r.GetStringOrEmpty(3);
                var ro = r.GetInt32(4) != 0;
                var uniq = r.GetInt32(5) != 0;
                var req = r.GetInt32(6) != 0;
                string? def = r.IsDBNull(7) ? null : r.GetString(7);
                var vals = DecodeAllowedValues(r.GetStringOrEmpty(8));
                var declId = r.GetInt32(9);
                list.Add(new MetaDefinition(name, scope, kind, description, ro, uniq, req, def, vals, declId));
            }
        }
        return list;
    }

    // Whole-set-replace. Definitions without a positive DeclarationId are given one:
    // if a row with the same name+scope already exists, its DeclarationId is reused,
    // otherwise a fresh id above the existing max is allocated.
    public void SaveAll(DbConnection conn, IReadOnlyList<MetaDefinition> defs)
    {
        // Ids must be assigned before the delete, because reuse looks up the rows that are about
        // to be removed.
        var assigned = AssignDeclarationIds(conn, defs);

        using (var del = conn.CreateCommand())
        {
            del.CommandText = _q.DeleteAllMetaDefinitions;
            del.ExecuteNonQuery();
        }
        // An empty or null set still clears the table; it just inserts nothing.
        if (assigned.Count == 0) return;

        foreach (var d in assigned)
        {
            using var cmd = conn.CreateCommand();
            cmd.CommandText = _q.UpsertMetaDefinition;
            // Null name or description is stored as an empty string, while a null default value
            // stays NULL.
            cmd.AddParam("@name", d.Name ?? string.Empty);
            cmd.AddParam("@scope", (int)d.Scope);
            cmd.AddParam("@kind", (int)d.Kind);
            cmd.AddParam("@desc", d.Description ?? string.Empty);
            cmd.AddParam("@ro", d.ReadOnly ? 1 : 0);
            cmd.AddParam("@uniq", d.Unique ? 1 : 0);
            cmd.AddParam("@req", d.Required ? 1 : 0);
            cmd.AddParam("@def", (object?)d.DefaultValue ?? DBNull.Value);
            cmd.AddParam("@vals", EncodeAllowedValues(d.AllowedValues));
            cmd.AddParam("@declid", d.DeclarationId);
            cmd.ExecuteNonQuery();
        }
    }

    // For every definition in defs:
    //   - If DeclarationId is positive: use it as-is.
    //   - Else look up an existing row with the same name+scope; reuse its DeclarationId.
    //   - Else allocate a fresh DeclarationId > everything currently stored or proposed.
    private List<MetaDefinition> AssignDeclarationIds(DbConnection conn, IReadOnlyList<MetaDefinition> defs)
    {
        // A null defs list is treated like an empty one.
        var result = new List<MetaDefinition>(defs?.Count ?? 0);
        if (defs == null || defs.Count == 0) return result;

        var existing = LoadAll(conn);
        var byNameScope = new Dictionary<(string, int), int>();
        // The floor keeps fresh ids at or above FirstCustomDeclarationId; with nothing stored or
        // proposed the first one is 32.
        int maxId = FirstCustomDeclarationId - 1;
        foreach (var e in existing)
        {
            byNameScope[(e.Name, (int)e.Scope)] = e.DeclarationId;
            if (e.DeclarationId > maxId) maxId = e.DeclarationId;
        }
        // Proposed positive ids count toward the max so a fresh id can't collide with one supplied
        // in the same call, e.g. stored max 40 and a proposed 45 make the next fresh id 46.
        foreach (var d in defs)
            if (d.DeclarationId > maxId) maxId = d.DeclarationId;

        foreach (var d in defs)
        {
            var id = d.DeclarationId;
            // Only non-positive ids are replaced; a reused id must itself be positive.
            if (id <= 0 && byNameScope.TryGetValue((d.Name, (int)d.Scope), out var existingId) && existingId > 0)
            {
                id = existingId;
            }
            if (id <= 0)
            {
                id = ++maxId;
            }
            // The original record is kept when the id is unchanged, avoiding a needless copy.
            result.Add(d.DeclarationId == id ? d : d with { DeclarationId = id });
        }
        return result;
    }

    // Encode the allowed-values list into the DB text column. ',' separates entries; '\\'
    // escapes ',' and '\\' inside an entry. Empty list -> empty string. The decode
    // function is the inverse.
    private static string EncodeAllowedValues(ImmutableArray<string> values)
    {
        // Both a default and an empty array encode to "", which decodes to an empty list.
        if (values.IsDefaultOrEmpty) return string.Empty;
        var sb = new StringBuilder();
        for (int i = 0; i < values.Length; i++)
        {
            if (i > 0) sb.Append(',');
            // Null entries are written as empty strings, so they read back as "".
            var v = values[i] ?? string.Empty;
            sb.Append(Escape(v));
        }
        return sb.ToString();
    }

    private static ImmutableArray<string> DecodeAllowedValues(string raw)
    {
        if (string.IsNullOrEmpty(raw)) return ImmutableArray<string>.Empty;
        var builder = ImmutableArray.CreateBuilder<string>();
        var current = new StringBuilder();
        for (int i = 0; i < raw.Length; i++)
        {
            var ch = raw[i];
            // A trailing lone backslash has nothing to escape and is kept as a literal character.
            if (ch == '\\' && i + 1 < raw.Length)
            {
                current.Append(raw[i + 1]); // unescape the next char
                i++;
            }
            else if (ch == ',')
            {
                builder.Add(current.ToString());
                current.Clear();
            }
            else
            {
                current.Append(ch);
            }
        }
        // Always emit the tail; an entirely empty raw string returns no entries.
        builder.Add(current.ToString());
        return builder.ToImmutable();
    }

    private static string Escape(string value)
    {
        if (string.IsNullOrEmpty(value)) return string.Empty;
        var sb = new StringBuilder(value.Length);
        foreach (var ch in value)
        {
            // Escaping both backslash and comma is what lets the decoder split only on unescaped
            // commas, e.g. "a,b" becomes "a\,b".
            if (ch == '\\' || ch == ',') sb.Append('\\');
            sb.Append(ch);
        }
        return sb.ToString();
    }
}
