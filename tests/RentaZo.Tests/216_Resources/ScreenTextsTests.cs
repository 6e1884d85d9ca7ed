using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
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

        // The main window's ribbon (every page, with the resource pages), the Options pages up to Locations (Default resources,
        // keyboard shortcuts' list), the resource console's lists, the filters the filter settings list offers and the job log's
        // common lines, as the program shows them: no text is a key.
        [Fact]
        public void Screens_ShowNoKeys() => ProgramStart.InProgramFolder(() =>
        {
            var texts = new List<string>();
            using (var mainWindow = ProgramStart.Program())
            {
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
    }
}
