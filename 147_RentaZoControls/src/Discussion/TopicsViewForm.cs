/*
 * Shows a discussion topics view in a fixed, non-taskbar window, using a hosted control that fills
 * the whole client area. The constructor localizes the form's texts and passes the view model to
 * the hosted control. On close, the control is uninitialized and a garbage collection is forced.
 */
using RentaZo.Controls.WPF.Discussion;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Controls.Discussion
{
    public class TopicsViewForm : Form
    {
        private IContainer components;
        private HostedTopicsViewControl hostedTopicsViewControl;

        public TopicsViewForm(TopicsViewModel viewModel)
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            hostedTopicsViewControl.Initialize(viewModel);
        }

        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);
            // Runs after base.OnClosed, so Closed handlers still see an initialized control.
            hostedTopicsViewControl.UnInit();
            System.GC.Collect();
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
            this.hostedTopicsViewControl = new HostedTopicsViewControl();
            this.SuspendLayout();

            this.hostedTopicsViewControl.Dock = DockStyle.Fill;
            this.hostedTopicsViewControl.Location = new Point(0, 0);
            this.hostedTopicsViewControl.Name = "hostedTopicsViewControl";
            this.hostedTopicsViewControl.Size = new Size(662, 418);
            this.hostedTopicsViewControl.TabIndex = 0;

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(662, 418);
            this.Controls.Add(this.hostedTopicsViewControl);
            this.MinimizeBox = false;
            this.Name = "TopicsViewForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Topics";
            this.ResumeLayout(false);
        }
    }
}
