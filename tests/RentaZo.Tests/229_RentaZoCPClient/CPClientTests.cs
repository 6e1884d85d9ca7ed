using System;
using System.Diagnostics;
using System.ServiceModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using RentaZo.Common.Dependencies;
using RentaZo.CP.Client;
using RentaZo.CP.Client.Controls;
using RentaZo.CP.Client.Controls.ConnectionProperties;
using RentaZo.CP.Connectors.Interfaces.Gui;
using RentaZo.CP.Common.MgtInterface;
using Xunit;

namespace RentaZo.Tests
{
    public class CPClientTests
    {
        /// <summary>
        /// The client starts in a domain of its own with its own configuration, pointed at a free
        /// port of this machine, whose endpoint the service stand-in listens on, through its Main as
        /// its README command starts it; its main screen lists the connection the service holds, with
        /// the name of the installed connector it uses, and its links panel's "New connection" adds a
        /// connection through the connection dialog, its "Properties" saves a change to it.
        /// </summary>
        [Fact]
        public void ClientListsAddsAndSavesTheConnectionsTheServiceHolds()
        {
            inClient(listInClient);
        }

        /// <summary>
        /// The Name/Description filter typed while the second of two connections is selected: the list shows the one
        /// connection that matches, and no error box comes up.
        /// </summary>
        [Fact]
        public void FilterNarrowsTwoConnectionsToOne()
        {
            inClient(filterInClient);
        }

        /// <summary>
        /// The content rules tab of a new connection takes its masks one a line: Enter in the include box starts a new
        /// line (not the dialog's OK), and the connection is saved with both masks.
        /// </summary>
        [Fact]
        public void ContentRulesTakeOneMaskALine()
        {
            inClient(contentRulesInClient);
        }

        private static void inClient(CrossAppDomainDelegate run)
        {
            var setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = "false";
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            XDocument config = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RentaZo.CP.Client.exe.config"));
            XElement endpoint = config.Descendants("endpoint").Single();
            endpoint.SetAttributeValue("address", new UriBuilder((string)endpoint.Attribute("address")) { Port = port }.Uri.ToString());
            setup.ConfigurationFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");
            config.Save(setup.ConfigurationFile);
            var domain = AppDomain.CreateDomain("cpclient", null, setup);
            try
            {
                domain.DoCallBack(run);
            }
            finally
            {
                // The domain stays loaded: Mono's unload waits for ever on a domain whose modal dialogs have run.
                File.Delete(setup.ConfigurationFile);
            }
        }

        private static void listInClient()
        {
            inService(onMainScreen);
        }

        private static void filterInClient()
        {
            inService(filter);
        }

        private static void contentRulesInClient()
        {
            inService(contentRules);
        }

        private static void inService(Action<MainForm, IMgtService> onScreen)
        {
            // xunit's exceptions do not cross application domains: the failure comes back as its text.
            try
            {
                list(onScreen);
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
        }

        private static void list(Action<MainForm, IMgtService> onScreen)
        {
            // The service stand-in as the README starts it, on the address of the client's configuration.
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            using (var service = Process.Start(new ProcessStartInfo("mono", "CPService.exe \"" + AppDomain.CurrentDomain.SetupInformation.ConfigurationFile + "\"") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true }))
            {
                try
                {
                    service.StandardOutput.ReadLine();
                    // The test's own channel to the configured address (the way the client makes its own).
                    string address = (string)XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Descendants("endpoint").Single().Attribute("address");
                    var channel = new ChannelFactory<IMgtService>(new BasicHttpBinding(), address).CreateChannel();
                    Assert.Equal(new[] { "RentaZo.CP.Connectors.Git", "RentaZo.CP.Connectors.SVN" }, channel.ListActivatedConnectorIds().OrderBy(id => id));
                    channel.CreateConnection(new ConnectionInfo { Name = "Docs", ConnectorId = "RentaZo.CP.Connectors.SVN", UpdateMethod = UpdateMethod.Poll, ConnectionParams = new ConnectionParam[0] });

                    // The client's Main, as its README command starts it; its main screen is gone through once it is open,
                    // then closed, which ends Main.
                    Exception failed = null;
                    EventHandler opened = null;
                    opened = (s, e) =>
                    {
                        MainForm main = System.Windows.Forms.Application.OpenForms.OfType<MainForm>().FirstOrDefault();
                        if (main == null || !main.Visible)
                            return;
                        System.Windows.Forms.Application.Idle -= opened;
                        try
                        {
                            onScreen(main, channel);
                        }
                        catch (Exception ex)
                        {
                            failed = ex;
                        }
                        main.Close();
                    };
                    System.Windows.Forms.Application.Idle += opened;
                    AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(folder, "RentaZo.CP.Client.exe"));
                    if (failed != null)
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failed).Throw();
                }
                finally
                {
                    service.Kill();
                }
            }
        }

        private static void onMainScreen(MainForm form, IMgtService channel)
        {
            DataGridView grid = find<DataGridView>(form);
            waitForRows(grid, 1);
            Assert.Equal(new object[] { "Docs", "SVN connector", "Poll" }, grid.Rows[0].Cells.Cast<DataGridViewCell>().Take(3).Select(c => c.Value));

            // New connection: the dialog's Git connector, its name and repository, OK.
            inDialog(dialog =>
            {
                nameBox(dialog).Text = "Git docs";
                ComboBox connector = all<ComboBox>(dialog).First(c => c.Items.Cast<object>().Any(i => i.ToString() == "Git connector"));
                connector.SelectedIndex = connector.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf("Git connector");
                all<Control>(dialog).OfType<IConnectionPropertiesControl>().Single().InitControlsOnUpdate(new[] { new RentaZo.CP.Connectors.Interfaces.ConnectionParam("RepositoryUrl", "/srv/docs.git") });
            });
            click(form, "NewConnection");
            waitForRows(grid, 2);
            ConnectionInfo added = onPool(() => channel.ListConnections()).Single(c => c.Name == "Git docs");
            Assert.Equal("RentaZo.CP.Connectors.Git", added.ConnectorId);
            Assert.Equal("/srv/docs.git", added.ConnectionParams.Single(p => p.Key == "RepositoryUrl").Value);

            // Properties of the selected row: a new name saved.
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "Git docs");
            grid.CurrentCell = row.Cells[0];
            row.Selected = true;
            inDialog(dialog => nameBox(dialog).Text = "Git docs, saved");
            click(form, "Properties");
            for (int i = 0; i < 200 && !grid.Rows.Cast<DataGridViewRow>().Any(r => (string)r.Cells[0].Value == "Git docs, saved"); i++)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            ConnectionInfo saved = onPool(() => channel.GetConnection(added.ConnectionGuid));
            Assert.Equal("Git docs, saved", saved.Name);
            Assert.Equal("/srv/docs.git", saved.ConnectionParams.Single(p => p.Key == "RepositoryUrl").Value);

            // Properties cancelled after its repository was changed and its tab left: the connection keeps its repository.
            System.Windows.Forms.Application.DoEvents();
            row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "Git docs, saved");
            grid.CurrentCell = row.Cells[0];
            row.Selected = true;
            inDialog(dialog =>
            {
                all<Control>(dialog).OfType<IConnectionPropertiesControl>().Single().InitControlsOnUpdate(new[] { new RentaZo.CP.Connectors.Interfaces.ConnectionParam("RepositoryUrl", "/srv/other.git") });
                TabControl tabs = find<TabControl>(dialog);
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Name == "tabContentRules");
            }, "bCancel");
            click(form, "Properties");
            // The list may have been refilled from the service meanwhile: its row is read again.
            System.Windows.Forms.Application.DoEvents();
            row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "Git docs, saved");
            Assert.Equal("/srv/docs.git", ((ConnectionInfoGui)row.DataBoundItem).ConnectionInfo.ConnectionParams.Single(p => p.Key == "RepositoryUrl").Value);
        }

        private static void filter(MainForm form, IMgtService channel)
        {
            onPool(() => channel.CreateConnection(new ConnectionInfo { Name = "Manuals", Description = "Printed", ConnectorId = "RentaZo.CP.Connectors.SVN", UpdateMethod = UpdateMethod.Poll, ConnectionParams = new ConnectionParam[0] }));
            DataGridView grid = find<DataGridView>(form);
            ConnectionsControl connections = find<ConnectionsControl>(form);
            all<Button>(connections).Single(b => b.Name == "bRefresh").PerformClick();
            waitForRows(grid, 2);
            var boxes = new System.Collections.Generic.List<string>();
            EventHandler idle = (s, e) =>
            {
                Form box = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible);
                if (box != null)
                {
                    boxes.Add(box.Text);
                    box.Close();
                }
            };
            System.Windows.Forms.Application.Idle += idle;
            try
            {
                DataGridViewRow second = grid.Rows[1];
                grid.CurrentCell = second.Cells[0];
                second.Selected = true;
                string name = (string)grid.Rows[0].Cells[0].Value;
                TextBox filterBox = all<TextBox>(connections).Single(t => t.Name == "tbFilter");
                foreach (char c in name)
                {
                    filterBox.Text += c;
                    System.Windows.Forms.Application.DoEvents();
                }
                Assert.Empty(boxes);
                Assert.Equal(new[] { name }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));
                // A filter that matches none leaves the list empty.
                filterBox.Text += "#";
                System.Windows.Forms.Application.DoEvents();
                Assert.Empty(boxes);
                Assert.Equal(0, grid.Rows.Count);
            }
            finally
            {
                System.Windows.Forms.Application.Idle -= idle;
            }
        }

        private static void contentRules(MainForm form, IMgtService channel)
        {
            DataGridView grid = find<DataGridView>(form);
            waitForRows(grid, 1);
            bool openAfterEnter = false;
            inDialog(dialog =>
            {
                nameBox(dialog).Text = "Rules";
                ComboBox connector = all<ComboBox>(dialog).First(c => c.Items.Cast<object>().Any(i => i.ToString() == "Git connector"));
                connector.SelectedIndex = connector.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf("Git connector");
                all<Control>(dialog).OfType<IConnectionPropertiesControl>().Single().InitControlsOnUpdate(new[] { new RentaZo.CP.Connectors.Interfaces.ConnectionParam("RepositoryUrl", "/srv/rules.git") });
                TabControl tabs = find<TabControl>(dialog);
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Name == "tabContentRules");
                TextBox include = all<TextBox>(find<ContentRulesControl>(dialog)).First();
                include.Text = "";
                type(include, "*.xml\r*.txt");
                openAfterEnter = dialog.DialogResult == DialogResult.None;
            });
            click(form, "NewConnection");
            waitForRows(grid, 2);
            Assert.True(openAfterEnter);
            ConnectionInfo added = onPool(() => channel.ListConnections()).Single(c => c.Name == "Rules");
            Assert.Equal(new[] { "*.xml", "*.txt" }, added.ContentRules.IncludeMasks);
        }

        /// <summary>
        /// Types into a box as the message loop hands it the keys (X's focus does not follow a test's window, so
        /// SendKeys reaches none): each key is first offered to the form as a dialog key (Enter: its OK), then to the box.
        /// </summary>
        private static void type(TextBox box, string text)
        {
            void send(int message, int key)
            {
                Message m = Message.Create(box.Handle, message, (IntPtr)key, IntPtr.Zero);
                if (!box.PreProcessMessage(ref m))
                    typeof(TextBox).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(box, new object[] { m });
            }
            const int keyDown = 0x100, keyUp = 0x101, character = 0x102;
            foreach (char c in text)
            {
                if (c == '\r')
                    send(keyDown, (int)Keys.Enter);
                send(character, c);
                if (c == '\r')
                    send(keyUp, (int)Keys.Enter);
            }
        }

        /// <summary>
        /// Clicks a command's link in the links panel, which shows it within its height.
        /// </summary>
        private static void click(Control form, string command)
        {
            LinkLabel link = all<LinkLabel>(form).Single(l => l.Name == command);
            Assert.True(link.Visible && link.Height > 0 && link.Bottom <= link.Parent.ClientSize.Height, command + " is outside its panel");
            typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }

        /// <summary>
        /// The test's own calls once the screens run: off their UI thread, as Mono's HTTP client continues on
        /// the caller's synchronization context (the client's calls leave it out themselves).
        /// </summary>
        private static T onPool<T>(Func<T> call)
        {
            return System.Threading.Tasks.Task.Run(call).Result;
        }

        private static void waitForRows(DataGridView grid, int rows)
        {
            for (int i = 0; i < 200 && grid.Rows.Count < rows; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            Assert.Equal(rows, grid.Rows.Count);
        }

        /// <summary>
        /// Once the connection dialog is open (the command shows it modally), fills it and presses its OK (or another button).
        /// </summary>
        private static void inDialog(Action<ConnectionPropertiesForm> fill, string button = "bOk")
        {
            EventHandler idle = null;
            idle = (s, e) =>
            {
                ConnectionPropertiesForm dialog = System.Windows.Forms.Application.OpenForms.OfType<ConnectionPropertiesForm>().FirstOrDefault();
                if (dialog == null || !dialog.Visible)
                    return;
                System.Windows.Forms.Application.Idle -= idle;
                fill(dialog);
                all<Button>(dialog).Single(b => b.Name == button).PerformClick();
            };
            System.Windows.Forms.Application.Idle += idle;
        }

        /// <summary>
        /// The general tab's name box: the first of its fields (the connector's panel comes before them).
        /// </summary>
        private static TextBox nameBox(ConnectionPropertiesForm dialog)
        {
            return find<TextBox>(find<GeneralConnectionPropertiesControl>(dialog).Controls.OfType<TableLayoutPanel>().Single());
        }

        private static System.Collections.Generic.IEnumerable<T> all<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T)
                    yield return (T)c;
                foreach (T inner in all<T>(c))
                    yield return inner;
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
