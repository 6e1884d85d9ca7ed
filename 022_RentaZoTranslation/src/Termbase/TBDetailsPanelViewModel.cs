/*
 * Presents one termbase hit's entry to the details panel: the source termbase name, last-modified
 * time, modifier, non-empty metadata, per-language view models and an optional image. SetTBHit
 * swaps the hit and raises change notifications for the dependent properties so bound views reread
 * them, and Activated re-raises only Languages. The constructor registers on the default Messenger
 * for TBUpdateMessage and sets IsBusy when a message concerns this same entry. Dispose releases
 * the last language view models and unregisters from the messenger, so it is expected once the
 * panel is done.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.Translation.Termbase.Interfaces;
using RentaZo.Translation.Termbase.Messages;
using RentaZo.Translation.Termbase.Models;
using RentaZo.Translation.Termbase.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Form = System.Windows.Forms.Form;
using Image = System.Drawing.Image;


namespace RentaZo.Translation.Termbase
{
    public class TBDetailsPanelViewModel : MenuSupportedViewModelBase, IDisposable
    {
        /// <summary>
        /// Resolved once in the constructor under the key "TBEditHelper"; only EditCommand uses it.
        /// </summary>
        private readonly ITBEditHelper tbEditHelper;
        /// <summary>
        /// One container per panel, handed to every language view model and from there to every
        /// term view model, so they all share the same expanded-state store.
        /// </summary>
        private readonly ITBTermExpandedContainer tbTermExpandedContainer;
        private TranslationDocument translationDocument;
        private TBLanguageDetailsControlViewModel[] languageViewModels;

        public string SourceTBName => TBHit.SourceTBName;

        public TBEntry TBEntry => TBHit.Entry;

        /// <summary>
        /// The stored time is treated as UTC, converted to the local time zone and formatted with
        /// "g", the culture's short date and short time pattern.
        /// </summary>
        public string LastModified => TimeZoneInfo.ConvertTimeFromUtc(TBEntry.LastModified, TimeZoneInfo.Local).ToString("g", CultureInfo.CurrentCulture);

        public string Modifier => TBEntry.Modifier;

        /// <summary>
        /// Five entries are built in the fixed order project, client, domain, subject, note, and
        /// those with null or empty values are dropped; with only domain and note set the result
        /// has two items in that order. Every read builds a new array.
        /// </summary>
        public TBMeta[] Metas =>
            new List<TBMeta>()
            {
                new TBMeta(TbEntryHtmlStringProvider.Instance.MetaProject, TBEntry.ProjectID),
                new TBMeta(TbEntryHtmlStringProvider.Instance.MetaClient, TBEntry.ClientID),
                new TBMeta(TbEntryHtmlStringProvider.Instance.MetaDomain, TBEntry.Domain),
                new TBMeta(TbEntryHtmlStringProvider.Instance.MetaSubject, TBEntry.Subject),
                new TBMeta(TbEntryHtmlStringProvider.Instance.MetaNote, TBEntry.Note)
            }.Where(m => !string.IsNullOrEmpty(m.Value)).ToArray();

        /// <summary>
        /// Each read builds new language view models and disposes those of the previous read; they
        /// are sorted so that the hit's source and then target language come first.
        /// </summary>
        public TBLanguageDetailsControlViewModel[] Languages
        {
            get
            {
                if (languageViewModels != null)
                {
                    foreach (TBLanguageDetailsControlViewModel vm in languageViewModels)
                    {
                        vm.Dispose();
                    }
                }
                List<TBLanguageDetailsControlViewModel> vms = new List<TBLanguageDetailsControlViewModel>();
                foreach (TBItem item in TBEntry.Languages)
                {
                    // Document source and target codes come from TranslationDocument, so it must
                    // be set before Languages is read; the sort below uses the hit's languages
                    // instead.
                    vms.Add(new TBLanguageDetailsControlViewModel(this.tbTermExpandedContainer, item, this.TBHit, this.TranslationDocument.GetSourceLanguageCode(), this.TranslationDocument.GetTargetLanguageCode()));
                }

                vms.Sort(new TBLanguageComparer(this.TBHit));
                languageViewModels = vms.ToArray();
                return languageViewModels;
            }
        }

        public bool HasImage => TBEntry.Image != null;

        public TranslationDocument TranslationDocument
        {
            get => translationDocument;
            // MvvmLight's Set raises a change notification only when the new value differs from
            // the stored one.
            set => Set(() => TranslationDocument, ref translationDocument, value);
        }

        public TBDetailsPanelViewModel(TBHit tbHit, TranslationDocument translationDocument) : base(tbHit)
        {
            this.tbEditHelper = DependencyCollector.GetDependency<ITBEditHelper>("TBEditHelper");
            this.tbTermExpandedContainer = new TBTermExpandedContainer();
            // Assigned through the property so the document is in place before any binding reads
            // Languages.
            this.TranslationDocument = translationDocument;
            Messenger.Default.Register<TBUpdateMessage>(this, (TBUpdateMessage message) =>
            {
                // Both the project Guid and the entry ID must match, so messages about other
                // entries or other projects leave IsBusy alone; the lambda reads TBHit at delivery
                // time, so it follows hits swapped by SetTBHit.
                if (message.TBHit.ProjectInfo.Guid == TBHit.ProjectInfo.Guid && message.TBHit.Entry.ID == TBEntry.ID)
                {
                    IsBusy = message.Loading;
                }
            });
            // A message sent before this registration cannot reach this instance, so the starting
            // busy state is read from BusyTBViewModels.
            IsBusy = BusyTBViewModels.IsBusy(this);
        }

        public void SetTBHit(TBHit tbHit)
        {
            TBHit = tbHit;
            // Each raised property makes bound views reread it; rereading Languages rebuilds the
            // language view models and disposes the previous ones.
            RaisePropertyChanged(nameof(TBEntry));
            RaisePropertyChanged(nameof(LastModified));
            RaisePropertyChanged(nameof(Modifier));
            RaisePropertyChanged(nameof(Metas));
            RaisePropertyChanged(nameof(Languages));
            RaisePropertyChanged(nameof(HasImage));
        }

        public void Activated()
        {
            // Re-raising Languages makes the bound view read it again, which rebuilds and re-sorts
            // the language view models.
            RaisePropertyChanged(nameof(Languages));
        }

        public RelayCommand EditCommand => new RelayCommand(() =>
        {
            // The edit helper receives the document, its accessor's project context and the
            // current hit.
            this.tbEditHelper.EditTB(this.TranslationDocument, this.TranslationDocument.Accessor.ProjectContext, TBHit);
        });

        public RelayCommand ViewImageCommand => new RelayCommand(() =>
        {
            if (TBHit?.Entry?.Image != null)
            {
                // Image data is loaded lazily from the project's satellite resource the first time
                // it is viewed.
                if (!TBHit.Entry.Image.IsLoaded)
                {
                    TBHit.Entry.Image.LoadResource(ProjectTBManager.Instance.GetSatelliteResource(TBHit.Entry.Image.ID, TBHit.ProjectInfo));
                }

                // Missing stays set when the load found nothing, so the user gets an error message
                // and no form opens.
                if (TBHit.Entry.Image.IsMissing)
                {
                    System.Windows.MessageBox.Show(RentaZoResourceManager.Instance.GetTrickyString("TBDetailsPanel.ViewImage.Missing.Message"), RentaZoResourceManager.Instance.GetTrickyString("TBDetailsPanel.ViewImage.Missing.Caption"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                // The image is decoded from the stored bytes and shown in a modal form, which the
                // using block disposes after it closes.
                Image original = Image.FromStream(TBHit.Entry.Image.Data.ImageBytes);
                using (var form = new ShowImageForm(original))
                {
                    form.ShowDialog();
                }
            }
        });

        public void Dispose()
        {
            // The view models disposed are the last set that Languages returned to the view.
            if (languageViewModels != null)
            {
                foreach (TBLanguageDetailsControlViewModel vm in languageViewModels)
                {
                    vm.Dispose();
                }
            }

            // Unregister(this) removes every registration for this recipient, including the
            // TBUpdateMessage handler.
            Messenger.Default.Unregister(this);
        }
    }
}
