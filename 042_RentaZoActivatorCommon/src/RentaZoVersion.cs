using System;

namespace RentaZo.Activator.Common
{
    /// <summary>
    /// rentaZo version number holder
    /// </summary>
    [Serializable]
    public class RentaZoVersion
    {
        /// <summary>
        /// Major version part
        /// </summary>
        public int Major = -1;
        /// <summary>
        /// Minor version part
        /// </summary>
        public int Minor = -1;
        /// <summary>
        /// Build version part. (if any)
        /// </summary>
        public int Build = -1;

        /// <summary>
        /// Parts stay -1 until set, marking an undefined version.
        /// </summary>
        public RentaZoVersion()
        {
        }

        public RentaZoVersion(int major, int minor, int build)
        {
            Major = major;
            Minor = minor;
            Build = build;
        }

        /// <summary>
        /// Initializes a version instance from a string, by parsing it. The version string can be in two
        /// formats:
        ///
        /// Major.Minor.Build
        /// Major.Minor
        /// </summary>
        /// <param name="versionString">The version string to create the instance from.</param>
        /// <exception cref="System.ArgumentException">If the given version string is invalid.</exception>
        public RentaZoVersion(string versionString)
        {
            if (string.IsNullOrEmpty(versionString))
                throw new ArgumentException(nameof(versionString));

            var versions = versionString.Split(new[] { '.' });
            // Only more than three parts are rejected; one to three are accepted.
            if (versions.Length > 3)
                throw new ArgumentException("Too many version parts.");
            // Missing parts default to 0, so "5.2" parses as 5.2.0; an empty part such as "5..1"
            // is rejected.
            Major = Minor = Build = 0;
            if (!int.TryParse(versions[0], out Major))
                throw new ArgumentException("The Major version part is invalid.");
            if ((versions.Length > 1) && !int.TryParse(versions[1], out Minor))
                throw new ArgumentException("The Minor version part is invalid.");
            if ((versions.Length > 2) && !int.TryParse(versions[2], out Build))
                throw new ArgumentException("The Build version part is invalid.");
        }

        /// <summary>
        /// Initializes the instance by parsing a System.Version instance.
        /// </summary>
        /// <param name="version">The version to clone from.</param>
        /// <exception cref="System.ArgumentNullException">If the given version is null.</exception>
        public RentaZoVersion(Version version)
        {
            if (version == null)
                throw new ArgumentNullException(nameof(version));

            Major = version.Major;
            Minor = version.Minor;
            // System.Version reports -1 for a missing build part, which is copied unchanged.
            Build = version.Build;
        }

        /// <summary>
        /// Tries to parse the given string as a rentaZoVersion. Like the constructor does, but doesn't throw
        /// an exception.
        /// </summary>
        /// <param name="versionString">The string to crate the version instance from.</param>
        /// <returns>A defined version instance on success, null otherwise.</returns>
        public static RentaZoVersion TryParse(string versionString)
        {
            if (string.IsNullOrEmpty(versionString))
                return null;

            var versionParts = versionString.Split(new[] { '.' });
            if (versionParts.Length > 3)
                return null;
            int major = 0, minor = 0, build = 0;
            if (!int.TryParse(versionParts[0], out major))
                return null;
            if ((versionParts.Length > 1) && !int.TryParse(versionParts[1], out minor))
                return null;
            if ((versionParts.Length > 2) && !int.TryParse(versionParts[2], out build))
                return null;
            return new RentaZoVersion(major, minor, build);
        }

        /// <summary>
        /// Sets the internal data to that of the arguments.
        /// </summary>
        /// <param name="major">Major version part.</param>
        /// <param name="minor">Minor version part.</param>
        /// <param name="build">Build version part.</param>
        public void SetData(int major, int minor, int build)
        {
            Major = major;
            Minor = minor;
            Build = build;
        }

        public override string ToString()
        {
            // Always three parts, for example 5.2.0, even when the build was never given.
            return Major + "." + Minor + "." + Build;
        }

        public string ToStringNoBuild()
        {
            return Major + "." + Minor;
        }

        /// <summary>
        /// Returns the string representation of the version including the build version if it has a non
        /// zero value, or not if that has zero value.
        /// </summary>
        /// <returns>A version string that doesn't break compatibility.</returns>
        public string ToStringIncludeBuildIfNotZero()
        {
            if (Build == 0)
                return ToStringNoBuild();
            return ToString();
        }

        /// <summary>
        /// Checks whether the actual version is the same version or was built after the given one.
        /// </summary>
        /// <param name="version">The minimal version required.</param>
        /// <returns>True if the this version is greater than or equal to the other.</returns>
        public bool IsMajorVersionMinimum(RentaZoVersion version)
        {
            return Major >= version.Major;
        }

        /// <summary>
        /// Checks whether the actual version is the same version or was built after the given one.
        /// </summary>
        /// <param name="version">The minimal version required.</param>
        /// <returns>True if the this version is greater than or equal to the other.</returns>
        public bool IsVersionMinimum(RentaZoVersion version)
        {
            if ((Major > version.Major) ||
                ((Major == version.Major) && (Minor > version.Minor)) ||
                ((Major == version.Major) && (Minor == version.Minor) && (Build >= version.Build)))
                return true;
            return false;
        }

        /// <summary>
        /// Checks whether the actual version is the same version or was built after the given version.
        /// Parameters are the given version parts instead of a RentaZoVersion instance.
        /// </summary>
        /// <param name="major">The requested major version part.</param>
        /// <param name="minor">The requested minor version part.</param>
        /// <param name="build">The requested build version part.</param>
        /// <returns>True if the this version is greater than or equal to the other</returns>
        public bool IsVersionMinimum(int major, int minor, int build)
        {
            if ((Major > major) ||
                ((Major == major) && (Minor > minor)) ||
                ((Major == major) && (Minor == minor) && (Build >= build)))
                return true;
            return false;
        }

        /// <summary>
        /// Checks wheter the actual version is a greator version than the given one.
        /// </summary>
        /// <param name="version">The given version to compare to.</param>
        /// <returns>True if this version is a stricktly greator version than the given.</returns>
        public bool IsVersionGreaterThan(RentaZoVersion version)
        {
            if ((Major > version.Major) ||
                ((Major == version.Major) && (Minor > version.Minor)) ||
                ((Major == version.Major) && (Minor == version.Minor) && (Build > version.Build)))
                return true;
            return false;
        }
        
        /// <summary>
        /// Checks wheter the actual version is a equal or lowe version than the given one.
        /// </summary>
        /// <param name="version">The given version to compare to.</param>
        /// <returns>True if this version is a equal or lower version than the given.</returns>
        public bool IsVersionEqualOrLess(RentaZoVersion version)
        {
            if ((Major < version.Major) ||
                ((Major == version.Major) && (Minor < version.Minor)) ||
                ((Major == version.Major) && (Minor == version.Minor) && (Build <= version.Build)))
                return true;
            return false;
        }

        /// <summary>
        /// Checks whether the actual version is greater than the given one, where only the major and
        /// minor numbers are checked, so all updates, patches are the same.
        /// </summary>
        /// <param name="version">The version to compare to.</param>
        /// <returns>True if this major and minor version is strictly greater than that of the given.</returns>
        public bool IsPointVersionGratherThan(RentaZoVersion version)
        {
            if ((Major > version.Major) ||
                ((Major == version.Major) && (Minor > version.Minor)))
                return true;
            return false;
        }

        /// <summary>
        /// Checks wheter the actual version is a equal or lower version than the given one.
        /// </summary>
        /// <param name="version">The given version to compare to.</param>
        /// <returns>True if this major and minor version is a equal or lower version than the given.</returns>
        public bool IsPointVersionEqualOrLessThan(RentaZoVersion version)
        {
            if ((Major < version.Major) ||
                ((Major == version.Major) && (Minor <= version.Minor)))
                return true;
            return false;
        }

        /// <summary>
        /// Checks wheter the actual version is strictly less greater version than the given one.
        /// </summary>
        /// <param name="version">The given version to compare to.</param>
        /// <returns>True if this major and minor version is a strictly lower version than the given.</returns>
        public bool IsPointVersionLessThan(RentaZoVersion version)
        {
            if ((Major < version.Major) ||
                ((Major == version.Major) && (Minor < version.Minor)))
                return true;
            return false;
        }

        /// <summary>
        /// Checks whether this version is the same as the given one.
        /// </summary>
        public bool IsSameVersion(RentaZoVersion version)
        {
            return ((Major == version.Major) && (Minor == version.Minor) && (Build == version.Build));
        }
    }
}
