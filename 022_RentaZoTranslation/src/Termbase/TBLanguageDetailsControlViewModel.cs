/*
 * A view model for one language of a termbase entry, exposing its code, display name, definition
 * and term view models. Setting TBItem raises change notifications for every derived property,
 * including in the constructor. Terms builds new term view models on each read and disposes the
 * previous batch, while Dispose releases the last batch. The shared expanded-state container and
 * the document's source and target languages pass unchanged into each term view model.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using RentaZo.Common;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.Termbase;
using RentaZo.Translation.Termbase.Interfaces;
using RentaZo.Translation.Termbase.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Translation.Termbase
{
    public class TBLanguageDetailsControlViewModel : MenuSupportedViewModelBase, IDisposable
    {
        /// <summary>
        /// Received from the parent panel and shared, not owned, so Dispose leaves it alone.
        /// </summary>
        private readonly ITBTermExpandedContainer tbTermExpandedContainer;
        private readonly string documentSourceLanguage;
        private readonly string documentTargetLanguage;
        /// <summary>
        /// Holds the batch built by the latest read of Terms so it can be disposed later.
        /// </summary>
        private List<TBTermDetailsControlViewModel> vms;
        private TBItem tbItem;

        public TBItem TBItem
        {
            get => this.tbItem;
            set
            {
                // Set raises TBItem only when the value changes, but the four derived
                // notifications below are raised every time.
                Set(() => TBItem, ref this.tbItem, value);
                RaisePropertyChanged(nameof(LanguageCode));
                RaisePropertyChanged(nameof(LanguageString));
                RaisePropertyChanged(nameof(Definition));
                RaisePropertyChanged(nameof(Terms));
            }
        }

        public string LanguageCode => TBItem.Language;

        /// <summary>
        /// The display name is looked up by language code through the resource manager.
        /// </summary>
        public string LanguageString => RentaZoResourceManager.Instance.GetLanguageString(TBItem.Language);

        public string Definition => TBItem.Definition;

        public TBTermDetailsControlViewModel[] Terms
        {
            get
            {
                // Each read replaces the cached list; the term view models from the previous read
                // are disposed before they are replaced.
                if (vms != null)
                {
                    foreach (var previousViewModel in vms)
                    {
                        previousViewModel.Dispose();
                    }
                }
                vms = new List<TBTermDetailsControlViewModel>();
                foreach (TBTerm tbTerm in TBItem.Terms)
                {
                    // Each term view model gets this item's language code along with the
                    // document's source and target languages.
                    vms.Add(new TBTermDetailsControlViewModel(this.tbTermExpandedContainer, tbTerm, this.TBHit, this.tbItem.Language, this.documentSourceLanguage, documentTargetLanguage));
                }

                // The caller gets an array copy, while the list is kept for disposal.
                return vms.ToArray();
            }
        }

        public TBLanguageDetailsControlViewModel(ITBTermExpandedContainer tbTermExpandedContainer, TBItem tbItem, TBHit tbHit, string documentSourceLanguage, string documentTargetLanguage) : base(tbHit)
        {
            this.tbTermExpandedContainer = tbTermExpandedContainer;
            this.documentSourceLanguage = documentSourceLanguage;
            this.documentTargetLanguage = documentTargetLanguage;
            // Assigning through the property raises the derived notifications even during
            // construction.
            TBItem = tbItem;
        }

        public void Dispose()
        {
            // Nothing to release when Terms was never read.
            if (vms != null)
            {
                foreach (var tbTermDetailsControlViewModel in vms)
                {
                    tbTermDetailsControlViewModel.Dispose();
                }
            }
        }
    }
}
