using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace RentaZo.ETranslationMT
{
    /// <summary>
    /// Told when the service's page answered the login with a page the driver does not know: the login error text and a
    /// link to the service's page, where the user can try to log in.
    /// </summary>
    internal class GeneralLoginErrorForm : Form
    {
        public GeneralLoginErrorForm()
        {
            var helper = ETranslationMTLocalizationHelper.Instance;
            Text = helper.GetResourceString("InvalidAuthKey.Caption");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(380, 120);
            var message = new Label { Text = helper.GetResourceString("LoginError"), Left = 12, Top = 12, Width = 356, Height = 36 };
            var link = new LinkLabel { Text = helper.GetResourceString("ErrorLinkLbl"), Left = 12, Top = 52, Width = 356 };
            link.LinkClicked += (s, e) => Process.Start(ETranslationWebDriver.DefaultServiceUrl);
            var ok = new Button { Text = helper.GetResourceString("OKButtonText"), DialogResult = DialogResult.OK, Left = 293, Top = 85 };
            Controls.AddRange(new Control[] { message, link, ok });
            AcceptButton = ok;
        }
    }
}
