// Stand-in for DevExpress XtraEditors Controls (not served by any registry): only the members the program's files call.
using System.Collections.ObjectModel;

namespace DevExpress.XtraEditors.Controls;

public class EditorButtonCollection : Collection<EditorButton> { }
