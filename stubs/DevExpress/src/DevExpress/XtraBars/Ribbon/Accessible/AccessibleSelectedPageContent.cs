// Stand-in for DevExpress XtraBars Ribbon Accessible (not served by any registry): only the members the program's files call.
using System.Collections.Generic;
using System.Linq;
using DevExpress.Accessibility;

namespace DevExpress.XtraBars.Ribbon.Accessible;

/// <summary>The groups of the selected page.</summary>
public class AccessibleSelectedPageContent : BaseAccessible
{
	public AccessibleSelectedPageContent(AccessibleLowerRibbon lower) { Ribbon = lower.Ribbon; }

	public AccessibleRibbon Ribbon { get; }
	public RibbonPage SelectedPage => Ribbon.Ribbon.SelectedPage;
	public List<RibbonPageGroup> Content => SelectedPage?.Groups.ToList() ?? new List<RibbonPageGroup>();
	public List<RibbonPageGroup> MergedContent { get; } = new List<RibbonPageGroup>();

	protected internal override string GetName() => SelectedPage?.Text;

	protected internal override void OnChildrenCountChanged()
	{
		foreach (var g in Content.Concat(MergedContent)) Children.Add(new AccessiblePageGroup(this, g));
	}
}
