using System;
using System.Diagnostics;
using System.ServiceModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.CP.Client;
using RentaZo.CP.Common.MgtInterface;
using Xunit;

namespace RentaZo.Tests
{
    public class CPClientTests
    {
        /// <summary>
        /// The client starts in a domain of its own with its own configuration, whose endpoint the
        /// service stand-in listens on; its main screen lists the connection the service holds, with
        /// the name of the installed connector it uses.
        /// </summary>
        [Fact]
        public void ClientListsTheConnectionsTheServiceHolds()
        {
            var setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = "false";
            setup.ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RentaZo.CP.Client.exe.config");
            var domain = AppDomain.CreateDomain("cpclient", null, setup);
            try
            {
                // The contract's assembly is loaded first, as in the client's process: Mono looks a configured
                // contract up in the loaded assemblies in turn, and the test assembly's types don't all load.
                domain.Load(typeof(IMgtService).Assembly.FullName);
                domain.DoCallBack(listInClient);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void listInClient()
        {
            // xunit's exceptions do not cross application domains: the failure comes back as its text.
            try
            {
                list();
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
        }

        private static void list()
        {
            // The service stand-in as the README starts it, on the address of the client's configuration.
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            using (var service = Process.Start(new ProcessStartInfo("mono", "CPService.exe") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true }))
            {
                try
                {
                    service.StandardOutput.ReadLine();
                    var channel = new ChannelFactory<IMgtService>("*").CreateChannel();
                    string connectorId = channel.ListActivatedConnectorIds().Single();
                    channel.CreateConnection(new ConnectionInfo { Name = "Docs", ConnectorId = connectorId, UpdateMethod = UpdateMethod.Poll, ConnectionParams = new ConnectionParam[0] });

                    // Main's start, then its main screen.
                    ExceptionHandler.Initialize();
                    HelpHelper.Init();
                    using (var form = new MainForm())
                    {
                        form.Show();
                        DataGridView grid = find<DataGridView>(form);
                        for (int i = 0; i < 200 && grid.Rows.Count == 0; i++)
                        {
                            System.Windows.Forms.Application.DoEvents();
                            System.Threading.Thread.Sleep(50);
                        }
                        Assert.Equal(1, grid.Rows.Count);
                        Assert.Equal(new object[] { "Docs", "SVN connector", "Poll" }, grid.Rows[0].Cells.Cast<DataGridViewCell>().Take(3).Select(c => c.Value));
                    }
                }
                finally
                {
                    service.Kill();
                }
            }
        }

        private static T find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T found = c as T ?? find<T>(c);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
