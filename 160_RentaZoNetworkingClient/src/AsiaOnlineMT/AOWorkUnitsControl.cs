namespace RentaZo.Networking.Client.AsiaOnlineMT {
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows.Forms;
    using RentaZo.Common.AsyncWorkUnit;
    using RentaZo.Controls.WorkUnit;
    using RentaZo.Networking.Common.AsiaOnlineMT;

    /// <summary>
    /// Lists the machine translation work units of a server (of one server project when a project is given) with the
    /// documents of the selected unit. No part held it: written from its callers (AOOptionsForm, AsiaOnlineConfigPage),
    /// on ClientWorkUnitManager's listing and the displayed records beside it.
    /// </summary>
    public class AOWorkUnitsControl : UserControl {
        private readonly ListView lvWorkUnits = new ListView { Name = "lvWorkUnits", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
        private readonly ListView lvDocuments = new ListView { Name = "lvDocuments", Dock = DockStyle.Bottom, Height = 120, View = View.Details, FullRowSelect = true };

        private string serverUrl;
        private Guid? serverProjectGuid;
        private List<AOWorkUnitDisplayedRecord> workUnits = new List<AOWorkUnitDisplayedRecord>();

        public AOWorkUnitsControl() {
            this.lvWorkUnits.Columns.Add("colStarted", "Started", 130);
            this.lvWorkUnits.Columns.Add("colLanguages", "Languages", 90);
            this.lvWorkUnits.Columns.Add("colUser", "User", 100);
            this.lvWorkUnits.Columns.Add("colDeadline", "Deadline", 130);
            this.lvWorkUnits.Columns.Add("colDomain", "Domain", 100);
            this.lvWorkUnits.Columns.Add("colStatus", "Status", 80);
            this.lvDocuments.Columns.Add("colDocument", "Document", 200);
            this.lvDocuments.Columns.Add("colDocStatus", "Status", 100);
            this.lvDocuments.Columns.Add("colAOLStatus", "AOL status", 100);
            this.lvDocuments.Columns.Add("colError", "Error", 200);
            this.lvWorkUnits.SelectedIndexChanged += (s, e) => this.showDocuments();
            this.Controls.Add(this.lvWorkUnits);
            this.Controls.Add(this.lvDocuments);

            if (Bridarix.Utils.DesignHelper.IsDesigning())
                return;
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Sets the server (and the project, null for all) whose work units are listed, and lists them.
        /// </summary>
        public void Init(string serverUrl, Guid? serverProjectGuid) {
            this.serverUrl = serverUrl;
            this.serverProjectGuid = serverProjectGuid;
            this.RefreshDisplayedWorkUnitList(true);
        }

        /// <summary>
        /// Shows the work units again, listing them from the server first when <paramref name="reloadFromServer"/> is set.
        /// </summary>
        public void RefreshDisplayedWorkUnitList(bool reloadFromServer) {
            if (this.serverUrl == null)
                return;
            if (reloadFromServer) {
                var filter = new ListWorkUnitsSimpleFilter { WorkUnitType = "AsiaOnlineMT", ConnectedObjectId = this.serverProjectGuid };
                var records = new List<AOWorkUnitDisplayedRecord>();
                foreach (AOPersistentWorkUnitInfo workUnit in ClientWorkUnitManager.Instance.ListAsiaOnlineWorkUnits(this.serverUrl, filter))
                    records.Add(new AOWorkUnitDisplayedRecord(workUnit));
                records.Sort(new AOWorkUnitDisplayedRecordComparer<AOWorkUnitDisplayedRecord>());
                this.workUnits = records;
            }

            this.lvWorkUnits.BeginUpdate();
            this.lvWorkUnits.Items.Clear();
            foreach (AOWorkUnitDisplayedRecord record in this.workUnits) {
                var item = new ListViewItem(record.JobStarted.ToLocalTime().ToString());
                item.SubItems.Add(record.SourceLangCode + " > " + record.TargetLangCode);
                item.SubItems.Add(record.UserName);
                item.SubItems.Add(record.Deadline.ToLocalTime().ToString());
                item.SubItems.Add(record.Domain);
                item.SubItems.Add(record.Status);
                item.Tag = record;
                this.lvWorkUnits.Items.Add(item);
            }
            this.lvWorkUnits.EndUpdate();
            this.showDocuments();
        }

        private void showDocuments() {
            this.lvDocuments.Items.Clear();
            if (this.lvWorkUnits.SelectedItems.Count == 0)
                return;
            foreach (AOWorkUnitDocumentDisplayedRecord doc in ((AOWorkUnitDisplayedRecord)this.lvWorkUnits.SelectedItems[0].Tag).Documents) {
                var item = new ListViewItem(doc.DocumentName);
                item.SubItems.Add(doc.Status);
                item.SubItems.Add(doc.AOLStatus);
                item.SubItems.Add(doc.Exception?.Message);
                this.lvDocuments.Items.Add(item);
            }
        }
    }
}
