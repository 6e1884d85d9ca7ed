using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace RentaZo.Tests
{
    public class TexTraPasswordTests
    {
        // The API settings' password button (FormAPISettings.ButtonPassword_Click): the password form in set mode, a password
        // typed and set. The properties dialog goes back to the stored settings as it closes (FormProperty_FormClosing); the
        // stored settings keep the new password.
        [Fact]
        public void SetPassword_IsStored() => ProgramStart.InNewProgram(() =>
        {
            var options = System.Activator.CreateInstance(MTPluginRun.PluginType("RentaZo.TexTraMT", "RentaZo.TexTraMT.TexTraOptions"), new RentaZo.MTInterfaces.PluginSettings(
                "<TexTraGeneralSettings><API_conection_number>1</API_conection_number></TexTraGeneralSettings>", "<TexTraSecureSettings><API_USER>user</API_USER></TexTraSecureSettings>"));
            var asm = options.GetType().Assembly;
            var settings = System.Activator.CreateInstance(asm.GetType("RentaZo.TexTraMT.CommonInfo+Settings", true), options);
            var hidden = BindingFlags.Instance | BindingFlags.NonPublic;
            using (var form = (Form)System.Activator.CreateInstance(asm.GetType("RentaZo.TexTraMT.FormAPISettings_Password", true), hidden, null, new object[] { false, settings }, null))
            {
                ((TextBox)form.GetType().GetField("TextBoxPassword", hidden).GetValue(form)).Text = "pass";
                form.GetType().GetMethod("Button_set_Click", hidden).Invoke(form, new object[] { null, EventArgs.Empty });
            }
            settings.GetType().GetMethod("Reload").Invoke(settings, null);
            Assert.False(string.IsNullOrEmpty((string)settings.GetType().GetProperty("API_form_password").GetValue(settings)));
        });
    }
}
