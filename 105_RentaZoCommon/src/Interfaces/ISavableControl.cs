using System.Collections.Generic;

namespace RentaZo.Common.Interfaces
{
  /// <summary>
  /// A control that keeps its layout (splitter positions and the like) in a settings dictionary: Save writes its values,
  /// Load restores them (null: no saved settings, the defaults apply).
  /// (In no part of the first commit: written from its implementer, 147's TranslationSplitContainer.)
  /// </summary>
  public interface ISavableControl
  {
    void Save(Dictionary<string, object> settings);

    void Load(Dictionary<string, object> settings);
  }
}
