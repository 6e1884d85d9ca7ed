using System.Data;
using System.Data.Common;
using System.Text;

namespace RentaZo.NGTB.Storage;

/// <summary>ADO.NET helpers.</summary>
internal static class SqlExtensions
{
    public static DbParameter AddParam(this DbCommand cmd, string name, object value)
    {
        DbParameter p = cmd.CreateParameter();
        p.ParameterName = name;
        // A C# null is stored as SQL NULL. Without this, ADO.NET would reject the parameter as
        // having no value.
        p.Value = value ?? System.DBNull.Value;
        cmd.Parameters.Add(p);
        return p;
    }

    /// <summary>null/DBNull - empty text.</summary>
    public static string GetStringOrEmpty(this IDataReader r, int ordinal)
    {
        return r.IsDBNull(ordinal) ? string.Empty : r.GetString(ordinal);
    }

    /// <summary>null/DBNull - null text (nullable field).</summary>
    public static string? GetStringOrNull(this IDataReader r, int ordinal)
    {
        return r.IsDBNull(ordinal) ? null : r.GetString(ordinal);
    }

    /// <summary>null/DBNull - null (nullable INTEGER).</summary>
    public static long? GetInt64OrNull(this IDataReader r, int ordinal)
    {
        return r.IsDBNull(ordinal) ? (long?)null : r.GetInt64(ordinal);
    }

    /// <summary>null/DBNull - null (nullable Int32).</summary>
    public static int? GetInt32OrNull(this IDataReader r, int ordinal)
    {
        return r.IsDBNull(ordinal) ? (int?)null : r.GetInt32(ordinal);
    }

    /// <summary>null/DBNull - null (nullable REAL).</summary>
    public static double? GetDoubleOrNull(this IDataReader r, int ordinal)
    {
        return r.IsDBNull(ordinal) ? (double?)null : r.GetDouble(ordinal);
    }

    /// <summary>null/DBNull - null (nullable BLOB, e.g. image data in MetaValue.value_blob).</summary>
    public static byte[]? GetBlobOrNull(this IDataReader r, int ordinal)
    {
        if (r.IsDBNull(ordinal))
        {
            return null;
        }

        // a value that is not a byte array yields null
        return r.GetValue(ordinal) as byte[];
    }
}
