/*
 * Shared enums and delegate signatures for the translation page: which spell checker to use,
 * spelling states, and the events for row choice, info refresh and changes to sorting or filter
 * settings.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Translation
{
  // === spell checking ===
  public enum SpellChecker
  {
    MSWord = 0,
    Hunspell = 1
  }

  public enum SpellingState
  {
    Correct = 0,
    Wrong,
    EndOfText
  }

  public enum SpellingControlState
  {
    Searching = 0,
    Waiting,
    Initializing, // 022's SpellingForm: the state before the first search
  }

  // === Events ===
  public delegate void RowChosenEventHandler(object arg, TranslationState newSegmentStatus, bool newFromMT, bool newProofread);
  public delegate void ChosenEventHandler(object sender, EventArgs e);

  public delegate void RefreshTranslationInfoEventHandler(TranslationDocument document);

  public delegate void SortingSettingsChangedDelegate(DocumentSortingOptions options);
  /// <summary>
  /// silentReset defaults to false when a handler is invoked without it.
  /// </summary>
  public delegate void FilterSettingsChangedDelegate(DocumentFilteringOptions options, bool silentReset = false);
}
