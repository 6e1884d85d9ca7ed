/*
 * A WPF dialog that lets the user choose between the traditional compare view and the
 * tracked-changes view for the compare box, showing the same sample sentence pair in both styles.
 * At construction the scheme-aware CompareBoxLayoutSettings are copied into two radio buttons.
 * Once the window has loaded, two preview controls are built and placed in the hosts
 * ehTrackChangesView and ehTraditionalCompareView. Save writes the chosen view and a notification
 * preference. Close writes only a different notification preference. Both then persist the
 * settings through MQLayoutSettings.Instance.Save().
 */
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Languages;

using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using RentaZo.Controls.WPF.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Translation.Lookup
{
    /// <summary>
    /// Interaction logic for CustomizeCompareViewWindow.xaml
    /// </summary>
    public partial class CustomizeCompareViewWindow : Window
    {
        public CustomizeCompareViewWindow()
        {            
            InitializeComponent();
            // In the designer the constructor stops here, so localization, settings access and the
            // Loaded handler are skipped.
            if (WPFDesignHelper.IsDesigning())
                return;
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            loadSettings();
            // The previews are built only after the window has loaded; in design mode this handler
            // is never attached.
            this.Loaded += onLoaded;            
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CompareBoxLayoutSettings settings = MQLayoutSettings.Instance.CompareBoxLayoutSettingsSchemeAware;
            // The radio-button choice is discarded here, but the notification preference (true,
            // DateTime.MinValue) is still saved. DialogResult is not set, so ShowDialog returns
            // false.
            settings.CustomizeCompareBoxMessagePreferences = new CompareBoxLayoutSettings.NotificationPreferences(true,DateTime.MinValue);
            MQLayoutSettings.Instance.Save();
            this.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            CompareBoxLayoutSettings settings = MQLayoutSettings.Instance.CompareBoxLayoutSettingsSchemeAware;
            // loadSettings gives both radio buttons a non-null bool, so Value is read directly.
            settings.ShowTraditionalCompareView = rbTraditionalView.IsChecked.Value;
            // This uses the single-argument preference with false, unlike Close, which passes true
            // and DateTime.MinValue.
            MQLayoutSettings.Instance.CompareBoxLayoutSettingsSchemeAware.CustomizeCompareBoxMessagePreferences = new CompareBoxLayoutSettings.NotificationPreferences(false);
            MQLayoutSettings.Instance.Save();
            // Setting DialogResult on a window shown with ShowDialog closes it and makes
            // ShowDialog return true.
            this.DialogResult = true;                        
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            // The two sample strings differ only in a few words, so both previews show a small,
            // readable set of differences.
            var source = CoreStructures.SegmentBuilder.CreateFromString("QA is your friend, so when you see that yellow lightning icon, it means something is wrong with your translation (or with your QA Settings).");
            var target = CoreStructures.SegmentBuilder.CreateFromString("QA is your best friend, and when you see that yellow lightning icon, it means something is wrong with your translation (or with your QA settings).");

            ehTrackChangesView.Child = createTrackChangesView(source, target);
            ehTraditionalCompareView.Child = createTraditionalView(source, target);
        }

        private void onMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove must be called while the left button is down, which this handler
            // guarantees, so the window can be dragged from anywhere the handler is attached.
            DragMove();
        }

        private void loadSettings()
        {
            CompareBoxLayoutSettings settings = MQLayoutSettings.Instance.CompareBoxLayoutSettingsSchemeAware;
            rbTraditionalView.IsChecked = settings.ShowTraditionalCompareView;
            // The buttons are set as complements, so exactly one starts checked.
            rbTrackedChangesView.IsChecked = !settings.ShowTraditionalCompareView;            
        }

        private SegmentCompareControlBase createTrackChangesView(Segment source, Segment target)
        {
            var segmentCompareControl = new SegmentCompareControl(false);
            Language sourceLang = new Language("eng");
            Language targetLang = new Language("eng");
            var langPair= new LanguagePair(sourceLang,targetLang);
            segmentCompareControl.Initialize(langPair);
            // The target segment is passed twice, and the controls are sized as System.Drawing
            // controls rather than WPF elements.
            segmentCompareControl.UpdateSegments(source, target, target, true);
            segmentCompareControl.Size = new System.Drawing.Size(300, 300);
            return segmentCompareControl;
        }

        private SegmentCompareControlBase createTraditionalView(Segment source, Segment target)
        {
            var textCompareCtrl = new TextCompareCtrl();
            Language sourceLang = new Language("eng");
            Language targetLang = new Language("eng");
            var langPair = new LanguagePair(sourceLang, targetLang);
            textCompareCtrl.Initialize(langPair);
            CoreStructures.TextComparer comparer = new CoreStructures.TextComparer();
            // The comparer produces a collection, but only its first entry is used for the display
            // below.
            var textCoampareData = comparer.Compare(source, target, false);
            // SimpleUpdate receives the plain texts, while UpdateDisplay then applies the computed
            // comparison data.
            textCompareCtrl.SimpleUpdate(source.FinalPlainText, target.FinalPlainText, target.FinalPlainText);            
            textCompareCtrl.UpdateDisplay(textCoampareData[0], false);
            textCompareCtrl.Size = new System.Drawing.Size(300, 300);
            return textCompareCtrl;
        }
    }
}
