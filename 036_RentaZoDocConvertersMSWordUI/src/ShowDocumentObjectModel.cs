using System.Windows.Forms;

namespace RentaZo.DocConverters.MSWord.UI;

/// <summary>
/// Written from its callers (MsWordConverterUiExtensions registers it; MSWordConverter calls it "After import" and
/// "After beautify" when the filter's ShowDOMAfterImport / ShowDOMAfterBeautify settings are on): shows the filter's
/// document object model, the RTF its root group gives, in a window titled with the label, until the user closes it.
/// </summary>
public class ShowDocumentObjectModel : IShowDocumentObjectModel
{
	void IShowDocumentObjectModel.ShowDocumentObjectModel(MSWordConverter mSWordConverter, string label)
	{
		using (Form form = new Form { Text = label, Width = 800, Height = 600 })
		{
			form.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Text = mSWordConverter.RootGroup.Export() });
			form.ShowDialog();
		}
	}
}
