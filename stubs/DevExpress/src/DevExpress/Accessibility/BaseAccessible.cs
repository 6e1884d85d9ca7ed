// Stand-in for DevExpress Accessibility (not served by any registry): only the members the program's files call.
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.Accessibility;

/// <summary>A node of a control's accessibility tree; Accessible shows it to WinForms.</summary>
public class BaseAccessible
{
	private bool built;

	public List<BaseAccessible> Children { get; } = new List<BaseAccessible>();

	/// <summary>Builds the children again.</summary>
	public virtual void Recreate()
	{
		built = true;
		Children.Clear();
		OnChildrenCountChanged();
	}

	protected internal virtual string GetName() => null;

	protected internal virtual string GetDescription() => null;

	protected internal virtual void OnChildrenCountChanged() { }

	internal AccessibleObject ToAccessible(AccessibleObject parent) => new Node(this, parent);

	private sealed class Node : AccessibleObject
	{
		private readonly BaseAccessible owner;
		private readonly AccessibleObject parent;

		internal Node(BaseAccessible owner, AccessibleObject parent) { this.owner = owner; this.parent = parent; }

		public override string Name => owner.GetName();
		public override string Description => owner.GetDescription();
		public override AccessibleObject Parent => parent;

		public override int GetChildCount()
		{
			if (!owner.built) owner.Recreate();
			return owner.Children.Count;
		}

		public override AccessibleObject GetChild(int index) => index >= 0 && index < GetChildCount() ? owner.Children[index].ToAccessible(this) : null;
	}
}
