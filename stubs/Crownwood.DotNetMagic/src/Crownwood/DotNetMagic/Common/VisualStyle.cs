// Stand-in for Crownwood DotNetMagic's VisualStyle (not served by any registry): only the value the
// program's files use.
namespace Crownwood.DotNetMagic.Common
{
	/// <summary>Drawing style of the docking windows.</summary>
	public enum VisualStyle
	{
		IDE2005
	}
}
