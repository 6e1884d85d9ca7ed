// Stand-in for DevExpress XtraEditors (not served by any registry): only the members the program's files call.
using System.Windows.Forms;

namespace DevExpress.XtraEditors;

/// <summary>A text label.</summary>
public class LabelControl : Label { }
