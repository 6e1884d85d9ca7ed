/*
 * Hosts the WPF license and updates view in a WinForms backstage page through an ElementHost, and
 * passes command-binding and refresh requests on to it. RefreshData marshals onto the
 * synchronization context captured when the control was created. It then reaches the view model
 * through the hosted view's DataContext.
 */
using RentaZo.Controls.WPF;
using RentaZo.Utils.Gui;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Threading;
using System;

namespace RentaZo.Controls._Client_.MainWindow  {

  [NonLocalized]
  public class MyRentaZoWpfHostControl : DevExpress.XtraBars.Ribbon.BackstageViewClientControl, _AppFx_.Command.IGiveWpfUiElementsForCommandBinding {
    private IContainer components;
    private ElementHost elementHost1;
    private LicensesAndUpdates licensesAndUpdates;
    /// <summary>
    /// Captured at construction, so RefreshData calls from any thread run their work on the
    /// creating thread.
    /// </summary>
    private readonly SynchronizationContext _syncContext = SynchronizationContext.Current;

    public MyRentaZoWpfHostControl() {
      InitializeComponent();
    }

    public IEnumerable<UIElement> CollectBindables() {
      // Returns null when the host no longer holds a LicensesAndUpdates child.
      return (elementHost1.Child as LicensesAndUpdates)?.CollectBindables();
    }

    public void DisposeElementHost() {
      ElementHostHelper.DisposeElementHost(elementHost1);
    }

    public void RefreshData() {
      _syncContext.Post(async (_) => {
        // The posted callback runs later, and by then DisposeElementHost may already have disposed
        // the host.
        if (elementHost1.IsDisposed) {
          return;
        }
        var vm = ((elementHost1.Child as LicensesAndUpdates)
          ?.DataContext as LicensesAndUpdatesViewModel);
        if (vm != null) {
          await vm?.RefreshData();
        }
      }, null);
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (this.components != null)) {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
      this.licensesAndUpdates = new LicensesAndUpdates();
      this.SuspendLayout();
      // 
      // elementHost1
      // 
      this.elementHost1.BackColorTransparent = true;
      this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.elementHost1.Location = new System.Drawing.Point(0, 0);
      this.elementHost1.Name = "elementHost1";
      this.elementHost1.Size = new System.Drawing.Size(1376, 881);
      this.elementHost1.TabIndex = 0;
      this.elementHost1.Text = "elementHost1";
      this.elementHost1.Child = this.licensesAndUpdates;
      // 
      // MyRentaZoWpfHostControl
      // 
      this.Appearance.BackColor = System.Drawing.Color.Transparent;
      this.Appearance.Font = new System.Drawing.Font("Segoe UI", 16.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Appearance.Options.UseBackColor = true;
      this.Appearance.Options.UseFont = true;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.AutoScroll = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.Controls.Add(this.elementHost1);
      this.Margin = new System.Windows.Forms.Padding(0);
      this.Name = "MyRentaZoWpfHostControl";
      this.Size = new System.Drawing.Size(1376, 881);
      this.ResumeLayout(false);

    }

    #endregion
  }
}
