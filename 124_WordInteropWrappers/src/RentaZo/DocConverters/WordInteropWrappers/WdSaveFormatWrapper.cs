/*
 * Save-format codes numbered as in Word's own enumeration.
 */
namespace RentaZo.DocConverters.WordInteropWrappers;

public enum WdSaveFormatWrapper
{
    wdFormatDocument = 0,
    wdFormatTemplate = 1,
    wdFormatRTF = 6
}
