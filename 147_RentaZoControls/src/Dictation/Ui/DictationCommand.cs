/*
 * Holds one dictation command for display: its group, id, name, spoken text and whether it takes a
 * parameter. LocalizedGroup is looked up on every read, from the resource key
 * Dictation.CommandGroup followed by the group's enum name.
 */
using RentaZo.Common;
using RentaZo.Controls.Dictation.Commands;
using System.Windows;

namespace RentaZo.Controls.Dictation.Ui
{
  public class DictationCommand
  {
    public DictationCommand(DictationCommandGroups group, string id, string name, string text, bool hasParameter)
    {
      Group = group;
      Id = id;
      Name = name;
      Text = text;
      HasParameter = hasParameter;
    }

    public DictationCommandGroups Group { get; set; }

    public string Id { get; set; }

    public string LocalizedGroup
    {
      get
      {
        return RentaZoResourceManager.Instance.GetTrickyString("Dictation.CommandGroup." + Group.ToString());
      }
    }

    public string Name { get; set; }

    public string Text { get; set; }

    public bool HasParameter { get; set; }
  }
}
