/*
 * Holds one document's time-log state for a WPF view: its identity (Guid and Role), display names
 * and three LogTime values. Callers set the edit and logged totals from minutes, and each setter
 * then tries to propose a current work time from their difference. A proposal is made only when
 * both totals are ready and no work time is ready yet. CreateTimelog packages the identity and the
 * current work time in minutes into an LTTimelog, and EqualsOnID matches an LTTimelogID on the
 * same two identity fields.
 */
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging;

namespace RentaZo.Translation.LTTimeLogging.Common.ViewModels
{
    public class DocumentTimelog : ViewModelBase
    {
        private string name;
        /// <summary>
        /// Data properties.
        /// </summary>
        public string Name {
            get { return name; }
            set { Set(nameof(Name), ref name, value); }
        }

        private string viewName;
        /// <summary>
        /// View properties.
        /// </summary>
        public string ViewName {
            get { return viewName; }
            set { Set(nameof(ViewName), ref viewName, value); }
        }

        private System.Guid guid;
        public System.Guid Guid {
            get { return guid; }
            set { Set(nameof(Guid), ref guid, value); }
        }

        private ushort role;
        public ushort Role {
            get { return role; }
            set { Set(nameof(Role), ref role, value); }
        }

        private LogTime totalEditTime;
        public LogTime TotalEditTime {
            get { return totalEditTime; }
            set { Set(nameof(TotalEditTime), ref totalEditTime, value); }
        }

        private LogTime totalLoggedTime;
        public LogTime TotalLoggedTime {
            get { return totalLoggedTime; }
            set { Set(nameof(TotalLoggedTime), ref totalLoggedTime, value); }
        }

        private LogTime currentWorkTime;
        public LogTime CurrentWorkTime {
            get { return currentWorkTime; }
            set { Set(nameof(CurrentWorkTime), ref currentWorkTime, value); }
        }

        private bool isMultiAssigned;
        public bool IsMultiAssigned { 
            get { return isMultiAssigned; } 
            set { Set(nameof(IsMultiAssigned), ref isMultiAssigned, value); } 
        }

        /// <summary>
        /// Starts all three times at NoTime, so ProposeWorkTime always has values to check before
        /// any total arrives.
        /// </summary>
        public DocumentTimelog()
        {
            TotalEditTime = LogTime.NoTime();
            TotalLoggedTime = LogTime.NoTime();
            CurrentWorkTime = LogTime.NoTime();
        }

        /// <summary>
        /// Writes the identity fields directly instead of through Set, then resets the three times
        /// as the parameterless constructor does.
        /// </summary>
        public DocumentTimelog(string name, System.Guid guid, ushort role, string viewName, bool isMultiAssigned)
        {
            this.name = name;
            this.guid = guid;
            this.role = role;
            this.viewName = viewName;
            this.isMultiAssigned = isMultiAssigned;

            TotalEditTime = LogTime.NoTime();
            TotalLoggedTime = LogTime.NoTime();
            CurrentWorkTime = LogTime.NoTime();
        }

        /// <summary>
        /// The ID is built from Guid and Role only, so the same document under two roles gets two
        /// distinct IDs.
        /// </summary>
        public LTTimelogID CreateTimelogID()
        {
            return new LTTimelogID(Guid, Role);
        }

        public LTTimelog CreateTimelog()
        {
            return new LTTimelog(CreateTimelogID(), CurrentWorkTime.ToMinutes());
        }

        /// <summary>
        /// Compares the same two fields that CreateTimelogID uses, so an ID made by this object
        /// matches it while Guid and Role are unchanged.
        /// </summary>
        public bool EqualsOnID(LTTimelogID id)
        {
            return Guid == id.DocumentGuid && Role == id.Role;
        }

        /// <summary>
        /// The total must be stored before ProposeWorkTime runs, because that method reads it.
        /// </summary>
        public void SetTotalLoggedTimeFromMinutes(int minutes)
        {
            LogTime totalLoggedTime = LogTime.FromMinutes(minutes);
            TotalLoggedTime = totalLoggedTime;
            ProposeWorkTime();
        }

        public void SetTotalEditTimeFromMinutes(int minutes)
        {
            LogTime totalEditTime = LogTime.FromMinutes(minutes);
            TotalEditTime = totalEditTime;
            ProposeWorkTime();
        }

        /// <summary>
        /// Returns early when CurrentWorkTime is already ready, so an existing work time is not
        /// overwritten, and does nothing until both totals are ready.
        /// </summary>
        public void ProposeWorkTime()
        {
            if (CurrentWorkTime.Ready) return;
            if (!TotalEditTime.Ready) return;
            if (!TotalLoggedTime.Ready) return;
            // For example, totals set from 90 and 30 minutes propose 90 minus 30. A result below
            // NoTime(true), when more has been logged than edited, is raised to it, and a result
            // above WholeDay(true) is lowered to it.
            LogTime newWorkTime = TotalEditTime - TotalLoggedTime;
            if (newWorkTime < LogTime.NoTime(true)) newWorkTime = LogTime.NoTime(true);
            else if (newWorkTime > LogTime.WholeDay(true)) newWorkTime = LogTime.WholeDay(true);
            CurrentWorkTime = newWorkTime;
            CurrentWorkTime.Ready = true;
        }
    }
}
