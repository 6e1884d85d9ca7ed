using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.Security;
using Microsoft.Extensions.DependencyInjection;


namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Represents TMSettings.
    /// </summary>
    [Serializable]
    public class TMSettings : IDataWithTimestamp, ICloneable
    {
        #region fields

        /// <summary>
        /// Defaults to true so an instance built with the plain constructor already adjusts fuzzy
        /// hits, matching CreateNewWithDefaults.
        /// </summary>
        private bool adjustFuzzyHits = true;

        private byte goodMatchThreshold;
        private byte matchThreshold;
        private byte alignmentPenalty;
        private TMUserPenalty[] userPenalties;
        private TMTMPenalty[] tmPenalties;
        private bool allowMultipleTranslationsForSource;

        private TMITagStrictness iTagStrictness;

        /// <summary>
        /// Excluded from runtime serialization; the filter travels through _filterBytes or
        /// _filterBytesCompactSerialized and is rebuilt in setDefaults.
        /// </summary>
        [NonSerialized]
        private TMSettingsFilter tmFilter = new TMSettingsFilter();
        
        /// <summary>
        /// Optional so streams saved before this field existed still deserialize, leaving it false.
        /// </summary>
        [OptionalField]
        private bool reportExactMatchIfNumbersReplaced;

        #endregion fields

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TMSettings"/> class.
        /// </summary>
        public TMSettings()
            : base()
        {
            // role related attributes
            RoleStored = false;
            // roleMaskMatrix must be set before any role member is used; every role method falls
            // back to defaults or does nothing while it is null.
            roleMaskMatrix = RoleMask.Default;
        }

        /// <summary>
        /// Creates the new with defaults.
        /// </summary>
        /// <returns></returns>
        public static TMSettings CreateNewWithDefaults()
        {
            // Thresholds of 60 and 80 and a zero alignment penalty give a fuzzy cut-off of 0.6 and
            // a good-match cut-off of 0.8.
            TMSettings tmSettings = new TMSettings();
            tmSettings.matchThreshold = 60;
            tmSettings.goodMatchThreshold = 80;
            tmSettings.alignmentPenalty = 0;
            tmSettings.userPenalties = null;
            tmSettings.tmPenalties = null;
            tmSettings.allowMultipleTranslationsForSource = false;
            tmSettings.adjustFuzzyHits = true;
            tmSettings.iTagStrictness = TMITagStrictness.Exact;
            tmSettings.reportExactMatchIfNumbersReplaced = false;
            return tmSettings;
        }

        #endregion constructors

        #region public readwrite properties

        /// <summary>
        /// Gets or sets the TM match threshold as an integer from 0 to 100.
        /// </summary>
        /// <value>The match threshold.</value>
        public byte MatchThreshold
        {
            get { return matchThreshold; }
            set
            {
                CheckPercentRange(value, "MatchThreshold");
                matchThreshold = value;
            }
        }

        /// <summary>
        /// Gets or sets TM "good match" threshold as an integer from 0 to 100.
        /// </summary>
        /// <value>The TM good match thershold.</value>
        public byte GoodMatchThreshold
        {
            get { return goodMatchThreshold; }
            set
            {
                CheckPercentRange(value, "GoodMatchThreshold");
                goodMatchThreshold = value;
            }
        }

        /// <summary>
        /// Gets or sets percentage penalty for match matrix matches as an integer from 0 to 100.
        /// </summary>
        /// <value>The alignment penalty.</value>
        public byte AlignmentPenalty
        {
            get { return alignmentPenalty; }
            set
            {
                CheckPercentRange(value, "AlignmentPenalty");
                alignmentPenalty = value;
            }
        }

        /// <summary>
        /// Gets the TM match threshold as a floating point value from 0 to 1.
        /// </summary>
        /// <value>The match threshold as float.</value>
        public double MatchThresholdAsFloat
        {
            // Converts the 0-100 byte into a fraction, for example 60 becomes 0.6.
            get { return MatchThreshold / 100d; }
        }

        /// <summary>
        /// Gets the TM good match threshold as a floating point value from 0 to 1.
        /// </summary>
        /// <value>The good match threshold as float.</value>
        public double GoodMatchThreasholdAsFloat
        {
            get { return GoodMatchThreshold / 100d; }
        }

        /// <summary>
        /// Gets the TM alignment penalty multiplier as a floating point value from 0 to 1.
        /// </summary>
        /// <value>The alignment penalty multiplier as float.</value>
        public double AlignmentPenaltyMultiplierAsFloat
        {
            // Turns a penalty into a score multiplier: a penalty of 15 gives 1 - 0.15 = 0.85, and
            // 0 leaves scores unchanged.
            get { return 1d - AlignmentPenalty / 100d; }
        }


        /// <summary>
        /// Gets or sets the user specific penalties.
        /// </summary>
        /// <value>The user penalties.</value>
        public TMUserPenalty[] UserPenalties
        {
            get { return userPenalties; }
            // Stored without copying or range checks; each element checks its own Penalty range in
            // its setter.
            set { userPenalties = value; }
        }

        /// <summary>
        /// Gets or sets the TM penalties.
        /// </summary>
        /// <value>TM penalties.</value>
        public TMTMPenalty[] TMPenalties
        {
            get { return tmPenalties; }
            set { tmPenalties = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to allow multiple concurrent translations for the same source segment.
        /// </summary>
        /// <value><c>true</c> if allowing multiple translations for the same source; otherwise, <c>false</c>.</value>
        public bool AllowMultipleTranslationsForSource
        {
            get { return allowMultipleTranslationsForSource; }
            set { allowMultipleTranslationsForSource = value; }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating whether fuzzy hits should be adjusted in TM search results
        /// (i.e. they're computed on source or the result).
        /// </summary>
        /// <value>The setting based value of whether to adjust fuzzy hits.</value>
        public bool AdjustFuzzyHits
        {
            get { return adjustFuzzyHits; }
            set { adjustFuzzyHits = value; }
        }

        /// <summary>
        /// Gets or sets a boolean value controlling exact match treatment: if numbers replaced is turned on then true exact matches will be reported
        /// as Exact with CFSource and CFTarget penalties.
        /// </summary>
        /// <value><c>true</c> if [report exact match if numbers replaced]; otherwise, <c>false</c>.</value>
        public bool ReportExactMatchIfNumbersReplaced
        {
            get { return this.reportExactMatchIfNumbersReplaced; }
            set { this.reportExactMatchIfNumbersReplaced = value; }
        }

        /// <summary>
        /// Gets or sets the strictness of checking in-line tags in TM query.
        /// </summary>
        /// <value>The tag strictness.</value>
        public TMITagStrictness ITagStrictness
        {
            get { return iTagStrictness; }
            set { iTagStrictness = value; }
        }

        /// <summary>
        /// Gets or sets the TMFilter. See TMSettingsFilter for details.
        /// </summary>
        /// <value>The TM filter.</value>
        [XmlIgnore]
        public TMSettingsFilter TMFilter
        {
            get { return tmFilter; }
            // Setting null is not blocked, but Clone and serialization read members of the filter
            // and would fail on a null value.
            set { tmFilter = value; }
        }

        #endregion public readwrite properties

        #region public methods

        /// <summary>
        /// Indicates if there are role information stored.
        /// </summary>
        public bool HasRoles
        {
            get { return (roleMaskMatrix != null); }
        }

        /// <summary>
        /// Gets or sets whether the role mask matrix information should be stored.
        /// </summary>
        /// <value><c>true</c> if STORE previously saved mask matrix; <c>false</c> if ignore it.</value>
        public bool RoleStored
        {
            // Reads false whenever there is no matrix, even if roleStored was set earlier.
            get { return (roleMaskMatrix != null) && roleStored; }
            set
            {
                // The flag is only accepted while a matrix exists, so setting it first and
                // assigning the matrix afterwards has no effect.
                if (roleMaskMatrix != null)
                {
                    roleStored = value;
                }
            }
        }

        /// <summary>
        /// Gets the role mask, N and penalties for the specified user role.
        /// </summary>
        /// <param name="userRole">User role (row index).</param>
        /// <returns>The role mask and penalties.</returns>
        /// <seealso cref="T:RentaZo.CoreStructures.RoleMask"/>
        public ulong GetRoleMaskNPenalties(Roles userRole)
        {
            // With no matrix this returns the fixed DefaultRoleMaskNPenalties instead of throwing.
            return (roleMaskMatrix != null) ?
                roleMaskMatrix.GetRoleMaskNPenalties(userRole) :
                DefaultRoleMaskNPenalties;
        }

        /// <summary>
        /// Sets the mask, N and penalties for the specified user role.
        /// </summary>
        /// <param name="userRole">User role (row index).</param>
        /// <param name="mask">Mask and penalties value.</param>
        /// <seealso cref="T:RentaZo.CoreStructures.RoleMask"/>
        public void SetRoleMaskNPenalties(Roles userRole, ulong mask)
        {
            if (roleMaskMatrix != null)
            {
                roleMaskMatrix.SetRoleMaskNPenalties(userRole, mask);
            }
        }

        /// <summary>
        /// Gets a role mask and N value combining all settings.
        /// </summary>
        public ulong AllWithPenalties
        {
            get { return (roleMaskMatrix != null) ? roleMaskMatrix.AllWithPenalties() : DefaultRoleMaskNPenalties; }
        }

        /// <summary>
        /// Indicates if the specified translation memory user role can be looked up by another user.
        /// </summary>
        /// <param name="whoLooksup">User doing the lookup.</param>
        /// <param name="whoIsLookedup">User whose translation are being looked up.</param>
        /// <returns><c>true</c> if role can be looked up; <c>false</c> otherwise.</returns>
        public bool IsRoleVisible(Roles whoLooksup, Roles whoIsLookedup)
        {
            // With no matrix every role is visible to every other role.
            return (roleMaskMatrix == null) ||
                roleMaskMatrix.IsRoleVisible(whoLooksup, whoIsLookedup);

        }

        /// <summary>
        /// Masks the specified user role for the specified user of the use translation memory.
        /// </summary>
        /// <param name="whoLooksup">User doing the lookup</param>
        /// <param name="whoIsLookedup">Role to changed, whose translation are beeing looked up.</param>
        /// <param name="forbid">if set to <c>true</c> it is marked to be unlookable.</param>
        public void MaskRole(Roles whoLooksup, Roles whoIsLookedup, bool forbid)
        {
            if (roleMaskMatrix != null)
            {
                roleMaskMatrix.MaskRole(whoLooksup, whoIsLookedup, forbid);
            }
        }

        /// <summary>
        /// Gets the penalty for the given role.
        /// </summary>
        /// <param name="role">Role.</param>
        /// <returns>Penalty percetage (0-100).</returns>
        public byte GetPenalty(Roles role)
        {
            // With no matrix no role carries a penalty.
            return roleMaskMatrix != null ? roleMaskMatrix.GetPenalty(role) : (byte)0;
        }

        /// <summary>
        /// Sets the penalty for the given role.
        /// </summary>
        /// <param name="role">Role.</param>
        /// <param name="penalty">Penalty value (0-100).</param>
        public void SetPenalty(Roles role, byte penalty)
        {
            if (roleMaskMatrix != null)
            {
                roleMaskMatrix.SetPenalty(role, penalty);
            }
        }

        /// <summary>
        /// Checks if any of the roles are masked
        /// </summary>
        public bool AnyRoleMasked
        {
            get
            {
                return roleMaskMatrix != null && roleMaskMatrix.AnyRoleMasked();
            }
        }

        #endregion public methods

        #region special serialization methods

        /// <summary>
        /// Runs after the fields are filled in; the compact form wins over the legacy bytes, and an
        /// empty filter is used when neither is present.
        /// </summary>
        [OnDeserialized]
        private void setDefaults(StreamingContext sc)
        {
            if (this._filterBytesCompactSerialized != null)
            {
                ByteBuffer buf = new ByteBuffer(_filterBytesCompactSerialized);
                TMFilter = new TMSettingsFilter(buf);
            }
            else if (this._filterBytes != null)
            {
                // this was saved by an older database and loaded this time
                RentaZo.Common.Security.ILegacyBinaryFormatterGate legacyGate = RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetService<RentaZo.Common.Security.ILegacyBinaryFormatterGate>();
#pragma warning disable MQSEC_ELIMUNSAFEDESERIALIZE_PART9001
                // Legacy binary data is refused outright when no gate is registered, rather than
                // being deserialized without a check.
                if (legacyGate == null)
                {
                    throw new SerializationException("Legacy binary TMSettings filter data cannot be loaded because no legacy binary format gate is registered.");
                }
                legacyGate.EnsureAllowed("TMSettings filter (TMSettings.setDefaults)", RentaZo.Common.ServerMinVersions.EliminateBinaryFormatterPart12_0); // server v12.0
                TMFilter = (TMSettingsFilter)SerializationHelper.DeserializeFromMemory(
                    new MemoryStream(this._filterBytes));
#pragma warning restore MQSEC_ELIMUNSAFEDESERIALIZE_PART9001
            }
            else
            {
                TMFilter = new TMSettingsFilter();
            }
            // Both byte buffers are cleared so they do not stay in memory beside the live filter.
            _filterBytes = null;
            _filterBytesCompactSerialized = null;
        }

        [OnSerializing]
        private void serializationCompatibility(StreamingContext sc)
        {
            // check if serialization data is requested by a peer that still needs the legacy format:
            // if yes, then the legacy binary serialization of the filter is produced as well
            RentaZo.Common.Security.ILegacyBinaryFormatterGate legacyGate = RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetService<RentaZo.Common.Security.ILegacyBinaryFormatterGate>();
            // A missing gate is treated as a peer that needs the legacy format, so the binary copy
            // is still written for it.
            if (legacyGate == null || legacyGate.PeerNeedsLegacyFormat(RentaZo.Common.ServerMinVersions.EliminateBinaryFormatterPart12_0))
#pragma warning disable MQSEC_ELIMUNSAFEDESERIALIZE_PART9001
            {
                legacyGate?.EnsureAllowed("TMSettings filter to an old client (TMSettings.serializationCompatibility)", RentaZo.Common.ServerMinVersions.EliminateBinaryFormatterPart12_0); // server v12.0
                _filterBytes = SerializationHelper.SerializeToMemory(this.TMFilter).ToArray();
            }
#pragma warning restore MQSEC_ELIMUNSAFEDESERIALIZE_PART9001
            // This is only the starting capacity of the buffer.
            ByteBuffer buf = new ByteBuffer(84975);
            TMFilter.CompactSave(buf);
            // The compact form is always written, so newer readers prefer it in setDefaults.
            _filterBytesCompactSerialized = buf.GetRawBuffer();
        }
        #endregion special serialization methods

        #region ICloneable members

        /// <summary>
        /// Clone this TMSettings object.
        /// </summary>
        /// <returns>A clone of the object.</returns>
        public TMSettings Clone()
        {
            TMSettings settings = new TMSettings();
            settings.alignmentPenalty = alignmentPenalty;
            settings.allowMultipleTranslationsForSource = allowMultipleTranslationsForSource;
            settings.adjustFuzzyHits = adjustFuzzyHits;
            settings.goodMatchThreshold = goodMatchThreshold;
            settings.matchThreshold = matchThreshold;
            // Array.Clone is shallow, but the element types are structs, so the copy holds
            // independent penalty values.
            settings.userPenalties = (userPenalties == null) ? null : (TMUserPenalty[])userPenalties.Clone();
            settings.tmPenalties = (tmPenalties == null) ? null : (TMTMPenalty[])tmPenalties.Clone();
            // Builds a new filter and copies each TMFilter, so changes to the clone's filters do
            // not reach the original.
            settings.tmFilter = new TMSettingsFilter();
            settings.tmFilter.SoftFiltersAddUpPenalty = this.tmFilter.SoftFiltersAddUpPenalty;
            if (tmFilter.TMFilters != null)
            {
                settings.tmFilter.TMFilters = new List<TMFilter>();
                foreach (TMFilter filter in tmFilter.TMFilters)
                {
                    settings.tmFilter.TMFilters.Add(filter.Clone());
                }
            }
            settings.roleMaskMatrix = (roleMaskMatrix == null) ? null : roleMaskMatrix.Clone();
            settings.roleStored = roleStored;
            settings.reportExactMatchIfNumbersReplaced = this.reportExactMatchIfNumbersReplaced;
            settings.iTagStrictness = iTagStrictness;

            return settings;
        }

        #endregion ICloneable members

        #region helper methods

        /// <summary>
        /// Checks a percent value: it throws ArhumentOutOfRangeException if the value is greater than 100.
        /// </summary>
        /// <param name="value">The value of the percent.</param>
        /// <param name="fieldName">The field name for providing in the exception.</param>
        private static void CheckPercentRange(byte value, string fieldName)
        {
            // A byte can never be negative, so only the upper bound needs checking.
            if (value > 100)
            {
                throw new ArgumentOutOfRangeException(
                    fieldName,
                    "The " + fieldName + " should be equal or less than 100.");
            }
        }
        #endregion helper methods

        #region local data

        /// <summary>
        /// Role value used by the role getters when no matrix is present.
        /// </summary>
        private const ulong DefaultRoleMaskNPenalties = 9151314442816847872ul;

        /// <summary>
        /// Optional members let older serialized settings that lack role or filter data still load.
        /// </summary>
        [OptionalField]
        private bool roleStored;
        [OptionalField]
        private RoleMask roleMaskMatrix;
        [OptionalField]
        private byte[] _filterBytes;
        [OptionalField]
        private byte[] _filterBytesCompactSerialized;

        #endregion local data

        #region IDataWithTimestamp Members

        public DateTime Timestamp
        {
            get; set; }

        #endregion

        #region IDataWithTimestamp Members


        /// <summary>
        /// Gets the data of the timestamped object.
        /// </summary>
        /// <value>The data.</value>
        public object Data
        {
            get { return this; }
        }

        #endregion

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
