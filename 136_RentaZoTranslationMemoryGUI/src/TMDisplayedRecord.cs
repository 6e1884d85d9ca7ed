using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI
{
	/// <summary>
	/// One row of the TM list (held by no part; written from its caller, TMResourceControl, like the
	/// TB and Muse rows): the TM's global info, whether it is primary or master in the project, and
	/// its language pair in the two custom columns.
	/// </summary>
	public class TMDisplayedRecord : DisplayedRecordBaseTMTB
	{
		private readonly bool isMaster;

		public TMDisplayedRecord(TMGlobalInfo myInfo, PublishState st, PinState pin, bool isPartOfCurrentProject, List<Guid> primaryGuids, List<Guid> masterGuids, HeavyResourceControl.DisplayModes mode, bool? usedInAnyProject)
		{
			info = myInfo;
			this.usedInAnyProject = usedInAnyProject;
			// A damaged TM stays marked as broken; otherwise it is busy while a heavy operation uses it.
			if (!myInfo.IsIntact || !myInfo.Valid)
			{
				operationState = OperationState.BROKEN;
			}
			else
			{
				operationState = HeavyResourceUsageStatus.Instance.QueryResourceUse(myInfo.Guid) ? OperationState.Busy : OperationState.Ready;
			}
			// A schema newer than this client needs a downgrade, an older but migratable one an upgrade.
			isFutureResource = myInfo.DBSchemaState == DBSchemaState.HigherVersion;
			isLegacyResource = myInfo.DBSchemaState == DBSchemaState.ForwardMigratable;
			publishState = st;
			pinned = pin;
			projectstate = isPartOfCurrentProject ? ProjectState.InProject : ProjectState.NotAdded;
			isPrimary = primaryGuids != null && primaryGuids.Contains(myInfo.Guid);
			isMaster = masterGuids != null && masterGuids.Contains(myInfo.Guid);
			switch (myInfo.TMType)
			{
				case TMType.Local:
					myLocation = LocationState.Local;
					break;
				case TMType.Offline:
					myLocation = LocationState.Offline;
					break;
				default:
					myLocation = LocationState.Remote;
					break;
			}
			displayMode = mode;
		}

		public new TMGlobalInfo GetInfo()
		{
			return info as TMGlobalInfo;
		}

		public override bool IsMaster => isMaster;

		protected override string GetCustom1String()
		{
			// Without a language pair both language columns stay empty.
			LanguagePair pair = GetInfo().LanguagePair;
			if (pair == null || pair.Source == null)
			{
				return "";
			}
			return pair.Source.DisplayName;
		}

		protected override string GetCustom2String()
		{
			LanguagePair pair = GetInfo().LanguagePair;
			if (pair == null || pair.Target == null)
			{
				return "";
			}
			return pair.Target.DisplayName;
		}

		public override IntOrNan Entries => new IntOrNan(GetInfo().EntryNumber);

		public override DateOrNan LastModified => new DateOrNan(GetInfo().LastModified);

		public override DateOrNan LastUsed => new DateOrNan(GetInfo().LastUsed);
	}
}
