/*
 * Holds a project's descriptive data as plain settable properties, with no logic or validation.
 */
using RentaZo.TranslationEnvironment;
using System;

namespace RentaZo.Project {
  public class ProjectMetaInfo {
    public string ClientID { get; set; }
    /// <summary>
    /// Defaults to DateTime.MinValue until assigned.
    /// </summary>
    public DateTime Deadline { get; set; }
    public string Description { get; set; }
    public LTConnectedProjectInfo LTConnectedProjectInfo { get; set; }
    public string Subject { get; set; }
  }
}
