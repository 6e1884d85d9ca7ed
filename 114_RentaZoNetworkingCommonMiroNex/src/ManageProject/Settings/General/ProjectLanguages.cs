/*
 * Holds a project's source language and its target languages as strings. The target array is
 * stored by reference, so later changes the caller makes to it show through.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General
{
    [DataContract]
    public class ProjectLanguages
    {
        [DataMember]
        public string SourceLanguage { get; private set; }

        [DataMember]
        public string[] TargetLanguages { get; private set; }

        public ProjectLanguages(string sourceLanguage, string[] targetLanguages)
        {
            SourceLanguage = sourceLanguage;
            TargetLanguages = targetLanguages;
        }
    }
}
