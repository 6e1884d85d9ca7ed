/*
 * Shows a tree with read-only three-state check boxes drawn as state images. The constructor draws
 * unchecked, checked and mixed boxes into the image list in the same order as the CheckBoxIndices
 * values, so an enum value cast to int is its image index. RefreshCheckBoxes derives each node's
 * state from the Checked flags of the leaf nodes under it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Bridarix.Utils.GUI.CommonControls
{
  [NonLocalized]
  public class ReadOnlyTriStateTreeView : TreeView
  {
    public ReadOnlyTriStateTreeView()
    {
      ImageList imageList = new ImageList();
      for (int i = 0; i < 3; i++)
      {
        Bitmap bitmap = new Bitmap(16, 16);
        Graphics graphics = Graphics.FromImage(bitmap);
        CheckBoxState state = CheckBoxState.CheckedDisabled;
        switch (i)
        {
          case 0:
            state = CheckBoxState.UncheckedNormal;
            break;
          case 1:
            state = CheckBoxState.CheckedNormal;
            break;
          case 2:
            state = CheckBoxState.MixedNormal;
            break;
        }
        CheckBoxRenderer.DrawCheckBox(graphics, new Point(2, 2), state);
        graphics.Dispose();
        imageList.Images.Add(bitmap);
      }
      CheckBoxes = false;
      StateImageList = imageList;
    }

    /// <summary>
    /// Recurses into the children first, then sets this node's image and Checked flag; call it
    /// after changing leaf Checked values.
    /// </summary>
    public void RefreshCheckBoxes(TreeNode parentNode)
    {
      foreach (TreeNode node in parentNode.Nodes)
      {
        RefreshCheckBoxes(node);
      }
      CheckBoxIndices indices = getStateImageIndex(parentNode);
      parentNode.StateImageIndex = (int)(indices);
      // Mixed nodes get Checked false; this change made in code arrives with action Unknown, so
      // OnBeforeCheck lets it through.
      parentNode.Checked = (indices == CheckBoxIndices.CheckedNormal);
    }

    private enum CheckBoxIndices
    {
      UncheckedNormal,
      CheckedNormal,
      MixedNormal
    }

    /// <summary>
    /// Leaves report their own Checked flag; for example, children Checked and Unchecked give
    /// Mixed, any Mixed child gives Mixed, and all-Checked children give Checked.
    /// </summary>
    private CheckBoxIndices getStateImageIndex(TreeNode node)
    {
      if (node.Nodes.Count == 0)
      {
        return node.Checked ? CheckBoxIndices.CheckedNormal : CheckBoxIndices.UncheckedNormal;
      }
      List<CheckBoxIndices> list = new List<CheckBoxIndices>();
      foreach (TreeNode node2 in node.Nodes)
      {
        list.Add(getStateImageIndex(node2));
      }
      if (list.Contains(CheckBoxIndices.MixedNormal))
      {
        return CheckBoxIndices.MixedNormal;
      }
      if (list.Contains(CheckBoxIndices.CheckedNormal))
      {
        return list.Contains(CheckBoxIndices.UncheckedNormal) ? CheckBoxIndices.MixedNormal : CheckBoxIndices.CheckedNormal;
      }
      return CheckBoxIndices.UncheckedNormal;
    }

    protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
    {
      // Cancelling user actions here stops users from toggling nodes.
      if (e.Action != TreeViewAction.Unknown)
      {
        e.Cancel = true;
      }
    }
  }

}
