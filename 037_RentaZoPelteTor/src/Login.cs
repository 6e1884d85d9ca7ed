/*
 * Collects a login and password in a WinForms dialog, prefilled from the shared PelteTorHelper
 * settings when the form is built. OK builds a translation provider from the typed credentials
 * joined by a tab. Anonymous builds one from an empty credential. Both paths hand the login text
 * and password to the owning PelteTorOptionsForm before closing, while Cancel or Escape only
 * closes. Nothing in this form writes the settings file.
 */
using System;
using Bridarix.Utils;
using System.Windows.Forms;
using System.Diagnostics;

namespace RentaZo.PelteTor
{
    public class Login : System.Windows.Forms.Form
    {
        #region vars
        /// <summary>
        /// Copies of the text boxes taken when OK is pressed; they feed both the provider
        /// credential and the options form.
        /// </summary>
        string Loginstr;
        string Passwordstr;
        /// <summary>
        /// Starts as the shared helper's provider; OK and Anonymous replace only this field,
        /// leaving PelteTorHelper's cached provider as it was.
        /// </summary>
        PelteTorTranslationProvider provider;
        PelteTorOptionsForm mainForm;

        #endregion

        #region controls
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox wndUsername;
        private System.Windows.Forms.TextBox wndPassword;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnAnonym;
        #endregion

        //constructor
        public Login(PelteTorOptionsForm lf)
        {
     
            InitializeComponent();

            this.mainForm= lf;

            PelteTorSettings set = PelteTorHelper.Instance.Settings;

            provider = PelteTorHelper.Instance.Provider;

            // Shows the saved credentials, so pressing OK unchanged builds a provider from the
            // same login and password.
            this.wndUsername.Text = set.Login;
            this.wndPassword.Text = set.Password;
        }

        private PelteTorSettings fillSettingsFromControls()
        {
            PelteTorSettings set = new PelteTorSettings();
            set.Login = wndUsername.Text;
            set.Password = wndPassword.Text;

            return set;
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
             // Passing a web address to Process.Start hands it to the shell, which opens it in the
             // default browser.
             System.Diagnostics.Process.Start("http://www.peltetor.eu");    
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        private void btnOk_Click(object sender, EventArgs e)
        {
            Cursor currCursor = this.Cursor;
            // The wait cursor covers provider construction; the previous cursor is put back just
            // before the form closes.
            this.Cursor = Cursors.WaitCursor;
            PelteTorSettings set = fillSettingsFromControls();

            // The provider credential is the login and password joined by a tab.
            // PelteTorHelper.Provider builds the same form from the settings.
            Loginstr = wndUsername.Text;
            Passwordstr = wndPassword.Text;

            //vytvor noveho providera
            PelteTorTranslationProvider NewProvider = new PelteTorTranslationProvider(Loginstr + '\t' + Passwordstr);
            
            Log.WriteInfo("LOGIN - zapisujewm noveho providera!");

            
            provider = NewProvider;

            //updatuj tlacitka
            mainForm.loginText = Loginstr;
            // The options form receives the same plain strings through its loginText and
            // strPassword members.
            mainForm.strPassword = Passwordstr;
            this.Cursor = currCursor;

            Close();
        }

        private void btnAnonym_Click(object sender, EventArgs e)
        {
            Cursor currCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            PelteTorSettings set = new PelteTorSettings();
            set.Login = "Anonymous";
            set.Password = "Anonymous";

            // The anonymous provider gets an empty credential; the "Anonymous" text goes only to
            // the options form's fields.
            PelteTorTranslationProvider NewProvider = new PelteTorTranslationProvider("");
              
            Log.WriteInfo("LOGIN - anonymious!");


            provider = NewProvider;

            //updatuj tlacitka
            mainForm.loginText = "Anonymous";
            mainForm.strPassword = "Anonymous";
            this.Cursor = currCursor;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and texts come from the form's resources; AcceptButton maps Enter to OK,
        /// CancelButton maps Escape to Cancel, the password box masks input with the system
        /// character and TopMost keeps the dialog above other windows.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Login));
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.wndUsername = new System.Windows.Forms.TextBox();
            this.wndPassword = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnAnonym = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.OutlineButton;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // wndUsername
            // 
            resources.ApplyResources(this.wndUsername, "wndUsername");
            this.wndUsername.Name = "wndUsername";
            // 
            // wndPassword
            // 
            resources.ApplyResources(this.wndPassword, "wndPassword");
            this.wndPassword.Name = "wndPassword";
            this.wndPassword.UseSystemPasswordChar = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnAnonym
            // 
            resources.ApplyResources(this.btnAnonym, "btnAnonym");
            this.btnAnonym.Name = "btnAnonym";
            this.btnAnonym.UseVisualStyleBackColor = true;
            this.btnAnonym.Click += new System.EventHandler(this.btnAnonym_Click);
            // 
            // Login
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnAnonym);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.wndUsername);
            this.Controls.Add(this.wndPassword);
            this.Controls.Add(this.label2);
            this.Name = "Login";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
