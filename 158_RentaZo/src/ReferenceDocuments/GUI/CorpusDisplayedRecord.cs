/*
 * Wraps a CorpusInfo as a displayed record. The constructor derives the operation, version,
 * publish, pin, project and location states once from the info, and the overridden properties then
 * read the name, path, entry count and dates from that same info. SetInfo only swaps the info and
 * leaves those derived states as they were.
 */
using System;
using System.Text;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.GUI
{
	public class CorpusDisplayedRecord : DisplayedRecordBase
	{
		protected CorpusInfo info;
		public override string Name => info.Name;
		public override string PathURL
		{
			get
			{
				// Local records give the file path, while server and remote records give the
				// server URL.
				if (myLocation == LocationState.local)
				{
					return info.FullPath;
				}
				return info.ServerURL;
			}
		}
		public override IntOrNan Entries => new IntOrNan(info.IndexedEntryCount);
		public override DateOrNan LastModified => new DateOrNan(info.LastModified.Date);
		public override DateOrNan LastUsed => new DateOrNan(info.LastUsed.Date);
		protected override void RefreshOperationState()
		{
		}
		/// <summary>
		/// IsPrimary is checked first, so a primary record in the current project still gets 0.
		/// </summary>
		public override int GetSortValue()
		{
			if (IsPrimary)
			{
				return 0;
			}
			if (PartOfProject == ProjectState.local)
			{
				return 5;
			}
			return 10;
		}
		protected override string GetCustom1String()
		{
			if (info.Languages.Count == 0)
			{
				return "";
			}
			StringBuilder stringBuilder = new StringBuilder();
			// Each language code becomes its display name, joined by ", ".
			foreach (string language in info.Languages)
			{
				Language language2 = new Language(language);
				if (stringBuilder.Length > 0)
				{
					stringBuilder.Append(", ");
				}
				stringBuilder.Append(language2.DisplayName);
			}
			return stringBuilder.ToString();
		}
		public CorpusInfo GetInfo()
		{
			return info;
		}
		public void SetInfo(CorpusInfo value)
		{
			info = value;
		}
		public CorpusDisplayedRecord(CorpusInfo myInfo, PublishState st, PinState pin, bool isPartOfCurrentProject, Nullable<bool> usedInAnyProject = null)
		{
			info = myInfo;
			// An invalid info then overrides this busy or idle state.
			operationState = ((!HeavyResourceUsageStatus.Instance.QueryResourceUse(info.Guid)) ? OperationState.idle : OperationState.busyWithTelemetry);
			if (!info.IsValid)
			{
				operationState = OperationState.invalid;
			}
			// DataVersion 3 is neither future nor legacy.
			if (info.DataVersion > 3)
			{
				isFutureResource = true;
			}
			if (info.DataVersion < 3)
			{
				isLegacyResource = true;
			}
			this.usedInAnyProject = usedInAnyProject;
			publishState = st;
			pinned = pin;
			if (isPartOfCurrentProject)
			{
				projectstate = ProjectState.local;
			}
			else
			{
				projectstate = ProjectState.remote;
			}
			// Terminology is tested first, so it is marked remote even when IsLocal would be true.
			if (info.GetResourceType() == ResourceType.Terminology)
			{
				myLocation = LocationState.remote;
			}
			else if (info.IsLocal())
			{
				myLocation = LocationState.local;
			}
			else
			{
				myLocation = LocationState.server;
			}
		}
	}
}
