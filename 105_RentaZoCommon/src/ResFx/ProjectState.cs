namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// Indeterminate covers a selection that is partly added and partly not.
    /// </summary>
    public enum ProjectState
    {
        Added = 0,

        NotAdded = 1,

        Indeterminate = 2,

        // The resource lists' names (a UI state, never saved or sent), by what their callers set and test:
        // 209 (In/Out/PartiallyIn, ASSIGNED_AND_MODIFIABLE/ASSIGNED_AND_READONLY/NOT_ASSIGNED: a termbase in the
        // project for some target languages keeps its rank), 134 (Connected, LocalInProject), 136 (InProject),
        // 158 (Member, local: in the project).
        In = Added,
        ASSIGNED_AND_MODIFIABLE = Added,
        Connected = Added,
        LocalInProject = Added,
        InProject = Added,
        Member = Added,
        local = Added,
        Out = NotAdded,
        NOT_ASSIGNED = NotAdded,
        NotConnected = NotAdded,
        NotMember = NotAdded,
        remote = NotAdded,
        PartiallyIn = Indeterminate,
        ASSIGNED_AND_READONLY = Indeterminate,
    }
}
