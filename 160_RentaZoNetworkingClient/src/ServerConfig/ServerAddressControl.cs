/*
 * A WinForms user control that edits a server address and up to two client connect addresses. The
 * connect address boxes are enabled only while the override check box is ticked, and the second
 * box also needs SecondaryAddressAvailable to be true. Ticking the box, or editing either connect
 * address, raises the parameterless StateChanged event. Leaving a connect box trims its trailing
 * slashes, and OnSizeChanged shrinks child widths to fit the control.
 */
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Networking.Client.ServerConfig
{
  public class ServerAddressControl : UserControl
  {
    private IContainer components;
    private GroupBox gbAddresses;
    private Label lblClientConnectAddress1;
    private TextBox tbServerAddress;
    private TextBox tbClientConnectAddress1;
    private Label lblServerAddress;
    private CheckBox cbOvverrideClientConnectAddress;
    private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
    private Label lblClientConnectAddress2;
    private TextBox tbClientConnectAddress2;
    private Label label2;
    private Label label1;
    private TableLayoutPanel tableLayoutPanel;

    public event ServerAddressControl.StateChangedHandler StateChanged;

    /// <summary>
    /// Read only when enabling happens, so changing it has no effect on the second box until the
    /// check state or IsClientConnectAddressEnabled is set again.
    /// </summary>
    public bool SecondaryAddressAvailable { get; set; }

    public string ClientConnectAddress
    {
      get
      {
        return this.tbClientConnectAddress1.Text;
      }
      set
      {
        this.tbClientConnectAddress1.Text = value;
      }
    }

    public string SecondaryClientConnectAddress
    {
      get
      {
        return this.tbClientConnectAddress2.Text;
      }
      set
      {
        this.tbClientConnectAddress2.Text = value;
      }
    }

    /// <summary>
    /// The setter updates the enabled state itself because assigning the current Checked value
    /// raises no CheckedChanged event. The getter returns the same value as
    /// IsClientConnectAddressOverridden.
    /// </summary>
    public bool IsClientConnectAddressEnabled
    {
      get
      {
        return this.cbOvverrideClientConnectAddress.Checked;
      }
      set
      {
        this.cbOvverrideClientConnectAddress.Checked = value;
        this.tbClientConnectAddress1.Enabled = value;
        this.tbClientConnectAddress2.Enabled = this.SecondaryAddressAvailable && value;
      }
    }

    public bool IsClientConnectAddressOverridden
    {
      get
      {
        return this.cbOvverrideClientConnectAddress.Checked;
      }
      // The boxes are enabled only through the CheckedChanged handler, which runs only when the
      // value actually changes.
      set
      {
        this.cbOvverrideClientConnectAddress.Checked = value;
      }
    }

    /// <summary>
    /// Applies to the server address box only, which the designer creates as read-only.
    /// </summary>
    public bool ReadOnly
    {
      get
      {
        return this.tbServerAddress.ReadOnly;
      }
      set
      {
        this.tbServerAddress.ReadOnly = value;
      }
    }

    public string ServerAddress
    {
      get
      {
        return this.tbServerAddress.Text;
      }
      set
      {
        this.tbServerAddress.Text = value;
      }
    }

    /// <summary>
    /// This property is write-only. False unticks and disables the check box and clears the server
    /// address. True only re-enables the check box and leaves the texts and check state unchanged.
    /// </summary>
    public bool CanEdit
    {
      set
      {
        if (!value)
        {
          this.cbOvverrideClientConnectAddress.Checked = false;
          this.cbOvverrideClientConnectAddress.Enabled = false;
          this.tbServerAddress.Text = "";
        }
        else
          this.cbOvverrideClientConnectAddress.Enabled = true;
      }
    }

    public ServerAddressControl()
    {
      this.InitializeComponent();
      // Runs after InitializeComponent so that the child controls exist.
      ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), (Control) this);
      this.SecondaryAddressAvailable = true;
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      foreach (Control control in this.Controls)
      {
        // For example, if the control is 400 wide and a child at X 0 is 502 wide, the child
        // becomes 390. A grandchild that overruns its parent shrinks to the parent width minus its
        // X minus 10.
        control.Width = control.Location.X + control.Width > this.Width ? this.Width - 10 : control.Width;
        foreach (Control control1 in control.Controls)
          control1.Width = control1.Location.X + control1.Width <= control.Width ? control1.Width : control.Width - control1.Location.X - 10;
      }
    }

    private void cbOverrideClientConnectAddress_CheckedChanged(object sender, EventArgs e)
    {
      this.tbClientConnectAddress1.Enabled = this.cbOvverrideClientConnectAddress.Checked;
      this.tbClientConnectAddress2.Enabled = this.SecondaryAddressAvailable && this.cbOvverrideClientConnectAddress.Checked;
      if (this.StateChanged == null)
        return;
      this.StateChanged();
    }

    private void tbClientConnectAddress_TextChanged(object sender, EventArgs e)
    {
      if (this.StateChanged == null)
        return;
      this.StateChanged();
    }

    private void tbClientConnectAddress1_Leave(object sender, EventArgs e)
    {
      // For example, "host//" becomes "host". When anything is trimmed, the text change also
      // raises StateChanged.
      this.tbClientConnectAddress1.Text = this.tbClientConnectAddress1.Text.TrimEnd('/');
    }

    private void tbClientConnectAddress2_Leave(object sender, EventArgs e)
    {
      this.tbClientConnectAddress2.Text = this.tbClientConnectAddress2.Text.TrimEnd('/');
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a seven-row table whose first column is fixed at 250 pixels and whose second column
    /// takes the rest.
    /// </summary>
    private void InitializeComponent()
    {
      this.gbAddresses = new GroupBox();
      this.tableLayoutPanel = new TableLayoutPanel();
      this.label2 = new Label();
      this.tbServerAddress = new TextBox();
      this.lblClientConnectAddress1 = new Label();
      this.lblServerAddress = new Label();
      this.label1 = new Label();
      this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
      this.cbOvverrideClientConnectAddress = new CheckBox();
      this.lblClientConnectAddress2 = new Label();
      this.tbClientConnectAddress1 = new TextBox();
      this.tbClientConnectAddress2 = new TextBox();
      this.gbAddresses.SuspendLayout();
      this.tableLayoutPanel.SuspendLayout();
      this.SuspendLayout();
      this.gbAddresses.Controls.Add((Control) this.tableLayoutPanel);
      this.gbAddresses.Dock = DockStyle.Fill;
      this.gbAddresses.Location = new System.Drawing.Point(0, 0);
      this.gbAddresses.Name = "gbAddresses";
      this.gbAddresses.Size = new System.Drawing.Size(502, 195);
      this.gbAddresses.TabIndex = 6;
      this.gbAddresses.TabStop = false;
      this.gbAddresses.Text = "Addresses";
      this.tableLayoutPanel.ColumnCount = 2;
      this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 250f));
      this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
      this.tableLayoutPanel.Controls.Add((Control) this.label2, 0, 6);
      this.tableLayoutPanel.Controls.Add((Control) this.tbServerAddress, 1, 0);
      this.tableLayoutPanel.Controls.Add((Control) this.lblClientConnectAddress1, 0, 3);
      this.tableLayoutPanel.Controls.Add((Control) this.lblServerAddress, 0, 0);
      this.tableLayoutPanel.Controls.Add((Control) this.label1, 0, 4);
      this.tableLayoutPanel.Controls.Add((Control) this.horizontalLine1, 0, 1);
      this.tableLayoutPanel.Controls.Add((Control) this.cbOvverrideClientConnectAddress, 0, 2);
      this.tableLayoutPanel.Controls.Add((Control) this.lblClientConnectAddress2, 0, 5);
      this.tableLayoutPanel.Controls.Add((Control) this.tbClientConnectAddress1, 1, 3);
      this.tableLayoutPanel.Controls.Add((Control) this.tbClientConnectAddress2, 1, 5);
      this.tableLayoutPanel.Dock = DockStyle.Fill;
      this.tableLayoutPanel.Location = new System.Drawing.Point(3, 16);
      this.tableLayoutPanel.Name = "tableLayoutPanel";
      this.tableLayoutPanel.RowCount = 7;
      this.tableLayoutPanel.RowStyles.Add(new RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
      this.tableLayoutPanel.RowStyles.Add(new RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new RowStyle());
      this.tableLayoutPanel.Size = new System.Drawing.Size(496, 176);
      this.tableLayoutPanel.TabIndex = 10;
      this.label2.AutoSize = true;
      this.tableLayoutPanel.SetColumnSpan((Control) this.label2, 2);
      this.label2.Dock = DockStyle.Fill;
      this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, (byte) 238);
      this.label2.Location = new System.Drawing.Point(40, 134);
      this.label2.Margin = new Padding(40, 0, 3, 0);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(453, 42);
      this.label2.TabIndex = 9;
      this.label2.Text = "The intranet address of the server (e.g. memoqserver, 192.168.1.12).";
      this.tbServerAddress.Dock = DockStyle.Fill;
      this.tbServerAddress.Location = new System.Drawing.Point(253, 3);
      this.tbServerAddress.Name = "tbServerAddress";
      this.tbServerAddress.ReadOnly = true;
      this.tbServerAddress.Size = new System.Drawing.Size(240, 20);
      this.tbServerAddress.TabIndex = 5;
      this.lblClientConnectAddress1.AutoSize = true;
      this.lblClientConnectAddress1.Dock = DockStyle.Fill;
      this.lblClientConnectAddress1.Location = new System.Drawing.Point(20, 59);
      this.lblClientConnectAddress1.Margin = new Padding(20, 0, 3, 0);
      this.lblClientConnectAddress1.Name = "lblClientConnectAddress1";
      this.lblClientConnectAddress1.Size = new System.Drawing.Size(227, 26);
      this.lblClientConnectAddress1.TabIndex = 0;
      this.lblClientConnectAddress1.Text = "Client co&nnect address 1";
      this.lblClientConnectAddress1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblServerAddress.AutoSize = true;
      this.lblServerAddress.Dock = DockStyle.Fill;
      this.lblServerAddress.Location = new System.Drawing.Point(3, 0);
      this.lblServerAddress.Name = "lblServerAddress";
      this.lblServerAddress.Size = new System.Drawing.Size(244, 26);
      this.lblServerAddress.TabIndex = 4;
      this.lblServerAddress.Text = "&Server address";
      this.lblServerAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.label1.AutoSize = true;
      this.tableLayoutPanel.SetColumnSpan((Control) this.label1, 2);
      this.label1.Dock = DockStyle.Fill;
      this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, (byte) 238);
      this.label1.Location = new System.Drawing.Point(40, 85);
      this.label1.Margin = new Padding(40, 0, 3, 10);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(453, 13);
      this.label1.TabIndex = 8;
      this.label1.Text = "The address of the server accessible from the internet (e.g. rentazo.mycompany.net).";
      this.tableLayoutPanel.SetColumnSpan((Control) this.horizontalLine1, 2);
      this.horizontalLine1.Dock = DockStyle.Fill;
      this.horizontalLine1.Location = new System.Drawing.Point(3, 29);
      this.horizontalLine1.Name = "horizontalLine1";
      this.horizontalLine1.Size = new System.Drawing.Size(490, 4);
      this.horizontalLine1.TabIndex = 3;
      this.cbOvverrideClientConnectAddress.AutoSize = true;
      this.tableLayoutPanel.SetColumnSpan((Control) this.cbOvverrideClientConnectAddress, 2);
      this.cbOvverrideClientConnectAddress.Dock = DockStyle.Fill;
      this.cbOvverrideClientConnectAddress.Location = new System.Drawing.Point(3, 39);
      this.cbOvverrideClientConnectAddress.Name = "cbOvverrideClientConnectAddress";
      this.cbOvverrideClientConnectAddress.Size = new System.Drawing.Size(490, 17);
      this.cbOvverrideClientConnectAddress.TabIndex = 2;
      this.cbOvverrideClientConnectAddress.Text = "O&verride client connect address";
      this.cbOvverrideClientConnectAddress.CheckedChanged += new EventHandler(this.cbOverrideClientConnectAddress_CheckedChanged);
      this.lblClientConnectAddress2.AutoSize = true;
      this.lblClientConnectAddress2.Dock = DockStyle.Fill;
      this.lblClientConnectAddress2.Location = new System.Drawing.Point(20, 108);
      this.lblClientConnectAddress2.Margin = new Padding(20, 0, 3, 0);
      this.lblClientConnectAddress2.Name = "lblClientConnectAddress2";
      this.lblClientConnectAddress2.Size = new System.Drawing.Size(227, 26);
      this.lblClientConnectAddress2.TabIndex = 6;
      this.lblClientConnectAddress2.Text = "Intranet address (optional)";
      this.lblClientConnectAddress2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.tbClientConnectAddress1.Dock = DockStyle.Fill;
      this.tbClientConnectAddress1.Location = new System.Drawing.Point(253, 62);
      this.tbClientConnectAddress1.Name = "tbClientConnectAddress1";
      this.tbClientConnectAddress1.Size = new System.Drawing.Size(240, 20);
      this.tbClientConnectAddress1.TabIndex = 1;
      this.tbClientConnectAddress1.TextChanged += new EventHandler(this.tbClientConnectAddress_TextChanged);
      this.tbClientConnectAddress1.Leave += new EventHandler(this.tbClientConnectAddress1_Leave);
      this.tbClientConnectAddress2.Dock = DockStyle.Fill;
      this.tbClientConnectAddress2.Location = new System.Drawing.Point(253, 111);
      this.tbClientConnectAddress2.Name = "tbClientConnectAddress2";
      this.tbClientConnectAddress2.Size = new System.Drawing.Size(240, 20);
      this.tbClientConnectAddress2.TabIndex = 7;
      this.tbClientConnectAddress2.TextChanged += new EventHandler(this.tbClientConnectAddress_TextChanged);
      this.tbClientConnectAddress2.Leave += new EventHandler(this.tbClientConnectAddress2_Leave);
      this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add((Control) this.gbAddresses);
      this.Name = nameof (ServerAddressControl);
      this.Size = new System.Drawing.Size(502, 195);
      this.gbAddresses.ResumeLayout(false);
      this.tableLayoutPanel.ResumeLayout(false);
      this.tableLayoutPanel.PerformLayout();
      this.ResumeLayout(false);
    }

    public delegate void StateChangedHandler();
  }
}
