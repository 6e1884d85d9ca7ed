/*
 * Shows the metadata of one translation memory entry (who modified it and when, plus either its
 * context ID or its document path) with delete, remove-tags and flag buttons at the right edge.
 * The owner calls InitalizeData, which reads the engine type through the GetTMEngineType callback,
 * fills the labels and lays them out. arrangeControls runs again on load and on every resize,
 * placing the buttons leftwards from the right edge and packing the labels rightwards until they
 * reach the remove-tags button. Each button click logs a telemetry event and then raises the
 * matching public event, with this control as sender.
 */
using DevExpress.XtraEditors.Repository;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.TranslationMemory.Common;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using System.Reflection;
using RentaZo.TranslationMemory.GUI.Edit.TelemetryEvents;

namespace RentaZo.TranslationMemory.GUI
{
    [NonLocalized]
    public partial class TMRowMetaControl : UserControl, MouseSB.ISB
    {
        #region handlers and events
        public delegate void CaretRunOutAtBottomHandler(Control sender, int x);
        public delegate void CaretRunOutAtTopHandler(Control sender, int x);

        public delegate void DeletePressedHandler(Control sender);
        public event DeletePressedHandler DeletePressed;

        public delegate void RemoveTagsPressedHandler(Control sender);
        public event RemoveTagsPressedHandler RemoveTagsPressed;

        public delegate void FlagChangedHandler(Control sender, bool newFlag);
        public event FlagChangedHandler FlagChanged;

        public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
        #endregion

        #region variables
        /// <summary>
        /// Entry whose fields are displayed; it must be set before displayMetaData runs, since that
        /// method reads it without a null check.
        /// </summary>
        private TMEntry data;
        private int entryKey;
        /// <summary>
        /// Tracks whether the row is flagged; SetFlag updates it only for engines other than
        /// TMEngineExt, so under TMEngineExt it keeps the value InitalizeData assigned.
        /// </summary>
        private bool flag;
        /// <summary>
        /// Stays CMEngine until InitalizeData runs, so any layout done on load or resize before
        /// then uses the three-button arrangement.
        /// </summary>
        private TMEngineType tmEngineType = TMEngineType.CMEngine;

        public delegate TMEngineType GetTMEngineTypeDelegate();
        /// <summary>
        /// Set by the owner; if it is null when InitalizeData runs, the engine type falls back to
        /// CMEngine.
        /// </summary>
        public GetTMEngineTypeDelegate GetTMEngineType;

        private Image flagHoverImg;
        private Image flagActiveImg;
        private Image flagInactiveImg;
        #endregion

        #region toggle background individually

        /// <summary>
        /// Captured in the constructor after InitializeComponent, so it holds the designer
        /// background that ColorBackground restores.
        /// </summary>
        private Color originalBgColor;

        private MouseSB.SBH _SBH;

        public MouseSB.SBH SBH
        {
            get { return _SBH; }
        }

        #endregion

        private RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger telemetryLogger;

        /// <summary>
        /// The engine type is read first because SetFlag and arrangeControls both branch on it.
        /// displayMetaData must run before arrangeControls, because label widths come from the
        /// PreferredWidth of the new text.
        /// </summary>
        public void InitalizeData(int key, TMEntry meta, bool isFlagged)
        {
            tmEngineType = GetTMEngineType?.Invoke() ?? TMEngineType.CMEngine;
            data = meta;
            entryKey = key;
            flag = isFlagged;

            SetFlag(isFlagged);

            displayMetaData();
            arrangeControls();
        }

        public TMRowMetaControl()
        {
            _SBH = new MouseSB.SBH(this);

            InitializeComponent();

            this.btnDelete.TooltipText = RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaButton.Delete");
            this.btnFlag.TooltipText = RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaButton.Flag");
            this.btnRemoveTags.TooltipText = RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaButton.RemoveTags");

            this.btnDelete.Click += new EventHandler(btnDelete_Click);
            this.btnRemoveTags.Click += new EventHandler(btnRemoveFlags_Click);
            this.btnFlag.Click += new EventHandler(btnFlag_Click);

            // Flag images are loaded as bitmaps from embedded resources; SetFlag later switches
            // ImageActiveBase between flagActiveImg and flagInactiveImg, so only the hover image
            // is assigned here.
            var aStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.TranslationMemory.GUI.Resources.flag_hover_tmeditor16.png");
            this.flagActiveImg = new Bitmap(aStream);
            aStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.TranslationMemory.GUI.Resources.flag_disabled_tmeditor16.png");
            this.flagInactiveImg = new Bitmap(aStream);
            aStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.TranslationMemory.GUI.Resources.flag_hover_tmeditor16.png");
            this.flagHoverImg = new Bitmap(aStream);

            this.btnFlag.ImageActiveHover = flagHoverImg;

            // All eight child controls are registered; lblDocValTooltipWithContext is not, since
            // it is a component and not a child control.
            _SBH.AddControlToSB(this.lblDoc);
            _SBH.AddControlToSB(this.lblDocVal);
            _SBH.AddControlToSB(this.lblContextVal);
            _SBH.AddControlToSB(this.lblMod);
            _SBH.AddControlToSB(this.lblModVal);
            _SBH.AddControlToSB(this.btnDelete);
            _SBH.AddControlToSB(this.btnFlag);
            _SBH.AddControlToSB(this.btnRemoveTags);
            originalBgColor = this.BackColor;

            // GetService returns null when no logger is registered; every use goes through ?. so
            // telemetry stays optional.
            telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
        }

        #region layout

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            arrangeControls();
        }

        /// <summary>
        /// Worked example at the designer size 859 x 25 with 20 x 20 buttons: Top = 12 - 10 = 2;
        /// flag Left = 859 - 20 - 4 = 835, delete = 811, remove tags = 787. Under TMEngineExt the
        /// flag is not positioned, delete moves to 835 and remove tags to 811.
        /// </summary>
        private void arrangeControls()
        {
            //set top and left for buttons
            this.btnDelete.Top = (this.Height / 2) - (this.btnDelete.Height / 2);
            if (tmEngineType == TMEngineType.TMEngineExt)
            {
                this.btnRemoveTags.Top = this.btnDelete.Top;
                this.btnDelete.Left = this.Width - this.btnDelete.Width - 4;
                this.btnRemoveTags.Left = this.btnDelete.Left - this.btnRemoveTags.Width - 4;
            }
            else
            {
                this.btnFlag.Top = this.btnDelete.Top;
                this.btnRemoveTags.Top = this.btnDelete.Top;
                this.btnFlag.Left = this.Width - this.btnFlag.Width - 4;
                this.btnDelete.Left = this.btnFlag.Left - this.btnDelete.Width - 4;
                this.btnRemoveTags.Left = this.btnDelete.Left - this.btnRemoveTags.Width - 4;
            }

            //set top and height for labels
            this.lblMod.Left = 0;
            // Every label is first moved to the top, but only the three left-hand labels get the
            // row height; lblDocVal and lblContextVal keep their own height and are centred below.
            this.lblDoc.Top = lblDocVal.Top = lblModVal.Top = this.lblContextVal.Top = this.lblMod.Top = 0;
            this.lblDoc.Height = this.lblModVal.Height = this.lblMod.Height = this.Height;

            //set width and left for labels
            this.lblMod.Width = lblMod.PreferredWidth + 2;
            this.lblModVal.Left = this.lblMod.Right;
            this.lblModVal.Width = lblModVal.PreferredWidth + 2;
            this.lblDoc.Left = this.lblModVal.Right;
            this.lblDoc.Width = this.lblDoc.PreferredWidth + 2;
            this.lblDocVal.Left = this.lblContextVal.Left = this.lblDoc.Right;
            this.lblDocVal.Width = this.lblContextVal.Width = this.btnRemoveTags.Left - this.lblDoc.Right - 4;

            // With the designer height of 43 and a row height of 25, Top = 12 - 21 = -9, so the
            // label overhangs the row equally above and below.
            lblDocVal.Top = this.Height / 2 - lblDocVal.Height / 2;
            lblContextVal.Top = this.Height / 2 - lblContextVal.Height / 2;
        }

        #endregion

        #region event handlers

        /// <summary>
        /// The flag is toggled through SetFlag before FlagChanged is raised, so subscribers receive
        /// the value that was just stored.
        /// </summary>
        private void btnFlag_Click(object sender, EventArgs e)
        {
            telemetryLogger?.TrackEvent(new TMEditorRowFlagClickedEvent());
            SetFlag(!flag);
            if (FlagChanged != null)
            {
                FlagChanged(this, flag);
            }
        }

        /// <summary>
        /// Only logs telemetry and raises RemoveTagsPressed; the owner does the actual work.
        /// </summary>
        private void btnRemoveFlags_Click(object sender, EventArgs e)
        {
            telemetryLogger?.TrackEvent(new TMEditorRowRemoveFlagsClickedEvent());
            if (RemoveTagsPressed != null)
            {
                RemoveTagsPressed(this);
            }
        }

        /// <summary>
        /// Only logs telemetry and raises DeletePressed; the owner is expected to remove the row.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            telemetryLogger?.TrackEvent(new TMEditorRowDeleteClickedEvent());
            if (DeletePressed != null)
            {
                DeletePressed(this);
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// A flagged row keeps the flag button visible with the active image. An unflagged row
        /// hides it until ChangeLayout shows it again on mouse enter.
        /// </summary>
        public void SetFlag(bool newFlag)
        {
            if (tmEngineType == TMEngineType.TMEngineExt)
            {
                btnFlag.Visible = false;
            }
            else
            {
                if (newFlag)
                {
                    btnFlag.ImageActiveBase = flagActiveImg;
                    btnFlag.Visible = true;
                }
                else
                {
                    btnFlag.ImageActiveBase = flagInactiveImg;
                    btnFlag.Visible = false;
                }
                flag = newFlag;
            }

        }

        /// <summary>
        /// Replaces only the stored entry; the labels keep their text until displayMetaData runs
        /// again, and only InitalizeData calls it.
        /// </summary>
        public void RefreshData(TMEntry meta)
        {
            data = meta;
        }

        #endregion

        #region display data

        private void displayMetaDataOneLabel()
        {
            var metaDataText = new StringBuilder();
            if (!string.IsNullOrEmpty(data.CreatingUser))
            {
                metaDataText.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.CreatedBy") + ": ");
                metaDataText.Append(data.CreatingUser + " | ");
            }

            metaDataText.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.ModifiedBy") + ": ");
            metaDataText.Append(data.UserName + " | ");
            metaDataText.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.Role") + ": ");
            metaDataText.Append(TMRoleNames.RoleNames[data.Role] + " | ");
            metaDataText.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.Document") + ": ");
            metaDataText.Append(data.Document);

            lblDoc.Text = metaDataText.ToString();
            this.Height = 25;

            this.btnDelete.Top = (this.Height / 2) - (this.btnDelete.Height / 2);
            this.btnRemoveTags.Top = this.btnDelete.Top;
            this.btnFlag.Top = this.btnDelete.Top;
        }

        /// <summary>
        /// A non-empty ContextID takes precedence over the document. For example, ContextID "abc"
        /// puts the context caption in lblDoc and "abc" in lblContextVal, and hides lblDocVal.
        /// Modified is converted to local time and formatted with the default ToString.
        /// </summary>
        private void displayMetaData()
        {
            lblMod.Text = RentaZoResourceManager.Instance.GetString("TM.Import.Modified") + ":";
            lblModVal.Text = data.UserName + " @" + data.Modified.ToLocalTime().ToString();

            if (!string.IsNullOrEmpty(data.ContextID))
            {
                setContextId(data.ContextID);
            }
            else
            {
                setDocumentName(data.Document);
            }
        }

        /// <summary>
        /// The emptiness test reads data.Document rather than the parameter; displayMetaData passes
        /// that same value. An empty document clears both the caption and the path.
        /// </summary>
        private void setDocumentName(string name)
        {
            lblDocVal.Visible = true;
            lblContextVal.Visible = false;
            if (!string.IsNullOrEmpty(data.Document))
            {
                lblDoc.Text = RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.Document") + ":";
                lblDocVal.Path = name;
                // Attaches the path tooltip to lblDocVal for the full, untrimmed path.
                lblDocValTooltipWithContext.SetDisplayItemsForPath(lblDocVal, name);
            }
            else
            {
                lblDocVal.Path = "";
                lblDoc.Text = "";
            }
        }

        /// <summary>
        /// The parameter is not used; the text comes straight from data.ContextID, which is the
        /// value displayMetaData passes.
        /// </summary>
        private void setContextId(string contextId)
        {
            lblDocVal.Visible = false;
            lblContextVal.Visible = true;
            lblDoc.Text = RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.ContextID") + ":";
            lblContextVal.Text = data.ContextID;
        }

        #endregion

        #region MouseSB.ISB implementation

        /// <summary>
        /// Only a MouseEnter with sink set shows the buttons. The method always returns false,
        /// whatever the message.
        /// </summary>
        public bool OnMouseMsg(object sender, ref MouseEventArgs e, MouseSB.Msg m, bool sink)
        {
            if (sink)
            {
                if (m == MouseSB.Msg.MouseEnter)
                    ChangeLayout(true);
            }
            return false;
        }

        public bool OnMouseLeft(object sender)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Relayout on every resize, so a width change moves the buttons and resizes the document
        /// or context label.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            arrangeControls();
        }

        /// <summary>
        /// TMEngineExt always hides the flag. Otherwise a flagged row keeps the flag visible
        /// whatever the value of active, and an unflagged row shows it only while active.
        /// </summary>
        public void ChangeLayout(bool active)
        {
            btnDelete.Visible = active;
            btnRemoveTags.Visible = active;

            if (this.tmEngineType == TMEngineType.TMEngineExt)
            {
                btnFlag.Visible = false;
            }
            else
            {
                if (this.flag == false)
                {
                    btnFlag.Visible = active;
                }
                else
                {
                    btnFlag.Visible = true;
                }
            }
        }

        /// <summary>
        /// Transparent acts as a reset to the background captured at construction; any other colour
        /// is applied directly.
        /// </summary>
        public void ColorBackground(Color color)
        {
            if (color != Color.Transparent)
            {
                BackColor = color;
            }
            else
            {
                BackColor = originalBgColor;
            }
        }
    }
}
