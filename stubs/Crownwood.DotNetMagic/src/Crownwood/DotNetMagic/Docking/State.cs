// Stand-in for Crownwood DotNetMagic's docking State (not served by any registry): only the values the
// program's files use.
namespace Crownwood.DotNetMagic.Docking
{
	/// <summary>Where a content is docked in the container.</summary>
	public enum State
	{
		DockLeft,
		DockRight,
		DockTop,
		DockBottom,
		/// <summary>Fills the space that the edge zones leave.</summary>
		Document
	}
}
