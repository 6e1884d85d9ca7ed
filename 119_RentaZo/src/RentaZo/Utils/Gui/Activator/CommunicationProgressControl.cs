using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.Utils.Gui.Activator
{
    /// <summary>
    /// This control can be used to indicate the state of the communication to the outside world.
    /// </summary>
    [NonLocalized()]
    public class CommunicationProgressControl : System.Windows.Forms.UserControl
    {
        #region Properties

        /// <summary>
        /// Indicate the state of the communication
        /// </summary>
        public CommunicationProgessState State
        {
            // Only sets the panel color; no state is kept, so there is no getter and the current
            // state cannot be read back.
            set
            {
                // A value outside the four named states leaves the color unchanged.
                switch (value)
                {
                    case CommunicationProgessState.cpsCommunicating:
                        panelBorder.BackColor = Color.LightBlue; break;
                    case CommunicationProgessState.cpsFailure:
                        panelBorder.BackColor = Color.Red; break;
                    case CommunicationProgessState.cpsSuccess:
                        panelBorder.BackColor = Color.LightGreen; break;
                    case CommunicationProgessState.cpsOffline:
                        panelBorder.BackColor = Color.Gray; break;
                }
            }
        }

        /// <summary>
        /// Document disposing function.
        /// </summary>
        /// <param name="disposing">true if managed source should be disposed; otherwise, false </param>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released when called from Dispose; base cleanup runs in
            // both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion


        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public CommunicationProgressControl()
        {
            InitializeComponent();

            // At design time the initial state is skipped, so the designer shows the panel's
            // default color.
            if (DesignHelper.IsDesigning())
                return;

            // Starts as offline, so the strip is gray until a caller sets another state.
            State = CommunicationProgessState.cpsOffline;

        }
        #endregion

        #region Code delivered by Designer

        /// <summary>
        /// Fills the whole control, so its back color is the entire visible strip.
        /// </summary>
        private System.Windows.Forms.Panel panelBorder;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private void InitializeComponent()
        {
            this.panelBorder = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panelBorder
            // 
            this.panelBorder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelBorder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBorder.Location = new System.Drawing.Point(0, 0);
            this.panelBorder.Name = "panelBorder";
            this.panelBorder.Size = new System.Drawing.Size(150, 16);
            this.panelBorder.TabIndex = 0;
            // 
            // CommunicationProgressControl
            // 
            this.Controls.Add(this.panelBorder);
            this.Name = "CommunicationProgressControl";
            this.Size = new System.Drawing.Size(150, 16);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Describes the state of the communications this control shows
        /// </summary>
        public enum CommunicationProgessState
        {
            /// <summary>
            /// No connection or communication
            /// </summary>
            cpsOffline,

            /// <summary>
            /// In communication
            /// </summary>
            cpsCommunicating,

            /// <summary>
            /// Last communication succeeded
            /// </summary>
            cpsSuccess,

            /// <summary>
            /// Last communication failed
            /// </summary>
            cpsFailure
        }
    }
}
