using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Controls.ServerSelector;
using RentaZo.Common;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// An implementation of the server selector based on the ribbon MRU list.
    /// </summary>
    public class ServerSelectorRibbonLogic : ServerSelectorLogic
    {
        private BarEditItem ribbonMRUList;
        private RibbonControl ribbon;
        private RepositoryItemComboBox cbRibbonMRUList;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerSelectorRibbonLogic" /> class.
        /// </summary>
        /// <param name="ribbonMRUList">The ribbon MRU list.</param>
        /// <param name="ribbon">The ribbon.</param>
        /// <param name="config">Allows the user to pass configuration options for the server selector, such as the list of
        /// servers that may be hard-coded. To see all of the options available, see the <see cref="ServerSelectorConfig" />
        /// class.</param>
        public ServerSelectorRibbonLogic(
            BarEditItem ribbonMRUList,
            RibbonControl ribbon,
            ServerSelectorConfig config)
            : base(config)
        {
            this.ribbon = ribbon;
            this.ribbonMRUList = ribbonMRUList;

            // The bar item's editor must be a RepositoryItemComboBox; any other editor type leaves
            // this field null and the next line throws.
            cbRibbonMRUList = ribbonMRUList.Edit as RepositoryItemComboBox;
            cbRibbonMRUList.AutoComplete = true;
            cbRibbonMRUList.DropDownRows = 10;
            // Subscribing before initialize() ensures key handling is active once the base logic
            // fills the list.
            cbRibbonMRUList.KeyDown += handleKeyDownEvent;

            string msg = RentaZoResourceManager.Instance.GetTrickyString("Commands.ServerSelector", null);
            ribbonMRUList.SuperTip = new SuperToolTip();
            ribbonMRUList.SuperTip.Items.Add(msg);

            // Called last so the base logic works against a fully configured combo box and
            // tooltip.
            initialize();
        }

        /// <summary>
        /// A string representing the server name.
        /// </summary>
        public override string ServerText
        {
            get
            {
                // An empty selector reports an empty string rather than null.
                if (ribbonMRUList.EditValue == null)
                {
                    return string.Empty;
                }
                // The getter writes the trimmed text back into the edit value, so reading this
                // property also strips surrounding whitespace from what the control shows.
                ribbonMRUList.EditValue = ribbonMRUList.EditValue.ToString().Trim();
                return ribbonMRUList.EditValue.ToString();
            }
            set { ribbonMRUList.EditValue = value; }
        }

        /// <summary>
        /// Gets or sets the color of the text that displays the server name.
        /// </summary>
        /// <value>
        /// The color of the text.
        /// </value>
        public override Color TextColor
        {
            get { return ribbonMRUList.Appearance.ForeColor; }
            set { ribbonMRUList.Appearance.ForeColor = value; }
        }

        /// <summary>
        /// Whether the server selector is visible.
        /// </summary>
        public override bool IsVisible
        {
            get { return ribbonMRUList.Visibility == BarItemVisibility.Always; }
            // Hidden maps to Never, so any other visibility state set elsewhere reads back as not
            // visible.
            set { ribbonMRUList.Visibility = (value ? BarItemVisibility.Always : BarItemVisibility.Never); }
        }

        /// <summary>
        /// Removes all the servers.
        /// </summary>
        protected override void removeAllServers()
        {
            cbRibbonMRUList.Items.Clear();
        }

        /// <summary>
        /// Adds a new server to the server selector.
        /// </summary>
        /// <param name="serverAddress">The address of the server.</param>
        protected override void addServer(string serverAddress)
        {
            cbRibbonMRUList.Items.Add(serverAddress);
        }

        /// <summary>
        /// Ensures that an Action be invoked on the main thread.
        /// </summary>
        /// <param name="action">The action to perform.</param>
        protected override void asyncInvokeIfRequired(Action action)
        {
            // Marshals through the ribbon, so the ribbon must already have a handle when this
            // runs.
            InvokeHelper.AsyncInvoke(ribbon, action);
        }

        /// <summary>
        /// Start listening to the control's TextChanged events.
        /// </summary>
        protected override void subscribeOnTextChanged()
        {
            cbRibbonMRUList.EditValueChanging += cbRibbonMRUList_EditValueChanging;
        }

        /// <summary>
        /// Start listening for the select-clicked event.
        /// </summary>
        protected override void subscribeOnSelectClicked()
        {
            cbRibbonMRUList.ButtonClick += cbRibbonMruListOnButtonClick;
        }

        /// <summary>
        /// Sent if one of the buttons on the control are clicked.
        /// </summary>
        private void cbRibbonMruListOnButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Only the glyph button counts as a select; other buttons on the combo box are
            // ignored.
            if (e.Button.Kind == ButtonPredefines.Glyph)
            {
                handleSelect();
            }
        }

        private void cbRibbonMRUList_EditValueChanging(object sender, ChangingEventArgs e)
        {
            // Copies the pending value into the bar item right away, so ServerText read inside
            // handleTextChanged sees the text being typed rather than the previous value.
            ribbonMRUList.EditValue = e.NewValue;
            handleTextChanged();
        }
    }
}
