/*
 * Gathers numeric constants for native dialog interop, spelled out so each value matches what the
 * native side expects.
 */
using System;

namespace RentaZo.Controls
{
    /// <summary>
    /// The view IDs repeat FolderViewMode's for the same views, for example Details is 0x702C in
    /// both, so a cast between the two keeps the view.
    /// </summary>
    internal enum DefaultViewType
    {
        Icons = 0x7029,
        List = 0x702B,
        Details = 0x702C,
        Thumbnails = 0x702D,
        Tiles = 0x702E
    }

    internal enum ControlsId
    {
        ButtonOk = 0x1,
        ButtonCancel = 0x2,
        ButtonHelp = 0x40E,
        GroupFolder = 0x440,
        LabelFileType = 0x441,
        LabelFileName = 0x442,
        LabelLookIn = 0x443,
        DefaultView = 0x461,
        LeftToolBar = 0x4A0,
        ComboFileName = 0x47c,
        ComboFileType = 0x470,
        ComboFolder = 0x471,
        CheckBoxReadOnly = 0x410
    }

    /// <summary>
    /// The base is 0x400 plus 100 and each later message adds one, so CDM_HIDECONTROL is 0x464 plus
    /// 5.
    /// </summary>
    internal enum DialogChangeProperties : uint
    {
        CDM_FIRST = 0x464,
        CDM_GETSPEC = 0x464,
        CDM_GETFILEPATH = 0x465,
        CDM_GETFOLDERPATH = 0x466,
        CDM_GETFOLDERIDLIST = 0x467,
        CDM_SETCONTROLTEXT = 0x468,
        CDM_HIDECONTROL = 0x469,
        CDM_SETDEFEXT = 0x46A
    }

    /// <summary>
    /// Needs uint because 0xFFFFFDA7 exceeds int.MaxValue: it is 2^32 minus 601, the 32-bit form of
    /// -601, and each later notification is one lower, so CDN_FILEOK is -606.
    /// </summary>
    internal enum DialogChangeStatus : uint
    {
        CDN_FIRST = 0xFFFFFDA7,
        CDN_INITDONE = 0xFFFFFDA7,
        CDN_SELCHANGE = 0xFFFFFDA6,
        CDN_FOLDERCHANGE = 0xFFFFFDA5,
        CDN_SHAREVIOLATION = 0xFFFFFDA4,
        CDN_HELP = 0xFFFFFDA3,
        CDN_FILEOK = 0xFFFFFDA2,
        CDN_TYPECHANGE = 0xFFFFFDA1,
        CDN_INCLUDEITEM = 0xFFFFFDA0
    }

    /// <summary>
    /// Each value is a distinct bit, so flags combine with bitwise OR; for example ReturnOnlyFSDirs
    /// | NewDialogStyle is 0x41.
    /// </summary>
    [Flags]
    public enum BrowseFlags
    {
        ReturnOnlyFSDirs = 0x0001,
        DontGoBelowDomain = 0x0002,
        ShowStatusText = 0x0004,
        ReturnFSancestors = 0x0008,
        EditBox = 0x0010,
        Validate = 0x0020,
        NewDialogStyle = 0x0040,
        BrowseIncludeURLs = 0x0080,
        AddUsageHint = 0x0100,
        NoNewFolderButton = 0x0200,
        BrowseForComputer = 0x1000,
        BrowseForPrinter = 0x2000,
        IncludeFiles = 0x4000,
        ShowShareable = 0x8000
    }

    /// <summary>
    /// None skips no windows; the other bits combine, so skipping invisible and disabled windows is
    /// 0x3.
    /// </summary>
    [Flags]
    internal enum ChildFromPointFlags
    {
        None = 0x0,
        CWP_SKIPINVISIBLE = 0x1,
        CWP_SKIPDISABLED = 0x2,
        CWP_SKIPTRANSPARENT = 0x4
    }

    public enum FileDialogType
    {
        OpenFileDlg = 0,
        SaveFileDlg = 1
    }

    public enum FolderViewMode
    {
        Default = 0x7028,
        Icon = 0x7029,
        SmallIcon = 0x702A,
        List = 0x702B,
        Details = 0x702C,
        Thumbnails = 0x702D,
        Title = 0x702E,
        Thumbstrip = 0x702F
    }
}
