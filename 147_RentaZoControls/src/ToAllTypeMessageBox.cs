/*
 * A Windows Forms dialog with Yes, No, Yes to all and No to all buttons. One instance is meant to
 * be reused across repeated questions. After a "to all" answer it remembers the choice, and later
 * calls return Yes or No without showing the dialog. OnLoad sizes the form to fit the message,
 * which the Message setter wraps, and the icon bitmap is taken from shell32.dll in the
 * constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Windows.Forms;
using RentaZo.Utils.Gui;
using RentaZo.Common.Localizer;

namespace RentaZo.Controls
{
	/// <summary>
	/// A message box with "yes to all" and "no to all" options.
	/// Returns yes or no (not "to all") in the end result.
	/// </summary>
	public class ToAllTypeMessageBox : Form
	{
		/// <summary>
		/// ExtractIconEx fills the arrays with icon handles that the caller must free with
		/// DestroyIcon.
		/// </summary>
		[DllImport("Shell32.dll", EntryPoint = "ExtractIconEx")]
		[SecuritySafeCritical]
		public static extern int ExtractIconEx(string libName, int iconIndex, IntPtr[] largeIcon, IntPtr[] smallIcon, int nIcons);

		[DllImport("User32.dll")]
		[SecuritySafeCritical]
		private static extern int DestroyIcon(IntPtr hIcon);

		public enum ToAllTypeMessageBoxIcon
		{
			Question,
			None
		}

		private enum ToAllTypeMessageBoxResult
		{
			Yes,
			No,
			YesToAll,
			NoToAll
		}

		/// <summary>
		/// Starts as Yes, the enum's zero value, which is not a "to all" value, so the first
		/// ShowToAllTypeMessageBox call shows the dialog.
		/// </summary>
		private ToAllTypeMessageBoxResult lastchoice;

		private Bitmap largeIconBmp;

		private const int CP_NOCLOSE_BUTTON = 512;

		private IContainer components;

		private PictureBox pbIcon;

		private Button btnYes;

		private Button btnNo;

		private Button btnYesTA;

		private Button btnNoTA;

		private Label lblMessage;

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				// Win32 CS_NOCLOSE removes the window's close button, so the user answers through
				// the buttons.
				createParams.ClassStyle |= 512;
				return createParams;
			}
		}

		public ToAllTypeMessageBox()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			IntPtr[] array = new IntPtr[1];
			try
			{
				ExtractIconEx("shell32.dll", 23, array, null, 1);
				using (Bitmap bitmap = Icon.FromHandle(array[0]).ToBitmap())
				{
					// The bitmap is copied so the stored image does not rely on the icon handle
					// that the finally block destroys.
					largeIconBmp = new Bitmap(bitmap);
				}
			}
			finally
			{
				DestroyIcon(array[0]);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Anchoring buttons bottom-right makes them follow the corner when UpdateSize grows
			// the form.
			btnNo.Anchor = (btnNoTA.Anchor = (btnYes.Anchor = (btnYesTA.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right))));
			UpdateSize();
		}

		public string Caption
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		/// <summary>
		/// Set-only. After 120 copied characters, the rest of the current word is copied, and the
		/// whitespace that follows is dropped and replaced by "\n". The counter is not reset by
		/// line breaks already in the text. Example: 130 characters with a space at index 125 give
		/// the first 125 characters, a newline, then the last four.
		/// </summary>
		public string Message
		{
			set
			{
				StringBuilder stringBuilder = new StringBuilder("");
				int num = 0;
				for (int i = 0; i < value.Length; i++)
				{
					if (num == 120)
					{
						num = 0;
						while (i < value.Length && !char.IsWhiteSpace(value[i]))
						{
							stringBuilder.Append(value[i++]);
						}
						if (i == value.Length)
						{
							break;
						}
						if (value[i - 1] != '\r' && value[i - 1] != '\n')
						{
							stringBuilder.Append("\n");
						}
					}
					else
					{
						num++;
						stringBuilder.Append(value[i]);
					}
				}
				lblMessage.Text = stringBuilder.ToString();
			}
		}

		/// <summary>
		/// Only Question shows the bitmap; any other value clears the picture. UpdateSize reads it
		/// in OnLoad, so set it before showing the dialog.
		/// </summary>
		public ToAllTypeMessageBoxIcon Image
		{
			set
			{
				switch (value)
				{
				case ToAllTypeMessageBoxIcon.Question:
					pbIcon.Image = largeIconBmp;
					break;
				default:
					pbIcon.Image = null;
					break;
				}
			}
		}

		/// <summary>
		/// The label is placed right of the icon, or at the icon's position when there is no image.
		/// It is widened to its preferred width and heightened to its preferred height. Example: a
		/// height of 71 and a preferred height of 100 give 29, so the form grows by 53, and its
		/// width follows the label plus a 16-pixel margin.
		/// </summary>
		private void UpdateSize()
		{
			if (pbIcon.Image != null)
			{
				lblMessage.Left = pbIcon.Right + 20;
				lblMessage.Width = base.Width - lblMessage.Left - 16;
			}
			else
			{
				lblMessage.Left = pbIcon.Left;
				lblMessage.Width = base.Width - lblMessage.Left - 16;
			}
			if (lblMessage.PreferredWidth > lblMessage.Width)
			{
				lblMessage.Width = lblMessage.PreferredWidth;
			}
			int num = lblMessage.PreferredHeight - lblMessage.Height;
			lblMessage.Height += num;
			base.Height += num + 24;
			base.Width = lblMessage.Left + lblMessage.Width + 16;
		}

		private void btnYes_Click(object sender, EventArgs e)
		{
			lastchoice = ToAllTypeMessageBoxResult.Yes;
			Close();
		}

		private void btnNo_Click(object sender, EventArgs e)
		{
			lastchoice = ToAllTypeMessageBoxResult.No;
			Close();
		}

		private void btnYesTA_Click(object sender, EventArgs e)
		{
			lastchoice = ToAllTypeMessageBoxResult.YesToAll;
			Close();
		}

		private void btnNoTA_Click(object sender, EventArgs e)
		{
			lastchoice = ToAllTypeMessageBoxResult.NoToAll;
			Close();
		}

		/// <summary>
		/// A stored "to all" choice short-circuits the dialog; otherwise the four choices collapse
		/// to Yes or No.
		/// </summary>
		public DialogResult ShowToAllTypeMessageBox(IWin32Window w)
		{
			if (lastchoice == ToAllTypeMessageBoxResult.NoToAll)
			{
				return DialogResult.No;
			}
			if (lastchoice == ToAllTypeMessageBoxResult.YesToAll)
			{
				return DialogResult.Yes;
			}
			ShowDialog(w);
			switch (lastchoice)
			{
			case ToAllTypeMessageBoxResult.Yes:
			case ToAllTypeMessageBoxResult.YesToAll:
				return DialogResult.Yes;
			case ToAllTypeMessageBoxResult.No:
			case ToAllTypeMessageBoxResult.NoToAll:
				return DialogResult.No;
			default:
				return DialogResult.No;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
			// The bitmap is disposed after the base dispose, once pbIcon, which may display it,
			// has been released.
			if (disposing && largeIconBmp != null)
			{
				largeIconBmp.Dispose();
			}
		}

		private void InitializeComponent()
		{
			this.pbIcon = new System.Windows.Forms.PictureBox();
			this.btnYes = new System.Windows.Forms.Button();
			this.btnNo = new System.Windows.Forms.Button();
			this.btnYesTA = new System.Windows.Forms.Button();
			this.btnNoTA = new System.Windows.Forms.Button();
			this.lblMessage = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)this.pbIcon).BeginInit();
			base.SuspendLayout();
			this.pbIcon.Location = new System.Drawing.Point(12, 9);
			this.pbIcon.Name = "pbIcon";
			this.pbIcon.Size = new System.Drawing.Size(32, 32);
			this.pbIcon.TabIndex = 0;
			this.pbIcon.TabStop = false;
			this.btnYes.Location = new System.Drawing.Point(68, 88);
			this.btnYes.Name = "btnYes";
			this.btnYes.Size = new System.Drawing.Size(96, 23);
			this.btnYes.TabIndex = 1;
			this.btnYes.Text = "&Yes";
			this.btnYes.UseVisualStyleBackColor = true;
			this.btnYes.Click += new System.EventHandler(btnYes_Click);
			this.btnNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnNo.Location = new System.Drawing.Point(168, 88);
			this.btnNo.Name = "btnNo";
			this.btnNo.Size = new System.Drawing.Size(96, 23);
			this.btnNo.TabIndex = 2;
			this.btnNo.Text = "&No";
			this.btnNo.UseVisualStyleBackColor = true;
			this.btnNo.Click += new System.EventHandler(btnNo_Click);
			this.btnYesTA.Location = new System.Drawing.Point(268, 88);
			this.btnYesTA.Name = "btnYesTA";
			this.btnYesTA.Size = new System.Drawing.Size(112, 23);
			this.btnYesTA.TabIndex = 3;
			this.btnYesTA.Text = "Y&es to all";
			this.btnYesTA.UseVisualStyleBackColor = true;
			this.btnYesTA.Click += new System.EventHandler(btnYesTA_Click);
			this.btnNoTA.Location = new System.Drawing.Point(384, 88);
			this.btnNoTA.Name = "btnNoTA";
			this.btnNoTA.Size = new System.Drawing.Size(112, 23);
			this.btnNoTA.TabIndex = 4;
			this.btnNoTA.Text = "No &to all";
			this.btnNoTA.UseVisualStyleBackColor = true;
			this.btnNoTA.Click += new System.EventHandler(btnNoTA_Click);
			this.lblMessage.Location = new System.Drawing.Point(60, 9);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(436, 71);
			this.lblMessage.TabIndex = 5;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = this.btnNo;
			base.ClientSize = new System.Drawing.Size(502, 119);
			base.Controls.Add(this.lblMessage);
			base.Controls.Add(this.btnNoTA);
			base.Controls.Add(this.btnYesTA);
			base.Controls.Add(this.btnNo);
			base.Controls.Add(this.btnYes);
			base.Controls.Add(this.pbIcon);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ToAllTypeMessageBox";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			((System.ComponentModel.ISupportInitialize)this.pbIcon).EndInit();
			base.ResumeLayout(false);
		}
	}
}
