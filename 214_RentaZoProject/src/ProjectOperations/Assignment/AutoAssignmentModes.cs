/*
 * Holds three enums for automatic assignment: the role assigned, the mode of handing work to
 * assignees, and the assignment type offered. Display texts come from Description, and only the
 * mode enum has XML names.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace RentaZo.Project.ProjectOperations.Assignment;

/// <summary>
/// Role values step by 1000 from 1000, so no role is 0 and the enum's default value matches no
/// member.
/// </summary>
public enum AutoAssignRoleType
{
    [Description("Translator")] Translator = 1000,

    [Description("Reviewer 1")] Reviewer1 = 2000,

    [Description("Reviewer 2")] Reviewer2 = 3000
}

public enum AutoAssignmentModes
{
    [XmlEnum("ModeAssign")] [Description("Simple Assign")]
    Assign,

    [XmlEnum("ModeDistributeEvenly")]
    [Description("Assign and Distribute Evenly - to all assignees matching the given user roles")]
    DistributeEvenly,

    [XmlEnum("ModeFirstAccept")]
    [Description("Multiple Assign (assignee must accept) - to multiple translators")]
    FirstAccept,

    [XmlEnum("ModeGroupSourcing")]
    [Description("Multiple Assign (in any order) - for peer review")]
    GroupSourcing
}

/// <summary>
/// Has no XmlEnum, so XmlSerializer writes member names. FirstAccept and GroupSourcing reuse the
/// descriptions of the same-named modes.
/// </summary>
public enum AutoAssignmentTypes
{
    [Description("Simple Assign - to a user or a group of users)")]
    SimpleAssign,

    [Description("Multiple Assign (assignee must accept) - to multiple translators")]
    FirstAccept,

    [Description("Multiple Assign (in any order) - for peer review")]
    GroupSourcing,

    [Description("Send to Subvendor to translate")]
    Subvendor,

    [Description("Save as Templates for Assigning Later")]
    Unassign
}
