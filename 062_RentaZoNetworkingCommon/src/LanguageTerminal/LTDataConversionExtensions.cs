using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common.LanguageTerminal.Data;

namespace RentaZo.Networking.Common.LanguageTerminal {
  /// <summary>
  /// Containes extension methods for easier LT data conversion.
  /// </summary>
  public static class LTDataConversionExtensions {
    #region Clients

    /// <summary>
    /// Takes a(n) (enumerable of) LTClient(s) stored in rentaZo server, and transforms it/them into 
    /// (an/their) equivalent(s) for rentaZo client.
    /// </summary>
    public static LTClient ToClientDao(this Networking.Common.LanguageTerminal.Data.LTClient clientDto) {
      // A null record converts to null rather than throwing, so callers can pass optional values
      // straight through.
      return clientDto == null ?
        null :
        new LTClient(clientDto.Id, clientDto.Name);
    }

    /// <summary>
    /// Takes a(n) (enumerable of) LTClient(s) stored in rentaZo client DAOs, and transforms it/them into 
    /// (an/their) equivalent(s)DTOs.
    /// </summary>
    public static Networking.Common.LanguageTerminal.Data.LTClient ToClientDto(this LTClient clientDao) {
      // The cast to object makes this a plain reference check, so any == operator defined on the
      // client-side type is bypassed.
      return (object)clientDao == null ?
        null :
        new Networking.Common.LanguageTerminal.Data.LTClient(clientDao.Id, clientDao.Name);
    }

    /// <summary>
    /// Takes a(n) (enumerable of) LTClient(s) stored in rentaZo server, and transforms it/them into 
    /// (an/their) equivalent(s) for rentaZo client.
    /// </summary>
    public static IEnumerable<LTClient> ToClientsDao(this IEnumerable<Networking.Common.LanguageTerminal.Data.LTClient> clientsDto) {
      // Select is deferred: each element is converted only when the result is enumerated, and
      // again on every enumeration. A null element becomes a null entry. A null sequence gives
      // null, not an empty sequence.
      return clientsDto == null ?
        null :
        clientsDto.Select(c => c.ToClientDao());
    }

    /// <summary>
    /// Takes a(n) (enumerable of) LTClient(s) stored in rentaZo client DAOs, and transforms it/them into 
    /// (an/their) equivalent(s)DTOs.
    /// </summary>
    public static IEnumerable<Networking.Common.LanguageTerminal.Data.LTClient> ToClientsDto(this IEnumerable<LTClient> clientsDao) {
      return clientsDao == null ?
        null :
        clientsDao.Select(c => c.ToClientDto());
    }

    #endregion

    #region Domains

    /// <summary>
    /// Takes a(n) (enumerable of) LTDomain(s) stored in rentaZo server, and transforms it/them into 
    /// (an/their) equivalent(s) for rentaZo client.
    /// </summary>
    public static LTDomain ToDomainDao(this Networking.Common.LanguageTerminal.Data.LTDomain domainDto) {
      return domainDto == null ?
        null :
        new LTDomain(domainDto.Id, domainDto.Value);
    }

    /// <summary>
    /// Takes a(n) (enumerable of) LTDomain(s) stored in rentaZo client DAOs, and transforms it/them into 
    /// (an/their) equivalent(s)DTOs.
    /// </summary>
    public static Networking.Common.LanguageTerminal.Data.LTDomain ToDomainDto(this LTDomain domainDao) {
      return (object)domainDao == null ?
        null :
        new Networking.Common.LanguageTerminal.Data.LTDomain(domainDao.Id, domainDao.Value);
    }

    /// <summary>
    /// Takes a(n) (enumerable of) LTDomain(s) stored in rentaZo server, and transforms it/them into 
    /// (an/their) equivalent(s) for rentaZo client.
    /// </summary>
    public static IEnumerable<LTDomain> ToDomainsDao(this IEnumerable<Networking.Common.LanguageTerminal.Data.LTDomain> domainsDto) {
      return domainsDto == null ?
        null :
        domainsDto.Select(c => c.ToDomainDao());
    }

    /// <summary>
    /// Takes a(n) (enumerable of) LTDomain(s) stored in rentaZo client DAOs, and transforms it/them into 
    /// (an/their) equivalent(s)DTOs.
    /// </summary>
    public static IEnumerable<Networking.Common.LanguageTerminal.Data.LTDomain> ToDomainsDto(this IEnumerable<LTDomain> domainsDao) {
      return domainsDao == null ?
        null :
        domainsDao.Select(c => c.ToDomainDto());
    }

    #endregion

    #region CostCalculation

    /// <summary>
    /// Takes a(n) CostCalculationMethods value stored in rentaZo server, and transforms it/them into 
    /// (an/their) equivalent(s) for rentaZo client.
    /// </summary>
    public static Data.LTServerProjectInfo.CostCalculationMethods ToCostCalculationDao(this LTServerProjectModificationInfo.CostCalculationMethods costCalculationMethodDto) {
      // Only AlwaysStatistics maps to itself. Every other value, including numbers outside the
      // enum, becomes PtaWhenAvailable.
      return costCalculationMethodDto == LTServerProjectModificationInfo.CostCalculationMethods.AlwaysStatistics ?
        Data.LTServerProjectInfo.CostCalculationMethods.AlwaysStatistics :
        Data.LTServerProjectInfo.CostCalculationMethods.PtaWhenAvailable;
    }

    /// <summary>
    /// Takes a(n) costCalculation string stored in rentaZo client, and transforms it/them into 
    /// (an/their) equivalent(s) CostCalculationMethods value for rentaZo server.
    /// </summary>
    public static LTServerProjectModificationInfo.CostCalculationMethods ToCostCalculationDto(this string costCalculationString) {
      LTServerProjectModificationInfo.CostCalculationMethods ret;
      // TryParse here is case-sensitive and also accepts numeric text. For example "0" gives
      // PtaWhenAvailable, and "5" succeeds with an undefined value 5. Null, empty or unrecognised
      // text falls back to AlwaysStatistics, which is the opposite default from
      // ToCostCalculationDao.
      return Enum.TryParse(costCalculationString, out ret) ?
        ret :
        LTServerProjectModificationInfo.CostCalculationMethods.AlwaysStatistics;
    }

    #endregion

    #region LTServerProjectInfo.LoggingMethods

    /// <summary>
    /// Maps LTServerProjectModificationInfo.LoggingMethods values to LTServerProjectInfo.LoggingMethods values.
    /// </summary>
    public static Data.LTServerProjectInfo.LoggingMethods ToLoggingMethodDao(this LTServerProjectModificationInfo.LoggingMethods loggingMethod) {
      // DenyLogging and any undefined numeric value both map to DenyLogging, so unknown input
      // never grants logging.
      switch (loggingMethod) {
        case LTServerProjectModificationInfo.LoggingMethods.AllowLoggingForAll: return Data.LTServerProjectInfo.LoggingMethods.AllowLoggingForAll;
        case LTServerProjectModificationInfo.LoggingMethods.AllowLoggingForInHouse: return Data.LTServerProjectInfo.LoggingMethods.AllowLoggingForInHouse;
        default: return Data.LTServerProjectInfo.LoggingMethods.DenyLogging;
      }
    }

    #endregion

    #region Subjects

    /// <summary>
    /// Takes a(n) (enumerable of) LTSubject(s) stored in rentaZo server, and transforms it/them into 
    /// (an/their) equivalent(s) for rentaZo client.
    /// </summary>
    public static LTSubject ToSubjectDao(this Networking.Common.LanguageTerminal.Data.LTSubject subjectDto) {
      return subjectDto == null ?
        null :
        new LTSubject(subjectDto.Id, subjectDto.Value);
    }

    /// <summary>
    /// Takes a(n) (enumerable of) LTSubject(s) stored in rentaZo client DAOs, and transforms it/them into 
    /// (an/their) equivalent(s)DTOs.
    /// </summary>
    public static Networking.Common.LanguageTerminal.Data.LTSubject ToSubjectDto(this LTSubject subjectDao) {
      return (object)subjectDao == null ?
        null :
        new Networking.Common.LanguageTerminal.Data.LTSubject(subjectDao.Id, subjectDao.Value);
    }

    /// <summary>
    /// Takes a(n) (enumerable of) LTSubject(s) stored in rentaZo server, and transforms it/them into 
    /// (an/their) equivalent(s) for rentaZo client.
    /// </summary>
    public static IEnumerable<LTSubject> ToSubjectsDao(this IEnumerable<Networking.Common.LanguageTerminal.Data.LTSubject> subjectsDto) {
      return subjectsDto == null ?
        null :
        subjectsDto.Select(s => s.ToSubjectDao());
    }

    /// <summary>
    /// Takes a(n) (enumerable of) LTSubject(s) stored in rentaZo client DAOs, and transforms it/them into 
    /// (an/their) equivalent(s)DTOs.
    /// </summary>
    public static IEnumerable<Networking.Common.LanguageTerminal.Data.LTSubject> ToSubjectsDto(this IEnumerable<LTSubject> subjectsDao) {
      return subjectsDao == null ?
        null :
        subjectsDao.Select(s => s.ToSubjectDto());
    }

    #endregion
  }
}
