using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.CP.Connectors.Interfaces;
using RentaZo.CP.Connectors.Interfaces.Gui;

namespace RentaZo.CP.Connectors.Git.Gui
{
    /// <summary>
    /// Settings panel of the Git connector: one box a connection setting, read back by the
    /// director under the keys of ConnectionParamKeys. Written from the director's interface
    /// (IConnectionPropertiesControl) and the keys; no part holds it.
    /// </summary>
    public class ConnectionPropertiesControl : UserControl, IConnectionPropertiesControl
    {
        private readonly TextBox txtUrl = new TextBox(), txtBranch = new TextBox(), txtWorkingDirectory = new TextBox(), txtUser = new TextBox(), txtPass = new TextBox { UseSystemPasswordChar = true };
        private readonly ComboBox cbAuthentication = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckBox chkRecursive = new CheckBox { Text = "Recursive", AutoSize = true };

        public ConnectionPropertiesControl()
        {
            cbAuthentication.Items.AddRange(Enum.GetNames(typeof(AuthenticationType)));
            cbAuthentication.SelectedIndex = 0;
            int y = 8;
            foreach (var row in new KeyValuePair<string, Control>[]
            {
                new KeyValuePair<string, Control>("Repository URL:", txtUrl), new KeyValuePair<string, Control>("Branch:", txtBranch),
                new KeyValuePair<string, Control>("Working folder:", txtWorkingDirectory), new KeyValuePair<string, Control>("Authentication:", cbAuthentication),
                new KeyValuePair<string, Control>("User name:", txtUser), new KeyValuePair<string, Control>("Password:", txtPass),
                new KeyValuePair<string, Control>(null, chkRecursive)
            })
            {
                if (row.Key != null)
                    Controls.Add(new Label { Text = row.Key, Location = new Point(8, y + 3), AutoSize = true });
                row.Value.Location = new Point(120, y);
                if (!(row.Value is CheckBox))
                    row.Value.Width = 300;
                Controls.Add(row.Value);
                y += 28;
            }
            Size = new Size(440, y);
        }

        /// <summary>
        /// New connections list all levels and read the branch the clone starts on.
        /// </summary>
        public void InitControlsOnNew()
        {
            chkRecursive.Checked = true;
        }

        /// <summary>
        /// Unknown keys are ignored.
        /// </summary>
        public void InitControlsOnUpdate(ConnectionParam[] connectionParams)
        {
            foreach (ConnectionParam param in connectionParams)
            {
                switch (param.Key)
                {
                    case ConnectionParamKeys.RepositoryUrl: txtUrl.Text = param.Value; break;
                    case ConnectionParamKeys.Branch: txtBranch.Text = param.Value; break;
                    case ConnectionParamKeys.WorkingDirectory: txtWorkingDirectory.Text = param.Value; break;
                    case ConnectionParamKeys.AuthenticationType:
                        if (cbAuthentication.Items.Contains(param.Value))
                            cbAuthentication.SelectedItem = param.Value;
                        break;
                    case ConnectionParamKeys.UserName: txtUser.Text = param.Value; break;
                    case ConnectionParamKeys.Password: txtPass.Text = param.Value; break;
                    case ConnectionParamKeys.Recursive: chkRecursive.Checked = param.Value == bool.TrueString; break;
                }
            }
        }

        /// <summary>
        /// Every key, as the director reads each one.
        /// </summary>
        public ConnectionParam[] GetDataFromControls()
        {
            return new[]
            {
                new ConnectionParam(ConnectionParamKeys.RepositoryUrl, txtUrl.Text.Trim()),
                new ConnectionParam(ConnectionParamKeys.Branch, txtBranch.Text.Trim()),
                new ConnectionParam(ConnectionParamKeys.WorkingDirectory, txtWorkingDirectory.Text.Trim()),
                new ConnectionParam(ConnectionParamKeys.AuthenticationType, (string)cbAuthentication.SelectedItem),
                new ConnectionParam(ConnectionParamKeys.UserName, txtUser.Text),
                new ConnectionParam(ConnectionParamKeys.Password, txtPass.Text),
                new ConnectionParam(ConnectionParamKeys.Recursive, chkRecursive.Checked.ToString())
            };
        }

        /// <summary>
        /// The repository URL is required.
        /// </summary>
        public bool ValidatePropsOnOk(out string[] errorMessages)
        {
            var errors = new List<string>();
            if (txtUrl.Text.Trim().Length == 0)
                errors.Add("The repository URL is missing.");
            errorMessages = errors.ToArray();
            return errors.Count == 0;
        }
    }
}
