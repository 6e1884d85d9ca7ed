/*
 * Wraps one termbase's info object (kept in the inherited info field) as a displayed entry for a
 * resource list. The constructor works out location, operation state and rank once from the info
 * and the caller's project state. The properties then turn those values into display text, images,
 * sort buckets and entry counts. Rank can be changed later through SetRank, and operation state
 * through RefreshOperationState.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Controls.ResFx;
using RentaZo.Controls;

namespace RentaZo.Termbase.GUI
{
    public class TBDisplayedRecord : DisplayedRecordBaseTMTB
    {
        /// <summary>
        /// Set only by the constructor and null unless the caller passes a filter name.
        /// </summary>
        public readonly string FilterName;
        /// <summary>
        /// Holds the caller's rank only for project-assigned termbases, otherwise a default of 1001
        /// or 1002; SetRank can overwrite it.
        /// </summary>
        private int myRank;

        /// <summary>
        /// Joins the display names of the language codes with ", ", so two codes give "NameA,
        /// NameB". A null list returns an empty string, and an empty list also yields an empty
        /// string.
        /// </summary>
        protected override string GetCustom1String()
        {
            if (((TBGlobalInfo)info).Languages == null)
            {
                return "";
            }
            StringBuilder result = new StringBuilder();
            foreach (string uniCode in ((TBGlobalInfo)info).Languages)
            {
                RentaZo.Languages.Language l = new RentaZo.Languages.Language(uniCode);
                if (result.Length > 0)
                {
                    result.Append(", ");
                }
                result.Append(l.DisplayName);
            }
            return result.ToString();
        }

        public TBDisplayedRecord(TBGlobalInfo myinfo, PublishState st, PinState pin, ProjectState projectState, bool isPrimary, int rank, HeavyResourceControl.DisplayModes mode, bool? usedInAnyProject, CheckState usedForQA = CheckState.Unchecked, string filterName = null)
        {
            info = myinfo;
            this.usedInAnyProject = usedInAnyProject;
            // A termbase that is not intact is BROKEN without querying usage; an intact one is
            // INUSE when the usage status reports it in use, otherwise ICON.
            this.operationState = (myinfo.IsIntact ? (HeavyResourceUsageStatus.Instance.QueryResourceUse(myinfo.Guid) ? OperationState.INUSE : OperationState.ICON) : OperationState.BROKEN);
            this.publishState = st;
            this.pinned = pin;
            this.projectstate = projectState;
            this.isPrimary = isPrimary;
            this.UsedForQA = usedForQA;

            // The REMOTE type is checked before IsLocal, so a remote-typed termbase is never
            // classified as LOCAL.
            if (((TBGlobalInfo)info).Type == ResourceType.REMOTE)
            {
                this.myLocation = LocationState.REMOTE;
            }
            else if (((TBGlobalInfo)info).IsLocal())
            {
                this.myLocation  = LocationState.LOCAL;
            }
            else if (((TBGlobalInfo)info).Url == "")
            {
                // we should NEVER EVER get here!!!
                this.myLocation = LocationState.GROUPSERVER;
                ((TBGlobalInfo)info).Url = "localhost";
            }
            else
            {
                this.myLocation = LocationState.GROUPSERVER;
            }

            // Only assigned termbases keep the passed rank. For example, an unassigned local
            // termbase gets 1001 and an unassigned group server one gets 1002; both are at least
            // 1000, so IsPrimaryStr shows them blank.
            if (projectState == ProjectState.ASSIGNED_AND_MODIFIABLE || projectState == ProjectState.ASSIGNED_AND_READONLY)
            {
                this.myRank = rank;
            }
            else if (this.myLocation == LocationState.LOCAL)
            {
                this.myRank = 1001;
            }
            else
            {
                this.myRank = 1002;
            }
            this.displayMode = mode;
            this.FilterName = filterName;
        }

        public TBGlobalInfo GetInfo()
        {
            return info as TBGlobalInfo;
        }

        public override string IsPrimaryStr
        {
            get
            {
                // A rank of -1 shows the localized invalid-ranking text, 1000 or more shows
                // nothing, and any other value shows the number itself, e.g. 3 becomes "3".
                if (this.myRank == -1)
                    return RentaZoResourceManager.Instance.GetString("HeavyResource.TB.AllLanguages.InvalidRanking");
                if (this.myRank >= 1000)
                    return "";
            
                return myRank.ToString();
            }
        }

        public override int GetRank()
        {
            return this.myRank;
        }

        public override void SetRank(int r)
        {
            this.myRank = r;
        }

        /// <summary>
        /// Primary comes first even when it is also project-assigned: primary gives 0, other
        /// assigned states give 1, unassigned gives 2.
        /// </summary>
        public override int GetSortValue()
        {
            if (IsPrimary)
            {
                return 0;
            }
            else if (PartOfProject != ProjectState.NOT_ASSIGNED)
            {
                return 1;
            }
            return 2;
        }

        protected override void RefreshOperationState()
        {
            // The base refresh runs first so that a non-intact termbase ends as BROKEN whatever
            // state the base assigned.
            base.RefreshOperationState();
            TBGlobalInfo myinfo = (TBGlobalInfo)GetInfo();
            if (!myinfo.IsIntact)
            {
                this.operationState = OperationState.BROKEN;
            }
        }

        public override Image LocationImage
        {
            get
            {
                switch (this.myLocation)
                {
                    case LocationState.LOCAL:
                        return ImageProviderProxy.GetImage(ImageName.GT_control_Control_HRC_LocalSqlTermbase);
                    case LocationState.REMOTE:
                        return ImageProviderProxy.GetImage(ImageName.Remote);
                    case LocationState.GROUPSERVER:
                        // Group server termbases use the Qterm image when IsQTerm is set,
                        // otherwise the group server image.
                        if ((GetInfo() as TBGlobalInfo).IsQTerm)
                            return ImageProviderProxy.GetImage(ImageName.Qterm);
                        else
                            return ImageProviderProxy.GetImage(ImageName.GroupServer);
                    default:
                        return ImageProviderProxy.GetImage(ImageName.GT_control_Control_HRC_privateaccess);
                }
            }
        }

        public bool UsedForQAColumnDisabled
        {
            get
            {
                // The QA column is disabled exactly when the termbase is not assigned to the
                // project.
                return this.projectstate == ProjectState.NOT_ASSIGNED;
            }
        }

        public bool IsMasterServerResource => !string.IsNullOrEmpty(GetInfo().MasterServerUrl);

        public override IntOrNan Entries
        {
            get
            {
                // Master server resources report -1 instead of NumberOfEntries.
                if (IsMasterServerResource)
                {
                    return new IntOrNan(-1);
                }

                return new IntOrNan(GetInfo().NumberOfEntries);
            }
        }

        /// <summary>
        /// Both date properties wrap the info's values on each read rather than caching them.
        /// </summary>
        public override DateOrNan LastUsed => new DateOrNan(GetInfo().LastUsed);

        public override DateOrNan LastModified => new DateOrNan(GetInfo().LastModified);
    }
}
