/*
 * Defines wrapper enums whose numbers must equal those of the interop members with the same names,
 * because InteropWrappersExtensions converts by cast alone.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    /// <summary>
    /// No member has the value 9, so a 9 cast from the interop type stays an unnamed wrapper value.
    /// </summary>
    public enum PpSaveAsFileTypeWrapper
    {
        ppSaveAsPresentation = 1,
        ppSaveAsPowerPoint7 = 2,
        ppSaveAsPowerPoint4 = 3,
        ppSaveAsPowerPoint3 = 4,
        ppSaveAsTemplate = 5,
        ppSaveAsRTF = 6,
        ppSaveAsShow = 7,
        ppSaveAsAddIn = 8,
        ppSaveAsPowerPoint4FarEast = 10,
        ppSaveAsDefault = 11,
        ppSaveAsHTML = 12,
        ppSaveAsHTMLv3 = 13,
        ppSaveAsHTMLDual = 14,
        ppSaveAsMetaFile = 15,
        ppSaveAsGIF = 16,
        ppSaveAsJPG = 17,
        ppSaveAsPNG = 18,
        ppSaveAsBMP = 19,
    }

    /// <summary>
    /// msoTrue is -1 and msoCTrue is 1, so a test against msoTrue does not match a value of 1;
    /// msoTriStateMixed (-2) and msoTriStateToggle (-3) are the other two non-boolean states.
    /// </summary>
    public enum MsoTriStateWrapper
    {
        msoTrue = -1,
        msoFalse = 0,
        msoCTrue = 1,
        msoTriStateToggle = -3,
        msoTriStateMixed = -2
    }

    public enum MsoShapeTypeWrapper
    {
        msoShapeTypeMixed = -2,
        msoAutoShape = 1,
        msoCallout = 2,
        msoChart = 3,
        msoComment = 4,
        msoFreeform = 5,
        msoGroup = 6,
        msoEmbeddedOLEObject = 7,
        msoFormControl = 8,
        msoLine = 9,
        msoLinkedOLEObject = 10,
        msoLinkedPicture = 11,
        msoOLEControlObject = 12,
        msoPicture = 13,
        msoPlaceholder = 14,
        msoTextEffect = 15,
        msoMedia = 16,
        msoTextBox = 17,
        msoScriptAnchor = 18,
        msoTable = 19
    }

    /// <summary>
    /// EnsureApp sets msoFeatureInstallOnDemand on each application it obtains from the pool.
    /// </summary>
    public enum MsoFeatureInstallWrapper
    {
        msoFeatureInstallNone = 0,
        msoFeatureInstallOnDemand = 1,
        msoFeatureInstallOnDemandWithUI = 2
    }
}
