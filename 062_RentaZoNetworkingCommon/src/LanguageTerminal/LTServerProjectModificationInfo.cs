/*
 * Serializable bundle of project settings: logging policy, client, optional domain and subject,
 * costing method, dates, keywords, currency and reimport handling. Each property routes its writes
 * through the base class's @set, passing an expression naming the property and its backing field
 * by reference. DeleteReimportBehavior is the exception. The conversion extensions map
 * LoggingMethod and CostCalculationMethod onto LTServerProjectInfo's enums.
 */
using RentaZo.Common;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.LanguageTerminal {  
  [Serializable]
  public class LTServerProjectModificationInfo : SerializableChangeTracker {
    /// <summary>
    /// Values are explicit because serialization stores the number; ToLoggingMethodDao maps
    /// AllowLoggingForExternal and DenyLogging alike to DenyLogging.
    /// </summary>
    public enum LoggingMethods {
      AllowLoggingForAll = 0,
      AllowLoggingForInHouse = 1,
      DenyLogging = 2,
      // The older wizard's choice (120's LTConversionExtensions): logging for external users only; a value of its own.
      AllowLoggingForExternal = 3,
    }

    /// <summary>
    /// ToCostCalculationDao keeps only AlwaysStatistics, turning PtaWhenAvailable, OnlyFlat and
    /// FlatAndDetailed into PtaWhenAvailable; ToCostCalculationDto accepts names or numbers, so "3"
    /// gives FlatAndDetailed, and unparsable text gives AlwaysStatistics.
    /// </summary>
    public enum CostCalculationMethods {
      PtaWhenAvailable = 0,
      AlwaysStatistics = 1,
      // The older wizard's costing choices (120's LTConversionExtensions): flat fee only, or flat fee with the detailed
      // costs; values of their own.
      OnlyFlat = 2,
      FlatAndDetailed = 3
    }

    public enum DeleteReimportBehaviors { Ask = 0, Keep = 1, Delete = 2 }

    private LoggingMethods loggingMethod;
    public LoggingMethods LoggingMethod {
      get { return loggingMethod; }
      set { @set(() => LoggingMethod, ref loggingMethod, value); }
    }

    private Guid client;
    public Guid ClientId {
      get { return client; }
      set { @set(() => ClientId, ref client, value); }
    }

    private Guid? domain;
    public Guid? DomainId {
      get { return domain; }
      set { @set(() => DomainId, ref domain, value); }
    }

    private Guid? subject;
    public Guid? SubjectId {
      get { return subject; }
      set { @set(() => SubjectId, ref subject, value); }
    }

    private CostCalculationMethods costCalculationMethod;
    public CostCalculationMethods CostCalculationMethod {
      get { return costCalculationMethod; }
      set { @set(() => CostCalculationMethod, ref costCalculationMethod, value); }
    }

    private DateTime startDate;
    public DateTime StartDate {
      get { return startDate; }
      set { @set(() => StartDate, ref startDate, value); }
    }

    private DateTime deadline;
    public DateTime Deadline {
      get { return deadline; }
      set { @set(() => Deadline, ref deadline, value); }
    }

    private string keywords;
    public string Keywords {
      get { return keywords; }
      set { @set(() => Keywords, ref keywords, value); }
    }

    private string currency;
    public string Currency {
      get { return currency; }
      set { @set(() => Currency, ref currency, value); }
    }
    [OptionalField]
    public DeleteReimportBehaviors DeleteReimportBehavior;
  }
}
