/*
 * Translation memory description, built from a TMGlobalInfo plus a not-published flag. It copies
 * identity, project, client, domain, subject, context and multiple-translation settings and
 * read-only state, and rebuilds the language pair.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using RentaZo.TranslationMemory.Common;
using System;
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class TMInfo
    {
        [DataMember]
        public readonly System.Guid Id;

        [DataMember]
        public readonly string Name;

        [DataMember]
        public readonly string Description;

        [DataMember]
        public readonly string Project;

        [DataMember]
        public readonly string Client;

        [DataMember]
        public readonly string Domain;

        [DataMember]
        public readonly string Subject;

        [DataMember]
        public readonly bool UseContext;

        [DataMember]
        public readonly bool AllowMultipleTranslations;

        [DataMember]
        public readonly LanguagePair LanguagePair;

        [DataMember]
        public readonly bool IsNotPublished;

        [DataMember]
        public readonly bool IsReadOnly;

        /// <summary>
        /// A null tmGlobalInfo throws NullReferenceException on its first access.
        /// </summary>
        public TMInfo(TMGlobalInfo tmGlobalInfo, bool isNotPublished)
        {
            Id = tmGlobalInfo.Guid;
            Name = tmGlobalInfo.Name;
            Description = tmGlobalInfo.Description;
            // A new LanguagePair is built from the source and target codes of LangCodePair rather
            // than reusing that object.
            LanguagePair = new LanguagePair(
                tmGlobalInfo.LangCodePair.SourceLangCode,
                tmGlobalInfo.LangCodePair.TargetLangCode);
            Project = tmGlobalInfo.ProjectID;
            Client = tmGlobalInfo.ClientID;
            Domain = tmGlobalInfo.DefaultDomain;
            Subject = tmGlobalInfo.DefaultSubject;
            UseContext = tmGlobalInfo.UseContext;
            AllowMultipleTranslations = tmGlobalInfo.AllowMultipleTranslations;
            // The flag is stored in its negative sense, whereas TBInfo stores IsPublished, so
            // invert it when comparing the two.
            IsNotPublished = isNotPublished;
            IsReadOnly = tmGlobalInfo.ReadOnly;
        }
    }
}
