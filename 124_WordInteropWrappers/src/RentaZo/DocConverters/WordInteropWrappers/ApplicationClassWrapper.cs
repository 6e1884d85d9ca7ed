/*
 * Wraps a Word application COM object, exposing only a few of its members to callers. Two
 * enum-typed properties are converted to and from local wrapper enums through the extension
 * methods, so callers never touch the interop enums directly. The expected sequence is: configure
 * and use the instance, call Quit, then ReleaseComObject.
 */
using System;
using System.Runtime.InteropServices;
using Office = Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;

namespace RentaZo.DocConverters.WordInteropWrappers;

public class ApplicationClassWrapper
{
    private readonly Word.ApplicationClass applicationClass;

    public ApplicationClassWrapper(Word.ApplicationClass applicationClass)
    {
        this.applicationClass = applicationClass;
    }

    public Word.ApplicationClass ApplicationClass => applicationClass;

    public MsoFeatureInstallWrapper FeatureInstall
    {
        get { return applicationClass.FeatureInstall.ToWrapper(); }
        set { applicationClass.FeatureInstall = value.ToOriginal(); }
    }

    public WdAlertLevelWrapper DisplayAlerts
    {
        get { return applicationClass.DisplayAlerts.ToWrapper(); }
        set { applicationClass.DisplayAlerts = value.ToOriginal(); }
    }

    public bool Visible
    {
        get { return applicationClass.Visible; }
        set { applicationClass.Visible = value; }
    }

    public DocumentsWrapper Documents
    {
        // A new DocumentsWrapper is built on every read, around whatever collection Word returns
        // at that moment.
        get { return new DocumentsWrapper(applicationClass.Documents); }
    }

    public void Activate()
    {
        applicationClass.Activate();
    }

    public void Quit()
    {
        // Type.Missing in each optional slot lets Word apply its own defaults for saving, format
        // and routing.
        object saveChanges = Type.Missing;
        object originalFormat = Type.Missing;
        object routeDocument = Type.Missing;
        applicationClass.Quit(ref saveChanges, ref originalFormat, ref routeDocument);
    }

    public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument)
    {
        applicationClass.Quit(saveChanges, originalFormat, routeDocument);
    }

    /// <summary>
    /// Lowers the runtime's reference count on the COM object. WordAvailabilityManager calls this
    /// after Quit.
    /// </summary>
    internal void ReleaseComObject()
    {
        Marshal.ReleaseComObject(applicationClass);
    }
}
