using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class ScreenTextsTests
    {
        // A text that is a string table's key ("Commands.RegisterLocal", "DocConverters.PO filter"): the table lacks it.
        private static readonly Regex key = new Regex(@"^[A-Z][A-Za-z0-9]*(\.[A-Za-z0-9_]+)+( [A-Za-z0-9]+)*$");

        private static void Texts(Control control, List<string> texts)
        {
            texts.Add(control.Text);
            if (control.ContextMenuStrip != null)
                texts.AddRange(control.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
            foreach (Control child in control.Controls)
                Texts(child, texts);
        }

        private static void Texts(TreeNodeCollection nodes, List<string> texts)
        {
            foreach (TreeNode node in nodes)
            {
                texts.Add(node.Text);
                Texts(node.Nodes, texts);
            }
        }

        // The main window's ribbon (every page, with the resource pages), the Options pages up to Locations (Default resources,
        // keyboard shortcuts' list), the resource console's lists, the filters the filter settings list offers, the job log's
        // common lines and Customize ribbon's trees (both ribbons' tabs, groups and commands, the quick access toolbar), as
        // the program shows them: no text is a key, no tab, group or command of Customize ribbon is nameless.
        [Fact]
        public void Screens_ShowNoKeys() => ProgramStart.InProgramFolder(() =>
        {
            var texts = new List<string>();
            using (var mainWindow = ProgramStart.Program())
            {
                // Customize ribbon first, as its command opens it from the new window.
                var customizing = new List<string>();
                EventHandler idle = (s, e) =>
                {
                    foreach (var form in System.Windows.Forms.Application.OpenForms.OfType<RentaZo.Project.RibbonLayout.RibbonCustomizationForm>().Where(f => f.Visible).ToList())
                    {
                        Texts(((TreeView)form.Controls.Find("tvLeftTree", true).Single()).Nodes, customizing);
                        Texts(((TreeView)form.Controls.Find("tvRightTree", true).Single()).Nodes, customizing);
                        form.Close();
                    }
                };
                System.Windows.Forms.Application.Idle += idle;
                try { Assert.True(CommandManager.Instance.GetCommand(AppCommands.CustomizeRibbon).Execute()); }
                finally { System.Windows.Forms.Application.Idle -= idle; }
                Assert.NotEmpty(customizing);
                Assert.DoesNotContain(customizing, string.IsNullOrWhiteSpace);
                texts.AddRange(customizing);

                var ribbon = (RibbonControl)typeof(MainWindow).GetField("ribbonControl1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mainWindow);
                foreach (RibbonPage page in ribbon.TotalPageCategory.Pages)
                {
                    texts.Add(page.Text);
                    foreach (RibbonPageGroup group in page.Groups)
                    {
                        texts.Add(group.Text);
                        texts.AddRange(group.ItemLinks.Cast<DevExpress.XtraBars.BarItemLink>().Select(l => l.Item.Caption));
                    }
                }

                Type options = typeof(RentaZo.Project.GlobalSettingsForm);
                using (var form = (Form)System.Activator.CreateInstance(options, true))
                {
                    options.GetMethod("ConstructForm", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { form, "", "", "", null });
                    form.Show();
                    var pages = (ListBox)typeof(RentaZo.Controls.Settings.SettingsForm).GetField("listBoxSettings", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    // Leaving Locations asks about folders without a drive letter: the walk ends there.
                    for (int i = 0; i < pages.Items.Count; i++)
                    {
                        pages.SelectedIndex = i;
                        if (((RentaZo.Common.Interfaces.ConfigPageInfo)pages.Items[i]).ConfigPageName == RentaZo.Project.GlobalSettingsForm.Locations)
                            break;
                    }
                    Texts(form, texts);
                }

                Type console = typeof(RentaZo.Project.ResourceCenterForm);
                // Left open: disposing its TM list stops in HeavyResourceControl.Dispose.
                var consoleForm = (Form)System.Activator.CreateInstance(console, true);
                {
                    var form = consoleForm;
                    console.GetMethod("ConstructForm", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null,
                        new object[] { form, RentaZo.Controls.ServerSelector.ReservedLoginRegistry.Instance, "TM" });
                    form.Show();
                    var categories = (ListBox)form.Controls.Find("lbCategories", true).Single();
                    // The nine light-resource lists, after the TM, termbase, LiveDocs and Muse lists.
                    for (int i = 4; i < categories.Items.Count; i++)
                        categories.SelectedIndex = i;
                    Texts(form, texts);
                    form.Hide();
                }

                ImportJob.Start();
                texts.AddRange(DocumentConverterFactoryProvider.Instance.GetAllConverters().Select(c => new LocalizedConverter(c).LocalizedName));
                // The job log's lines for every common progress text.
                texts.AddRange(Enum.GetValues(typeof(RentaZo.Common.Job.CommonProgressTexts)).Cast<RentaZo.Common.Job.CommonProgressTexts>()
                    .Select(RentaZo.Common.Job.CommonProgressTextProvider.GetText));
            }
            Assert.Empty(texts.Where(t => t != null && key.IsMatch(t)).Distinct());
        });

        // The string tables as the program reads them: no text is its key, its key's words ending in what the text is
        // ("Progress title", "Msg box caption", "Arabic script name") or beginning with it ("Stat label r 1 confirmed", "Text no
        // project") or a word of its key torn apart ("XT ranslated"), save those that rightly name what they show; a new
        // termbase and every resource type's property form (new, imported, cloned; its labels) have their own names, and Open
        // or manage is not Open project.
        [Fact]
        public void Texts_AreNotTheirKeys() => ProgramStart.InProgramFolder(() =>
        {
            var kinds = new[] { "title", "caption", "message", "question", "text", "label", "tooltip", "header", "info", "line", "description", "feedback", "summary", "msg", "name" };
            var leads = new[] { "stat", "label", "lbl", "text", "txt", "msg", "caption", "title", "tooltip", "btn" };
            var named = new[] { "Plain text", "Source text", "Selected source text", "Selected target text", "Mark selected text", "Tooltips for marked text",
                "User name", "Empty user name", "File name", "File name:", "Document name", "Template name", "Job name", "Export file name",
                "Filter by document name", "Invalid name", "Empty name", "Reserved name", "Non unique name", "Invalid project name",
                "Invalid characters in name", "Text rect id invalid" };
            var texts = RentaZoResourceManager.Instance;
            var bad = new List<string>();
            foreach (string table in new[] { "mainResManager", "resFxResManager", "trickyResManager" })
            {
                var strings = (System.Resources.ResourceManager)typeof(RentaZoResourceManager).GetField(table, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(texts);
                foreach (System.Collections.DictionaryEntry entry in strings.GetResourceSet(System.Globalization.CultureInfo.InvariantCulture, true, true))
                {
                    string k = (string)entry.Key, v = ((string)entry.Value).Trim();
                    string last = k.Substring(k.LastIndexOf('.') + 1);
                    string[] words = Regex.Replace(Regex.Replace(Regex.Replace(last, "([A-Z]+)([A-Z][a-z])", "$1 $2"), "([a-z0-9])([A-Z])", "$1 $2"), "([A-Za-z])([0-9])", "$1 $2").ToLower()
                        .Split(new[] { ' ', '_', '-' }, StringSplitOptions.RemoveEmptyEntries);
                    string[] said = v.TrimEnd('.', ':').ToLower().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    string[] parts = v.Split(' ');
                    bool torn = parts.Zip(parts.Skip(1), (a, b) => a.Length > 1 && a.All(char.IsUpper) && b.Length > 0 && char.IsLower(b[0]) && k.Contains(a + b)).Any(t => t);
                    if (k.IndexOf('.') >= 0 && !named.Contains(v) && (v == k || torn || words.Length > 1 && said.SequenceEqual(words) && (kinds.Contains(said.Last()) || said.Length > 2 && leads.Contains(said[0]))))
                        bad.Add(k + " = " + v);
                }
            }
            // The resource types the program registers as it starts.
            using (ProgramStart.Program())
            {
                var types = (System.Collections.IDictionary)typeof(RentaZo.Common.ResFx.ResourceManager).GetField("resTypes", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(RentaZo.Common.ResFx.ResourceManager.Instance);
                Assert.NotEmpty(types);
                foreach (string text in types.Keys.Cast<string>().SelectMany(t => new[] { "DialogTitle-New." + t, "DialogTitle-ImportNew." + t, "DialogTitle-Clone." + t })
                    .Concat(new[] { "DialogTitle-Properties", "DialogTitle-Remove", "DialogTitle-Share", "lblLanguage", "lblSourceLanguage", "lblTargetLanguage" }.Select(t => t + ".AllResources")))
                    if (texts.GetResFxString("BasicResourcePropertyForm." + text) == "BasicResourcePropertyForm." + text)
                        bad.Add(text);
            }
            Assert.Empty(bad);
            Assert.NotEqual("Default name", texts.GetString("Termbase.TBCreateForm.DefaultName"));
            Assert.NotEqual(texts.GetTrickyString("Commands.OpenProject"), texts.GetTrickyString("Commands.OpenManage"));
        });
    }
}
