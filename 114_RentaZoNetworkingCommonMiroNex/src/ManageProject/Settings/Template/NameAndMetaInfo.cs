/*
 * Holds the naming and metadata part of a project template: a naming rule, the project id, domain,
 * client and subject values, a list of predefined values for each of those four, and a
 * description. It also holds flags for version history, publishing and term hits, plus the source
 * and target languages. Every value comes in through the constructor. It is read back through
 * public getters whose private setters only this class and the data contract serializer can fill.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
  [DataContract]
  public class NameAndMetaInfo
  {
    /// <summary>
    /// Assigns each argument straight to its property with no validation. Null strings, null arrays
    /// and an empty target language list are all kept as given.
    /// </summary>
    public NameAndMetaInfo(string namingRule, string projectId, string domain, string client, string subject, string[] predefinedValuesForProjectId, string[] predefinedValuesForDomain, string[] predefinedValuesForClient, string[] predefinedValuesForSubject, string description, bool recordVersionHistory, bool publishToServer, string sourceLanguage, List<string> targetLanguages, bool strictSubLangMatching, bool showHitsWithNoTargetTerm)
    {
      NamingRule = namingRule;
      ProjectId = projectId;
      Domain = domain;
      Client = client;
      Subject = subject;
      // The four arrays are stored by reference, not copied. A caller that keeps an array and
      // edits it after construction changes what this object reports.
      PredefinedValuesForProjectId = predefinedValuesForProjectId;
      PredefinedValuesForDomain = predefinedValuesForDomain;
      PredefinedValuesForClient = predefinedValuesForClient;
      PredefinedValuesForSubject = predefinedValuesForSubject;
      Description = description;
      RecordVersionHistory = recordVersionHistory;
      PublishToServer = publishToServer;
      SourceLanguage = sourceLanguage;
      // TargetLanguages cannot be reassigned from outside, but the List it holds can still be
      // edited through the getter.
      TargetLanguages = targetLanguages;
      StrictSubLangMatching = strictSubLangMatching;
      ShowHitsWithNoTargetTerm = showHitsWithNoTargetTerm;
    }

    /// <summary>
    /// The data contract serializer fills these DataMember properties through their private setters
    /// without running the constructor. A check added to the constructor would therefore not apply
    /// to deserialized objects.
    /// </summary>
    [DataMember]
    public string NamingRule { get; private set; }

    [DataMember]
    public string ProjectId { get; private set; }

    [DataMember]
    public string Domain { get; private set; }

    [DataMember]
    public string Client { get; private set; }

    [DataMember]
    public string Subject { get; private set; }

    [DataMember]
    public string[] PredefinedValuesForProjectId { get; private set; }

    [DataMember]
    public string[] PredefinedValuesForDomain { get; private set; }

    [DataMember]
    public string[] PredefinedValuesForClient { get; private set; }

    [DataMember]
    public string[] PredefinedValuesForSubject { get; private set; }

    [DataMember]
    public string Description { get; private set; }

    [DataMember]
    public bool RecordVersionHistory { get; private set; }

    [DataMember]
    public bool PublishToServer { get; private set; }

    [DataMember]
    public string SourceLanguage { get; private set; }

    [DataMember]
    public List<string> TargetLanguages { get; private set; }

    [DataMember]
    public bool StrictSubLangMatching { get; private set; }

    [DataMember]
    public bool ShowHitsWithNoTargetTerm { get; private set; }
  }
}
