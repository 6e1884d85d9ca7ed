/*
 * Keeps term-base properties as key/value text rows and converts them to and from a TermBaseInfo.
 * Load reads all rows into a dictionary in one query, then fills each field, using a default when
 * a value is missing or cannot be parsed. Save writes each well-known key through Set, one command
 * per key. GetSetting and SetSetting give raw access to any key, and SetSetting writes through the
 * same Set as Save.
 */
using System.Collections.Immutable;
using System.Data.Common;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Storage;

internal sealed class InfoStore
{
    // Well-known keys are the schema's public contract and must stay stable.
    private const string K_Name               = "Name";
    private const string K_Id                 = "Id";
    private const string K_Languages          = "Languages";
    private const string K_Description        = "Description";
    private const string K_Author             = "Author";
    private const string K_DefaultDomain      = "DefaultDomain";
    private const string K_DefaultSubject     = "DefaultSubject";
    private const string K_DefaultClient      = "DefaultClient";
    private const string K_DefaultProject     = "DefaultProject";
    private const string K_ReadOnly           = "ReadOnly";
    private const string K_IsModerated        = "IsModerated";
    private const string K_ModLateDisclosure  = "ModLateDisclosure";
    private const string K_IsLogged           = "IsLogged";
    private const string K_IsQTerm            = "IsQTerm";

    private readonly Queries _q;

    public InfoStore(Queries queries) { _q = queries; }

    public TermBaseInfo Load(DbConnection conn)
    {
        var dict = LoadAll(conn);

        // A missing key yields an empty string, never null.
        string GetStr(string key) => dict.TryGetValue(key, out var v) ? v : string.Empty;

        string name      = GetStr(K_Name);
        // A missing or unparsable Id becomes Guid.Empty. Save writes Guid.ToString(), which
        // TryParse reads back.
        Guid id          = Guid.TryParse(GetStr(K_Id), out var parsedId) ? parsedId : Guid.Empty;
        var languages    = ParseLanguages(GetStr(K_Languages));
        string desc      = GetStr(K_Description);
        string author    = GetStr(K_Author);
        string domain    = GetStr(K_DefaultDomain);
        string subject   = GetStr(K_DefaultSubject);
        string client    = GetStr(K_DefaultClient);
        string project   = GetStr(K_DefaultProject);

        return new TermBaseInfo(
            Name: name,
            Id: id,
            Languages: languages,
            Description: desc,
            Author: author,
            DefaultDomain: domain,
            DefaultSubject: subject,
            DefaultClient: client,
            DefaultProject: project,
            ReadOnly: ParseBool(dict, K_ReadOnly),
            IsModerated: ParseBool(dict, K_IsModerated),
            ModerationLateDisclosure: ParseBool(dict, K_ModLateDisclosure),
            IsLogged: ParseBool(dict, K_IsLogged),
            IsQTerm: ParseBool(dict, K_IsQTerm));
    }

    public string? GetSetting(DbConnection conn, string key)
    {
        // A null or empty key returns null without running a query.
        if (string.IsNullOrEmpty(key)) return null;
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SelectInfoValueByKey;
        cmd.AddParam("@k", key);
        var o = cmd.ExecuteScalar();
        // Null is returned both when no row matches (ExecuteScalar gives null) and when the stored
        // value is DB NULL.
        return o == null || o == DBNull.Value ? null : o.ToString();
    }

    public void SetSetting(DbConnection conn, string key, string? value)
    {
        // A null or empty key is ignored silently, with nothing written.
        if (string.IsNullOrEmpty(key)) return;
        Set(conn, key, value);
    }

    public void Save(DbConnection conn, TermBaseInfo info)
    {
        Set(conn, K_Name, info.Name);
        Set(conn, K_Id, info.Id.ToString());
        // A default ImmutableArray cannot be enumerated, so it is treated as empty. For example,
        // ["en","de"] is stored as "en,de". A language containing a comma would come back as two
        // entries.
        Set(conn, K_Languages, string.Join(",", info.Languages.IsDefault ? Array.Empty<string>() : info.Languages.AsEnumerable()));
        Set(conn, K_Description, info.Description);
        Set(conn, K_Author, info.Author);
        Set(conn, K_DefaultDomain, info.DefaultDomain);
        Set(conn, K_DefaultSubject, info.DefaultSubject);
        Set(conn, K_DefaultClient, info.DefaultClient);
        Set(conn, K_DefaultProject, info.DefaultProject);
        // Flags are stored as lowercase "true" or "false". ParseBool accepts "true" in any casing
        // and reads everything else as false.
        Set(conn, K_ReadOnly, info.ReadOnly ? "true" : "false");
        Set(conn, K_IsModerated, info.IsModerated ? "true" : "false");
        Set(conn, K_ModLateDisclosure, info.ModerationLateDisclosure ? "true" : "false");
        Set(conn, K_IsLogged, info.IsLogged ? "true" : "false");
        Set(conn, K_IsQTerm, info.IsQTerm ? "true" : "false");
    }

    private Dictionary<string, string> LoadAll(DbConnection conn)
    {
        // Keys are compared case-sensitively. If the query returns the same key twice, the later
        // row wins.
        var dict = new Dictionary<string, string>(StringComparer.Ordinal);
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SelectAllInfo;
        using var r = cmd.ExecuteReader();
        while (r.Read())
            dict[r.GetStringOrEmpty(0)] = r.GetStringOrEmpty(1);
        return dict;
    }

    private void Set(DbConnection conn, string key, string? value)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.UpsertInfo;
        cmd.AddParam("@k", key);
        // A null value is stored as an empty string. After SetSetting(key, null), GetSetting
        // returns "" rather than null.
        cmd.AddParam("@v", value ?? string.Empty);
        cmd.ExecuteNonQuery();
    }

    // --- helpers ---

    private static ImmutableArray<string> ParseLanguages(string s)
    {
        // An empty stored value gives an empty array, not a default one.
        if (string.IsNullOrEmpty(s)) return ImmutableArray<string>.Empty;
        // Split on the comma and trim each token (e.g. "en, de, hu").
        var parts = s.Split(',');
        var builder = ImmutableArray.CreateBuilder<string>(parts.Length);
        foreach (var p in parts)
        {
            var trimmed = p.Trim();
            // Blank tokens are dropped, so "en,,de" loads as [en, de].
            if (trimmed.Length > 0) builder.Add(trimmed);
        }
        return builder.ToImmutable();
    }

    private static bool ParseBool(Dictionary<string, string> dict, string key) =>
        dict.TryGetValue(key, out var v) &&
        string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
}
