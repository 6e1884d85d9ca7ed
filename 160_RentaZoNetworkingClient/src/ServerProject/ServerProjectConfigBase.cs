/*
 * Base user control for the server project configuration pages. It gives subclasses a Changed
 * event to raise when the user edits a setting.
 */
using System.Windows.Forms;

namespace RentaZo.Networking.Client.ServerProject
{
    public class ServerProjectConfigBase : UserControl
    {
        private System.ComponentModel.IContainer components;

        public ServerProjectConfigBase()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #region ChangedEvent
        public event System.EventHandler Changed;

        /// <summary>
        /// Raises Changed with null event args. Does nothing when no handler is subscribed.
        /// </summary>
        protected void onChanged()
        {
            if (Changed != null)
                Changed(this, null);
        }
        #endregion
    }
}
