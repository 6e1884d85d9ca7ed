/*
 * Converts muse descriptions between MuseInfo and MuseGlobalInfo, and keeps MuseGlobalInfo objects
 * in a typed collection. ConvertToGlobalInfo picks the resource type from IsLocal and copies the
 * shared properties, and ConvertToMuseInfo goes the other way through the MuseInfo constructor.
 * The array converters run each item through ConvertToGlobalInfo, then either add it to a
 * MuseGlobalInfoCollection or wrap it in a MuseProjectInfo. MuseGlobalInfo keeps the language
 * pair, training sources, sensitivity and precision in readonly fields and takes all other
 * properties from GlobalInfo. The collection looks items up by Guid and rejects any element whose
 * exact runtime type is not MuseGlobalInfo.
 */
using System;
using Bridarix.Utils;
using RentaZo.Common.ResFx;
using RentaZo.Common;

namespace RentaZo.Muse.Common.ResourceConsole
{
	#region Extensions

	public static class MuseExtensions
	{
		public static MuseGlobalInfo ConvertToGlobalInfo(this MuseInfo mi)
		{
			// A local muse becomes LocalMuse, and any other muse becomes ServerMuse.
			ResourceType type = mi.IsLocal ? ResourceType.LocalMuse : ResourceType.ServerMuse;

			// ServerUrl is mapped to Url and IsReadOnly to ReadOnly. AvailableOffline,
			// MasterResourceGuid, OriginalGuid, RestrictedProjectId and Status are not set here.
			var result = new MuseGlobalInfo(type, mi.LangCodePair, mi.SensitivityValue, mi.PrecisionValue, mi.TrainingSources)
			{
				Guid = mi.Guid,
				Version = mi.Version,
				Name = mi.Name,
				Directory = mi.Directory,
				Description = mi.Description,
				Url = mi.ServerUrl,
				AuthorInfo = mi.AuthorInfo,
				ClientID = mi.ClientID,
				ProjectID = mi.ProjectID,
				DefaultDomain = mi.DefaultDomain,
				DefaultSubject = mi.DefaultSubject,
				ReadOnly = mi.IsReadOnly,
				IsIntact = mi.IsIntact
			};

			return result;
		}

		public static MuseInfo ConvertToMuseInfo(this MuseGlobalInfo mi)
		{
			// Arguments are positional, so their order must match the MuseInfo constructor. Type,
			// ReadOnly and IsIntact are not passed, so this direction does not carry them.
			return new MuseInfo(mi.Guid, mi.Version, mi.Directory, mi.Name, mi.Description, mi.AuthorInfo, mi.ClientID, mi.ProjectID,
								mi.DefaultDomain, mi.DefaultSubject, mi.LangCodePair, mi.Url, mi.SensitivityValue, mi.PrecisionValue, mi.TrainingSources);
		}

		/// <summary>
		/// Items go through the collection's Add, so an item whose Guid is already in the result is
		/// dropped. Only the first item with a given Guid is kept.
		/// </summary>
		public static MuseGlobalInfoCollection ConvertToGlobalInfoList(this MuseInfo[] items)
		{
			MuseGlobalInfoCollection result = new MuseGlobalInfoCollection();

			foreach (MuseInfo info in items)
			{
				result.Add(info.ConvertToGlobalInfo());
			}

			return result;
		}

		/// <summary>
		/// Every item is wrapped and added, because MuseProjectInfoCollection.Add does not check
		/// for duplicate Guids.
		/// </summary>
		public static MuseProjectInfoCollection ConvertToProjectInfoList(this MuseInfo[] items)
		{
			MuseProjectInfoCollection result = new MuseProjectInfoCollection();

			foreach (MuseInfo info in items)
			{
				result.Add(new MuseProjectInfo(info.ConvertToGlobalInfo()));
			}

			return result;
		}
	}

	#endregion Extensions

	#region Global Info

	/// <summary>
	/// Muse-specific description of a resource. The four readonly fields are fixed at construction,
	/// and everything else comes from GlobalInfo properties.
	/// </summary>
	public class MuseGlobalInfo : RentaZo.Common.ResFx.GlobalInfo
	{
		public readonly LangCodePair LangCodePair;
		public readonly MuseInfo.TrainingSource[] TrainingSources;
		public readonly int SensitivityValue;
		public readonly int PrecisionValue;
		public static readonly int CurrentVerison = 0;

		public MuseGlobalInfo(ResourceType type, LangCodePair langPair, int sensitivityValue, int precisionValue, MuseInfo.TrainingSource[] ts)
		{
			Type = type;
			LangCodePair = langPair;
			SensitivityValue = sensitivityValue;
			PrecisionValue = precisionValue;
			TrainingSources = ts;
		}

		public override ResourceType Type { get; set; }

		/// <summary>
		/// False for both a null array and an empty one.
		/// </summary>
		public bool IsTrained
		{
			get { return (TrainingSources != null) && (TrainingSources.Length > 0); }
		}

		/// <summary>
		/// Any Version of -1 or higher counts as matching, so -1, 0 and 7 pass and -2 fails.
		/// CurrentVerison takes no part in the test.
		/// </summary>
		public override bool MatchesCurrentVersion()
		{
			if (Version >= -1) return true;
			return false;
		}

		/// <summary>
		/// The clone gets its own LangCodePair built from the two codes, but it shares the same
		/// TrainingSources array with the original.
		/// </summary>
		public MuseGlobalInfo Clone()
		{
			return new MuseGlobalInfo(Type, new LangCodePair(LangCodePair.SourceLangCode, LangCodePair.TargetLangCode),
							SensitivityValue, PrecisionValue, TrainingSources)
			{
				AuthorInfo = AuthorInfo,
				AvailableOffline = AvailableOffline,
				ClientID = ClientID,
				DefaultDomain = DefaultDomain,
				DefaultSubject = DefaultSubject,
				Description = Description,
				Directory = Directory,
				Guid = Guid,
				IsIntact = IsIntact,
				MasterResourceGuid = MasterResourceGuid,
				OriginalGuid = OriginalGuid,
				ProjectID = ProjectID,
				ReadOnly = ReadOnly,
				Name = Name,
				Url = Url,
				Version = Version,
				RestrictedProjectId = RestrictedProjectId,
				Status = Status
			};
		}
	}

	#endregion Global Info

	#region GlobalInfo Collection

	public class MuseGlobalInfoCollection : GlobalInfoCollection
	{
		public MuseGlobalInfoCollection()
			: base()
		{
		}
		/// <summary>
		/// Items are added through List.Add directly, so this path skips the duplicate-Guid check
		/// in Add. A null array throws when the loop starts.
		/// </summary>
		public MuseGlobalInfoCollection(MuseGlobalInfo[] muses)
		{
			foreach (MuseGlobalInfo mi in muses)
			{
				List.Add(mi);
			}
		}
		public MuseGlobalInfo this[int index]
		{
			get { return (MuseGlobalInfo)List[index]; }
			set { List[index] = value; }
		}
		/// <summary>
		/// Linear search that returns the first item with the Guid, or null when there is none.
		/// </summary>
		public MuseGlobalInfo this[Guid guid]
		{
			get
			{
				foreach (MuseGlobalInfo item in List)
				{
					if (item.Guid == guid)
						return item;
				}

				return null;
			}
		}

		/// <summary>
		/// Returns -1 and adds nothing when an item with the same Guid is already present.
		/// Otherwise it returns the new item's index.
		/// </summary>
		public int Add(MuseGlobalInfo value)
		{
			// try not to add duplicates
			foreach (MuseGlobalInfo item in List)
			{
				if (item.Guid == value.Guid)
					return -1;
			}

			return List.Add(value);
		}
		public int IndexOf(MuseGlobalInfo value)
		{
			return List.IndexOf(value);
		}
		/// <summary>
		/// Insert does no duplicate check, unlike Add.
		/// </summary>
		public void Insert(int index, MuseGlobalInfo value)
		{
			List.Insert(index, value);
		}
		public void Remove(MuseGlobalInfo value)
		{
			List.Remove(value);
		}
		/// <summary>
		/// Only the first item with the Guid is removed. Returning right after the removal keeps
		/// the loop from going on over a list that has just changed.
		/// </summary>
		public void Remove(Guid value)
		{
			foreach (MuseGlobalInfo item in List)
			{
				if (item.Guid == value)
				{
					List.Remove(item);
					return;
				}
			}
		}

		public bool Contains(Guid guid)
		{
			foreach (MuseGlobalInfo item in List)
			{
				if (item.Guid == guid)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Uses string ==, so the match is exact and case-sensitive.
		/// </summary>
		public bool Contains(string name)
		{
			foreach (MuseGlobalInfo item in List)
			{
				if (item.Name == name)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The test compares exact types, so a subclass of MuseGlobalInfo is rejected as well. A
		/// null value throws on GetType before the check is made.
		/// </summary>
		protected override void OnInsert(int index, Object value)
		{
			if (value.GetType() != typeof(MuseGlobalInfo))
				throw new ArgumentException("value must be of type MuseGlobalInfo.", nameof(value));
		}

		protected override void OnRemove(int index, Object value)
		{
			if (value.GetType() != typeof(MuseGlobalInfo))
				throw new ArgumentException("value must be of type MuseGlobalInfo.", nameof(value));
		}

		protected override void OnSet(int index, Object oldValue, Object newValue)
		{
			if (newValue.GetType() != typeof(MuseGlobalInfo))
				throw new ArgumentException("value must be of type MuseGlobalInfo.", nameof(newValue));
		}

		protected override void OnValidate(Object value)
		{
			if (value.GetType() != typeof(MuseGlobalInfo))
				throw new ArgumentException("value must be of type MuseGlobalInfo.", nameof(value));
		}
	}

	#endregion GlobalInfo Collection
}
