/*
 * An immutable set of four flags that tells an export how to treat empty, faulty or unconfirmed
 * targets; the constructor rejects the one contradictory combination, and two factory methods give
 * common presets.
 */
using System;

using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older {
  public class ExportUnfinishedDocumentOptions {
    public readonly bool CopySourceToEmptyTarget;
    public readonly bool FixFaultyTargetsByAddingMissingTags;
    public readonly bool RevertFaultyTargetsToSource;
    public readonly bool CopySourceToUnconfirmedRows;

    public ExportUnfinishedDocumentOptions(bool copySourceToEmptyTarget, bool fixFaultyTargetsByAddingMissingTags, bool revertFaultyTargetsToSource, bool copySourceToUnconfirmedRows) {
      // Adding missing tags and reverting to source are alternative repairs for a faulty target,
      // so asking for both throws ArgumentException.
      if (fixFaultyTargetsByAddingMissingTags && revertFaultyTargetsToSource) {
        throw new ArgumentException("Either fixFaultyTargetsByAddingMissingTags or revertFaultyTargetsToSource.");
      }

      CopySourceToEmptyTarget = copySourceToEmptyTarget;
      FixFaultyTargetsByAddingMissingTags = fixFaultyTargetsByAddingMissingTags;
      RevertFaultyTargetsToSource = revertFaultyTargetsToSource;
      CopySourceToUnconfirmedRows = copySourceToUnconfirmedRows;
    }

    public static ExportUnfinishedDocumentOptions NoChange() {
      return new ExportUnfinishedDocumentOptions(false, false, false, false);
    }

    /// <summary>
    /// Copies source into empty targets and reverts faulty targets to source; unconfirmed rows are
    /// left as they are.
    /// </summary>
    public static ExportUnfinishedDocumentOptions DefaultFix() {
      return new ExportUnfinishedDocumentOptions(true, false, true, false);
    }
  }
}
