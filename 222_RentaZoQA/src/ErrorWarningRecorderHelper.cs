/*
 * Extension methods that let checks report a problem by its place in the segment's final text. The
 * start and length are mapped through FinalRange2ChangeTrackedRange into a change-tracked range
 * before ErrorWarningRecorder.Add is called. A start of -1 means no position and becomes
 * CharIndex.Invalid with length 0.
 */
using RentaZo.CoreStructures;
using RentaZo.QA;
using Bridarix.Utils;

internal static class ErrorWarningRecorderHelper
{
    public static void AddErrorUsingFinalPosition(this ErrorWarningRecorder ewr, Segment segment, int code, int categoryId, string[] textLocalizationArgs,
            bool ignorable, int positionStart = -1, int positionLength = 0, int segmentHash = 0, bool posInSource = false, Segment correction = null, bool dataSpecific = false, bool hasLongText = false)
    {
        CharRange changeTracedRange;

        if (positionStart == -1)
        {
            changeTracedRange = CharRange.CreateFromStartLength(CharIndex.Invalid, 0);
        }
        else
        {
            // Only -1 is special-cased; any other start, negative ones included, goes to the
            // conversion as given.
            changeTracedRange = segment.FinalRange2ChangeTrackedRange(IntRange.CreateFromStartLength(positionStart, positionLength));
        }

        ewr.Add(code, categoryId, textLocalizationArgs, ignorable, changeTracedRange.Start, changeTracedRange.Length, segmentHash, posInSource, correction, dataSpecific, hasLongText);
    }

    /// <summary>
    /// Does the same as AddErrorUsingFinalPosition but requires position and hash. Whether the
    /// entry lands among errors or warnings is still decided by the recorder's severity lookup, not
    /// by this name.
    /// </summary>
    public static void AddWarningUsingFinalPosition(this ErrorWarningRecorder ewr, Segment segment, int code, int categoryId, string[] textLocalizationArgs,
            bool ignorable, int positionStart, int positionLength, int segmentHash, bool posInSource = false, Segment correction = null, bool dataSpecific = false, bool hasLongText = false)
    {
        CharRange changeTracedRange = positionStart == -1 ? 
            CharRange.CreateFromStartLength(CharIndex.Invalid, 0) : 
            segment.FinalRange2ChangeTrackedRange(IntRange.CreateFromStartLength(positionStart, positionLength));

        ewr.Add(code, categoryId, textLocalizationArgs, ignorable, changeTracedRange.Start, changeTracedRange.Length, segmentHash, posInSource, correction, dataSpecific, hasLongText);
    }

}
