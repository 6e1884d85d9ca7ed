// Stand-in for Crownwood DotNetMagic's OfficeColor (not served by any registry): only the value the
// program's files use.
namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>Office colour scheme of a content's background.</summary>
	public enum OfficeColor
	{
		Default
	}
}
