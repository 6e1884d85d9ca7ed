/*
 * A major.minor schema version with value equality and ordering. Comparison checks major first,
 * then minor, as integers. Compatibility needs only an equal major. Parse accepts either '.' or
 * '_' as the separator, while ToString always writes '.'.
 */
using System;

namespace RentaZo.Common.Telemetry.SQLiteTelemetryDataStore
{
    /// <summary>
    /// As a struct, its default value is version 0.0.
    /// </summary>
    public struct DataStoreVersion : IComparable<DataStoreVersion>
    {
        public DataStoreVersion(int major, int minor)
        {
            this.major = major;
            this.minor = minor;
        }

        public override bool Equals(object obj)
        {
            return obj is DataStoreVersion && this == (DataStoreVersion)obj;
        }

        public override int GetHashCode()
        {
            return major << (16 + minor);
        }

        public static bool operator ==(DataStoreVersion x, DataStoreVersion y)
        {
            return x.major == y.major && x.minor == y.minor;
        }

        public static bool operator !=(DataStoreVersion x, DataStoreVersion y)
        {
            return !(x == y);
        }

        public static bool operator <(DataStoreVersion x, DataStoreVersion y)
        {
            return x.CompareTo(y) < 0;
        }

        public static bool operator >(DataStoreVersion x, DataStoreVersion y)
        {
            return x.CompareTo(y) > 0;
        }

        public static bool operator <=(DataStoreVersion x, DataStoreVersion y)
        {
            return x.CompareTo(y) <= 0;
        }

        public static bool operator >=(DataStoreVersion x, DataStoreVersion y)
        {
            return x.CompareTo(y) >= 0;
        }

        #region IComparable<DataStoreVersion>

        public int CompareTo(DataStoreVersion other)
        {
            // The comparison is numeric, so 1.10 ranks above 1.9 and 2.0 ranks above 1.99.
            if (major != other.major) return major.CompareTo(other.major);
            else return minor.CompareTo(other.minor);
        }

        #endregion

        public void EnsureCompatibilityWith(DataStoreVersion version)
        {
            // Minor differences are allowed: 1.0 against 1.7 passes, while 1.0 against 2.0 throws.
            if (major != version.major)
            {
                throw new Exception("The database versions are not compatible");
            }
        }

        #region Tostring & Parse

        public override string ToString()
        {
            return String.Format("{0}.{1}", major, minor);
        }

        public static DataStoreVersion Parse(string versionString)
        {
            // "1_2" and "1.2" both split into "1" and "2"; "1.2.3" splits into three parts and is
            // rejected below.
            var versionParts = versionString.Split(new[] { '.', '_' });

            if (versionParts.Length != 2)
            {
                throw new ArgumentException("Version string should be of format '[major].[minor]' or '[major]_[minor]'");
            }

            // int.TryParse with its default options also accepts a sign and surrounding
            // whitespace, so "-1.0" parses.
            if (!int.TryParse(versionParts[0], out int major) || !int.TryParse(versionParts[1], out int minor))
            {
                throw new ArgumentException("Either [major] or [minor] cannot be parsed in the version string");
            }

            // Round trip example: Parse("1_2").ToString() returns "1.2".
            return new DataStoreVersion(major, minor);
        }

        #endregion

        private readonly int major;
        private readonly int minor;
    }
}
