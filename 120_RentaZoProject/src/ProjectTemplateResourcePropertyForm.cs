using RentaZo.Controls;
using RentaZo.Controls.ResFx;

namespace RentaZo.Project {
  /// <summary>Property form of a project template resource (written from its callers: ProjectTemplateResourceControl; no part holds it).</summary>
  public class ProjectTemplateResourcePropertyForm : BasicResourcePropertyForm {
    public ProjectTemplateResourcePropertyForm() : base() {
      // The base form's texts are localized from its own assembly, as its full constructor does.
      ControlLocalizer.Instance.SetAllTexts(typeof(BasicResourcePropertyForm).Assembly, this);
    }
  }
}
