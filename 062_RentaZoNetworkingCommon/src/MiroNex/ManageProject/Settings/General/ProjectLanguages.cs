/*
 * Pairs one source language with an array of target languages, both plain strings stored as
 * passed; the array reference itself is kept, so later edits to the caller's array show through
 * here.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General
{
    [DataContract]
    public class ProjectLanguages
    {
        [DataMember]
        public readonly string SourceLanguage;
        [DataMember]
        public readonly string[] TargetLanguages;

        public ProjectLanguages(string sourceLanguage, string[] targetLanguages)
        {
            SourceLanguage = sourceLanguage;
            TargetLanguages = targetLanguages;
        }
    }
}
