/*
 * Turns a MuseGlobalInfo into a display row: the constructor fixes the operation, publish, pin,
 * project and location states once, while name, path and the language columns are read from the
 * stored info on each request.
 */
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.Languages;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.ResourceConsole;
using RentaZo.Utils.Gui;

namespace RentaZo.Muse.GUI
{
	internal class MuseDisplayedRecord : DisplayedRecordBaseTMTB
	{
		public override string Name => info.Name;

		public override string PathURL
		{
			get
			{
				// Resources on this machine show a fixed label instead of their URL, matching the
				// LocalServer location chosen in the constructor.
				if (Defines.IsMyComputerUrl(info.Url))
				{
					return "local client";
				}

				return info.Url;
			}
		}

		protected override string GetCustom1String()
		{
			// With no language pair the language column is empty; otherwise the language code
			// becomes that language's display name.
			if ((info as MuseGlobalInfo).LangCodePair == null)
			{
				return "";
			}
			Language language = new Language((info as MuseGlobalInfo).LangCodePair.SourceLangCode);
			return language.DisplayName;
		}

		protected override string GetCustom2String()
		{
			if ((info as MuseGlobalInfo).LangCodePair == null)
			{
				return "";
			}
			Language language = new Language((info as MuseGlobalInfo).LangCodePair.TargetLangCode);
			return language.DisplayName;
		}

		public MuseGlobalInfo GetInfo()
		{
			return info as MuseGlobalInfo;
		}

		public MuseDisplayedRecord(MuseGlobalInfo myInfo, PublishState st, PinState pin, bool isPartOfCurrentProject, HeavyResourceControl.DisplayModes mode, bool? usedInAnyProject)
		{
			info = myInfo;
			this.usedInAnyProject = usedInAnyProject;
			// Integrity is checked first, so a damaged resource shows Untrainable even if trained;
			// a trained one shows Busy while the usage status reports it in use, otherwise
			// Trained.
			if (!myInfo.IsIntact)
			{
				operationState = OperationState.Untrainable;
			}
			else
			{
				if (myInfo.IsTrained)
				{
					operationState = ((!HeavyResourceUsageStatus.Instance.QueryResourceUse(myInfo.Guid)) ? OperationState.Trained : OperationState.Busy);
				}
				else
				{
					operationState = OperationState.Untrained;
				}
			}
			publishState = st;
			pinned = pin;
			if (isPartOfCurrentProject)
			{
				projectstate = ProjectState.Connected;
			}
			else
			{
				projectstate = ProjectState.NotConnected;
			}
			myLocation = (Defines.IsMyComputerUrl(myInfo.Url) ? LocationState.LocalServer : LocationState.RemoteServer);
			displayMode = mode;
		}

		public override bool CanUnregisterLocal => false;
	}
}
