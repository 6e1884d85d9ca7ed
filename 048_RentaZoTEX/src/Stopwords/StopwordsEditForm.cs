using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.LightResources.Stopwords;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using Bridarix.Utils;
using RentaZo.Controls.ResFx;
using RentaZo.Utils.Gui.CommonControls;
using System.Reflection;
using DesignHelper = Bridarix.Utils.DesignHelper;

namespace RentaZo.TEX.Stopwords
{
    #region StopwordsEditForm
    /// <summary>
    /// Stopwords list editor form.
    /// </summary>
    public class StopwordsEditForm : ResourceEditFormBase
    {
    	#region Componenets

    	private IContainer components = null;
    	private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    	private HorizontalLine horizontalLine1;
    	private StopwordsEditControl stopwordsEditControl;

    	#endregion

        #region Constructor
        /// <summary>
        /// Creates a new StopwordsEditForm.
        /// </summary>
        /// <param name="info">resource descriptor</param>
        /// <param name="resourceData">resource data to edit</param>
        /// <param name="handleCommit">what to do on save, pass null to allow
        /// self file save</param>
        public StopwordsEditForm(ResourceInfo info,
            StopwordsData resourceData, // no null
            ResourceEditSaveDelegate handleCommit) :
            base(info, handleCommit, "Edit-stop-word-list.html")
        {
            // The designer builds the edit control before the data is assigned to it.
            InitializeComponent();
            // At design time no data is connected, and the control keeps its empty list.
            if (DesignHelper.IsDesigning())
                return;
            // ensure that the custom labels get localized texts
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // connect data
            stopwordsEditControl.StopwordsData = resourceData;
        }
        #endregion

        #region ResourceData
        /// <summary>
        /// Returns with the current stopword list.
        /// </summary>
        public override IDataWithTimestamp ResourceData
        {
            get
            {
                // The control's data is edited in place, so this returns the live, edited
                // instance.
                return stopwordsEditControl.StopwordsData;
            }
        }
        #endregion

        #region OnLoad
        /// <summary>
        /// Accepts the initial size of the form as its minimum size.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Set after base.OnLoad, so the form cannot be made smaller than the size it first
            // appears at.
            this.MinimumSize = this.Size;
        }
        #endregion

        #region HasChanges
        /// <summary>
        /// Tells if the form content differs from the original.
        /// </summary>
        protected override bool HasChanges()
        {
            // The control's data is never null because its setter rejects null.
            return stopwordsEditControl.StopwordsData.HasChanges;
        }
        #endregion

        /// <summary>
        /// Disposes.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
    	///<summary>
    	/// Required method for Designer support
    	///</summary>
    	private void InitializeComponent() {
    		this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
    		this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
    		this.stopwordsEditControl = new RentaZo.TEX.Stopwords.StopwordsEditControl();
    		this.SuspendLayout();
    		
    		this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
    		this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
    		this.dataGridViewTextBoxColumn1.HeaderText = "";
    		this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
    		this.dataGridViewTextBoxColumn1.ReadOnly = true;
    		
    		this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
    					| System.Windows.Forms.AnchorStyles.Right)));
    		this.horizontalLine1.Location = new System.Drawing.Point(0, 258);
    		this.horizontalLine1.Name = "horizontalLine1";
    		this.horizontalLine1.Size = new System.Drawing.Size(453, 5);
    		this.horizontalLine1.TabIndex = 1;
    		
    		this.stopwordsEditControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
    					| System.Windows.Forms.AnchorStyles.Left) 
    					| System.Windows.Forms.AnchorStyles.Right)));
    		this.stopwordsEditControl.Location = new System.Drawing.Point(6, 6);
    		this.stopwordsEditControl.Name = "stopwordsEditControl";
    		this.stopwordsEditControl.Size = new System.Drawing.Size(442, 246);
    		this.stopwordsEditControl.TabIndex = 4;
    		
    		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    		this.ClientSize = new System.Drawing.Size(453, 297);
    		this.Controls.Add(this.stopwordsEditControl);
    		this.Controls.Add(this.horizontalLine1);
    		this.Name = "StopwordsEditForm";
    		this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
    		this.Text = "Edit stop word list";
    		this.Controls.SetChildIndex(this.horizontalLine1, 0);
    		this.Controls.SetChildIndex(this.stopwordsEditControl, 0);
    		this.ResumeLayout(false);
    	}
    	#endregion
    }
    #endregion

    #region StopwordsHelper
    /// <summary>
    /// Stopwords resource helper.
    /// </summary>
    internal static class StopwordsHelper
    {
        /// <summary>
        /// Creates the name the user will see in the listboxes.
        /// </summary>
        public static string GetDisplayName(ResourceInfo resInfo)
        {
            // A local list shows the localized "local" text. Any other list shows its URL, e.g.
            // "[<url>] Legal" for a list named Legal.
            string locationString = resInfo.IsLocal() ?
                RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceDetails.FilterConfigs.local", null) : resInfo.Url;
            return "[" + locationString + "] " + resInfo.Name;
        }

        /// <summary>
        /// Creates a new stopword list from the user's specification.
        /// </summary>
        /// <param name="language">language offered in the creation dialog</param>
        public static ResourceInfo CreateStopwordList(RentaZo.Languages.Language language)
        {
            ResourceInfoWithLang rinfoDefaults = new ResourceInfoWithLang();

            using (BasicResourcePropertyForm createDlg = new BasicResourcePropertyForm("Stopwords",
                rinfoDefaults, handlerNewResourceCreated, ShowModeEnum.New, "", new List<RentaZo.Languages.Language>(new RentaZo.Languages.Language[] { language }), true))
            {
                // Cancelling returns null; callers must handle it.
                if (!createDlg.ShowDialog())
                    return null;

                string newUrl = createDlg.ServerUrl;
                // info will be good when OK is clicked... the handler will run before
                ResourceInfo newRInfo = createDlg.ResourceInfo;
                // With no server URL, RemoteInfo is left as the dialog set it.
                if (newUrl != null)
                    newRInfo.RemoteInfo = new RemoteResourceInfo(newUrl);

                return newRInfo;
            }
        }

        /// <summary>
        /// Called when the resource is created. Pushes the resource to the server and creates the baseline. Unless the
        /// resource is read-only, saves empty data into it.
        /// </summary>
        /// <param name="propDlg">the props dialog</param>
        /// <returns>true</returns>
        private static bool handlerNewResourceCreated(IResourcePropertyForm<ResourceInfo> propDlg)
        {
            ClientResourceManager resourceManager = ClientResourceManager.Instance;
            // Runs inside the dialog on confirmation, before ShowDialog returns.
            resourceManager.CreateResource(propDlg.ServerUrl, "Stopwords", propDlg.ResourceInfo);

            // Pull the resource from the server.
            if (!RentaZo.Common.Defines.IsMyComputerUrl(propDlg.ServerUrl))
            {
                resourceManager.GetLatestProps(propDlg.ServerUrl, "Stopwords", new List<Guid>() { propDlg.ResourceInfo.Guid });
                resourceManager.GetLatestSync(propDlg.ServerUrl, "Stopwords", propDlg.ResourceInfo.Guid, false, true);
            }

            // A read-only list is left without initial data.
            if (propDlg.ResourceInfo.IsReadonly)
                return true;

            resourceManager.OpenResource(propDlg.ServerUrl, "Stopwords", propDlg.ResourceInfo.Guid);
            // The stored data is read only for its timestamp, so the empty list is saved against
            // the current version.
            IDataWithTimestamp newData = resourceManager.GetData(propDlg.ServerUrl, "Stopwords", propDlg.ResourceInfo.Guid);
            StopwordsData data = new StopwordsData()
            {
                Timestamp = newData.Timestamp
            };
            resourceManager.SaveData(propDlg.ServerUrl, "Stopwords", propDlg.ResourceInfo.Guid, data);

            // Always true, so creation is never rejected from here.
            return true;
        }
    }
    #endregion
}
