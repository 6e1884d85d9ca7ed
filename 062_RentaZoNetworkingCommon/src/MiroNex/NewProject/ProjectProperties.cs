/*
 * Carries a project's name, source language and target languages for creating a new project. The
 * constructor stores each value as given, including a null target list.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
    /// <summary>
    /// Defines a project partially.
    /// </summary>
    [DataContract]
    public class ProjectProperties
    {
        [DataMember]
        public string Name;

        [DataMember]
        public string SourceLanguage;

        [DataMember]
        public string[] TargetLanguages;

        public ProjectProperties(string name, string sourceLanguage, string[] targetLanguages)
        {
            Name = name;
            SourceLanguage = sourceLanguage;
            TargetLanguages = targetLanguages;
        }
    }
}
