/*
 * Declares the edit box's callback signatures and enumerations for caret run-out at the top or
 * bottom, grid navigation keys, focus and first-edit notifications, colour slots, autocomplete
 * confirm keys, hit types, completion behaviours and pick sources. None of these types hold logic.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.Controls.EditBox
{
    //Enums

    public delegate void CaretRunOutAtTopHandler(Control sender, int x);
    /// <summary>
    /// Has the same signature as the global CaretRunOutAtBottomHandler but is a distinct delegate
    /// type, so a handler of one type cannot be assigned to an event of the other without wrapping.
    /// </summary>
    public delegate void CaretRunOutAtBottomHandler(Control sender, int x);

    public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);

    public delegate void GotFocusHandler();

    /// <summary>
    /// Names from Background0 through InvalidSelected take the values 0 upward in declaration
    /// order, so inserting a name before InvalidSelected renumbers it and every FgColor-block name
    /// after it.
    /// </summary>
    public enum EditBoxColors
    {
        Background0, Background1, Background2, Background3,
        Background4, Background5, Background6, Background7,
        SelBackground, Text, SelText,
        InsertionText1, InsertionText2, InsertionText3, InsertionText4,
        InsertionText5, InsertionText6, InsertionText7,
        InsertionBackground1, InsertionBackground2, InsertionBackground3, InsertionBackground4,
        InsertionBackground5, InsertionBackground6, InsertionBackground7,
        DeletionText1, DeletionText2, DeletionText3, DeletionText4,
        DeletionText5, DeletionText6, DeletionText7,
        DeletionBackground1, DeletionBackground2, DeletionBackground3, DeletionBackground4,
        DeletionBackground5, DeletionBackground6, DeletionBackground7,
        Highlight0, Highlight1, Highlight2, Highlight3,
        Highlight4, Highlight5, Highlight6, Highlight7,
        Highlight8, Highlight9, Highlight10, Highlight11,
        Highlight12, Highlight13, Highlight14,
        HighlightGR,
        SegPartText,
        ITagBorder, ITagBackground, ITagText,
        SpecialITagBorder, SpecialITagBackground, SpecialITagText,
        UseBackColor,
        Invalid, InvalidSelected,
        /// <summary>
        /// These names are aliases with the same values as the Insertion and Deletion text names. A
        /// switch cannot list both an alias and its original as cases, and ToString on such a value
        /// may return either name.
        /// </summary>
        TrackedInsertionText1 = InsertionText1, TrackedInsertionText2, TrackedInsertionText3, TrackedInsertionText4, TrackedInsertionText5, TrackedInsertionText6, TrackedInsertionText7,
        TrackedDeletionText1 = DeletionText1, TrackedDeletionText2, TrackedDeletionText3, TrackedDeletionText4, TrackedDeletionText5, TrackedDeletionText6, TrackedDeletionText7,
        // The slots 147's colour tables fill (TranslationGridAppearance, SegmentCompareControlAppearance, TMEditAppearance);
        // numbered on from the last plain slot, as the Tracked* names above repeat earlier numbers.
        FgColor = InvalidSelected + 1, Fixed, PassiveSelection, analysisHitColorTM, analysisHitColorTB, analysisHitColorAutoSubst,
        analysisHitColorLSC, analysisHitColorSubseg, analysisNonTranslatableColorBK, InlineTagTag, InlineTagCisLisTag,
        ITagTextColor, ITagBackColor, SpecialInlineTagTag, SpecialInlineTagTagText, SpecialInlineTagTagFillColor,
        TrackChangesDelFg, TrackChangesDelBk, TrackChangesInsFg, TrackChangesInsBk, TrImported, TrTargetDisabled,
        WarnFg, Confirmed, AdStatHit, InlineTagHitNoTagQA, InlineTagInSourceNotInTarget, SourceLoc, InlineTagMistagged,
        LoctagHit, MarkupHit, VerificationError, NonTranslatableFG, NonTranslatableBK, TrackChangesTableDeleteFg,
        TrackChangesStructuralDelete, NullUnavailableText, NullSelect, NullAvailable, AvailableText,
        TrackChangesTableInsertFg, TrackChangesStructuralInsert, BoundPasteError, BoundPasteOnBoundary,
        BoundPasteFromOtherEditBox, BoundPasteFromUnknown, TrackChangesTableDeleteBk, TrackChangesStructuralDeleteBK,
        NullUnavailable, NullSelect2, NullSelect3, Separator, TrackChangesTableInsertBk, TrackChangesStructuralInsertBK,
        BoundUnpasteable, BoundPasteable, BoundPasteFromThisEditBox, BoundPasteOnBoundaryBK, BoundPasteFromUnknownBK,
        SuggestionColor, MultipleChoice,
        // Background slots 022's hit rows and LQA error view name (plain, active, and the hit label behind the number).
        Background, ActiveBackground, LabelBackground, Active, Inactive,
        // 022's SegmentCompareControl: the plain box background.
        Plain = Background
    }

    /// <summary>
    /// The values are powers of two so keys can be combined. For example, Enter | Space is 5, and
    /// None (0) means no key confirms.
    /// </summary>
    [Flags]
    public enum ACConfirmKeys : int
    {
        None = 0,
        Enter = 1,
        Tab = 2,
        Space = 4,
        Punctuation = 8
    }

    public enum ACHitTypes
    {
        /// <summary>
        /// The values are explicit and spaced by 100, so reordering the names keeps their numbers
        /// and new kinds can sit between existing ones.
        /// </summary>
        VeldeViklatable = 100, NonTranslatable = 200, EmbeddedTB = 300, TB = 400, Muse = 500, LSC = 600, TBPlugin = 700, Other = 800
    }

    public enum AutoCompleteBehavior
    {
        None, Intext, List, Mixed
    }

    public enum AutoPickSources
    {
        eAutoPick, eTagPick, eToggleCase
    }

    /// <summary>
    /// Has only one named flag and no zero member, so the default value 0 has no name.
    /// </summary>
    [Flags]
    public enum AutopickAppearances : uint
    {
        emptyElement = 0x0001,
    }

    public delegate int HLCursorIXDelegate();
    public delegate bool HLMarkupDelegate();
    public delegate void FirstEditHandler();
    public delegate void FormatDisplayHandler();
    /// <summary>
    /// Returns ranges mapped to tags, the same shape that TagHelper.GetNextTagForAllPositions
    /// builds.
    /// </summary>
    public delegate Dictionary<SERange, EbTag> GetInsertTagsHandler();
}
