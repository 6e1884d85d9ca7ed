/*
 * Pairs an inline tag name and type with the spacing wanted before and after the tag, using public
 * fields and a parameterless constructor for serialization.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.Languages;

namespace RentaZo.QA {
  [Serializable]
  public class TagSpaceRule {

    public string TagName;

    public SpaceUsage SpaceBefore;

    public SpaceUsage SpaceAfter;

    public InlineTagTypes TagType;

    public TagSpaceRule() { }

    /// <summary>
    /// Takes the tag type before the two spacing values, unlike the field order.
    /// </summary>
    public TagSpaceRule(string tagName, InlineTagTypes type, SpaceUsage before, SpaceUsage after) {
      this.TagName = tagName;
      this.TagType = type;
      this.SpaceBefore = before;
      this.SpaceAfter = after;
    }
  }
}
