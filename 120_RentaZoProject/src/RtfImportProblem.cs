/*
 * Four kinds of problem that an RTF import can report.
 */
namespace RentaZo.Project
{
    public enum RtfImportProblem
    {
        ProcessigError,
        FormatError,
        NoMatchingDoc,
        DifferentSegCount
    }
}
