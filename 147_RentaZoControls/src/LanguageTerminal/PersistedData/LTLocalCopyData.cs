/*
 * Holds per-project local copy data: finance and time-logging flags, the last sync time, the
 * project state and a list of document assignments with unit, count and prices. The constructor
 * creates an empty assignment list, and unknown XML elements are kept in the catch-all array.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RentaZo.Controls.LanguageTerminal.PersistedData
{
  public class LTLocalCopyData
  {
    /// <summary>
    /// This enum starts at 0 with Reviewer1, so a new AssignmentData has Activity Reviewer1 and
    /// Unit Unknown until they are set.
    /// </summary>
    public enum Activities
    {
      Reviewer1,
      Reviewer2,
      Translator
    }


    public enum Units
    {
      Unknown,
      Character,
      FlatFee,
      Time,
      Word
    }


    public class AssignmentData
    {
      public AssignmentData() { }
      public AssignmentData(Guid id) { DocumentId = id; }

      public Guid DocumentId;
      public Activities Activity;
      public Units Unit;
      public decimal Count;
      public Price UnitPrice;
      public Price TotalPrice;
      public ReportCostCalculationInfo ReportInfo;
    }


    public class Price
    {
      public Price() { }

      public decimal Amount;
      public string Currency;
    }


    public class ReportCostCalculationInfo
    {
      public ReportCostCalculationInfo() { }

      public Guid Id;
      public bool IsPTA;
    }


    public bool DisplayFinances;
    public bool IsTimeLoggingAllowedForUser;
    public DateTime LastSyncTime;
    public LTProjectStates ProjectStatus;
    public List<AssignmentData> Assignments;


    public LTLocalCopyData()
    {
      Assignments = new List<AssignmentData>();
    }

    [XmlAnyElement]
    public System.Xml.XmlElement[] __forwardCompatibleElements;
  }
}
