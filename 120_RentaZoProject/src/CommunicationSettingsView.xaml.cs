/*
 * Code-behind for a WPF view of communication settings that binds to a
 * CommunicationSettingsViewModel and is hosted inside a Windows Forms window. It disables the
 * email notification option for older servers, runs a web service callback test with a progress
 * form, and links two machine translation checkboxes.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Markup;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ServerProject;
using RentaZo.Security;

using Label = System.Windows.Controls.Label;
using TextBox = System.Windows.Controls.TextBox;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for CommunicationSettingsView.xaml
    /// </summary>
    internal partial class CommunicationSettingsView : UserControl, IComponentConnector
    {
        private ServerProjectDocument serverProjectDocument;

        public CommunicationSettingsView(ServerProjectDocument serverProjectDocument, CommunicationSettingsViewModel communicationSettings )
        {
            InitializeComponent();
            // In the designer, the constructor stops here, before localization, data binding and
            // any server queries.
            if (WPFDesignHelper.IsDesigning())
                return;
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            this.DataContext = communicationSettings;
            this.serverProjectDocument = serverProjectDocument;
            // The email notification checkbox stays enabled only when the server at the project's
            // URL meets the minimum version for switchable notifications.
            if (!ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.SwitchableEmailNotifications, serverProjectDocument.ServerProjectDetailedInfo.ServerUrl))
            {
                cbSendEmailNotifications.IsEnabled = false;
            }
        }

        private void btnWSCallbackTest_Click(object sender, RoutedEventArgs e)
        {
            // The host Windows Forms form is found through the WPF presentation source's window
            // handle and its ElementHost, so the progress form can be parented to it.
            System.Windows.Interop.HwndSource source = (System.Windows.Interop.HwndSource)System.Windows.PresentationSource.FromDependencyObject(this.btnWSCallbackTest);
            ElementHost host = (ElementHost)System.Windows.Forms.Control.FromChildHandle(source.Handle);
            var formToParentTo = (System.Windows.Forms.Form)host.TopLevelControl;

            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(
                new WebServiceCallbackTestClientJob(serverProjectDocument.ServerURLForServerProject, serverProjectDocument.ServerProjectInfo.Guid),
                formToParentTo);
        }

        private void CheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // The local copy option can be changed only while machine translation plugins are not
            // disabled.
            if (cbDisableMachineTranslationPlugins.IsChecked.GetValueOrDefault())
            {
                cbDisableLocalCopyMT.IsEnabled = false;
            }
            else
            {
                cbDisableLocalCopyMT.IsEnabled = true;
            }
        }
    }
}
