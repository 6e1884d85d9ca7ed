/*
 * A Windows Forms panel that edits the four SVN connection settings: server URL, recursive flag,
 * user name and password. The host calls InitControlsOnNew for a new connection, or
 * InitControlsOnUpdate with the stored parameters. It then calls ValidatePropsOnOk, and
 * GetDataFromControls to read the values back as ConnectionParam entries keyed by
 * ConnectionParamKeys. The recursive flag travels as text: it is written by bool.ToString and read
 * by comparing with bool.TrueString, so both sides agree on "True".
 */
using System.Collections.Generic;
using RentaZo.CP.Connectors.Interfaces;
using RentaZo.CP.Connectors.Interfaces.Gui;

namespace RentaZo.CP.Connectors.SVN.Gui
{
    public class ConnectionPropertiesControl : System.Windows.Forms.UserControl, IConnectionPropertiesControl
    {
        #region IConnectionPropertiesControl Members

        private ConnectorDirector connDir;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox chkRecursive;
        private System.Windows.Forms.TextBox txtServerURL;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtPass;
        private System.Windows.Forms.Label label4;

        public ConnectionPropertiesControl()
        {
            InitializeComponent();
        }

        public ConnectionPropertiesControl(ConnectorDirector connDir)
            : this()
        {
            this.connDir = connDir;
        }

        /// <summary>
        /// New connections default to recursive listing, and the text boxes stay empty as
        /// InitializeComponent built them.
        /// </summary>
        public void InitControlsOnNew()
        {
            chkRecursive.Checked = true;
        }

        public void InitControlsOnUpdate(ConnectionParam[] connectionParams)
        {
            // Keys not handled below are ignored. A key that is absent from the array leaves its
            // control unchanged, so an incomplete parameter set keeps the designer defaults, such
            // as an unchecked Recursive box.
            foreach (ConnectionParam param in connectionParams)
            {
                switch (param.Key)
                {
                    case ConnectionParamKeys.ServerUrl:
                        txtServerURL.Text = param.Value; break;
                    case ConnectionParamKeys.Recursive:
                        // The match is exact and case-sensitive: only "True" checks the box, while
                        // "true", "False" or any other text clears it.
                        chkRecursive.Checked = (bool.TrueString == param.Value); break;
                    case ConnectionParamKeys.UserName:
                        txtUser.Text = param.Value; break;
                    case ConnectionParamKeys.Password:
                        txtPass.Text = param.Value; break;
                }
            }
        }

        /// <summary>
        /// Returns all four keys even when their text is empty, so SVNDirector's parameter lookups,
        /// which throw on a missing key, find each one; the flag is stored as "True" or "False".
        /// </summary>
        public ConnectionParam[] GetDataFromControls()
        {
            return new ConnectionParam[]
                                             {
                                                 new ConnectionParam(ConnectionParamKeys.ServerUrl, txtServerURL.Text),
                                                 new ConnectionParam(ConnectionParamKeys.Recursive, chkRecursive.Checked.ToString()),
                                                 new ConnectionParam(ConnectionParamKeys.UserName, txtUser.Text),
                                                 new ConnectionParam(ConnectionParamKeys.Password, txtPass.Text)
                                             };
        }

        public bool ValidatePropsOnOk(out string[] errorMessages)
        {
            List<string> errors = new List<string>();
            // Only the server URL is required. An empty user name or password passes, and a URL
            // made only of spaces is not caught.
            if (txtServerURL.Text == "")
            {
                errors.Add("Server URL is a required parameter.");
            }

            errorMessages = errors.ToArray();
            // The input is valid exactly when no error message was collected.
            return (errorMessages.Length == 0);
        }

        
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            
            base.Dispose( disposing );
            
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkRecursive = new System.Windows.Forms.CheckBox();
            this.txtServerURL = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtPass = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // chkRecursive
            // 
            this.chkRecursive.AutoSize = true;
            this.chkRecursive.Location = new System.Drawing.Point(2, 42);
            this.chkRecursive.Name = "chkRecursive";
            this.chkRecursive.Size = new System.Drawing.Size(117, 17);
            this.chkRecursive.TabIndex = 1;
            this.chkRecursive.Text = "Get files recursively";
            this.chkRecursive.UseVisualStyleBackColor = true;
            // 
            // txtServerURL
            // 
            this.txtServerURL.Location = new System.Drawing.Point(2, 16);
            this.txtServerURL.Name = "txtServerURL";
            this.txtServerURL.Size = new System.Drawing.Size(280, 20);
            this.txtServerURL.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Server URL";
            // 
            // txtUser
            // 
            this.txtUser.Location = new System.Drawing.Point(2, 78);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(280, 20);
            this.txtUser.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(0, 62);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "User name";
            // 
            // txtPass
            // 
            this.txtPass.Location = new System.Drawing.Point(2, 117);
            this.txtPass.Name = "txtPass";
            this.txtPass.PasswordChar = '*';
            this.txtPass.Size = new System.Drawing.Size(280, 20);
            this.txtPass.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(0, 101);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Password";
            // 
            // ConnectionPropertiesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtPass);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtServerURL);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.chkRecursive);
            this.Controls.Add(this.label2);
            this.Name = "ConnectionPropertiesControl";
            this.Size = new System.Drawing.Size(520, 185);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
