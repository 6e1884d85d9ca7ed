/*
 * Describes a stored Muse: the common HrInfo fields plus a language pair, a server URL, training
 * sources and two tuning values. Instances are either built for a new Muse or read back from the
 * compact format that CompactSaveMembers writes after the base fields. LocalMuse changes the info
 * file by building a new instance, since every field here is readonly. The nested TrainingSource
 * records one resource a Muse was trained from and serializes itself in the same flags-first way.
 */
using System;
using System.IO;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;

namespace RentaZo.Muse.Legacy
{
	public class MuseInfo : HrInfo, IResourceInfo
	{
		public readonly string ServerUrl;

		public readonly LangCodePair LangCodePair;
		public readonly TrainingSource[] TrainingSources;

		public readonly int SensitivityValue;
		public readonly int PrecisionValue;

		/// <summary>
		/// Writes three flags first, then only the values those flags mark as present, then
		/// sensitivity and precision inside a skip region; the reading constructor must follow this
		/// exact order.
		/// </summary>
		protected override void CompactSaveMembers(ByteBuffer buf)
		{
			var helper = new CompactSerializationHelper(buf, true);
			helper.WriteFlag_ObjectIsNull(LangCodePair);
			helper.WriteFlag_StringIsNullOrEmpty(ServerUrl);
			helper.WriteFlag_Bool(TrainingSources != null && TrainingSources.Length > 0);
			helper.SaveFlags();

			if (LangCodePair != null)
			{
				buf.WriteString(LangCodePair.SourceLangCode);
				buf.WriteString(LangCodePair.TargetLangCode);
			}
			buf.WriteString_IfNotNullOrEmpty(ServerUrl);
			if (TrainingSources != null && TrainingSources.Length > 0)
				buf.CompactSaveArray(this.TrainingSources, false);

			// If a reader finds no skip region, it leaves both values at zero. If it finds extra
			// bytes after them, it skips to the end of the region.
			helper.StartSkipBytesRegion();
			buf.WriteInt(SensitivityValue);
			buf.WriteInt(PrecisionValue);
			helper.EndSkipBytesRegion();
		}

		/// <summary>
		/// HrInfo reads the base fields first, and then this class reads its own flags and values
		/// in the order CompactSaveMembers wrote them.
		/// </summary>
		public MuseInfo(ByteBuffer buf, String directory)
			: base(buf, directory)
		{
			var helper = new CompactSerializationHelper(buf);

			if (helper.ReadFlag())
				LangCodePair = new LangCodePair(buf.ReadString(), buf.ReadString());

			ServerUrl = helper.ReadFlag_StringOrEmpty();
			// A Muse saved without training sources loads with an empty array rather than null.
			if (helper.ReadFlag())
				this.TrainingSources = buf.CreateAndCompactLoadArray<TrainingSource>(false, b => new TrainingSource(b));
			else
				TrainingSources = new TrainingSource[0];

			SensitivityValue = 0;
			PrecisionValue = 0;
			if (helper.GetSkipBytes())
			{
				SensitivityValue = buf.ReadInt();
				PrecisionValue = buf.ReadInt();

				helper.SkipToEndOfSkipRegion();
			}
		}


		/// <summary>
		/// True once at least one training source is recorded; a Muse loaded with no saved sources
		/// reports false.
		/// </summary>
		public bool IsTrained
		{
			get
			{
				return TrainingSources != null && TrainingSources.Length > 0;
			}
		}

		public MuseInfo(Guid guid, int version, string directory, string name, 
			string description, string authorInfo,
			string clientId, string projectId, string defaultDomain, string defaultSubject,
			LangCodePair langCodePair, string serverUrl, int sensitivityValue = 0, int precisionValue = 0, TrainingSource[] trainingSources = null)
			: base(guid, version, directory, name, description, authorInfo, clientId, projectId, defaultDomain, defaultSubject, false, true) // as 207's MuseInfo passes them (HrInfo's isReadOnly, isIntact)
		{
			if (String.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			this.LangCodePair = langCodePair;
			this.ServerUrl = serverUrl;

			// Keeping the array non-null means IsTrained and MuseUpdateInfo's copy constructor see
			// an empty array instead of null.
			this.TrainingSources = trainingSources ?? new TrainingSource[0];

			this.SensitivityValue = sensitivityValue;
			this.PrecisionValue = precisionValue;
		}

		public static MuseInfo CreateForNew(string baseDir, string name,
											string author,
											string clientId = null, string projectId = null, string defaultDomain = null, string defaultSubject = null,
											LangCodePair langCodePair = null)
		{
			// Always version 1 with a fresh Guid and no description or server URL, so the result
			// is local and MatchesCurrentVersion is true.
			return new MuseInfo(Guid.NewGuid(), 1, baseDir, name, null, author, clientId, projectId, defaultDomain, defaultSubject, langCodePair, null);
		}

		public override string ToString()
		{
			// Only a null URL prints as "local"; an empty one prints as empty, although IsLocal
			// treats null and empty alike.
			return String.Format("{0}, LangCodePair: {1}, Url: {2}", base.ToString(), LangCodePair, ServerUrl ?? "local");
		}

		public override bool MatchesCurrentVersion()
		{
			return 1 == Version;
		}

		public bool IsLocal
		{
			get { return String.IsNullOrEmpty(ServerUrl); }
		}

		#region IResourceInfo implementation

		public IResourceInfo Clone()
		{
			// Returns the same instance, not a copy.
			return this;
		}

		#endregion


        #region name validation methods

        /// <summary>
        /// A name of 51 characters counts as too long; one of 50 passes.
        /// </summary>
        private bool isNameTooLong()
        {
            return (Name.Length > 50);
        }


        /// <summary>
        /// Checks if the name of this Muse is a valid file name. Deserialized names are checked because
        /// they could be illegal if they come from a different code page.
        /// </summary>
        public bool IsNameInvalid()
        {
            return IOHelper.IsFilenameValid(Name);
        }

        public bool IsValid()
        {
            // True when the name is at most 50 characters and IsNameInvalid, which returns
            // IOHelper's validity result directly, is true.
            return !isNameTooLong() && IsNameInvalid();
        }

        #endregion

        /// <summary>
        /// These explicit members expose HrInfo's Guid, IsReadOnly and Directory under
        /// IResourceInfo's names.
        /// </summary>
        Guid IResourceInfo.Guid { get { return Guid; } }
		bool IResourceInfo.IsReadonly { get { return IsReadOnly; } }
		string IResourceInfo.Path { get { return Directory; } }

		#region TrainingSource
		public class TrainingSource : ICompactSerializable
		{
			public readonly SourceTypes ResourceType;
			public readonly Guid ResourceId;
			public readonly string ResourceName;
			public readonly string Url;

			public enum SourceTypes : byte { TM, LiveDocs };

			public TrainingSource(SourceTypes resourceType, Guid resourceId, string url, string resourceName)
			{
				if (String.IsNullOrEmpty(resourceName))
					throw new ArgumentNullException("resourceName");

				this.ResourceType = resourceType;
				this.ResourceId = resourceId;
				this.Url = url;
				this.ResourceName = resourceName;
			}
			/// <summary>
			/// Writes one flag for the url, then the type as a single byte, the Guid and the name,
			/// and the url only when it is present. The reading constructor mirrors this order.
			/// </summary>
			public void CompactSave(ByteBuffer buf)
			{
				// Create the flag helper to compress some of our members' state into one flags field.
				var helper = new CompactSerializationHelper(buf, false);
				helper.WriteFlag_StringIsNullOrEmpty(Url);
				// Next, we save the flags...
				helper.SaveFlags();

				// And now the actual values...
				buf.WriteByte((byte)this.ResourceType);
				buf.WriteGUID(this.ResourceId);
				buf.WriteString(this.ResourceName);
				buf.WriteString_IfNotNullOrEmpty(this.Url);
			}
			public TrainingSource(ByteBuffer buf)
			{
				var helper = new CompactSerializationHelper(buf);

				this.ResourceType = (SourceTypes)buf.ReadByte();
				this.ResourceId = buf.ReadGUID();
				this.ResourceName = buf.ReadString();
				this.Url = helper.ReadFlag_StringOrEmpty();

				// If the above mentioned helper tells us that we are to skip to the future
				// version of the struct, do so now, or keep reading...
				helper.GetSkipBytes_SkipToEndOfSkipRegion();
			}
		}

		#endregion
	}
}
