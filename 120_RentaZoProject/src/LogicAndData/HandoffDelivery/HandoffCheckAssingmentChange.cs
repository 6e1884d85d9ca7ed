/*
 * Holds one assignment change found by a handoff check: the document or view name, its language,
 * and the user names the assignment moved from and to. Every setter is private, so the values are
 * set only through the constructor and the instance reads as a fixed record once built.
 */
using System;

#nullable disable
namespace RentaZo.Project.LogicAndData.HandoffDelivery;

[Serializable]
#nullable disable
public struct HandoffCheckAssingmentChange
{
  private string documentName;
  private bool documentIsView;
  private string languageShortName;
  private string currentAssignmentUserName;
  private string previousAssignmentUserName;

  public string DocumentName
  {
    get => this.documentName;
    private set => this.documentName = value;
  }

  public bool DocumentIsView
  {
    get => this.documentIsView;
    private set => this.documentIsView = value;
  }

  public string LanguageShortName
  {
    get => this.languageShortName;
    private set => this.languageShortName = value;
  }

  public string CurrentAssignmentUserName
  {
    get => this.currentAssignmentUserName;
    private set => this.currentAssignmentUserName = value;
  }

  public string PreviousAssignmentUserName
  {
    get => this.previousAssignmentUserName;
    private set => this.previousAssignmentUserName = value;
  }

  public HandoffCheckAssingmentChange(
    string documentName,
    bool documentIsView,
    string langShortName,
    string currentAssignmentUserName,
    string previousAssignmentUserName)
  {
    // Zeroing the whole struct first lets the constructor call the property setters, which C#
    // allows only once every field is definitely assigned.
    this = new HandoffCheckAssingmentChange();
    this.DocumentName = documentName;
    this.DocumentIsView = documentIsView;
    this.LanguageShortName = langShortName;
    this.CurrentAssignmentUserName = currentAssignmentUserName;
    this.PreviousAssignmentUserName = previousAssignmentUserName;
  }
}
