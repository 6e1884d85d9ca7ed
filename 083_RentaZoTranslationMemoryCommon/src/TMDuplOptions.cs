/*
 * Numeric codes for duplicate-handling choices: which parts of two entries must match, and which
 * criteria decide the master entry.
 */
namespace RentaZo.TranslationMemory.Common
{
  public static class TMDuplWhatShouldEqual
  {
    public static int Source { get { return 1; } }
    public static int SourceTarget = 2;
    public static int SourceDiffRoles = 3;
    public static int Target = 4;

    /// <summary>
    /// Count equals the number of codes, 1 to 4.
    /// </summary>
    public static int Count = 4;
  }

  public static class TMDuplMasterPriorityValues
  { // These do not necessarily represent the priority order!
    public static readonly int User = 1;
    public static readonly int Role = 2;
    public static readonly int Date = 3;
    public static readonly int Tags = 4;

    public static readonly int Count = 4;
  }
}
