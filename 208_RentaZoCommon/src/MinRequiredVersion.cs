using RentaZo.Activator.Common;
using System;
using Bridarix.Utils.Serialization;
using System.Runtime.Serialization;
using RentaZo.Common.Resources;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Bridarix.Utils;
using Bridarix.Utils.ExtensionMethods;

namespace RentaZo.Common
{
    /// <summary>
    /// Defines a minimum required version constraint for a project.
    /// The constraint is that the project has to be opened by a RentaZo client with a version that is
    /// greater or equal to an element of the MinVersions array, unless MinVersions is empty.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{" + nameof(FormatAsString) + "()}")]
    public class MinRequiredVersion : ICompactSerializable, ISerializable
    {
        /// <summary>
        /// Versions that are minimum requirements for a client that wants to open a project having this minimum version constraint.
        /// If this array object not empty, it is guaranteed to contain no two versions with the same Family property, and it is
        /// also guaranteed to be ordered by increasing Family (so the lowest version required is the first).
        /// </summary>
        public readonly Version[] MinVersions;

        /// <summary>
        /// Asserts that the minimum version constraint is met by the specified actual version, or throws an exception.
        /// </summary>
        public void AssertIsMinimumRequirementMetBy(RentaZoVersion actualVersion, CheckReason reasonForCheckingVersion)
        {
            if (actualVersion == null) throw new ArgumentNullException();
            AssertIsMinimumRequirementMetBy(actualVersion.Major, actualVersion.Minor, actualVersion.Build, reasonForCheckingVersion);
        }

        /// <summary>
        /// Asserts that the minimum version constraint is met by the specified actual version, or throws an exception.
        /// </summary>
        public void AssertIsMinimumRequirementMetBy(int actualMajor, int actualMinor, int actualBuild, CheckReason reasonForCheckingVersion)
        {
            // An unspecified constraint always passes here, so the throws below only run when
            // MinVersions is non-empty.
            if (IsMinimumRequirementMetBy(actualMajor, actualMinor, actualBuild))
            {
                return;
            }

            // If the client's own family is listed, its build was too low, so the message names
            // exactly that family's version. For example, a client at 10.0.3 that needs 10.0.5 is
            // told "10.0.5".
            var metFamilyWithDifferentBuildVersion = MinVersions.Where(v => v.Family.IsSameFamily(actualMajor, actualMinor));
            if (metFamilyWithDifferentBuildVersion.Any())
            {
                throwNotMetExceptionWithSpecificVersion(actualMajor, metFamilyWithDifferentBuildVersion.First(), reasonForCheckingVersion);
                return;
            }
            
            // With a single entry, the message can name it even when the client is in an earlier
            // family.
            if (MinVersions.Length == 1)
            {
                throwNotMetExceptionWithSpecificVersion(actualMajor, MinVersions.First(), reasonForCheckingVersion);
                return;
            }
            // With several entries and no matching family, the message lists the whole constraint.
            throwNotMetException(actualMajor, reasonForCheckingVersion);
        }

        private void throwNotMetException(int callerMajorVersion, CheckReason reasonForCheckingVersion)
        {
            // Clients with a major version of 8 or more get MinRequiredVersionNotMetException.
            // Lower majors get a UserException carrying a resource id, with the formatted versions
            // as its argument.
            if (callerMajorVersion >= 8)
            {
                throw new MinRequiredVersionNotMetException(this, reasonForCheckingVersion);
            }
            else
            {
                throw new UserException(ExceptionMessageSources.DocConverter, GetErrorMessageResourceStringId(reasonForCheckingVersion), FormatAsString());
            }
        }

        private void throwNotMetExceptionWithSpecificVersion(int callerMajorVersion, Version specificVersion, CheckReason reasonForCheckingVersion)
        {
            if (callerMajorVersion >= 8)
            {
                throw new MinRequiredVersionNotMetException(specificVersion, reasonForCheckingVersion);
            }
            else
            {
                throw new UserException(ExceptionMessageSources.DocConverter, GetErrorMessageResourceStringWithSpecificVersion(reasonForCheckingVersion), specificVersion.FormatRequiredVersionAsDotDotString());
            }
        }

        /// <summary>
        /// Creates a MinRequiredVersion with exactly the specified versions.
        /// ArgumentNullException is thrown when minVersions is null or empty.
        /// ArgumentException can be thrown when more than one versions are specified there are two versions with the same Family property.
        /// </summary>
        public MinRequiredVersion(params Version[] minVersions)
        {
            // An empty constraint cannot be built through this constructor; NotSpecified covers
            // that case.
            if (minVersions == null || minVersions.Length == 0) throw new ArgumentNullException();
            MinVersions = checkVersionsAndGetInExpectedOrder(minVersions);
        }

        /// <summary>
        /// Creates a MinRequiredVersion with exactly the specified versions.
        /// ArgumentNullException is thrown when minVersions is null or empty, or contains a null element.
        /// ArgumentException can be thrown when more than one version has the same Family property.
        /// </summary>
        public MinRequiredVersion(params RentaZoVersion[] minVersions)
        {
            // Each RentaZoVersion becomes a Version whose required and recommended builds both
            // equal its Build.
            if (minVersions == null || minVersions.Length == 0 || minVersions.Any(v => v == null)) throw new ArgumentNullException();
            MinVersions = checkVersionsAndGetInExpectedOrder(minVersions.Select(ver => new Version(ver)).ToList());
        }

        /// <summary>
        /// Enforces the MinVersions invariant: no two entries share a family, and entries are
        /// sorted by increasing family. The returned array is always new, so it never aliases the
        /// caller's array.
        /// </summary>
        private static Version[] checkVersionsAndGetInExpectedOrder(IList<Version> minVersions)
        {
            if (minVersions.Count > 1)
            {
                // Two entries are compared directly; larger lists go through a HashSet of
                // families.
                if (minVersions.Count == 2)
                {
                    if (minVersions[0].Family.Equals(minVersions[1].Family))
                    {
                        throw new ArgumentException("Two versions are in the same version family.");
                    }
                }
                else
                {
                    var families = new HashSet<Family>();
                    foreach (var v in minVersions)
                    {
                        bool familyAlreadyAdded = !families.Add(v.Family);
                        if (familyAlreadyAdded)
                        {
                            throw new ArgumentException("Two versions are in the same version family.");
                        }
                    }
                }

                // Uses Family.CompareTo, so 10.0, 9.3 and 9.10 sort to 9.3, 9.10, 10.0.
                return minVersions.OrderBy(v => v.Family).ToArray(); // order them by major and minor version
            }

            return new Version[] { minVersions[0] };
        }

        /// <summary>
        /// Checks whether the specified actual version is in the same version family as one of the minimum version constraints,
        /// and if so, whether it also meets the required build number.
        /// </summary>
        public bool IsMinimumRequirementMetBy(RentaZoVersion version)
        {
            // version must not be null.
            return IsMinimumRequirementMetBy(version.Major, version.Minor, version.Build);
        }

        /// <summary>
        /// Checks whether the specified actual version is in the same version family as one of the minimum version constraints,
        /// and if so, whether it also meets the required build number.
        /// </summary>
        public bool IsMinimumRequirementMetBy(int major, int minor, int build)
        {
            return isRequirementMet(major, minor, build, f => f.RequiredBuild);
        }

        /// <summary>
        /// Checks whether the specified actual version is in the same version family as one of the minimum version constraints,
        /// and if so, whether it also meets the recommended build number.
        /// </summary>
        public bool IsRecommendedBuildMetBy(RentaZoVersion version)
        {
            return IsRecommendedBuildMetBy(version.Major, version.Minor, version.Build);
        }

        /// <summary>
        /// Checks whether the specified actual version is in the same version family as one of the minimum version constraints,
        /// and if so, whether it also meets the recommended build number.
        /// </summary>
        public bool IsRecommendedBuildMetBy(int major, int minor, int build)
        {
            return isRequirementMet(major, minor, build, f => f.RecommendedBuild);
        }

        /// <summary>
        /// Predicate for version checks.
        /// </summary>
        /// <param name="getExpectedBuildNumber">required or recommended build number</param>
        private bool isRequirementMet(int actualMajor, int actualMinor, int actualBuild, Func<Version, int> getExpectedBuildNumber)
        {
            // No entries means no constraint, so any client passes.
            if (!IsAnySpecified)
            {
                return true;
            }

            var actualFamily = new Family(actualMajor, actualMinor);
            var firstFamilyRequired = MinVersions.First().Family;

            // A client older than the lowest listed family fails; for example, 9.2.999 fails
            // against 9.3.100.
            if (actualFamily < firstFamilyRequired)
            {
                return false;
            }

            bool actualMinorVersionIsALaterFamilyMet = false;
            // A listed family decides by build alone, while an unlisted family above the lowest
            // one passes. With entries 9.3.100 and 10.0.5, client 10.0.3 fails, 10.0.5 passes, and
            // 9.4.1 and 11.0.0 both pass.
            foreach (var f in MinVersions)
            {
                if (f.Family.IsSameFamily(actualMajor, actualMinor))
                {
                    return actualBuild >= getExpectedBuildNumber(f);
                }
                if(actualFamily > f.Family)
                {
                    actualMinorVersionIsALaterFamilyMet = true;
                }
            }

            if (actualMinorVersionIsALaterFamilyMet)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The new entry's required and recommended builds both equal minVersion.Build.
        /// </summary>
        public MinRequiredVersion IncreaseToAtLeast(RentaZoVersion minVersion)
        {
            return IncreaseToAtLeast(new MinRequiredVersion(minVersion));
        }

        /// <summary>
        /// If either side is unspecified, the other input is returned unchanged; otherwise a new,
        /// merged constraint is built.
        /// </summary>
        public MinRequiredVersion IncreaseToAtLeast(MinRequiredVersion minVersion)
        {
            if (!IsAnySpecified)
            {
                return minVersion;
            }
            if(!minVersion.IsAnySpecified)
            {
                return this;
            }

            var myLowestFamily = MinVersions.First().Family;
            var inputLowestFamily = minVersion.MinVersions.First().Family;
            // The higher of the two lowest families becomes the floor. Entries below it are
            // dropped, because a client older than it already fails the other constraint.
            var minimalFamilyBasedOnLowestFamily = myLowestFamily < inputLowestFamily ? inputLowestFamily : myLowestFamily;
            var resultVers = new Dictionary<Family, Version>();
            foreach(Version ver in MinVersions.UnionAll(minVersion.MinVersions))
            {
                if(ver.Family < minimalFamilyBasedOnLowestFamily)
                {
                    continue;
                }
                Version existingVer;
                // A family present in both is merged by taking the larger required and the larger
                // recommended build. For example, this 9.3.100;10.0.5 with input 10.0.7 gives
                // floor 10.0, drops 9.3 and yields 10.0.7.
                if (resultVers.TryGetValue(ver.Family, out existingVer))
                {
                    resultVers[ver.Family] = existingVer.IncreaseBuildsToAtLeast(ver);
                }
                else
                {
                    resultVers[ver.Family] = ver;
                }
            }

            // The constructor re-sorts the dictionary values, whose order is not defined.
            return new MinRequiredVersion(resultVers.Values.ToArray());
        }

        /// <summary>
        /// Returns a formatted human-readable string description of the version constraint.
        /// </summary>
        public string FormatAsString()
        {
            // "N/A" stands for an unspecified constraint; otherwise only required builds are
            // shown, e.g. "9.3.100, 10.0.5".
            if (!IsAnySpecified)
            {
                return "N/A";
            }
            return string.Join(", ", MinVersions.Select(v => v.FormatRequiredVersionAsDotDotString()).ToArray());
        }

        /// <summary>
        /// Compares position by position, relying on both MinVersions arrays being in the same
        /// order; other must not be null.
        /// </summary>
        public bool IsTheSame(MinRequiredVersion other)
        {
            if(IsAnySpecified != other.IsAnySpecified)
            {
                return false;
            }
            if (MinVersions.Length != other.MinVersions.Length)
            {
                return false;
            }
            for (int i = 0; i < MinVersions.Length; ++i)
            {
                if(MinVersions[i].Family.Major != other.MinVersions[i].Family.Major)
                {
                    return false;
                }
                if (MinVersions[i].Family.Minor != other.MinVersions[i].Family.Minor)
                {
                    return false;
                }
                if (MinVersions[i].RecommendedBuild != other.MinVersions[i].RecommendedBuild)
                {
                    return false;
                }
                if (MinVersions[i].RequiredBuild != other.MinVersions[i].RequiredBuild)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Used only for NotSpecified.
        /// </summary>
        private MinRequiredVersion()
        {
            MinVersions = new Version[] { };
        }

        /// <summary>
        /// MinVersions are significant only if IsAnySpecified == true. Otherwise, it contains an array of length 0 and is not used in any code.
        /// </summary>
        public bool IsAnySpecified
        {
            get { return MinVersions.Length != 0; }
        }

        /// <summary>
        /// Description that can be appended after some general error messages.
        /// </summary>
        public static string GetLocalizedErrorMessageString(CheckReason reasonForCheckingVersion, MinRequiredVersion minRequiredVersion)
        {
            // The looked-up resource text serves as the format string, with {0} receiving the
            // formatted list.
            return string.Format(RentaZoResourceManager.Instance.GetLocalizedMessengerExceptionString(ExceptionMessageSources.DocConverter, GetErrorMessageResourceStringId(reasonForCheckingVersion), null),
                                                minRequiredVersion.FormatAsString());
        }

        /// <summary>
        /// Description that can be appended after some general error messages.
        /// </summary>
        public static string GetLocalizedErrorMessageString(CheckReason reasonForCheckingVersion, Version specificVersion)
        {
            return string.Format(RentaZoResourceManager.Instance.GetLocalizedMessengerExceptionString(ExceptionMessageSources.DocConverter, GetErrorMessageResourceStringWithSpecificVersion(reasonForCheckingVersion), null),
                                                specificVersion.FormatRequiredVersionAsDotDotString());
        }

        /// <summary>
        /// ProjectOpen maps to the "ProjectConnect" ids; Document and any other value fall through
        /// to the Document id.
        /// </summary>
        public static string GetErrorMessageResourceStringId(CheckReason reasonForCheckingVersion)
        {
            switch (reasonForCheckingVersion)
            {
                case CheckReason.ProjectOpen:
                    return "MinRequiredVersion.ProjectConnect.Exception.Versions";
                case CheckReason.PackageImport:
                    return "MinRequiredVersion.PackageImport.Exception.Versions";
                default:
                    return "MinRequiredVersion.Document.Exception.Versions";
            }
        }

        /// <summary>
        /// The "Build" ids go with a single version, formatted as major.minor.requiredBuild.
        /// </summary>
        public static string GetErrorMessageResourceStringWithSpecificVersion(CheckReason reasonForCheckingVersion)
        {
            switch (reasonForCheckingVersion)
            {
                case CheckReason.ProjectOpen:
                    return "MinRequiredVersion.ProjectConnect.Exception.Build";
                case CheckReason.PackageImport:
                    return "MinRequiredVersion.PackageImport.Exception.Build";
                default:
                    return "MinRequiredVersion.Document.Exception.Build";
            }
        }

        /// <summary>
        /// Description that can be appended after some general error messages.
        /// </summary>
        public static string GetLocalizedWarningRecommendedBuildMessageString(CheckReason reasonForCheckingVersion, MinRequiredVersion minRequiredVersion)
        {
            return string.Format(RentaZoResourceManager.Instance.GetLocalizedMessengerExceptionString(ExceptionMessageSources.DocConverter, GetWarningRecommendedBuildMessageResourceStringId(reasonForCheckingVersion), null),
                                                minRequiredVersion.FormatAsString());
        }

        /// <summary>
        /// Description that can be appended after some general error messages.
        /// </summary>
        public static string GetLocalizedWarningRecommendedBuildMessageString(CheckReason reasonForCheckingVersion, Version specificVersion)
        {
            return string.Format(RentaZoResourceManager.Instance.GetLocalizedMessengerExceptionString(ExceptionMessageSources.DocConverter, GetWarningRecommendedBuildMessageResourceStringWithSpecificVersion(reasonForCheckingVersion), null),
                                                specificVersion.FormatRequiredVersionAsDotDotString());
        }

        /// <summary>
        /// Uses the same reason mapping as the error ids, but selects the recommended-build warning
        /// texts.
        /// </summary>
        public static string GetWarningRecommendedBuildMessageResourceStringId(CheckReason reasonForCheckingVersion)
        {
            switch (reasonForCheckingVersion)
            {
                case CheckReason.ProjectOpen:
                    return "MinRequiredVersion.ProjectConnect.RecommendedNotMet.Versions";
                case CheckReason.PackageImport:
                    return "MinRequiredVersion.PackageImport.RecommendedNotMet.Versions";
                default:
                    return "MinRequiredVersion.Document.RecommendedNotMet.Versions";
            }
        }

        public static string GetWarningRecommendedBuildMessageResourceStringWithSpecificVersion(CheckReason reasonForCheckingVersion)
        {
            switch (reasonForCheckingVersion)
            {
                case CheckReason.ProjectOpen:
                    return "MinRequiredVersion.ProjectConnect.RecommendedNotMet.Build";
                case CheckReason.PackageImport:
                    return "MinRequiredVersion.PackageImport.RecommendedNotMet.Build";
                default:
                    return "MinRequiredVersion.Document.RecommendedNotMet.Build";
            }
        }

        #region ICompactSerializable Members

        /// <summary>
        /// The order of the four numbers per entry must match the reads in the ByteBuffer
        /// constructor.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            // Compact format:
            //    (flags:1) (numVersions:1) (version.Family.major:1) (version.Family.minor:1) (version.RequiredBuild:V) (version.RecommendedBuild:V) ...
            var h = new CompactSerializationHelper(buf, false, false);

            h.SaveFlags();

            buf.CompactSaveArray(MinVersions, false, (item, b) =>
            {
                b.WriteCompactNumber(item.Family.Major);
                b.WriteCompactNumber(item.Family.Minor);
                b.WriteCompactNumber(item.RequiredBuild);
                b.WriteCompactNumber(item.RecommendedBuild);
            });
        }

        /// <summary>
        /// Entries are taken in stored order, without the family checks done by the params
        /// constructors.
        /// </summary>
        public MinRequiredVersion(ByteBuffer buf)
        {
            // reverse what Save did: (flags:1) (numVersions:1) (version.Family.major:1) (version.Family.minor:1) (version.RequiredBuild:V) (version.RecommendedBuild:V) ...
            var h = new CompactSerializationHelper(buf);

            MinVersions = buf.CreateAndCompactLoadArray(false, (b) =>
            {
                int major = buf.ReadCompactNumber();
                int minor = buf.ReadCompactNumber();
                int requiredBuild = buf.ReadCompactNumber();
                int recommendedBuild = buf.ReadCompactNumber();
                return new Version(major, minor, requiredBuild, recommendedBuild);
            }).ToArray();

            if (h.GetSkipBytes())
            {
                h.SkipToEndOfSkipRegion();
            }
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// The whole object travels as its compact byte form under "compactbytes", which is the key
        /// the serialization constructor reads.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("compactbytes", Bridarix.Utils.Serialization.ByteBuffer.CompactSaveAndGetBytes(this));
        }

        public MinRequiredVersion(SerializationInfo info, StreamingContext context)
            : this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
        {
        }

        #endregion

        #region XML (un)serialization, from v12.3 on

        /// <summary>
        /// When nothing is specified this writes an empty element, which the XmlReader constructor
        /// reads back as an empty constraint.
        /// </summary>
        public void WriteToXml(XmlWriter writer)
        {
            /*
            <MinRequiredVersion>9.3.100.100;10.0.5.5</MinRequiredVersion>
            ... where the text contains semicolon separated elements in the format major.minor.requiredBuild.recommendedBuild,
            empty element if IsAnySpecified == false.
             */
            writer.WriteStartElement("MinRequiredVersion");
            if (IsAnySpecified)
            {
                writer.WriteString(GetAsSingleString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns the XML of a MinRequiredVersion element as a standalone XML string.
        /// </summary>
        public string ToXml()
        {
            using (MemoryStream strm = new MemoryStream())
            {
                using (XmlTextWriter writer = new XmlTextWriter(strm, Encoding.UTF8))
                {
                    WriteToXml(writer);

                    // Serialize the element tree.
                    writer.Flush();
                    strm.Flush();
                    // Rewinds after writing. The read must happen inside the writer's using block,
                    // because disposing the XmlTextWriter closes the stream.
                    strm.Position = 0;
                    // StreamReader detects and drops the UTF-8 byte order mark that Encoding.UTF8
                    // writes.
                    using (StreamReader reader = new StreamReader(strm, Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// Returns e.g. "9.3.100.100;10.0.5.5" or an empty string.
        /// </summary>
        public string GetAsSingleString()
        {
            if (!IsAnySpecified)
            {
                return string.Empty;
            }
            return string.Join(";", MinVersions.Select(formatVersionAsStringForXml).ToArray());
        }

        private static string formatVersionAsStringForXml(Version v)
        {
            // Unlike the displayed form, this keeps both builds; required 5 and recommended 7 in
            // family 10.0 give 10.0.5.7.
            return string.Format("{0}.{1}.{2}.{3}", v.Family.Major, v.Family.Minor, v.RequiredBuild, v.RecommendedBuild);
        }

        /// <summary>
        /// Null or empty text gives an unspecified constraint. Entries keep the order of the text,
        /// and GetAsSingleString writes them sorted by family.
        /// </summary>
        public MinRequiredVersion(string singleStringEquivalent)
        {
            var vers = new List<Version>();
            if (!string.IsNullOrEmpty(singleStringEquivalent))
            {
                vers = parseSemicolonSeparetedVersions(singleStringEquivalent);
            }
            MinVersions = vers.ToArray();
        }

        /// <summary>
        /// Expects the reader on the MinRequiredVersion start element, since ReadStartElement
        /// throws XmlException otherwise. The reader is left after the end element.
        /// </summary>
        public MinRequiredVersion(XmlReader reader)
        {
            // read an element as written in WriteToXml

            if (reader.IsEmptyElement)
            {
                // e.g. <MinRequiredVersion />

                reader.ReadStartElement("MinRequiredVersion");
                MinVersions = new Version[] { }; // empty => none specified
            }
            else
            {
                // e.g. <MinRequiredVersion>9.3.100.100;10.0.5.5</MinRequiredVersion> or <MinRequiredVersion></MinRequiredVersion>

                reader.ReadStartElement("MinRequiredVersion");
                var vers = new List<Version>();
                // <MinRequiredVersion></MinRequiredVersion> has no text node, so it also yields an
                // empty constraint.
                if (reader.NodeType != XmlNodeType.EndElement)
                {
                    vers = parseSemicolonSeparetedVersions(reader.ReadContentAsString());
                }
                MinVersions = vers.ToArray();
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Each part must be major.minor.required.recommended. A trailing semicolon leaves an empty
        /// part, which int.Parse rejects with FormatException.
        /// </summary>
        private static List<Version> parseSemicolonSeparetedVersions(string stringContent)
        {
            var result = new List<Version>();
            foreach (var vs in stringContent.Split(';'))
            {
                result.Add(parseVersionFromXmlString(vs));
            }
            return result;
        }

        private static Version parseVersionFromXmlString(string versionString)
        {
            // Non-numeric parts throw FormatException here, and a wrong count of numbers throws
            // the generic exception below. Out-of-range values throw ArgumentException from
            // Version or Family.
            var numbers = versionString.Split('.').Select(f => int.Parse(f)).ToArray();
            if (numbers.Length == 4)
            {
                return new Version(numbers[0], numbers[1], numbers[2], numbers[3]);
            }
            else
            {
                // not recognized format and cannot handle
                throw new Exception("xml data malformed");
            }
        }

        #endregion

        /// <summary>
        /// Shared empty instance: IsAnySpecified is false, so every check passes.
        /// </summary>
        public static readonly MinRequiredVersion NotSpecified = new MinRequiredVersion();

        /// <summary>
        /// Represents a version family with a required and a recommended build number.
        /// </summary>
        public struct Version
        {
            public readonly Family Family;
            public readonly int RequiredBuild;
            public readonly int RecommendedBuild;

            /// <summary>
            /// Builds must be non-negative and recommended must be at least required; 100 and 120
            /// is valid, while 120 and 100 throws.
            /// </summary>
            public Version(Family family, int requiredBuild, int recommendedBuild)
            {
                if (requiredBuild < 0 || recommendedBuild < 0)
                {
                    throw new ArgumentException();
                }
                if (recommendedBuild < requiredBuild)
                {
                    throw new ArgumentException();
                }
                Family = family;
                RequiredBuild = requiredBuild;
                RecommendedBuild = recommendedBuild;
            }

            public Version(int major, int minor, int requiredBuild, int recommendedBuild)
                : this(new Family(major, minor), requiredBuild, recommendedBuild)
            {

            }

            public Version(int major, int minor, int requiredAndRecommendedBuild) : this(new Family(major, minor), requiredAndRecommendedBuild, requiredAndRecommendedBuild)
            {

            }

            public Version(RentaZoVersion version) : this(version.Major, version.Minor, version.Build, version.Build)
            {

            }

            /// <summary>
            /// Throws for a different family; otherwise raises each build independently, so 5/8
            /// merged with 7/7 gives 7/8. The larger recommended stays at least the larger
            /// required, so the result passes the constructor checks.
            /// </summary>
            public Version IncreaseBuildsToAtLeast(Version ver)
            {
                if (!Family.IsSameFamily(ver.Family.Major, ver.Family.Minor))
                {
                    throw new ArgumentException();
                }
                
                return new Version(Family.Major, Family.Minor, Math.Max(RequiredBuild, ver.RequiredBuild), Math.Max(RecommendedBuild, ver.RecommendedBuild));
            }

            public string FormatRequiredVersionAsDotDotString()
            {
                return string.Format("{0}.{1}.{2}", Family.Major, Family.Minor, RequiredBuild);
            }

            public string FormatRecommendedVersionAsDotDotString()
            {
                return string.Format("{0}.{1}.{2}", Family.Major, Family.Minor, RecommendedBuild);
            }
        }

        public struct Family : IComparable<Family>, IEquatable<Family>
        {
            public readonly int Major;

            public readonly int Minor;

            /// <summary>
            /// Major must be at least 1 and minor at least 0.
            /// </summary>
            public Family(int major, int minor)
            {
                if (major <= 0 || minor < 0)
                {
                    throw new ArgumentException();
                }
                Major = major;
                Minor = minor;
            }

            public bool IsSameFamily(int major, int minor)
            {
                return Major == major && Minor == minor;
            }

            /// <summary>
            /// Major decides first, so 9.10 sorts before 10.0.
            /// </summary>
            public int CompareTo(Family other)
            {
                if (Major < other.Major)
                {
                    return -1;
                }
                if (Major > other.Major)
                {
                    return 1;
                }
                return Minor.CompareTo(other.Minor);
            }

            public bool Equals(Family other)
            {
                return IsSameFamily(other.Major, other.Minor);
            }

            public override int GetHashCode()
            {
                // For family 10.3 this gives 10 << 8 | 3 = 2563.
                return Major << 8 | Minor;
            }

            public static bool operator <(Family a, Family b)
            {
                return a.CompareTo(b) < 0;
            }

            public static bool operator >(Family a, Family b)
            {
                return a.CompareTo(b) > 0;
            }
        }

        public enum CheckReason
        {
            ProjectOpen,
            PackageImport,
            Document,
            // 022's SqlCeStorageService, on loading a document's rows.
            LoadDocument = Document
        }
    }
}
